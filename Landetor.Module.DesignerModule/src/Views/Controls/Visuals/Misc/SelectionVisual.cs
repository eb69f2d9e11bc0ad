/*
 * Draws a dashed frame around one selected visual, with a small white square on each corner, and
 * recomputes the frame from that visual's descendant bounds. Assigning SourceVisual moves the
 * selection flag and the shape-change subscription from the old visual to the new one, then draws
 * at once. Scene scale changes redraw the frame. Scene translation changes only replace this
 * visual's Transform with the provider's translation.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Landetor.Common.Designer.Scene;
using Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.Misc
{
    internal class SelectionVisual : DrawingVisual
    {
        /// <summary>
        /// Pens and sizes are static, so every instance shares them. createSelectionPen fills them
        /// on first construction only.
        /// </summary>
        static private Pen selectionPen;
        static private Pen selectionBoxPen;
        static private double selectionPenBaseThickness;
        static private double selectionBoxSize;

        IDesignerTransformProvider _transformProvider;
        
        Rect _currentRect;

        BaseVisual _sourceVisual;
        public BaseVisual SourceVisual
        {
            get { return _sourceVisual; }
            set
            {
                if (_sourceVisual != null)
                {
                    // Detaches from the previous visual before replacing it, so that visual no
                    // longer redraws this frame and is marked unselected.
                    _sourceVisual.VisualShapeChanged -= new EventHandler(sourceVisualChanged);
                    _sourceVisual.Selected(false);
                }
                _sourceVisual = value;
                if (_sourceVisual != null)
                {
                    _sourceVisual.VisualShapeChanged += new EventHandler(sourceVisualChanged);
                    _sourceVisual.Selected(true);
                    // Draws immediately rather than waiting for the first shape change.
                    sourceVisualChanged(null, EventArgs.Empty);
                }
                else
                {
                    // Empties the drawing so no frame or handles stay on screen.
                    RenderOpen().Close();
                }
            }
        }

        public SelectionVisual(IDesignerTransformProvider transformProvider)
        {
            createSelectionPen();
            _transformProvider = transformProvider;
            _transformProvider.SceneScaleChanged += new EventHandler(_transformProvider_SceneScaleChanged);
            _transformProvider.SceneTranslationChanged += new EventHandler(_transformProvider_SceneTranslationChanged);
        }

        void _transformProvider_SceneTranslationChanged(object sender, EventArgs e)
        {
            Transform = _transformProvider.SceneToVisualTranslation;
        }

        void _transformProvider_SceneScaleChanged(object sender, EventArgs e)
        {
            sourceVisualChanged(sender, e);
        }

        private void sourceVisualChanged(object source, EventArgs args)
        {
            if (_sourceVisual == null) { return; }

            // Bounds come from the source's descendants, so the frame follows whatever the source
            // currently draws.
            _currentRect = VisualTreeHelper.GetDescendantBounds(_sourceVisual);

            using (var dc = RenderOpen()) //open DrawingContext
            {
                dc.DrawRectangle(null, selectionPen, _currentRect);
                // Shifting each corner back by half the box size centers the 6-unit square on the
                // corner. A corner at (10, 20) yields the square (7, 17, 6, 6).
                var gap = new Vector(selectionBoxSize / 2, selectionBoxSize / 2);
                var sz = new Size(selectionBoxSize, selectionBoxSize);
                dc.DrawRectangle(Brushes.White, selectionBoxPen, new Rect(_currentRect.TopLeft - gap, sz));
                dc.DrawRectangle(Brushes.White, selectionBoxPen, new Rect(_currentRect.TopRight - gap, sz));
                dc.DrawRectangle(Brushes.White, selectionBoxPen, new Rect(_currentRect.BottomRight - gap, sz));
                dc.DrawRectangle(Brushes.White, selectionBoxPen, new Rect(_currentRect.BottomLeft - gap, sz));
            }
        }
        
        private void createSelectionPen()
        {
            if (selectionPen == null)
            {
                selectionPenBaseThickness = 1.2;
                // The box size is five times the base thickness: 1.2 × 5 = 6.
                selectionBoxSize = selectionPenBaseThickness * 5;
                //pen
                selectionPen = new Pen(Brushes.Black, selectionPenBaseThickness);
                selectionPen.DashCap = PenLineCap.Round;
                // Dash and gap lengths are multiples of the pen thickness, which gives dashes of
                // 1.2 units and gaps of 2.4 units.
                selectionPen.DashStyle = new DashStyle(new double[] { 1, 2 }, selectionPenBaseThickness * 3 / 2);

                //box pen
                selectionBoxPen = new Pen(Brushes.Black, selectionPenBaseThickness / 2);
            }
        }
    }
}
