// Stand-in for Prism 4 (Microsoft.Practices.Prism): regions and navigation, written for this project from its callers.

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Implemented by a view or its DataContext to take part in navigation.
    /// </summary>
    public interface INavigationAware
    {
        /// <summary>
        /// Whether this existing view may be reused for the navigation request.
        /// </summary>
        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedTo(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }
}
