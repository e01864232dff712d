using System.Collections.Concurrent;
using System.Windows.Xaml.Using;
using Microsoft.Extensions.DependencyInjection;

namespace System.Windows.Xaml.Providers;

/// <summary>
/// One shared instance of T: the one registered in <see cref="ProviderContainer"/>, else the program's
/// service of that type, else a new one; the first answer is kept for every later call.
/// </summary>
public static class Provider<T> where T : class
{
    public static T GetOrAdd() => ProviderContainer.GetInstance().GetOrAdd<T>();
}

/// <summary>
/// The instances <see cref="Provider{T}"/> hands out, one per type; RegisterInstance puts (or replaces) one.
/// </summary>
public class ProviderContainer
{
    private static readonly ProviderContainer Instance = new();

    private readonly ConcurrentDictionary<Type, object> _instances = new();

    public static ProviderContainer GetInstance() => Instance;

    public void RegisterInstance<T>(T instance) => _instances[typeof(T)] = instance;

    /// <summary>The instance registered for T, or default when there is none.</summary>
    public T Resolve<T>() => _instances.TryGetValue(typeof(T), out var instance) ? (T)instance : default;

    public T GetOrAdd<T>() where T : class => (T)_instances.GetOrAdd(typeof(T), Create);

    private static object Create(Type type)
    {
        var services = Global.CurrentServiceProvider;
        if (services == null) return Activator.CreateInstance(type);
        return ActivatorUtilities.GetServiceOrCreateInstance(services, type);
    }
}
