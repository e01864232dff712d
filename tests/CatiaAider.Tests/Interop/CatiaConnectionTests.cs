namespace CatiaAider.Tests.Interop;

using System;
using System.Threading.Tasks;
using CatiaInterop.Shared;
using CatiaInterop.Shared.Connection;
using CatiaInterop.Shared.Interfaces;
using CatiaStandIn;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

[Collection("CATIA session")] // Catia.Instance is one for the process
public class CatiaConnectionTests
{
    [Fact]
    public void ApplicationHandedIn_IsTheSessionTheProgramResolves()
    {
        // Registered as the program's container does: the one Catia instance as ICatia.
        var services = new ServiceCollection().AddSingleton(typeof(ICatia), _ => Catia.Instance).BuildServiceProvider();
        var app = new StandInApplication();
        try
        {
            Catia.Instance.App = app;
            CatiaServiceLocator.ServiceProvider = services;

            Assert.Same(app, services.GetRequiredService<ICatia>().App);
            Assert.Same(app, CatiaServiceLocator.GetCatia().App);
        }
        finally
        {
            Catia.Instance.App = null;
            CatiaServiceLocator.ServiceProvider = null;
        }
    }

    [Fact]
    public async Task WithoutCatia_EveryConnectAnswersFalseAndKeepsTheSession()
    {
        var catia = new Catia();
        var app = new StandInApplication();
        catia.App = app;

        Assert.False(catia.GetApp());
        Task<bool> active = catia.GetActiveApp(false), rotPid = catia.GetActiveAppRotPid(true);
        Assert.NotNull(active);
        Assert.NotNull(rotPid);
        Assert.False(await active);
        Assert.False(await rotPid);
        Assert.Same(app, catia.App);
    }

    [Fact]
    public void WithoutProvider_LocatorRefusesToGuess()
    {
        Assert.Throws<InvalidOperationException>(() => CatiaServiceLocator.GetCatia());
    }
}
