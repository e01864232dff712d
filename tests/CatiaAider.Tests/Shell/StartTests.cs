/*
 * Checks that ModuleCatalog.Modules names exactly the concrete IModule types in the
 * CatiaAider*.dll files beside the test binary, other than the test assembly, comparing both lists
 * sorted by full name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Prism.Modularity;
using Xunit;

namespace CatiaAider.Tests.Shell;

public class StartTests
{
    /// <summary>
    /// ReflectionTypeLoadException.Types holds null where a type failed to load, so those slots are
    /// dropped and the types that did load still count.
    /// </summary>
    private static IEnumerable<Type> Loadable(Assembly assembly)
    {
        // Views cannot load here (no WPF); the profiles can.
        try { return assembly.GetTypes(); }
        catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null); }
    }

    [Fact]
    public void Catalog_holds_every_module_profile()
    {
        var profiles = Directory.GetFiles(AppContext.BaseDirectory, "CatiaAider*.dll")
            .Select(Assembly.LoadFrom)
            .Where(a => a != typeof(StartTests).Assembly)
            .SelectMany(Loadable)
            .Where(t => typeof(IModule).IsAssignableFrom(t) && !t.IsAbstract);
        Assert.Equal(profiles.Select(t => t.FullName).Order(), ModuleCatalog.Modules.Select(t => t.FullName).Order());
    }
}
