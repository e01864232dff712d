using Prism.Ioc;
using Prism.Modularity;

namespace CatiaAider.Modules.CreateHolesModule;

/// <summary>
/// Prism module with no registrations and no startup work. Loading it adds nothing to the
/// container.
/// </summary>
public class CreateHolesModuleProfile : IModule
{
    public void OnInitialized(IContainerProvider containerProvider)
    {
    }

    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
    }
}
