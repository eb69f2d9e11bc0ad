// Stand-in for Prism 4 (Microsoft.Practices.Prism): regions and navigation, written for this project from its callers.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using CommonServiceLocator;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Holds the regions by name, and the views registered for a region name before or after the
    /// region appears. The attached property RegionName turns a ContentControl, Selector or
    /// ItemsControl into a region of the manager found on it or its ancestors (attached property
    /// RegionManager), else of <see cref="DefaultRegionManager"/>.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, onRegionNameChanged));

        public static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
            "RegionManager", typeof(IRegionManager), typeof(RegionManager), new PropertyMetadata(null));

        private readonly RegionCollection _regions;
        private readonly Dictionary<string, List<Type>> _registeredViews = new Dictionary<string, List<Type>>();

        public RegionManager()
        {
            _regions = new RegionCollection(this);
        }

        /// <summary>
        /// The manager a region joins when no RegionManager is attached to its control or to any
        /// ancestor (the bootstrapper sets it before the shell is created).
        /// </summary>
        public static IRegionManager DefaultRegionManager { get; set; }

        public IRegionCollection Regions
        {
            get { return _regions; }
        }

        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        public static string GetRegionName(DependencyObject regionTarget)
        {
            return (string)regionTarget.GetValue(RegionNameProperty);
        }

        public static void SetRegionManager(DependencyObject target, IRegionManager value)
        {
            target.SetValue(RegionManagerProperty, value);
        }

        public static IRegionManager GetRegionManager(DependencyObject target)
        {
            return (IRegionManager)target.GetValue(RegionManagerProperty);
        }

        /// <summary>
        /// Remembers the view type for the region name; the view is created through the service
        /// locator and added when such a region appears, or at once if it already exists.
        /// </summary>
        internal void RegisterViewWithRegion(string regionName, Type viewType)
        {
            List<Type> viewTypes;
            if (!_registeredViews.TryGetValue(regionName, out viewTypes))
            {
                viewTypes = new List<Type>();
                _registeredViews.Add(regionName, viewTypes);
            }
            viewTypes.Add(viewType);

            if (_regions.ContainsRegionWithName(regionName))
            {
                _regions[regionName].Add(ServiceLocator.Current.GetInstance(viewType));
            }
        }

        internal void AddRegisteredViews(IRegion region)
        {
            List<Type> viewTypes;
            if (_registeredViews.TryGetValue(region.Name, out viewTypes))
            {
                foreach (Type viewType in viewTypes.ToArray())
                {
                    region.Add(ServiceLocator.Current.GetInstance(viewType));
                }
            }
        }

        /// <summary>
        /// The region is created once its control is initialised (so the items written in XAML are
        /// already there), or, if no manager can be found yet, once the control is loaded.
        /// </summary>
        private static void onRegionNameChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = target as FrameworkElement;
            if (element != null && !element.IsInitialized)
            {
                EventHandler initialized = null;
                initialized = (sender, args) =>
                {
                    element.Initialized -= initialized;
                    createRegion(element);
                };
                element.Initialized += initialized;
            }
            else
            {
                createRegion(target);
            }
        }

        private static void createRegion(DependencyObject target)
        {
            IRegionManager regionManager = findRegionManager(target);
            FrameworkElement element = target as FrameworkElement;
            if (regionManager == null && element != null)
            {
                RoutedEventHandler loaded = null;
                loaded = (sender, args) =>
                {
                    element.Loaded -= loaded;
                    regionManager = findRegionManager(element);
                    if (regionManager != null)
                    {
                        regionManager.Regions.Add(RegionAdapters.CreateRegion(element, GetRegionName(element)));
                    }
                };
                element.Loaded += loaded;
                return;
            }
            regionManager.Regions.Add(RegionAdapters.CreateRegion(target, GetRegionName(target)));
        }

        private static IRegionManager findRegionManager(DependencyObject target)
        {
            for (DependencyObject current = target; current != null; current = parentOf(current))
            {
                IRegionManager regionManager = GetRegionManager(current);
                if (regionManager != null)
                {
                    return regionManager;
                }
            }
            return DefaultRegionManager;
        }

        private static DependencyObject parentOf(DependencyObject child)
        {
            DependencyObject parent = LogicalTreeHelper.GetParent(child);
            if (parent == null && (child is Visual || child is System.Windows.Media.Media3D.Visual3D))
            {
                parent = VisualTreeHelper.GetParent(child);
            }
            return parent;
        }
    }
}
