// Stand-in for GongSolutions.Wpf.DragDrop: the handler used when no DropHandler is set, written for this project from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// Moves an item dragged from one list into the target list at the insert index, when both
    /// collections can change and the target can hold the item.
    /// </summary>
    internal class DefaultDropHandler : IDropTarget
    {
        public void DragOver(DropInfo dropInfo)
        {
            IList target = dropInfo.TargetCollection as IList;
            if (canChange(dropInfo.SourceCollection as IList) && canChange(target) && canHold(target, dropInfo.Data))
            {
                dropInfo.Effects = DragDropEffects.Move;
                dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
            }
        }

        public void Drop(DropInfo dropInfo)
        {
            IList source = (IList)dropInfo.SourceCollection;
            IList target = (IList)dropInfo.TargetCollection;
            int index = dropInfo.InsertIndex;

            int oldIndex = source.IndexOf(dropInfo.Data);
            if (oldIndex >= 0)
            {
                source.RemoveAt(oldIndex);
                // Within one list, taking the item out shifts the later places down by one.
                if (source == target && oldIndex < index)
                {
                    index--;
                }
            }
            target.Insert(Math.Min(index, target.Count), dropInfo.Data);
        }

        private static bool canChange(IList list)
        {
            return list != null && !list.IsReadOnly && !list.IsFixedSize;
        }

        private static bool canHold(IList list, object item)
        {
            foreach (Type type in list.GetType().GetInterfaces())
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IList<>))
                {
                    return type.GetGenericArguments()[0].IsInstanceOfType(item);
                }
            }
            return true;
        }
    }
}
