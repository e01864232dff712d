using CatiaAider.Modules.DrawingModule.ViewModels;
using CatiaAider.Modules.DrawingModule.Views;
using Prism.Ioc;
using Prism.Modularity;

namespace CatiaAider.Modules.DrawingModule;

public class DrawingModuleProfile : IModule
{
    public void OnInitialized(IContainerProvider containerProvider)
    {
    }

    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // The side menu navigates to "DrawingView".
        containerRegistry.RegisterForNavigation<DrawingView>();
        // The drawing page's view model takes its settings page.
        containerRegistry.Register<DrawingSettingViewModel>();
    }
}
