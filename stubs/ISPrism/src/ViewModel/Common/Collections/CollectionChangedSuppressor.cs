// Stand-in for ISPrism (the maker's framework): CollectionChangedSuppressor, written for this project from its callers.
using System;

namespace ISPrism.ViewModel.Common.Collections
{
    /// <summary>
    /// Holds back the collection's change notifications while in scope
    /// (<c>using (new CollectionChangedSuppressor&lt;T&gt;(collection)) { ... }</c>); at its end the
    /// listeners get one Reset if the collection changed.
    /// </summary>
    public class CollectionChangedSuppressor<T> : IDisposable
    {
        private ObservableCollectionEx<T> _collection;

        public CollectionChangedSuppressor(ObservableCollectionEx<T> collection)
        {
            _collection = collection;
            _collection.SuppressNotifications();
        }

        public void Dispose()
        {
            if (_collection == null)
            {
                return;
            }
            ObservableCollectionEx<T> collection = _collection;
            _collection = null;
            collection.ResumeNotifications();
        }
    }
}
