using CatiaAider.Modules.TextSketchModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Microsoft.Extensions.DependencyInjection;
using CatiaAider.Modules.TextSketchModule.ViewModels;
using CatiaAider.Modules.TextSketchModule.Service;

namespace CatiaAider.Modules.TextSketchModule
{
    /// <summary>
    /// Registers the text sketch page for navigation, with its view model; no startup work.
    /// </summary>
    public class TextSketchModuleProfile : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<TextSketchView, ViewModels.Configuration.TextSketchViewModel>();
        }
    }
}
