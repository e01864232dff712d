using CatiaAider.Modules.VolumFormateModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using System.Windows.Controls;

namespace CatiaAider.Modules.VolumFormateModule
{
    /// <summary>
    /// 零件格式化轮廓
    /// </summary>
    public class VolumFormateModuleProfile : IModule
    {
        /// <summary>
        /// Prism calls this after RegisterTypes; it does nothing here.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {

        }

        /// <summary>
        /// The side menu navigates to "VolumFormateView"; its view model is found by name.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<VolumFormateView>();
        }
    }
}
