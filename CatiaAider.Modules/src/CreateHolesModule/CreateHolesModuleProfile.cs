using CatiaAider.Modules.CreateHolesModule.Views;
using Prism.Ioc;
using Prism.Modularity;

namespace CatiaAider.Modules.CreateHolesModule;

/// <summary>
/// Prism module of the create-holes page; it has no startup work.
/// </summary>
public class CreateHolesModuleProfile : IModule
{
    public void OnInitialized(IContainerProvider containerProvider)
    {
    }

    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // The side menu navigates to "CreateHolesModuleView"; its view model is found by name.
        containerRegistry.RegisterForNavigation<CreateHolesModuleView>();
    }
}
