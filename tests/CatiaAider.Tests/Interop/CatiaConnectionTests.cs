/*
 * Checks that, with no CATIA running, GetApp and both async connects report false, each connect
 * still returns a task, and the application that was set beforehand stays in place.
 */
namespace CatiaAider.Tests.Interop;

using System.Threading.Tasks;
using CatiaInterop.Shared;
using CatiaInterop.Shared.Connection;
using CatiaStandIn;
using Xunit;

[Collection("CATIA session")] // Catia.Instance is one for the process
public class CatiaConnectionTests
{
    [Fact]
    public async Task WithoutCatia_EveryConnectAnswersFalseAndKeepsTheSession()
    {
        var catia = new Catia();
        var app = new StandInApplication();
        catia.App = app;

        Assert.False(catia.GetApp());
        // Both tasks are taken before either one is awaited.
        Task<bool> active = catia.GetActiveApp(false), rotPid = catia.GetActiveAppRotPid(true);
        Assert.NotNull(active);
        Assert.NotNull(rotPid);
        Assert.False(await active);
        Assert.False(await rotPid);
        Assert.Same(app, catia.App);
    }
}
