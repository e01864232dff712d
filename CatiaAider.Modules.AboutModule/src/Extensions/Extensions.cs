using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Xaml;
using Microsoft.Extensions.DependencyInjection;

namespace CatiaAider.Extensions.Infrastructure
{
    /// <summary>Facts about the running program.</summary>
    public static class AssemblyHelper
    {
        private static Assembly Program => Assembly.GetEntryAssembly() ?? typeof(AssemblyHelper).Assembly;

        public static string DescriptionAttribute =>
            Program.GetCustomAttribute<AssemblyDescriptionAttribute>()?.Description ?? Program.GetName().Name;

        public static string Version => Program.GetName().Version?.ToString();

        /// <summary>The program's folder.</summary>
        public static string ExecutableAssemblyLocation => AppContext.BaseDirectory;
    }

    public static class Execute
    {
        /// <summary>Runs the action on the UI thread (at once when already there or when there is no UI).</summary>
        public static void OnUiThread(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess()) action();
            else dispatcher.Invoke(action);
        }
    }

    public static class EnumExtensions
    {
        /// <summary>The value's [Description] text, else its name.</summary>
        public static string GetDescription(this Enum value) =>
            value.GetType().GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
    }
}

namespace CatiaAider.Extensions.Ioc
{
    /// <summary>The program's container as the About module reads it: AppContainer's, which the start builds.</summary>
    public static class App
    {
        public static IServiceProvider Container => AppContainer.Instance.SP;
    }

    public static class IocExtensions
    {
        /// <summary>The registered service, else a new instance made from the registered ones.</summary>
        public static T Resolve<T>(this IServiceProvider provider) => ActivatorUtilities.GetServiceOrCreateInstance<T>(provider);
    }
}
