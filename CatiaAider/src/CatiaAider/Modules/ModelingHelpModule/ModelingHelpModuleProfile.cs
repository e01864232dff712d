/*
 * Registers the modelling-help page for navigation under its view name.
 */
using CatiaAider.Modules.ModelingHelpModule.Views;
using Prism.Ioc;
using Prism.Modularity;

namespace CatiaAider.Modules.ModelingHelpModule;

public class ModelingHelpModuleProfile : IModule
{
    /// <summary>
    /// Nothing more to set up after registration.
    /// </summary>
    public void OnInitialized(IContainerProvider containerProvider)
    {
    }

    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // The side menu navigates to "ModelingHelpView".
        containerRegistry.RegisterForNavigation<ModelingHelpView>();
    }
}
