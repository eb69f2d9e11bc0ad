// Stand-in for GongSolutions.Wpf.DragDrop: DropTargetAdorners and the insertion adorner, written for this project from its callers.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// Adorner types a drop handler can put in <see cref="DropInfo.DropTargetAdorner"/>.
    /// </summary>
    public static class DropTargetAdorners
    {
        /// <summary>
        /// A line drawn where the dragged item would be inserted.
        /// </summary>
        public static Type Insert
        {
            get { return typeof(DropTargetInsertionAdorner); }
        }
    }

    /// <summary>
    /// Draws a line before the item at <see cref="DropInfo.InsertIndex"/> (after the last item when
    /// the index is past the end), across a vertical list or down a horizontal one.
    /// </summary>
    internal class DropTargetInsertionAdorner : Adorner
    {
        private static readonly Pen _pen = createPen();

        public DropTargetInsertionAdorner(UIElement adornedElement, DropInfo dropInfo)
            : base(adornedElement)
        {
            DropInfo = dropInfo;
            IsHitTestVisible = false;
        }

        public DropInfo DropInfo { get; set; }

        protected override void OnRender(DrawingContext drawingContext)
        {
            ItemsControl itemsControl = AdornedElement as ItemsControl;
            if (itemsControl == null || DropInfo == null)
            {
                return;
            }

            int count = itemsControl.Items.Count;
            int index = Math.Min(DropInfo.InsertIndex, count);
            FrameworkElement container = count == 0 ? null
                : itemsControl.ItemContainerGenerator.ContainerFromIndex(index < count ? index : count - 1) as FrameworkElement;
            if (container == null)
            {
                // An empty list (or an item scrolled out of view): the line goes along the top.
                if (count == 0)
                {
                    drawingContext.DrawLine(_pen, new Point(0, 0), new Point(itemsControl.ActualWidth, 0));
                }
                return;
            }

            Rect bounds = container.TransformToAncestor(itemsControl).TransformBounds(new Rect(container.RenderSize));
            bool after = index == count;
            if (DragDrop.IsHorizontal(container))
            {
                double x = after ? bounds.Right : bounds.Left;
                drawingContext.DrawLine(_pen, new Point(x, bounds.Top), new Point(x, bounds.Bottom));
            }
            else
            {
                double y = after ? bounds.Bottom : bounds.Top;
                drawingContext.DrawLine(_pen, new Point(bounds.Left, y), new Point(bounds.Right, y));
            }
        }

        private static Pen createPen()
        {
            Pen pen = new Pen(Brushes.Gray, 2);
            pen.Freeze();
            return pen;
        }
    }
}
