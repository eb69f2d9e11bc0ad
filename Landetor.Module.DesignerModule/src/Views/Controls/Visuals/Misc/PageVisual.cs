/*
 * A DrawingVisual that renders one page of the scene: optional drop shadows, the filled and
 * outlined page rectangle, an optional background image, an optional info box, and a scale bar in
 * the bottom-left corner. Page size, shadow offset, scale box and padding are kept in scene units.
 * recreate converts them through the transform provider's scale and redraws everything from
 * scratch, then applies the provider's translation as this visual's Transform. Most custom
 * property setters, plus the provider's scale and pixel-to-meter events, call recreate. A
 * translation change only replaces the Transform.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Landetor.Common.Designer.Scene;
using Landetor.Module.DesignerModule.Properties;
using System.ComponentModel.Composition;
using System.Globalization;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.Misc
{
    /// <summary>
    /// Exported through MEF. ISceneBoundInfo is served by SceneBoundRect.
    /// </summary>
    [Export]
    public class PageVisual : DrawingVisual, ISceneBoundInfo
    {
        //brushes for scale box, page outline and shadows
        private static Pen pageOutlinePen = new Pen(Brushes.Black, 1);
        /// <summary>
        /// Static, so every page visual shares the same pens and brushes.
        /// </summary>
        private static Pen scalePen = new Pen(Brushes.Black, 2);

        /// <summary>
        /// Gradient angle 90 fades from gray to transparent from top to bottom, for the strip under
        /// the page. Angle 0 fades from left to right, for the strip along the right edge.
        /// </summary>
        private static Brush horizontalShadowBrush = new LinearGradientBrush(Colors.Gray, Colors.Transparent, 90);
        private static Brush verticalShadowBrush = new LinearGradientBrush(Colors.Gray, Colors.Transparent, 0);
        /// <summary>
        /// Created once, by the first instance to run createBrushes, and then shared by all
        /// instances.
        /// </summary>
        private static RadialGradientBrush bottomRightShadowBrush, topRightShadowBrush, bottomLeftShadowBrush;

        /// <summary>
        /// Width of the shadow strips and the side of the corner squares, in scene units.
        /// </summary>
        private double _shadowOffset;
        private bool _drawShadows;

        private IDesignerTransformProvider _transformProvider;

        //custom properties
        private Brush _backgroundColor;
        private BitmapImage _backgroundImage;
        private double _backgroundImageRotation;
        private double _backgroundImageScale;
        private BackgroundImageSizeMode _backgroundImageSizeMode;
        private bool _clipBackgroundToPage;
                
        //description
        private PageInfoBox _infoBox;

        //scale line
        private double _scaleBoxPixelWidth, _scaleBoxPixelHeight;
        private double _infoBoxesPadding;
        
        /// <summary>
        /// Only the scale is applied, not the translation. With a pure scale of 2, the default 50
        /// by 75 page gives 0,0,100,150.
        /// </summary>
        public Rect SceneBoundRect
        {
            get
            {
                //przeliczamy po kątem skali
                return _transformProvider.SceneToVisualScale.TransformBounds(new Rect(0, 0, PageWidth, PageHeight));
            }
        }

        #region Custom properties

        public Brush Background
        {
            get { return _backgroundColor; }
            // Each setter redraws at once, so copyFrom causes several redraws in a row.
            set { _backgroundColor = value; recreate(); }
        }
        public BitmapImage BackgroundImage
        {
            get { return _backgroundImage; }
            set { _backgroundImage = value; recreate(); }
        }
        public double BackgroundImageRotation
        {
            get { return _backgroundImageRotation; }
            set { _backgroundImageRotation = value; recreate(); }
        }
        public bool ClipBackgroundToPage
        {
            get { return _clipBackgroundToPage; }
            set { _clipBackgroundToPage = value; recreate(); }
        }
        public BackgroundImageSizeMode BackgroundImageSizeMode
        {
            get { return _backgroundImageSizeMode; }
            set { _backgroundImageSizeMode = value; recreate(); }
        }
        public double BackgroundImageScale
        {
            get { return _backgroundImageScale; }
            set { _backgroundImageScale = value; recreate(); }
        }
        public bool DrawShadows
        {
            get { return _drawShadows; }
            set { _drawShadows = value; recreate(); }
        }
        
        /// <summary>
        /// In scene units. Only the PageSize setter and the constructor change them.
        /// </summary>
        public double PageWidth { get; private set; }
        public double PageHeight { get; private set; }

        public Size PageSize
        {
            get
            {
                return new Size(PageWidth, PageHeight);
            }
            set
            {
                // Only Size.Empty is skipped. A zero width or height is accepted and drawn.
                if (value.IsEmpty)
                {
                    return;
                }

                PageWidth = value.Width;
                PageHeight = value.Height;

                recreate();
            }
        }

        public double ScaleBoxPixelWidth
        {
            get
            {
                return _scaleBoxPixelWidth;
            }
            set
            {
                // Setting the width also resets the height to one third of it: width 5 gives a
                // height of about 1.67. To use another ratio, set the height after the width.
                _scaleBoxPixelWidth = value;
                _scaleBoxPixelHeight = _scaleBoxPixelWidth / 3;
            }
        }

        public double ScaleBoxPixelHeight
        {
            get
            {
                return _scaleBoxPixelHeight;
            }
            // Neither scale box setter redraws. A new value shows on the next recreate.
            set
            {
                _scaleBoxPixelHeight = value;
            }
        }

        public double ScaleBoxFontSize { get; set; }

        public double ScaleBoxPixelTickHeight { get; set; }

        public Typeface ScaleBoxFont { get; set; }

        public PageInfoBox PageInfoBox
        {
            get { return _infoBox; }
            // The current padding is pushed into the new box before the redraw. Assigning null
            // removes the box from the page.
            set { _infoBox = value; if (_infoBox != null) _infoBox.InfoBoxPadding = _infoBoxesPadding; recreate(); }
        }

        /// <summary>
        /// Does not redraw. It is also copied into whatever box PageInfoBox is assigned later.
        /// </summary>
        public double InfoBoxesPadding 
        {
            get { return _infoBoxesPadding; }
            set
            {
                if (_infoBox != null)
                {
                    _infoBox.InfoBoxPadding = value;
                }
                _infoBoxesPadding = value;
            }
        }
        #endregion


        /// <summary>
        /// MEF entry point. It builds a page with defaults and nothing copied.
        /// </summary>
        [ImportingConstructor]
        public PageVisual(IDesignerTransformProvider transformProvider)
            : this(transformProvider, null)
        {
        }


        public PageVisual(IDesignerTransformProvider transformProvider, PageVisual srcPageVisual)
        {
            _transformProvider = transformProvider;
            // Subscribes to the provider's events, so the page follows scale, translation and unit
            // changes.
            _transformProvider.SceneScaleChanged += new EventHandler(_scaleProvider_SceneScaleChanged);
            _transformProvider.SceneTranslationChanged += new EventHandler(_transformProvider_SceneTranslationChanged);
            _transformProvider.PixelToMeterChanged += new EventHandler(_transformProvider_PixelToMeterChanged);

            // Default sizes in scene units: a 50 by 75 page, and a scale box 5 wide, which makes
            // it 5/3 high.
            PageWidth = 50;
            PageHeight = 75;
            
            ScaleBoxPixelWidth = 5;
            ScaleBoxPixelTickHeight = 0.4;
            ScaleBoxFontSize = 0.75;
            ScaleBoxFont = new Typeface("Courier New");

            // _infoBox is still null here, so only the field is set.
            InfoBoxesPadding = 0.5;
            _shadowOffset = 1;
            // Set through the fields, so no redraw happens here. With no source visual, nothing is
            // drawn until a setter, an event or Refresh triggers recreate.
            _drawShadows = true;
            _infoBox = null;

            createBrushes();

            copyFrom(srcPageVisual);          
        }

        /// <summary>
        /// Copies only the background settings and the page size. Shadows, the info box and the
        /// scale box settings keep the constructor defaults.
        /// </summary>
        private void copyFrom(PageVisual srcPageVisual)
        {
            if (srcPageVisual == null)
            {
                return;
            }
            Background = srcPageVisual.Background;
            BackgroundImage = srcPageVisual.BackgroundImage;
            BackgroundImageRotation = srcPageVisual.BackgroundImageRotation;
            BackgroundImageScale = srcPageVisual.BackgroundImageScale;
            BackgroundImageSizeMode = srcPageVisual.BackgroundImageSizeMode;
            ClipBackgroundToPage = srcPageVisual.ClipBackgroundToPage;
            PageSize = srcPageVisual.PageSize;
            recreate();
        }

        /// <summary>
        /// Each corner brush is centred on the corner of its square that touches the page corner,
        /// with a relative radius of 1, so the gray fades out across the square. For example,
        /// origin 0,0 is the top-left of the bottom-right square, which is where the page's
        /// bottom-right corner sits.
        /// </summary>
        private void createBrushes()
        {
            //Create a RadialGradientBrush with a gray center and transparent border.
            if (bottomRightShadowBrush == null)
            {
                bottomRightShadowBrush = new RadialGradientBrush(Colors.Gray, Colors.Transparent);
                bottomRightShadowBrush.GradientOrigin = new Point(0, 0);
                bottomRightShadowBrush.Center = new Point(0, 0);
                bottomRightShadowBrush.RadiusX = 1;
                bottomRightShadowBrush.RadiusY = 1;
            }
            if (bottomLeftShadowBrush == null)
            {
                bottomLeftShadowBrush = new RadialGradientBrush(Colors.Gray, Colors.Transparent);
                bottomLeftShadowBrush.GradientOrigin = new Point(1, 0);
                bottomLeftShadowBrush.Center = new Point(1, 0);
                bottomLeftShadowBrush.RadiusX = 1;
                bottomLeftShadowBrush.RadiusY = 1;
            }
            if (topRightShadowBrush == null)
            {
                topRightShadowBrush = new RadialGradientBrush(Colors.Gray, Colors.Transparent);
                topRightShadowBrush.GradientOrigin = new Point(0, 1);
                topRightShadowBrush.Center = new Point(0, 1);
                topRightShadowBrush.RadiusX = 1;
                topRightShadowBrush.RadiusY = 1;
            }
            
        }

        #region Processing SceneProvider events

        void _transformProvider_SceneTranslationChanged(object sender, EventArgs e)
        {
            // Translation alone does not change the drawn content, so only the Transform is
            // replaced, without a redraw.
            Transform = _transformProvider.SceneToVisualTranslation;
        }

        void _scaleProvider_SceneScaleChanged(object sender, EventArgs e)
        {
            recreate();
        }

        void _transformProvider_PixelToMeterChanged(object sender, EventArgs e)
        {
            recreate();
        }
        #endregion 

        /// <summary>
        /// The bitmap is first rotated and scaled by the image settings. Its size is then put
        /// through the current scene scale, halved, and divided by the initial scene scale, so the
        /// image follows zoom relative to the starting zoom. With pure scales, a 400 by 200 bitmap
        /// at current scale 2 and initial scale 1 is drawn 400 by 200.
        /// </summary>
        private void drawBackgroundImage(DrawingContext dc, Rect pageRect)
        {
            if (_backgroundImage != null)
            {
                TransformedBitmap transformedBitmap = new TransformedBitmap();
                transformedBitmap.BeginInit();
                transformedBitmap.Source = _backgroundImage;

                RotateTransform rotateTransform = new RotateTransform(_backgroundImageRotation);
                ScaleTransform scaleTransform = new ScaleTransform(_backgroundImageScale, _backgroundImageScale);

                TransformGroup transformGroup = new TransformGroup();
                transformGroup.Children.Add(rotateTransform);
                transformGroup.Children.Add(scaleTransform);

                transformedBitmap.Transform = transformGroup;
                transformedBitmap.EndInit();

                // Frozen once built, because it is not changed after this point.
                transformedBitmap.Freeze();

                Rect backgroundRect = new Rect(0, 0, transformedBitmap.Width, transformedBitmap.Height);

                transformGroup = new TransformGroup();
                transformGroup.Children.Add(_transformProvider.SceneToVisualScale);
                transformGroup.Children.Add(new ScaleTransform(0.5, 0.5));
                transformGroup.Children.Add((Transform)_transformProvider.InitialSceneToVisualScale.Inverse);

                backgroundRect = transformGroup.TransformBounds(backgroundRect);

                // AlignWithPage discards the computed size and stretches the image over the page
                // rectangle.
                if (_backgroundImageSizeMode == BackgroundImageSizeMode.AlignWithPage)
                {
                    backgroundRect = pageRect;
                }

                // The clip is pushed and popped under the same flag, so pushes and pops stay
                // paired.
                if (_clipBackgroundToPage)
                {
                    dc.PushClip(new RectangleGeometry(pageRect));
                }

                dc.DrawImage(transformedBitmap, backgroundRect);

                if (_clipBackgroundToPage)
                {
                    dc.Pop();
                }
            }
        }

        /// <summary>
        /// The width is the scaled bar plus padding on both sides, and the height is the scaled box
        /// height with no padding. drawInfos passes this height to the info box as its bottom
        /// offset.
        /// </summary>
        private Size getScaleBoxSize()
        {
            Point scaleBoxSize = _transformProvider.SceneToVisualScale.Transform(new Point(ScaleBoxPixelWidth, ScaleBoxPixelHeight));
            double InfoBoxVerticalPadding = _transformProvider.SceneToVisual(InfoBoxesPadding);
            return new Size(scaleBoxSize.X + InfoBoxVerticalPadding * 2, scaleBoxSize.Y);
        }

        private Rect getScaleBoxRect(Rect pageRect)
        {
            Size scaleBoxSize = getScaleBoxSize();
            // The box is anchored to the page's bottom-left corner.
            return new Rect(new Point(pageRect.X, pageRect.Bottom - scaleBoxSize.Height), scaleBoxSize);
        }

        /// <summary>
        /// Draws the scale box frame, a horizontal bar as long as ScaleBoxPixelWidth with a tick at
        /// each end, and a label under each end of the bar.
        /// </summary>
        private void drawScale(DrawingContext dc, Rect pageRect)
        {
            double scaleBoxPixelWidth = _transformProvider.SceneToVisual(ScaleBoxPixelWidth);
            Point scaleBoxSize = _transformProvider.SceneToVisualScale.Transform(new Point(ScaleBoxPixelWidth, ScaleBoxPixelHeight));
            double scaleBoxPixelTickHeight = _transformProvider.SceneToVisual(ScaleBoxPixelTickHeight);

            double InfoBoxVerticalPadding = _transformProvider.SceneToVisual(InfoBoxesPadding);
            double scaleBoxFontSize = _transformProvider.SceneToVisual(ScaleBoxFontSize);
            double offset = InfoBoxVerticalPadding;

            dc.DrawRectangle(null, pageOutlinePen, getScaleBoxRect(pageRect));

            // The bar sits two thirds of the box height above the page bottom. With a box height
            // of 5/3 and a scale of 2, the box is about 3.33 high and the bar about 2.22 above the
            // bottom.
            Point startPoint = new Point(pageRect.X + offset, pageRect.Bottom - scaleBoxSize.Y / 1.5);
            Point endPoint = new Point(pageRect.X + offset + scaleBoxPixelWidth, pageRect.Bottom - scaleBoxSize.Y / 1.5);
            dc.DrawLine(scalePen, startPoint, endPoint);
            // Ticks are centred vertically on the bar.
            dc.DrawLine(scalePen, startPoint + new Vector(0, -scaleBoxPixelTickHeight / 2), startPoint + new Vector(0, scaleBoxPixelTickHeight / 2));
            dc.DrawLine(scalePen, endPoint + new Vector(0, -scaleBoxPixelTickHeight / 2), endPoint + new Vector(0, scaleBoxPixelTickHeight / 2));

            Typeface font = ScaleBoxFont;
            dc.DrawText(new FormattedText("0m", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, font, scaleBoxFontSize, Brushes.Black), startPoint + new Vector(-offset / 2, scaleBoxPixelTickHeight / 2));

            // The right label gives the real length that the bar's scene width stands for. It is
            // shifted left by its own width so that it ends near the right tick.
            double scaleInMeters = _transformProvider.PixelToMeter(ScaleBoxPixelWidth);
            FormattedText formattedText = new FormattedText(string.Format("{0:N1}m", scaleInMeters), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, font, scaleBoxFontSize, Brushes.Black);
            dc.DrawText(formattedText, endPoint + new Vector(-formattedText.Width + offset / 2, scaleBoxPixelTickHeight / 2));
            
        }

        /// <summary>
        /// The info box is drawn before the scale box.
        /// </summary>
        private void drawInfos(DrawingContext dc, Rect pageRect)
        {
            if (_infoBox != null)
            {
                _infoBox.DrawInfoBox(dc, pageRect, getScaleBoxSize().Height);
            }

            drawScale(dc, pageRect);
        }

        /// <summary>
        /// Public way to force a redraw after changes to setters that do not redraw, such as the
        /// scale box and padding settings.
        /// </summary>
        public void Refresh()
        {
            recreate();
        }

        /// <summary>
        /// RenderOpen replaces all previous content. The shadows are drawn first, so the page,
        /// background image and infos are painted over them.
        /// </summary>
        private void recreate()
        {
            Rect scaledPageRect = _transformProvider.SceneToVisualScale.TransformBounds(new Rect(0, 0, PageWidth, PageHeight));

            // In scene units with offset 1 on a 50 by 75 page: the right strip is 50,1,1,74, the
            // bottom strip is 1,75,49,1, and the corner squares are at 50,75, at 0,75 and at 50,0.
            Rect verticalShadowsRect = _transformProvider.SceneToVisualScale.TransformBounds(new Rect(PageWidth, _shadowOffset, _shadowOffset, PageHeight - _shadowOffset));
            Rect horizontalShadowsRect = _transformProvider.SceneToVisualScale.TransformBounds(new Rect(_shadowOffset, PageHeight, PageWidth - _shadowOffset, _shadowOffset));
            Rect bottomRightShadowsRect = _transformProvider.SceneToVisualScale.TransformBounds(new Rect(PageWidth, PageHeight, _shadowOffset, _shadowOffset));
            Rect bottomLeftShadowsRect = _transformProvider.SceneToVisualScale.TransformBounds(new Rect(0, PageHeight, _shadowOffset, _shadowOffset));
            Rect topRightShadowsRect = _transformProvider.SceneToVisualScale.TransformBounds(new Rect(PageWidth, 0, _shadowOffset, _shadowOffset));

            using (DrawingContext dc = RenderOpen())
            {

                if (_drawShadows)
                {
                    dc.DrawRectangle(verticalShadowBrush, null, verticalShadowsRect);
                    dc.DrawRectangle(horizontalShadowBrush, null, horizontalShadowsRect);
                    dc.DrawRectangle(bottomRightShadowBrush, null, bottomRightShadowsRect);
                    dc.DrawRectangle(bottomLeftShadowBrush, null, bottomLeftShadowsRect);
                    dc.DrawRectangle(topRightShadowBrush, null, topRightShadowsRect);
                }

                dc.DrawRectangle(_backgroundColor, pageOutlinePen, scaledPageRect);

                drawBackgroundImage(dc, scaledPageRect);
                
                drawInfos(dc, scaledPageRect);
            }

            // The translation is applied as this visual's Transform rather than drawn into the
            // content, so a later pan can replace it without a redraw.
            Transform = _transformProvider.SceneToVisualTranslation;
        }
    }
}
