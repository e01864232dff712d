using CatiaAider.Modules.AddProductModule.Views;
using Prism.Ioc;
using Prism.Modularity;

namespace CatiaAider.Modules.AddProductModule;

public class AddProductModuleProfile : IModule
{
    public void OnInitialized(IContainerProvider containerProvider)
    {
    }

    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // The side menu navigates to "AddProductView"; its view model is found by name.
        containerRegistry.RegisterForNavigation<AddProductView>();
    }
}
