/*
 * Prism module that registers HomeView as a navigation target in the container; a failure while
 * registering is only written to debug output, and initialization does no further work.
 */
using System;
using System.Diagnostics;
using System.Windows;
using CatiaAider.Modules.HomeModule.ViewModels;
using CatiaAider.Modules.HomeModule.Views;
using Prism.Ioc;

namespace CatiaAider.Modules.HomeModule;

public class HomeModuleProfile : Prism.Modularity.IModule
{
    public void OnInitialized(Prism.Ioc.IContainerProvider containerProvider)
    {
    }

    public void RegisterTypes(Prism.Ioc.IContainerRegistry containerRegistry)
    {
        try
        {
            containerRegistry.RegisterForNavigation<HomeView>();
        }
        catch (Exception ex)
        {
            Debug.WriteLine(ex);
        }
    }
}
