// Stand-in for System.Windows.Interactivity (Blend SDK): triggers and actions, written for this project from its callers.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// A collection of triggers or actions that attaches its items to the object it is attached to,
    /// the items present then and those added later, and detaches removed items.
    /// </summary>
    public abstract class AttachableCollection<T> : FreezableCollection<T> where T : DependencyObject, IAttachedObject
    {
        private readonly List<T> _attached = new List<T>();

        protected AttachableCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += onCollectionChanged;
        }

        internal DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            foreach (T item in this)
            {
                attachItem(item);
            }
        }

        internal void Detach()
        {
            foreach (T item in _attached.ToArray())
            {
                item.Detach();
            }
            _attached.Clear();
            AssociatedObject = null;
        }

        private void onCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (AssociatedObject == null)
            {
                return;
            }
            foreach (T item in _attached.ToArray())
            {
                if (!Contains(item))
                {
                    item.Detach();
                    _attached.Remove(item);
                }
            }
            foreach (T item in this)
            {
                attachItem(item);
            }
        }

        private void attachItem(T item)
        {
            if (!_attached.Contains(item))
            {
                item.Attach(AssociatedObject);
                _attached.Add(item);
            }
        }
    }

    public sealed class TriggerCollection : AttachableCollection<TriggerBase>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerCollection();
        }
    }

    public sealed class TriggerActionCollection : AttachableCollection<TriggerAction>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerActionCollection();
        }
    }
}
