/*
 * A Prism module that sets up the export part of the app: it puts one shared ConfigService in the
 * container and makes ToExcelModuleView and ExportBomView available for navigation.
 */
using CatiaAider.Modules.ToExcelModule.Services;
using CatiaAider.Modules.ToExcelModule.ViewModels;
using CatiaAider.Modules.ToExcelModule.Views;
using Prism.Ioc;
using Prism.Modularity;

namespace CatiaAider.Modules.ToExcelModule
{
	public class ToExcelModuleProfile : IModule
	{
		public void OnInitialized(IContainerProvider containerProvider)
		{
		}

		public void RegisterTypes(IContainerRegistry containerRegistry)
		{
			// As a singleton, every resolve of ConfigService returns the same instance.
			containerRegistry.RegisterSingleton<ConfigService>();
			containerRegistry.RegisterForNavigation<ToExcelModuleView>();
			containerRegistry.RegisterForNavigation<ExportBomView>();
		}
	}
}
