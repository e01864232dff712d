using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Xaml.ProgramConfig;
using CatiaAider.Servers;
using Xunit;

namespace CatiaAider.Tests;

/// <summary>
/// The server stand-ins, on a free port of this machine. The server addresses are process-wide settings, so every
/// test class that sets them joins the "Servers" collection.
/// </summary>
public abstract class ServerStandInTests : IDisposable
{
    protected readonly ServerStandIn _server;

    protected ServerStandInTests()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _server = new ServerStandIn(port);
    }

    public virtual void Dispose() => _server.Dispose();

    /// <summary>The user's settings, once read from the config API.</summary>
    protected static AppConfig Loaded()
    {
        var config = new AppConfig();
        var watch = Stopwatch.StartNew();
        while (!config.IsAlready)
        {
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "settings never loaded");
            Thread.Sleep(20);
        }
        return config;
    }
}
