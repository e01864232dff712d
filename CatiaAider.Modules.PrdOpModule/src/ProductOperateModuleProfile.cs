using CatiaAider.Modules.PrdOpModule.Views;
using Microsoft.Extensions.DependencyInjection;
using Prism.Ioc;
using Prism.Modularity;

namespace CatiaAider.Modules.PrdOpModule
{
    /// <summary>
    /// Prism calls RegisterTypes on every module before it calls OnInitialized, so anything
    /// registered there can be resolved once OnInitialized runs.
    /// </summary>
    public class ProductOperateModuleProfile : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The side menu navigates to "ProductOperateView"; its view model is found by name.
            containerRegistry.RegisterForNavigation<ProductOperateView>();
        }
    }
}
