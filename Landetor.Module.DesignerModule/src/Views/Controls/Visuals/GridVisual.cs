/*
 * Draws the designer's background grid as a WPF drawing visual. A change of grid size, visibility,
 * bounds or the transform provider's scene scale redraws the whole drawing; when hidden, the
 * drawing is emptied. Lines start at the visual position of the scene bounds' top-left corner and
 * go outward in both directions: thin lines every grid step, and a bold line through that corner.
 * All lines are clipped to the container rectangle.
 */
using System;
using System.Windows.Media;
using System.Windows;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals
{
    class GridVisual : DrawingVisual
    {
        /// <summary>
        /// These pens are shared by all instances and frozen on the first construction; frozen WPF
        /// objects are immutable and need no change tracking.
        /// </summary>
        static Pen gridPen = new Pen(new SolidColorBrush(Color.FromRgb(192, 192, 192)), 0.5);
        static Pen gridBoldPen = new Pen(new SolidColorBrush(Color.FromRgb(192, 192, 192)), 2.0);
        
        IDesignerTransformProvider _transformProvider;
        double _gridSize;
        bool _isVisible;

        public double GridSize
        {
            get { return _gridSize; }
            set
            {
                _gridSize = value;
                recreate();
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set 
            {
                _isVisible = value;
                recreate();
            }
        }

        Rect _containerRect;
        Rect _sceneBound;

        public GridVisual(IDesignerTransformProvider transformProvider)
        {
            freezeStatics();
            
            _isVisible = true;
            // Defaults are visible with a step of 10 scene units; setting the fields directly
            // keeps the constructor from redrawing before any bounds are known.
            _gridSize = 10.0;
            _transformProvider = transformProvider;
            // Zooming changes the on-screen cell size, so a scale change triggers a redraw.
            _transformProvider.SceneScaleChanged += _scaleProvider_SceneScaleChanged;
        }

        void freezeStatics()
        {
            if (!gridPen.IsFrozen)
            {
                gridPen.Freeze();
            }

            if (!gridBoldPen.IsFrozen)
            {
                gridBoldPen.Freeze();
            }
        }

        void _scaleProvider_SceneScaleChanged(object sender, EventArgs e)
        {
            recreate();
        }

        public void SetGridBound(Rect containerRect, Rect sceneBound)
        {
            _containerRect = containerRect;
            _sceneBound = sceneBound;
            recreate();
        }

        void recreate()
        {
            if (!_isVisible)
            {
                // Opening and closing the render context without drawing replaces the previous
                // content with nothing.
                var x = RenderOpen();
                x.Close();
                return;
            }

            using (DrawingContext dc = RenderOpen())
            {
                RectangleGeometry clipGeometry = new RectangleGeometry(_containerRect);
                clipGeometry.Freeze();
                dc.PushClip(clipGeometry);

                double sceneGridSize = _transformProvider.SceneToVisual(_gridSize);
                // The negated test also catches NaN; a zero or negative step would keep the loops
                // below from ending. Returning inside the using block still closes the context, so
                // the result is an empty drawing.
                if (!(sceneGridSize > 0))
                {
                    return;
                }

                // These offsets reach the container's bottom and right edges, so each line runs
                // from the 0 edge to the far edge.
                Vector gridVisualHeight = new Vector(0, _containerRect.Bottom);
                Vector gridVisualWidth = new Vector(_containerRect.Right, 0);
                
                Point startPoint = _transformProvider.SceneToVisualTranslation.Transform(_sceneBound.TopLeft);
                // Vertical lines need only the corner's X, so they start at the top edge, 0.
                startPoint.Y = 0;
                
                //drawning lines parallel to y axis right direction
                Point linePoint = startPoint;
                // Example: with the corner at X 35, a step of 20 and a right edge of 100, lines go
                // at 35, 55, 75 and 95, then leftwards at 35 and 15; the line at 35 is drawn twice
                // and then drawn over in bold.
                while (linePoint.X < _containerRect.Right)
                {
                    dc.DrawLine(gridPen, linePoint, linePoint + gridVisualHeight);
                    linePoint.X += sceneGridSize;
                }

                //drawning lines parallel to y axis left direction
                linePoint = startPoint;
                while (linePoint.X > 0)
                {
                    dc.DrawLine(gridPen, linePoint, linePoint + gridVisualHeight);
                    linePoint.X -= sceneGridSize;
                }
                dc.DrawLine(gridBoldPen, startPoint, startPoint + gridVisualHeight);

                //drawning lines parallel to x axis bottom direction
                startPoint = _transformProvider.SceneToVisualTranslation.Transform(_sceneBound.TopLeft);
                // The same corner is reused for horizontal lines, this time pinning X to the left
                // edge.
                startPoint.X = 0;

                linePoint = startPoint;
                while (linePoint.Y < _containerRect.Bottom)
                {
                    dc.DrawLine(gridPen, linePoint, linePoint + gridVisualWidth);
                    linePoint.Y += sceneGridSize;
                }

                //drawning lines parallel to x axis top direction
                linePoint = startPoint;
                while (linePoint.Y > 0)
                {
                    dc.DrawLine(gridPen, linePoint, linePoint + gridVisualWidth);
                    linePoint.Y -= sceneGridSize;
                }
                dc.DrawLine(gridBoldPen, startPoint, startPoint + gridVisualWidth);
            }
        }
    }
}
