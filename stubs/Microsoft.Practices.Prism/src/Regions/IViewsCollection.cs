// Stand-in for Prism 4 (Microsoft.Practices.Prism): regions and navigation, written for this project from its callers.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// A read-only, observable list of a region's views.
    /// </summary>
    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
        bool Contains(object value);
    }
}
