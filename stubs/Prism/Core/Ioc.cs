// Stand-in for Prism's container abstraction and modules (Prism is not served here), handing on to
// Microsoft.Extensions.DependencyInjection. Written from the calls CatiaAider makes.
using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Prism.Ioc;
using Prism.Mvvm;

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);

        object Resolve(Type type, string name);
    }

    public interface IContainerRegistry
    {
        IContainerRegistry Register(Type from, Type to);

        IContainerRegistry Register(Type from, Type to, string name);

        IContainerRegistry RegisterSingleton(Type from, Type to);

        IContainerRegistry RegisterInstance(Type type, object instance);

        bool IsRegistered(Type type, string name);
    }

    public static class ContainerExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));

        public static T Resolve<T>(this IContainerProvider provider, string name) => (T)provider.Resolve(typeof(T), name);

        /// <summary>Transient: each resolve builds a new instance.</summary>
        public static IContainerRegistry Register<T>(this IContainerRegistry registry) => registry.Register(typeof(T), typeof(T));

        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom =>
            registry.Register(typeof(TFrom), typeof(TTo));

        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry registry) => registry.RegisterSingleton(typeof(T), typeof(T));

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom =>
            registry.RegisterSingleton(typeof(TFrom), typeof(TTo));

        public static IContainerRegistry RegisterInstance<T>(this IContainerRegistry registry, T instance) =>
            registry.RegisterInstance(typeof(T), instance);

        /// <summary>Makes the view a navigation target under the name (the view's class name by default).</summary>
        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry registry, string name = null) =>
            registry.Register(typeof(object), typeof(TView), name ?? typeof(TView).Name);

        /// <summary>As above, and the view gets this view model instead of the one its name points to.</summary>
        public static IContainerRegistry RegisterForNavigation<TView, TViewModel>(this IContainerRegistry registry, string name = null)
        {
            ViewModelLocationProvider.Register(typeof(TView), typeof(TViewModel));
            return registry.RegisterForNavigation<TView>(name);
        }
    }
}

namespace Prism.Modularity
{
    /// <summary>Loading a module: RegisterTypes on every module, then the container is built, then OnInitialized.</summary>
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);

        void OnInitialized(IContainerProvider containerProvider);
    }
}

namespace Prism
{
    /// <summary>
    /// The container: registrations go into a ServiceCollection until <see cref="Build"/>; then it resolves
    /// from the provider. Every instance it builds from a type (registered, named or not registered at
    /// all) is handed to <c>created</c> once, right after its constructor.
    /// </summary>
    public class PrismContainer : IContainerRegistry, IContainerProvider
    {
        private readonly IServiceCollection _services;
        private readonly Action<object> _created;

        public PrismContainer(IServiceCollection services, Action<object> created = null)
        {
            _services = services;
            _created = created;
            services.AddSingleton<IContainerProvider>(this);
            services.AddSingleton<IContainerRegistry>(this);
        }

        public IServiceProvider Provider { get; private set; }

        public ServiceProvider Build()
        {
            var provider = _services.BuildServiceProvider();
            Provider = provider;
            return provider;
        }

        private object Create(IServiceProvider provider, Type type)
        {
            var instance = ActivatorUtilities.CreateInstance(provider, type);
            _created?.Invoke(instance);
            return instance;
        }

        public IContainerRegistry Register(Type from, Type to)
        {
            _services.AddTransient(from, sp => Create(sp, to));
            return this;
        }

        public IContainerRegistry Register(Type from, Type to, string name)
        {
            _services.AddKeyedTransient(from, name, (sp, _) => Create(sp, to));
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            _services.AddSingleton(from, sp => Create(sp, to));
            return this;
        }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            _services.AddSingleton(type, instance);
            return this;
        }

        public bool IsRegistered(Type type, string name) =>
            _services.Any(d => d.ServiceType == type && Equals(d.ServiceKey, name));

        /// <summary>A type that is not registered but can be built is built from the registered ones.</summary>
        public object Resolve(Type type) => Provider.GetService(type) ?? Create(Provider, type);

        public object Resolve(Type type, string name) => Provider.GetRequiredKeyedService(type, name);
    }
}
