// Stand-in for GongSolutions.Wpf.DragDrop: the DragDrop attached properties, written for this project from its callers.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// Attached properties that make an ItemsControl a drag source (the item under the mouse is
    /// dragged after a small move) and a drop target (each drag over or drop is described by a
    /// <see cref="DropInfo"/> and handed to its <see cref="IDropTarget"/> handler).
    /// </summary>
    public static class DragDrop
    {
        private const string DataFormat = "GongSolutions.Wpf.DragDrop";

        // A drag is started from one place at a time, so the pending drag and the shown adorner
        // are kept here rather than per element.
        private static ItemsControl _dragSource;
        private static object _dragItem;
        private static Point _dragStartPosition;
        private static Adorner _dropTargetAdorner;

        #region Attached properties

        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDrop),
                new UIPropertyMetadata(false, isDragSourceChanged));

        public static bool GetIsDragSource(UIElement target)
        {
            return (bool)target.GetValue(IsDragSourceProperty);
        }

        public static void SetIsDragSource(UIElement target, bool value)
        {
            target.SetValue(IsDragSourceProperty, value);
        }

        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDrop),
                new UIPropertyMetadata(false, isDropTargetChanged));

        public static bool GetIsDropTarget(UIElement target)
        {
            return (bool)target.GetValue(IsDropTargetProperty);
        }

        public static void SetIsDropTarget(UIElement target, bool value)
        {
            target.SetValue(IsDropTargetProperty, value);
        }

        /// <summary>
        /// The handler of drags over and drops on the target.
        /// </summary>
        public static readonly DependencyProperty DropHandlerProperty =
            DependencyProperty.RegisterAttached("DropHandler", typeof(IDropTarget), typeof(DragDrop));

        public static IDropTarget GetDropHandler(UIElement target)
        {
            return (IDropTarget)target.GetValue(DropHandlerProperty);
        }

        public static void SetDropHandler(UIElement target, IDropTarget value)
        {
            target.SetValue(DropHandlerProperty, value);
        }

        #endregion

        #region Drag source

        private static void isDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = (UIElement)d;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += dragSource_PreviewMouseLeftButtonDown;
                element.PreviewMouseMove += dragSource_PreviewMouseMove;
                element.PreviewMouseLeftButtonUp += dragSource_PreviewMouseLeftButtonUp;
            }
            else
            {
                element.PreviewMouseLeftButtonDown -= dragSource_PreviewMouseLeftButtonDown;
                element.PreviewMouseMove -= dragSource_PreviewMouseMove;
                element.PreviewMouseLeftButtonUp -= dragSource_PreviewMouseLeftButtonUp;
            }
        }

        private static void dragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragSource = null;
            _dragItem = null;

            // Only a press on an item starts a drag; a press on the scroll bar or the empty area
            // does not.
            ItemsControl itemsControl = sender as ItemsControl;
            DependencyObject container = itemsControl == null ? null : getContainer(itemsControl, e.OriginalSource);
            if (container == null)
            {
                return;
            }
            _dragSource = itemsControl;
            _dragItem = itemsControl.ItemContainerGenerator.ItemFromContainer(container);
            _dragStartPosition = e.GetPosition(itemsControl);
        }

        private static void dragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_dragSource == null || _dragSource != sender || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Vector moved = e.GetPosition(_dragSource) - _dragStartPosition;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            ItemsControl source = _dragSource;
            DragPayload payload = new DragPayload(_dragItem);
            _dragSource = null;
            _dragItem = null;
            // Blocks until the item is dropped or the drag is cancelled.
            System.Windows.DragDrop.DoDragDrop(source, new DataObject(DataFormat, payload), DragDropEffects.Copy | DragDropEffects.Move);
        }

        private static void dragSource_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _dragSource = null;
            _dragItem = null;
        }

        #endregion

        #region Drop target

        private static void isDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = (UIElement)d;
            if ((bool)e.NewValue)
            {
                element.AllowDrop = true;
                element.PreviewDragEnter += dropTarget_PreviewDragOver;
                element.PreviewDragOver += dropTarget_PreviewDragOver;
                element.PreviewDragLeave += dropTarget_PreviewDragLeave;
                element.PreviewDrop += dropTarget_PreviewDrop;
            }
            else
            {
                element.AllowDrop = false;
                element.PreviewDragEnter -= dropTarget_PreviewDragOver;
                element.PreviewDragOver -= dropTarget_PreviewDragOver;
                element.PreviewDragLeave -= dropTarget_PreviewDragLeave;
                element.PreviewDrop -= dropTarget_PreviewDrop;
            }
        }

        private static void dropTarget_PreviewDragOver(object sender, DragEventArgs e)
        {
            UIElement target = (UIElement)sender;
            DropInfo dropInfo = createDropInfo(target, e);
            GetDropHandler(target).DragOver(dropInfo);

            // The adorner is made anew on every move, so it follows the insert index.
            removeAdorner();
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(target);
            if (dropInfo.DropTargetAdorner != null && layer != null)
            {
                _dropTargetAdorner = (Adorner)Activator.CreateInstance(dropInfo.DropTargetAdorner, target, dropInfo);
                layer.Add(_dropTargetAdorner);
            }

            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }

        private static void dropTarget_PreviewDragLeave(object sender, DragEventArgs e)
        {
            removeAdorner();
            e.Handled = true;
        }

        private static void dropTarget_PreviewDrop(object sender, DragEventArgs e)
        {
            removeAdorner();
            UIElement target = (UIElement)sender;
            GetDropHandler(target).Drop(createDropInfo(target, e));
            e.Handled = true;
        }

        /// <summary>
        /// Describes the drag at the mouse: the dragged item and the index
        /// before the item under the mouse, or after it when the mouse is on its second half (at the
        /// end when the mouse is on no item).
        /// </summary>
        private static DropInfo createDropInfo(UIElement target, DragEventArgs e)
        {
            DragPayload payload = e.Data.GetDataPresent(DataFormat) ? e.Data.GetData(DataFormat) as DragPayload : null;
            ItemsControl itemsControl = target as ItemsControl;
            int insertIndex = 0;
            if (itemsControl != null)
            {
                insertIndex = itemsControl.Items.Count;
                FrameworkElement container = getContainer(itemsControl, e.OriginalSource) as FrameworkElement;
                if (container != null)
                {
                    insertIndex = itemsControl.ItemContainerGenerator.IndexFromContainer(container);
                    Point position = e.GetPosition(container);
                    if (IsHorizontal(container) ? position.X > container.ActualWidth / 2 : position.Y > container.ActualHeight / 2)
                    {
                        insertIndex++;
                    }
                }
            }
            return payload != null
                ? new DropInfo(payload.Item, insertIndex)
                : new DropInfo(e.Data, insertIndex);
        }

        private static void removeAdorner()
        {
            if (_dropTargetAdorner == null)
            {
                return;
            }
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(_dropTargetAdorner.AdornedElement);
            if (layer != null)
            {
                layer.Remove(_dropTargetAdorner);
            }
            _dropTargetAdorner = null;
        }

        #endregion

        #region Helpers

        private static DependencyObject getContainer(ItemsControl itemsControl, object originalSource)
        {
            DependencyObject element = originalSource as DependencyObject;
            return element == null ? null : ItemsControl.ContainerFromElement(itemsControl, element);
        }

        /// <summary>
        /// True when the container's panel lays items out from left to right.
        /// </summary>
        internal static bool IsHorizontal(DependencyObject container)
        {
            Panel panel = VisualTreeHelper.GetParent(container) as Panel;
            return panel != null && (Orientation)panel.GetValue(StackPanel.OrientationProperty) == Orientation.Horizontal;
        }

        /// <summary>
        /// What a drag started here carries: the item.
        /// </summary>
        private class DragPayload
        {
            public DragPayload(object item)
            {
                Item = item;
            }

            public object Item { get; private set; }
        }

        #endregion
    }
}
