/*
 * Draws a small box with the current mouse coordinates in the bottom-right corner of the visible
 * area. The viewport size and scroll offsets define the rectangle the box is anchored to. Each
 * property setter and SetViewportInfo store their value and then rebuild the whole drawing
 * straight away.
 */
using System.Windows.Media;
using System.Windows;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.Misc
{
    class MousePositionVisual:DrawingVisual
    {
        private const double textMargin = 5;
        private static Pen textPen = new Pen(new SolidColorBrush(Color.FromRgb(192,192,192)), 1);
        
        private double _viewportWidth;
        private double _viewportHeight;

        private double _verticalOffset;
        private double _horizontalOffset;

        private Point _mousePosition;

        /// <summary>
        /// Spans from the origin to the far corner of the scrolled viewport, so its right and
        /// bottom edges move with scrolling; for example, width 800 with horizontal offset 200 puts
        /// the right edge at 1000.
        /// </summary>
        public Rect ContainerRect
        {
            get { return new Rect(0, 0, _viewportWidth + _horizontalOffset, _viewportHeight + _verticalOffset); }
        }

        public double VerticalOffset
        {
            get { return _verticalOffset; }
            set
            {
                _verticalOffset = value;
                recreate();
            }
        }
        public double HorizontalOffset
        {
            get { return _horizontalOffset; }
            set
            {
                _horizontalOffset = value;
                recreate();
            }

        }
  
        public Point MousePosition
        {
            get { return _mousePosition; }
            set
            {
                _mousePosition = value;
                recreate();
            }
        }


        public MousePositionVisual()
        {
        }


        /// <summary>
        /// Stores all four values before one redraw, instead of the four redraws that setting each
        /// property would cause.
        /// </summary>
        public void SetViewportInfo(double width,double height, double horzOffset,double vertOffset)
        {
            _viewportWidth = width;
            _viewportHeight = height;
            _horizontalOffset = horzOffset;
            _verticalOffset = vertOffset;
            recreate();
        }
        private void recreate()
        {
            using (DrawingContext dc = RenderOpen())
            {
                Rect bound = ContainerRect;


                // Coordinates are written with two decimals in the current culture's number
                // format, in 10-unit Arial.
                FormattedText ft = new FormattedText(string.Format("X: {0:N2} Y: {1:N2}",_mousePosition.X,_mousePosition.Y), System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 10, Brushes.Black);
                double textW = ft.Width;
                double textH = ft.Height;

                // The box is the text size plus one margin on each side, flush with the
                // bottom-right corner; text 60 wide against a right edge of 1000 gives a box from
                // 930 to 1000.
                Rect textRect =new Rect(bound.Right - textW - 2 * textMargin, bound.Bottom - textH - 2 * textMargin, textW + 2 * textMargin, textH + 2 * textMargin);

                dc.DrawRectangle(Brushes.White, textPen, textRect);
                // The text begins one margin inside the box, at x 935 in that example.
                dc.DrawText(ft, new Point( bound.Right-textW - textMargin, bound.Bottom-textH - textMargin));
            }
        }

    }
}
