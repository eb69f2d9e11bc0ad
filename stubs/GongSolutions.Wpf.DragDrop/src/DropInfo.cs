// Stand-in for GongSolutions.Wpf.DragDrop: DropInfo, written for this project from its callers.
using System;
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
        internal DropInfo(object data, int insertIndex)
        {
            Data = data;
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
        /// The index in the target's items at which the data would be inserted.
        /// </summary>
        public int InsertIndex { get; private set; }
    }
}
