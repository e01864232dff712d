using System.Windows;
using System.Windows.Xaml;
using CatiaAider.Domain.Context;
using CatiaAider.Main.ViewModels;
using CatiaAider.Main.Views;
using CatiaAider.Modules.AboutModule.ViewModels;
using CatiaAider.Modules.Infrastructure.Schedule;
using CatiaAider.Modules.Infrastructure.Schedule.Contracts;
using CatiaAider.UserControls;
using Microsoft.Extensions.DependencyInjection;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;

namespace CatiaAider;

/// <summary>
/// The program's start: one container for every name the code reads it by, the module profiles,
/// the database, the islands, then the shell.
/// </summary>
public partial class App : Application
{
    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        DynamicIslandHost.Register((DynamicIslandControl)FindResource("DynamicIsland"));
        OperateTipIslandHost.Register((OperateTipIsland)FindResource("OperateTipIsland"));

        var container = AppContainer.Instance.Container;
        container.RegisterSingleton<IEventAggregator, EventAggregator>();
        container.RegisterSingleton<IRegionManager, RegionManager>();
        container.RegisterSingleton<MainViewModel>();
        // The start page and its services: one AboutViewModel for the page and its windows.
        container.RegisterSingleton<ISchedulerService, SchedulerService>();
        container.RegisterSingleton<IRemoteService, RemoteService>();
        container.RegisterSingleton<AboutViewModel>();
        container.RegisterForNavigation<AboutView, AboutViewModel>();
        // Build publishes the provider as AppContainer.Instance.SP, Global.CurrentServiceProvider and
        // CatiaServiceLocator.ServiceProvider before MainViewModel is resolved.
        ModuleCatalog.Load(container, () => AppContainer.Instance.Build());
        AppContainer.Instance.SP.GetRequiredService<CatiaAiderDataContext>().Database.EnsureCreated();

        MainWindow = container.Resolve<MainView_Pro_2>();
        MainWindow.Show();
    }
}
