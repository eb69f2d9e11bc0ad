// Stand-in for ISPrism (the maker's framework): ObservableCollectionEx, written for this project from its callers.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace ISPrism.ViewModel.Common.Collections
{
    /// <summary>
    /// An ObservableCollection whose change notifications a <see cref="CollectionChangedSuppressor{T}"/>
    /// can hold back. It adds no serialized state, so it keeps the plain collection contract.
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        private int _suppressCount;
        private bool _changedWhileSuppressed;

        public ObservableCollectionEx()
        {
        }

        public ObservableCollectionEx(IEnumerable<T> collection)
            : base(collection)
        {
        }

        internal void SuppressNotifications()
        {
            _suppressCount++;
        }

        /// <summary>
        /// Ends one suppression. When the last one ends and something changed meanwhile, the
        /// listeners get Count, the indexer and a single Reset.
        /// </summary>
        internal void ResumeNotifications()
        {
            _suppressCount--;
            if (_suppressCount > 0 || !_changedWhileSuppressed)
            {
                return;
            }
            _changedWhileSuppressed = false;
            base.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            base.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            base.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_suppressCount > 0)
            {
                _changedWhileSuppressed = true;
                return;
            }
            base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_suppressCount > 0)
            {
                return;
            }
            base.OnPropertyChanged(e);
        }
    }
}
