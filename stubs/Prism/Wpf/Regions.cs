// Stand-in for Prism's regions (Prism is not served here): a region is a ContentControl named in XAML
// with RegionManager.RegionName; navigating to a name shows the view registered under that name.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Prism.Ioc;
using Prism.Mvvm;

namespace Prism.Regions
{
    public interface IRegion
    {
        void RequestNavigate(string target);
    }

    public interface IRegionManager
    {
        IDictionary<string, IRegion> Regions { get; }

        void RequestNavigate(string regionName, string target);
    }

    public class RegionManager : IRegionManager
    {
        // One table for the program: regions are declared by the views' XAML, whichever manager exists.
        private static readonly Dictionary<string, IRegion> AllRegions = new();
        private static IContainerProvider _container;

        public RegionManager(IContainerProvider container) => _container = container;

        public IDictionary<string, IRegion> Regions => AllRegions;

        public void RequestNavigate(string regionName, string target) => Regions[regionName].RequestNavigate(target);

        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager),
            new PropertyMetadata(null, (d, e) => AllRegions[(string)e.NewValue] = new ContentControlRegion((string)e.NewValue, (ContentControl)d)));

        public static string GetRegionName(DependencyObject element) => (string)element.GetValue(RegionNameProperty);

        public static void SetRegionName(DependencyObject element, string value) => element.SetValue(RegionNameProperty, value);

        /// <summary>
        /// Shows one view at a time. A view is built once per name, with its view model when it has none,
        /// and shown again on the next navigation to that name, so what it holds is kept.
        /// </summary>
        private sealed class ContentControlRegion(string name, ContentControl host) : IRegion
        {
            private readonly Dictionary<string, object> _views = new();

            public void RequestNavigate(string target) => host.Dispatcher.Invoke(() =>
            {
                try
                {
                    if (!_views.TryGetValue(target, out var view))
                    {
                        view = _container.Resolve(typeof(object), target);
                        if (view is FrameworkElement { DataContext: null } element &&
                            ViewModelLocationProvider.GetViewModelType(view.GetType()) is { } viewModelType)
                            element.DataContext = _container.Resolve(viewModelType);
                        _views[target] = view;
                    }
                    host.Content = view;
                }
                catch (Exception ex)
                {
                    // As in Prism, a failed navigation leaves the region as it was.
                    Debug.WriteLine($"Navigation to {target} in {name} failed: {ex}");
                }
            });
        }
    }
}
