// Stand-in for Prism 4 (Microsoft.Practices.Prism): regions and navigation, written for this project from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonServiceLocator;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// A region: its views in sort-hint order, the active ones, and the names views were added under.
    /// Any number of views may be active.
    /// </summary>
    internal class Region : IRegion
    {
        private readonly ViewsCollection _views = new ViewsCollection();
        private readonly ViewsCollection _activeViews = new ViewsCollection();
        private readonly Dictionary<string, object> _namedViews = new Dictionary<string, object>();

        public Region(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// The manager holding this region; set when the region is added to its Regions.
        /// </summary>
        public IRegionManager RegionManager { get; set; }

        public IViewsCollection Views
        {
            get { return _views; }
        }

        public IViewsCollection ActiveViews
        {
            get { return _activeViews; }
        }

        public IRegionManager Add(object view)
        {
            return Add(view, null);
        }

        public virtual IRegionManager Add(object view, string viewName)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            if (_views.Contains(view))
            {
                throw new InvalidOperationException(string.Format("The view is already in the region {0}.", Name));
            }
            if (viewName != null)
            {
                if (_namedViews.ContainsKey(viewName))
                {
                    throw new InvalidOperationException(string.Format("The region {0} already holds a view named {1}.", Name, viewName));
                }
                _namedViews.Add(viewName, view);
            }
            _views.Insert(sortedIndex(view), view);
            return RegionManager;
        }

        public object GetView(string viewName)
        {
            object view;
            _namedViews.TryGetValue(viewName, out view);
            return view;
        }

        public virtual void Activate(object view)
        {
            if (!_views.Contains(view))
            {
                throw new ArgumentException(string.Format("The view is not in the region {0}.", Name), "view");
            }
            if (!_activeViews.Contains(view))
            {
                _activeViews.Insert(_activeViews.Count, view);
            }
        }

        public void Deactivate(object view)
        {
            _activeViews.Remove(view);
        }

        /// <summary>
        /// Shows the view named by the target: a view of the region added under that name or whose
        /// type has that name is reused if it (or else its DataContext) accepts the navigation
        /// through INavigationAware.IsNavigationTarget; otherwise the view exported under that
        /// contract name is resolved through the service locator and added. The active views hear
        /// OnNavigatedFrom, then the view is activated and hears OnNavigatedTo (each on the view and
        /// on its DataContext). Failures reach the callback as the result's Error.
        /// </summary>
        public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback)
        {
            NavigationContext context = new NavigationContext(target);
            try
            {
                string viewName = target.OriginalString;
                int query = viewName.IndexOf('?');
                if (query >= 0)
                {
                    viewName = viewName.Substring(0, query);
                }

                object[] previousViews = _activeViews.ToArray();
                object view = findNavigationTarget(viewName, context);
                if (view == null)
                {
                    view = ServiceLocator.Current.GetInstance(typeof(object), viewName);
                    Add(view, GetView(viewName) == null ? viewName : null);
                }

                foreach (object previous in previousViews)
                {
                    notify(previous, n => n.OnNavigatedFrom(context));
                }
                Activate(view);
                notify(view, n => n.OnNavigatedTo(context));
            }
            catch (Exception e)
            {
                navigationCallback(new NavigationResult(context, e));
                return;
            }
            navigationCallback(new NavigationResult(context, true));
        }

        private object findNavigationTarget(string viewName, NavigationContext context)
        {
            object named = GetView(viewName);
            foreach (object candidate in _views.ToArray())
            {
                if (candidate != named && candidate.GetType().Name != viewName && candidate.GetType().FullName != viewName)
                {
                    continue;
                }
                INavigationAware navigationAware = candidate as INavigationAware ?? dataContextOf(candidate) as INavigationAware;
                if (navigationAware == null || navigationAware.IsNavigationTarget(context))
                {
                    return candidate;
                }
            }
            return null;
        }

        private static void notify(object view, Action<INavigationAware> call)
        {
            INavigationAware navigationAware = view as INavigationAware;
            if (navigationAware != null)
            {
                call(navigationAware);
            }
            INavigationAware dataContext = dataContextOf(view) as INavigationAware;
            if (dataContext != null && dataContext != navigationAware)
            {
                call(dataContext);
            }
        }

        private static object dataContextOf(object view)
        {
            FrameworkElement element = view as FrameworkElement;
            return element != null ? element.DataContext : null;
        }

        /// <summary>
        /// Where a view goes by its ViewSortHint (see <see cref="ViewSortHintAttribute"/>).
        /// </summary>
        private int sortedIndex(object view)
        {
            string hint = sortHintOf(view);
            for (int i = 0; i < _views.Count; i++)
            {
                string other = sortHintOf(_views[i]);
                if (other != null && (hint == null || string.CompareOrdinal(hint, other) < 0))
                {
                    return i;
                }
            }
            return _views.Count;
        }

        private static string sortHintOf(object view)
        {
            ViewSortHintAttribute attribute = (ViewSortHintAttribute)Attribute.GetCustomAttribute(view.GetType(), typeof(ViewSortHintAttribute));
            return attribute != null ? attribute.Hint : null;
        }
    }

    /// <summary>
    /// A region showing one view at a time: activating a view deactivates the others.
    /// </summary>
    internal class SingleActiveRegion : Region
    {
        public SingleActiveRegion(string name)
            : base(name)
        {
        }

        public override void Activate(object view)
        {
            foreach (object active in ActiveViews.ToArray())
            {
                if (active != view)
                {
                    Deactivate(active);
                }
            }
            base.Activate(view);
        }
    }

    /// <summary>
    /// A region showing all its views: every view is active from the moment it is added.
    /// </summary>
    internal class AllActiveRegion : Region
    {
        public AllActiveRegion(string name)
            : base(name)
        {
        }

        public override IRegionManager Add(object view, string viewName)
        {
            IRegionManager manager = base.Add(view, viewName);
            Activate(view);
            return manager;
        }
    }
}
