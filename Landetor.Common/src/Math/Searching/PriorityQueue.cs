using System.Collections.Generic;

namespace Landetor.Common.Math.Searching
{
    /// <summary>
    /// A binary min-heap (the fast heap). Each item keeps its own position in
    /// <see cref="IIndexedObject.Index"/>, so an item whose key fell can be moved up in place.
    /// </summary>
    public class PriorityQueue<T> where T : IIndexedObject
    {
        private readonly List<T> _items = new List<T>();
        private readonly IComparer<T> _comparer;

        public PriorityQueue(IComparer<T> comparer)
        {
            _comparer = comparer;
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public void Clear()
        {
            _items.Clear();
        }

        public void Push(T item)
        {
            item.Index = _items.Count;
            _items.Add(item);
            moveUp(item.Index);
        }

        /// <summary>
        /// Removes and returns the smallest item.
        /// </summary>
        public T Pop()
        {
            var top = _items[0];
            var last = _items.Count - 1;
            swap(0, last);
            _items.RemoveAt(last);
            if (_items.Count > 0)
                moveDown(0);
            return top;
        }

        /// <summary>
        /// Restores the order after the key of an item already in the queue became smaller.
        /// </summary>
        public void Update(T item)
        {
            moveUp(item.Index);
        }

        private void moveUp(int i)
        {
            while (i > 0)
            {
                var parent = (i - 1) / 2;
                if (_comparer.Compare(_items[i], _items[parent]) >= 0)
                    break;
                swap(i, parent);
                i = parent;
            }
        }

        private void moveDown(int i)
        {
            while (true)
            {
                var smallest = i;
                var left = 2 * i + 1;
                var right = left + 1;
                if (left < _items.Count && _comparer.Compare(_items[left], _items[smallest]) < 0)
                    smallest = left;
                if (right < _items.Count && _comparer.Compare(_items[right], _items[smallest]) < 0)
                    smallest = right;
                if (smallest == i)
                    break;
                swap(i, smallest);
                i = smallest;
            }
        }

        private void swap(int i, int j)
        {
            var item = _items[i];
            _items[i] = _items[j];
            _items[j] = item;
            _items[i].Index = i;
            _items[j].Index = j;
        }
    }
}
