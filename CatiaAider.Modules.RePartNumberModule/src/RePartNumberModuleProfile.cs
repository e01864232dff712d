using CatiaAider.Modules.RePartNumberModule.ViewModels;
using CatiaAider.Modules.RePartNumberModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Services.Dialogs;

namespace CatiaAider.Modules.RePartNumberModule;

public class RePartNumberModuleProfile : IModule
{
    public void OnInitialized(IContainerProvider containerProvider)
    {
    }

    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // Register is transient in Prism, so each resolve of these views and view models builds a
        // new instance.
        containerRegistry.Register<OthreRePartNumberViewModel>();
        containerRegistry.Register<OthreRePartNumberView>();

        containerRegistry.Register<RePartNumberModuleViewModel>();
        containerRegistry.Register<RePartNumberModuleView>();

        // The side menu opens "RePartNumberModuleView"; its menu opens the three tools in its region,
        // and the save result is shown as a dialog.
        containerRegistry.RegisterForNavigation<RePartNumberModuleView>();
        containerRegistry.RegisterForNavigation<RePartNumberView>();
        containerRegistry.RegisterForNavigation<OthreRePartNumberView>();
        containerRegistry.RegisterForNavigation<ReSortView>();
        containerRegistry.RegisterForNavigation<SaveTreeResultView>();
        // The renumbering page shows its dialogs through Prism's dialog service.
        containerRegistry.RegisterSingleton<IDialogService, DialogService>();

    }
}
