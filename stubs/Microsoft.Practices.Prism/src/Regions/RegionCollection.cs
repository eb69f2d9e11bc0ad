// Stand-in for Prism 4 (Microsoft.Practices.Prism): regions and navigation, written for this project from its callers.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// The regions of one <see cref="RegionManager"/>. A region added under a name already held
    /// replaces the older one (its host control was created again); each added region receives the
    /// views registered for its name.
    /// </summary>
    internal sealed class RegionCollection : IRegionCollection
    {
        private readonly RegionManager _regionManager;
        private readonly List<IRegion> _regions = new List<IRegion>();

        public RegionCollection(RegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public IRegion this[string regionName]
        {
            get
            {
                IRegion region = find(regionName);
                if (region == null)
                {
                    throw new KeyNotFoundException(string.Format("No region is named {0}.", regionName));
                }
                return region;
            }
        }

        public bool ContainsRegionWithName(string regionName)
        {
            return find(regionName) != null;
        }

        public void Add(IRegion region)
        {
            IRegion existing = find(region.Name);
            if (existing != null)
            {
                _regions.Remove(existing);
            }
            _regions.Add(region);

            Region ownRegion = region as Region;
            if (ownRegion != null)
            {
                ownRegion.RegionManager = _regionManager;
            }
            _regionManager.AddRegisteredViews(region);
        }

        public IEnumerator<IRegion> GetEnumerator()
        {
            return _regions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private IRegion find(string regionName)
        {
            return _regions.Find(r => r.Name == regionName);
        }
    }
}
