using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Prism;
using Prism.Ioc;
using Prism.Modularity;
using Xunit;

namespace CatiaAider.Tests.Shell;

public class StartTests
{
    private static readonly List<string> Steps = new();

    private class Marker { }

    private class ProbeA : IModule
    {
        public void RegisterTypes(IContainerRegistry registry)
        {
            Steps.Add("A.register");
            registry.RegisterSingleton<Marker>();
        }

        public void OnInitialized(IContainerProvider provider) => Steps.Add("A.init " + (provider.Resolve<Marker>() != null));
    }

    private class ProbeB : IModule
    {
        public void RegisterTypes(IContainerRegistry registry) => Steps.Add("B.register");

        public void OnInitialized(IContainerProvider provider) => Steps.Add("B.init");
    }

    private static IEnumerable<Type> Loadable(Assembly assembly)
    {
        // Views cannot load here (no WPF); the profiles can.
        try { return assembly.GetTypes(); }
        catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null); }
    }

    [Fact]
    public void Catalog_holds_every_module_profile_and_loads_them_as_Prism_does()
    {
        var profiles = Directory.GetFiles(AppContext.BaseDirectory, "CatiaAider*.dll")
            .Select(Assembly.LoadFrom)
            .Where(a => a != typeof(StartTests).Assembly)
            .SelectMany(Loadable)
            .Where(t => typeof(IModule).IsAssignableFrom(t) && !t.IsAbstract);
        Assert.Equal(profiles.Select(t => t.FullName).Order(), ModuleCatalog.Modules.Select(t => t.FullName).Order());

        var container = new PrismContainer(new ServiceCollection());
        ModuleCatalog.Load(container, () => { Steps.Add("build"); container.Build(); }, new[] { typeof(ProbeA), typeof(ProbeB) });
        Assert.Equal(new[] { "A.register", "B.register", "build", "A.init True", "B.init" }, Steps);
    }
}
