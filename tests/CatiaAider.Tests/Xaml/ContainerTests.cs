/*
 * Builds the application container and checks that its service provider is published on
 * AppContainer, Global and CatiaServiceLocator, and that resolving a MyBindableBase view model
 * injects its services, runs FinalAction once and sets its Container.
 */
using System;
using System.Windows.Xaml;
using System.Windows.Xaml.Authorize;
using System.Windows.Xaml.CareTips;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.ProgramConfig;
using System.Windows.Xaml.Service;
using System.Windows.Xaml.Using;
using AutoMapper;
using CatiaAider.Domain.Context;
using CatiaAider.Domain.IService;
using CatiaInterop.Shared;
using CatiaInterop.Shared.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Prism.Ioc;
using Xunit;

namespace CatiaAider.Tests.Xaml;

public class ContainerTests
{
    /// <summary>
    /// Counts FinalAction calls and records whether the ILogService from the constructor was
    /// already there when FinalAction ran.
    /// </summary>
    private class ProbeViewModel : MyBindableBase
    {
        private readonly ILogService _log;
        public int FinalActions;
        public bool LogWasThere;

        public ProbeViewModel(ILogService log) => _log = log;

        public override void FinalAction()
        {
            FinalActions++;
            LogWasThere = _log != null;
        }
    }

    [Fact]
    public void Container_is_published_under_each_name_and_finishes_each_view_model_it_builds()
    {
        var sp = AppContainer.Instance.Build();
        Assert.Same(sp, AppContainer.Instance.SP);
        Assert.Same(sp, Global.CurrentServiceProvider);
        Assert.Same(sp, CatiaServiceLocator.ServiceProvider);

        var viewModel = AppContainer.Instance.Container.Resolve<ProbeViewModel>();
        Assert.Equal(1, viewModel.FinalActions);
        Assert.True(viewModel.LogWasThere);
        // The view model's Container is the IContainerProvider the provider itself resolves.
        Assert.Same(sp.GetService<IContainerProvider>(), viewModel.Container);
    }
}
