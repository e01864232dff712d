using Prism.Ioc;
using Prism.Modularity;

namespace CatiaAider.Modules.BoltInsertModule
{
    /// <summary>
    /// Prism calls RegisterTypes before OnInitialized; both are empty for this module.
    /// </summary>
    public class HoleCheckModuleProfile: IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {

        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            
        }
    }
}
