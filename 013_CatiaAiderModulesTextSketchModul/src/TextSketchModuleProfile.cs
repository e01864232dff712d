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
    /// Both hooks are empty, so loading this module registers no types and does no startup work.
    /// </summary>
    public class TextSketchModuleProfile : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
