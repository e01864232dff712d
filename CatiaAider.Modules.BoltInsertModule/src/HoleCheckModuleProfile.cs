using CatiaAider.Modules.BoltInsertModule.ViewModels;
using CatiaAider.Modules.BoltInsertModule.Views;
using Prism.Ioc;
using Prism.Modularity;

namespace CatiaAider.Modules.BoltInsertModule
{
    /// <summary>
    /// Prism calls RegisterTypes before OnInitialized. The hole check page is shown in the module view and works on
    /// the bolt page's shared view model.
    /// </summary>
    public class HoleCheckModuleProfile: IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {

        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            if (!containerRegistry.IsRegistered(typeof(BoltInsertViewModel), null)) containerRegistry.RegisterSingleton<BoltInsertViewModel>();
            containerRegistry.RegisterForNavigation<HoleCheckModuleView>();
            containerRegistry.RegisterForNavigation<HoleCheckView>();
        }
    }
}
