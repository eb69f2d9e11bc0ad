// Stand-in for GongSolutions.Wpf.DragDrop: DropInfo, written for this project from its callers.
using System;
using System.Collections;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// What is being dropped where. The handler reads the data and the target and sets
    /// <see cref="Effects"/> (None until a handler accepts the data) and
    /// <see cref="DropTargetAdorner"/>.
    /// </summary>
    public class DropInfo
    {
        internal DropInfo(object data, IEnumerable sourceCollection, IEnumerable targetCollection, int insertIndex)
        {
            Data = data;
            SourceCollection = sourceCollection;
            TargetCollection = targetCollection;
            InsertIndex = insertIndex;
            Effects = DragDropEffects.None;
        }

        /// <summary>
        /// The dragged item, or the drag's IDataObject when the drag did not start in a drag source
        /// of this library.
        /// </summary>
        public object Data { get; private set; }

        public DragDropEffects Effects { get; set; }

        /// <summary>
        /// The adorner type shown on the target while dragging over it (e.g.
        /// <see cref="DropTargetAdorners.Insert"/>); null shows none.
        /// </summary>
        public Type DropTargetAdorner { get; set; }

        /// <summary>
        /// The index in <see cref="TargetCollection"/> at which the data would be inserted.
        /// </summary>
        public int InsertIndex { get; private set; }

        /// <summary>
        /// The target ItemsControl's ItemsSource (its Items when it has none).
        /// </summary>
        public IEnumerable TargetCollection { get; private set; }

        /// <summary>
        /// The collection the item was dragged from, for the default handler.
        /// </summary>
        internal IEnumerable SourceCollection { get; private set; }
    }
}
