// Stand-in for Prism 4 (Microsoft.Practices.Prism): regions and navigation, written for this project from its callers.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Makes a region out of a control and keeps the control showing it:
    /// a ContentControl shows its one active view (the first view is activated while none is);
    /// a Selector lists the views and its selected item is the one active view;
    /// an ItemsControl lists the views, all of them active.
    /// Items a Selector or ItemsControl already holds become the region's first views.
    /// </summary>
    internal static class RegionAdapters
    {
        public static IRegion CreateRegion(DependencyObject target, string regionName)
        {
            Selector selector = target as Selector;
            if (selector != null)
            {
                return adaptSelector(selector, regionName);
            }
            ItemsControl itemsControl = target as ItemsControl;
            if (itemsControl != null)
            {
                return adaptItemsControl(itemsControl, new AllActiveRegion(regionName));
            }
            ContentControl contentControl = target as ContentControl;
            if (contentControl != null)
            {
                return adaptContentControl(contentControl, regionName);
            }
            throw new InvalidOperationException(string.Format("No region adapter for {0} (region {1}).", target.GetType(), regionName));
        }

        private static IRegion adaptContentControl(ContentControl control, string regionName)
        {
            Region region = new SingleActiveRegion(regionName);
            region.ActiveViews.CollectionChanged += (sender, e) =>
            {
                control.Content = region.ActiveViews.FirstOrDefault();
            };
            region.Views.CollectionChanged += (sender, e) =>
            {
                object first = region.Views.FirstOrDefault();
                if (first != null && !region.ActiveViews.Any())
                {
                    region.Activate(first);
                }
            };
            return region;
        }

        private static IRegion adaptSelector(Selector control, string regionName)
        {
            Region region = adaptItemsControl(control, new SingleActiveRegion(regionName));
            control.SelectionChanged += (sender, e) =>
            {
                // Selection changes of selectors inside the views bubble up here too.
                if (e.OriginalSource == control && control.SelectedItem != null && region.Views.Contains(control.SelectedItem))
                {
                    region.Activate(control.SelectedItem);
                }
            };
            region.ActiveViews.CollectionChanged += (sender, e) =>
            {
                object active = region.ActiveViews.FirstOrDefault();
                if (active != null && control.SelectedItem != active)
                {
                    control.SelectedItem = active;
                }
            };
            return region;
        }

        private static Region adaptItemsControl(ItemsControl control, Region region)
        {
            object[] items = control.Items.Cast<object>().ToArray();
            control.Items.Clear();
            foreach (object item in items)
            {
                region.Add(item);
            }
            control.ItemsSource = region.Views;
            return region;
        }
    }
}
