// Stand-in for ISPrism (the maker's framework): the region manager extensions, written for this project from its callers.
using CommonServiceLocator;
using Microsoft.Practices.Prism.Regions;

namespace ISPrism.Region.Common.Extensions
{
    public static class RegionExtensions
    {
        /// <summary>
        /// Activates the view the region holds under <paramref name="viewName"/>; when it holds
        /// none, takes a <typeparamref name="TView"/> from the service locator, adds it to the
        /// region under that name and activates it. Repeated calls never add a second view.
        /// </summary>
        public static void AddOrActivate<TView>(this IRegionManager regionManager, string regionName, string viewName)
        {
            IRegion region = regionManager.Regions[regionName];
            object view = region.GetView(viewName);
            if (view == null)
            {
                view = ServiceLocator.Current.GetInstance<TView>();
                region.Add(view, viewName);
            }
            region.Activate(view);
        }
    }
}
