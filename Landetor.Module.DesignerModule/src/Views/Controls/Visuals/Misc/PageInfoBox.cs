/*
 * Base for drawing an information box at the bottom-left corner of a page rectangle. The
 * constructor sets defaults in scene units: padding 0.5, Arial fonts at sizes 0.4 and 0.2, and
 * width 5. getInfoBoxSize converts width, height and padding to visual units through the transform
 * provider. getInfoBoxRect places a box of that size against the page's left edge, raised by
 * offsetBottom from the bottom. Subclasses implement DrawInfoBox with the separator and text
 * helpers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.Misc
{
    public abstract class PageInfoBox
    {
        /// <summary>
        /// A static pen shared by every instance and subclass, one unit thick.
        /// </summary>
        protected static Pen infoBoxPen = new Pen(Brushes.Black, 1.0);
        protected IDesignerTransformProvider _transformProvider;

        public double InfoBoxPadding { get; set; }
        public Typeface InfoBoxSmallFont { get; set; }
        public Typeface InfoBoxNormalFont { get; set; }
        public double InfoBoxSmallFontSize { get; set; }
        public double InfoBoxNormalFontSize { get; set; }
        public double InfoBoxPixelWidth { get; set; }
        public double InfoBoxPixelHeight { get; set; }

        public PageInfoBox(IDesignerTransformProvider transformProvider)
        {
            _transformProvider = transformProvider;
            InfoBoxPadding = 0.5;
            InfoBoxNormalFont = new Typeface("Arial");
            InfoBoxSmallFont = new Typeface("Arial");
            
            InfoBoxNormalFontSize = 0.4;
            InfoBoxSmallFontSize = 0.2;
            InfoBoxPixelWidth = 5;
        }

        protected void drawInfoBoxSeparator(DrawingContext dc, Rect infoBoxRect, double padding, double y)
        {
            dc.DrawLine(infoBoxPen,
                new Point(infoBoxRect.Left + padding, infoBoxRect.Top + y),
                new Point(infoBoxRect.Right - padding, infoBoxRect.Top + y));
        }

        /// <summary>
        /// Returns the y where the next line starts. Empty text still advances by fontSize; drawn
        /// text advances by its measured height. Text wraps at the box width minus padding on both
        /// sides plus 2, and its height is capped at four times the font size.
        /// </summary>
        protected double drawInfoBoxText(DrawingContext dc, string desc, double fontSize, Typeface typeface, Rect infoBoxRect, double padding, double curY)
        {
            if (string.IsNullOrEmpty(desc))
            {
                return curY + fontSize;
            }

            FormattedText ftext = new FormattedText(
                desc,
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                typeface,
                fontSize,
                Brushes.Black);

            ftext.MaxTextWidth = infoBoxRect.Width - padding * 2 + 2;
            ftext.MaxTextHeight = fontSize * 4;

            dc.DrawText(ftext, infoBoxRect.TopLeft + new Vector(padding, curY));
            curY += ftext.Height;
            return curY;
        }

        protected virtual Size getInfoBoxSize()
        {
            Point visSize = _transformProvider.SceneToVisualScale.Transform(new Point(InfoBoxPixelWidth, InfoBoxPixelHeight));
            double visPadding = _transformProvider.SceneToVisual(InfoBoxPadding);
            // Padding is added on both sides of the width only; the height is the converted
            // InfoBoxPixelHeight alone.
            return new Size(visSize.X + visPadding * 2, visSize.Y);
        }

        /// <summary>
        /// Example: with a page bottom of 1000, a box height of 100 and offsetBottom 20, the box
        /// top is 880.
        /// </summary>
        protected Rect getInfoBoxRect(Rect pageRect, double offsetBottom)
        {
            Size visSize = getInfoBoxSize();
            return new Rect(
                new Point(pageRect.X, pageRect.Bottom - visSize.Height - offsetBottom),
                visSize);
        }

        public abstract void DrawInfoBox(DrawingContext dc, Rect pageRect, double offsetBottom);
    }
}
