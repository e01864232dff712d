using CatiaAider.Modules.BoltInsertModule.ViewModels;
using CatiaAider.Modules.BoltInsertModule.Views;
using Prism.Ioc;
using Prism.Modularity;

namespace CatiaAider.Modules.BoltInsertModule
{
    /// <summary>
    /// Prism calls RegisterTypes before OnInitialized. The bolt pages (quick insert, settings, library, count) are
    /// shown in the module view; the first three share one view model, which the hole check uses too.
    /// </summary>
    public class BoltInsertModuleProfile : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            if (!containerRegistry.IsRegistered(typeof(BoltInsertViewModel), null)) containerRegistry.RegisterSingleton<BoltInsertViewModel>();
            containerRegistry.RegisterForNavigation<BoltInsertModuleView>();
            containerRegistry.RegisterForNavigation<BoltInsertView>();
            containerRegistry.RegisterForNavigation<BoltInsertSettingView, BoltInsertViewModel>();
            containerRegistry.RegisterForNavigation<BoltInsertLibraryView>();
            containerRegistry.RegisterForNavigation<BoltCountView>();
        }
    }
}
