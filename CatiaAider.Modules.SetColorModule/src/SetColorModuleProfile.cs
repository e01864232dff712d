using CatiaAider.Modules.SetColorModule.Views;
using Prism.Ioc;
using Prism.Modularity;

namespace CatiaAider.Modules.SetColorModule
{
    public class SetColorModuleProfile : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The side menu navigates to "SetColorView"; its view model is found by name.
            containerRegistry.RegisterForNavigation<SetColorView>();
        }
    }
}
