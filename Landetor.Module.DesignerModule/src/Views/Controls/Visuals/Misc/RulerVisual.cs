/*
 * Draws two rulers onto a DrawingVisual: a strip along the top and a strip down the left, with
 * ticks spreading outward from the page's edge. The owner first calls SetGridBound with the
 * container and page rectangles. After that, any change to an offset or the grid size, or a scale
 * or pixel-to-meter event from the transform provider, redraws everything through recreate. Tick
 * spacing on screen comes from the provider's scene-to-visual conversion and the label step from
 * its pixel-to-meter conversion. The finished drawing is then shifted by the current offsets.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Globalization;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.Misc
{
    class RulerVisual : DrawingVisual
    {
        /// <summary>
        /// Shared by every instance and frozen in the constructor, so one pen and two brushes serve
        /// all rulers without change notification.
        /// </summary>
        private static Pen gridPen = new Pen(Brushes.Black, 0.7);
        /// <summary>
        /// Angle 90 runs the gradient downward, gray fading out, for the strip under the top ruler;
        /// the angle 0 brush below fades left to right beside the left ruler.
        /// </summary>
        private static Brush horizontalShadowBrush = new LinearGradientBrush(System.Windows.Media.Colors.Gray, System.Windows.Media.Colors.Transparent, 90d);
        private static Brush verticalShadowBrush = new LinearGradientBrush(System.Windows.Media.Colors.Gray, System.Windows.Media.Colors.Transparent, 0d);
        /// <summary>
        /// Distance in visual units that must build up after a labelled tick before the next label
        /// is drawn.
        /// </summary>
        private static double minGridTextWidth = 15d;

        private Rect _containerRect;
        private Rect _pageBound;
        private double _gridSize;
        /// <summary>
        /// Thickness of both ruler strips and size of the top-left corner square; the tick and
        /// shadow lengths below use the same visual units.
        /// </summary>
        private double _rulerHeight = 25d;
        private double _rulerLongTickLen = 10d;
        private double _rulerShortTickLen = 5d;
        private double _shadowHeight = 10d;
        private double _horzOffset;
        private double _vertOffset;
        private readonly IDesignerTransformProvider _transformProvider;

        #region Public Properties

        /// <summary>
        /// Both offset setters redraw rather than only moving the visual, because tick positions
        /// are computed with the offsets subtracted.
        /// </summary>
        public double HorizontalOffset
        {
            get { return _horzOffset; }
            set
            {
                _horzOffset = value;
                recreate();
            }
        }

        public double VerticalOffset
        {
            get { return _vertOffset; }
            set
            {
                _vertOffset = value;
                recreate();
            }
        }

        public double GridSize
        {
            get { return _gridSize; }
            set
            {
                _gridSize = value;
                recreate();
            }
        }

        #endregion

        /// <summary>
        /// Nothing is drawn yet: the default rectangles have zero size, so recreate returns early
        /// until SetGridBound supplies a container larger than the ruler thickness. Translation
        /// changes are not subscribed; they arrive through the offset setters or SetGridBound.
        /// </summary>
        public RulerVisual(IDesignerTransformProvider transformProvider)
		{
            freezeStatics();

            _gridSize = 10d;
            _transformProvider = transformProvider;
            _transformProvider.SceneScaleChanged += new EventHandler(_transformProvider_SceneScaleChanged);
            _transformProvider.PixelToMeterChanged += new EventHandler(_transformProvider_PixelToMeterChanged);
		}

        /// <summary>
        /// Checks IsFrozen first because the statics are shared and an earlier instance may already
        /// have frozen them.
        /// </summary>
        private void freezeStatics()
        {
            if (!gridPen.IsFrozen)
                gridPen.Freeze();
            if (!horizontalShadowBrush.IsFrozen)
                horizontalShadowBrush.Freeze();
            if (!verticalShadowBrush.IsFrozen)
                verticalShadowBrush.Freeze();
        }

        void _transformProvider_SceneScaleChanged(object sender, EventArgs e)
        {
            recreate();
        }

        void _transformProvider_PixelToMeterChanged(object sender, EventArgs e)
        {
            recreate();
        }

        #region Public Methods

        /// <summary>
        /// Stores all four values before a single redraw, whereas setting the offsets through the
        /// properties would redraw once per property.
        /// </summary>
        public void SetGridBound(Rect containerRect, Rect pageBound, double horzOffset, double vertOffset)
        {
            _containerRect = containerRect;
            _pageBound = pageBound;
            _horzOffset = horzOffset;
            _vertOffset = vertOffset;
            recreate();
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Draws the top strip. sceneGridSize is the visual distance between long ticks and
        /// pixelGridSize is how much each label advances; recreate supplies both.
        /// </summary>
        private void drawHorizontalRuler(DrawingContext dc, double pixelGridSize, double sceneGridSize)
        {
            Vector longTick = new Vector(0, _rulerLongTickLen);
            Vector shortTick = new Vector(0, _rulerShortTickLen);
            Vector textOffset = new Vector(-6, 11);
            dc.DrawRectangle(Brushes.White, gridPen, new Rect(_rulerHeight, 0, _containerRect.Width - _rulerHeight, _rulerHeight));

            // The page rectangle in visual coordinates. The gray band marks its horizontal extent,
            // moved left by the offset that the final transform adds back.
            Rect pageBoundVis = _transformProvider.SceneToVisualTranslation.TransformBounds(_pageBound);
            dc.DrawRectangle(Brushes.LightGray, null, new Rect(pageBoundVis.Left -_horzOffset, 0d, pageBoundVis.Width, _rulerHeight - 1));

            Point screenPtStart = pageBoundVis.TopLeft;
            screenPtStart.X -= _horzOffset;
            screenPtStart.Y = 0d;

            Point scenePtStart = _pageBound.TopLeft;

            // Starting above the threshold forces a label on the first tick. Example: with ticks 6
            // units apart the counter reads 6, 12, then 18, which exceeds 15, so labels fall on
            // ticks 0, 3, 6 and so on.
            double minWidth = minGridTextWidth + 1d;
            Point screenPt = screenPtStart;
            // First pass walks right from the page's left edge to the container's right edge,
            // starting the label at the page's scene left coordinate.
            while (screenPt.X < _containerRect.Right)
            {
                dc.DrawLine(gridPen, screenPt, screenPt + longTick);
                if (minWidth > minGridTextWidth)
                {
                    dc.DrawText(new FormattedText(scenePtStart.X.ToString("N1"), System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new Typeface("Arial"), 8, Brushes.Black), screenPt + textOffset);
                    minWidth = 0;
                }
                screenPt.X += sceneGridSize;
                scenePtStart.X += pixelGridSize;
                minWidth += sceneGridSize;
            }

            // Short ticks sit halfway between long ticks, in a separate pass over the same range.
            Point screenPtShort = screenPtStart + new Vector(sceneGridSize / 2, 0);
            while (screenPtShort.X < _containerRect.Right)
            {
                dc.DrawLine(gridPen, screenPtShort, screenPtShort + shortTick);
                screenPtShort.X += sceneGridSize;
            }

            // Second pass walks left from the page edge and stops at the ruler thickness, so no
            // ticks reach the corner square. The counter and label are reset so that labels count
            // down from the page edge.
            minWidth = minGridTextWidth + 1d;
            screenPt = screenPtStart;
            scenePtStart = _pageBound.TopLeft;
            while (screenPt.X > _rulerHeight)
            {
                dc.DrawLine(gridPen, screenPt, screenPt + longTick);
                if (minWidth > minGridTextWidth)
                {
                    dc.DrawText(new FormattedText(scenePtStart.X.ToString("N1"), System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new Typeface("Arial"), 8, Brushes.Black), screenPt + textOffset);
                    minWidth = 0;
                }
                screenPt.X -= sceneGridSize;
                scenePtStart.X -= pixelGridSize;
                minWidth += sceneGridSize;
            }

            screenPtShort = screenPtStart - new Vector(sceneGridSize / 2, 0);
            while (screenPtShort.X > _rulerHeight)
            {
                dc.DrawLine(gridPen, screenPtShort, screenPtShort + shortTick);
                screenPtShort.X -= sceneGridSize;
            }
        }

        /// <summary>
        /// Mirrors drawHorizontalRuler on the Y axis: the left strip, a page band from the page's
        /// top and height, and ticks walking down to the container bottom and up to the ruler
        /// thickness, with labels 2 units right of and below each tick.
        /// </summary>
        private void drawVerticalRuler(DrawingContext dc, double pixelGridSize, double sceneGridSize)
        {
            Vector longTick = new Vector(_rulerLongTickLen, 0);
            Vector shortTick = new Vector(_rulerShortTickLen, 0);
            Vector textOffset = new Vector(2, 2);
            dc.DrawRectangle(Brushes.White, gridPen, new Rect(0, _rulerHeight, _rulerHeight, _containerRect.Height - _rulerHeight));

            Rect pageBoundVis = _transformProvider.SceneToVisualTranslation.TransformBounds(_pageBound);
            dc.DrawRectangle(Brushes.LightGray, null, new Rect(0d, pageBoundVis.Top - _vertOffset, _rulerHeight - 1, pageBoundVis.Height));

            Point screenPtStart = pageBoundVis.TopLeft;
            screenPtStart.X = 0d;
            screenPtStart.Y -= _vertOffset;

            Point scenePtStart = _pageBound.TopLeft;

            double minWidth = minGridTextWidth + 1d;
            Point screenPt = screenPtStart;
            while (screenPt.Y < _containerRect.Bottom)
            {
                dc.DrawLine(gridPen, screenPt, screenPt + longTick);
                if (minWidth > minGridTextWidth)
                {
                    dc.DrawText(new FormattedText(scenePtStart.Y.ToString("N1"), System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new Typeface("Arial"), 8, Brushes.Black), screenPt + textOffset);
                    minWidth = 0;
                }
                screenPt.Y += sceneGridSize;
                scenePtStart.Y += pixelGridSize;
                minWidth += sceneGridSize;
            }

            Point screenPtShort = screenPtStart + new Vector(0, sceneGridSize / 2);
            while (screenPtShort.Y < _containerRect.Bottom)
            {
                dc.DrawLine(gridPen, screenPtShort, screenPtShort + shortTick);
                screenPtShort.Y += sceneGridSize;
            }

            minWidth = minGridTextWidth + 1d;
            screenPt = screenPtStart;
            scenePtStart = _pageBound.TopLeft;
            while (screenPt.Y > _rulerHeight)
            {
                dc.DrawLine(gridPen, screenPt, screenPt + longTick);
                if (minWidth > minGridTextWidth)
                {
                    dc.DrawText(new FormattedText(scenePtStart.Y.ToString("N1"), System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new Typeface("Arial"), 8, Brushes.Black), screenPt + textOffset);
                    minWidth = 0;
                }
                screenPt.Y -= sceneGridSize;
                scenePtStart.Y -= pixelGridSize;
                minWidth += sceneGridSize;
            }

            screenPtShort = screenPtStart - new Vector(0, sceneGridSize / 2);
            while (screenPtShort.Y > _rulerHeight)
            {
                dc.DrawLine(gridPen, screenPtShort, screenPtShort + shortTick);
                screenPtShort.Y -= sceneGridSize;
            }
        }

        /// <summary>
        /// Painted last over the corner square, which neither strip fills, hiding the shadows drawn
        /// there. It starts 2 units before the origin on each side.
        /// </summary>
        private void drawTopLeftDecorator(DrawingContext dc)
        {
            dc.DrawRectangle(Brushes.White, null, new Rect(-2d, -2d, _rulerHeight + 2, _rulerHeight + 2));
        }

        /// <summary>
        /// Drawn before the rulers, so where the left ruler crosses the top shadow the ruler is
        /// painted on top.
        /// </summary>
        private void drawShadows(DrawingContext dc)
        {
            dc.DrawRectangle(horizontalShadowBrush, null, new Rect(0, _rulerHeight, _containerRect.Width, _shadowHeight));
            dc.DrawRectangle(verticalShadowBrush, null, new Rect(_rulerHeight, 0, _shadowHeight, _containerRect.Height));
        }

        /// <summary>
        /// Returns with the previous drawing kept when either rectangle is empty or the container
        /// is no wider or taller than the ruler thickness. Otherwise RenderOpen replaces the whole
        /// content.
        /// </summary>
        private void recreate()
        {
            if (_containerRect.IsEmpty || _pageBound.IsEmpty)
                return;
            if (_containerRect.Width <= _rulerHeight || _containerRect.Height <= _rulerHeight)
                return;
            // A grid size that is not positive gives no tick spacing, so the last drawing is kept.
            if (!(_gridSize > 0d))
                return;
            
            // paint on DrawingVisual surface for ruler
            using (DrawingContext dc = RenderOpen())
            {
                // The clip is in local coordinates, applied before the translation set afterwards,
                // so the drawing is limited to the container rectangle.
                RectangleGeometry clip = new RectangleGeometry(this._containerRect);
                clip.Freeze();
                dc.PushClip(clip);
                // Example: with grid size 10, if PixelToMeter gives 0.5 and SceneToVisual gives 8,
                // long ticks are 8 units apart and, from a page left of 0, labels read 0.0, 0.5,
                // 1.0 in the current culture's number format.
                double pixelGridSize = _transformProvider.PixelToMeter(_gridSize);
                double sceneGridSize = _transformProvider.SceneToVisual(_gridSize);

                // Order matters: the shadows go under the rulers and the corner square goes over
                // both.
                drawShadows(dc);
                drawVerticalRuler(dc, pixelGridSize, sceneGridSize);
                drawHorizontalRuler(dc, pixelGridSize, sceneGridSize);
                drawTopLeftDecorator(dc);
            }

            // Applied after drawing. It adds back the offsets subtracted from the tick positions,
            // so ticks line up with the page while the strips themselves move by the offsets.
            refreshTranslation();
        }

        private void refreshTranslation()
        {
            Transform = new TranslateTransform(_horzOffset, _vertOffset);
        }

        #endregion
    }
}
