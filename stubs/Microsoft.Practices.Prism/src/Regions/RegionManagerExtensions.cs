// Stand-in for Prism 4 (Microsoft.Practices.Prism): regions and navigation, written for this project from its callers.
using System;
using System.Diagnostics;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// View registration and navigation by region name.
    /// </summary>
    public static class RegionManagerExtensions
    {
        /// <summary>
        /// The view (resolved through the service locator) is added to the region when it appears,
        /// or at once if it already exists.
        /// </summary>
        public static IRegionManager RegisterViewWithRegion(this IRegionManager regionManager, string regionName, Type viewType)
        {
            ((RegionManager)regionManager).RegisterViewWithRegion(regionName, viewType);
            return regionManager;
        }

        /// <summary>
        /// Navigates the region to the view exported under the contract name given by the Uri (see
        /// IRegion.RequestNavigate). A missing region throws; a failed navigation is traced.
        /// </summary>
        public static void RequestNavigate(this IRegionManager regionManager, string regionName, Uri source)
        {
            regionManager.Regions[regionName].RequestNavigate(source, result =>
            {
                if (result.Error != null)
                {
                    Trace.TraceError("Navigation of region {0} to {1} failed: {2}", regionName, source, result.Error);
                }
            });
        }

        public static void RequestNavigate(this IRegionManager regionManager, string regionName, string source)
        {
            RequestNavigate(regionManager, regionName, new Uri(source, UriKind.RelativeOrAbsolute));
        }
    }
}
