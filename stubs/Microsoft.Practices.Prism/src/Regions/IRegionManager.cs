// Stand-in for Prism 4 (Microsoft.Practices.Prism): regions and navigation, written for this project from its callers.

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Holds the regions the views are shown in, by name.
    /// </summary>
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }
}
