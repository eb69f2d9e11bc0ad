// Stand-in for Prism 4 (Microsoft.Practices.Prism): regions and navigation, written for this project from its callers.
using System;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// A named place in the UI that holds views, some of them active (shown).
    /// </summary>
    public interface IRegion
    {
        string Name { get; }

        IViewsCollection Views { get; }

        IViewsCollection ActiveViews { get; }

        IRegionManager Add(object view);

        IRegionManager Add(object view, string viewName);

        object GetView(string viewName);

        void Activate(object view);

        void Deactivate(object view);

        void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback);
    }
}
