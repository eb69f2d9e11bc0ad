/*
 * An info box that draws a fixed array of text lines, one below another, inside a framed
 * rectangle, and sizes itself to fit them. getInfoBoxSize measures each line with the normal font
 * at its visual size. DrawInfoBox uses the same font, size and padding, so the measured size
 * matches what is drawn.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.Misc
{
    public class CustomTextInfoBox : PageInfoBox
    {
        public string[] CustomText { get; set; }

        public CustomTextInfoBox(IDesignerTransformProvider transformProvider, string[] customText)
            :base(transformProvider)
        {
            // A null array is rejected because both drawing and measuring enumerate it. An empty
            // array is accepted.
            if (customText == null)
            {
                throw new ArgumentNullException("customText");
            }
            CustomText = customText;
        }

        public override void DrawInfoBox(DrawingContext dc, Rect pageRect, double offsetBottom)
        {
            Rect infoBoxRect = getInfoBoxRect(pageRect, offsetBottom);

            dc.DrawRectangle(null, infoBoxPen, infoBoxRect);

            double NormalFontSize = _transformProvider.SceneToVisual(InfoBoxNormalFontSize);
            double NormalPadding = _transformProvider.SceneToVisual(InfoBoxPadding);

            double currentVerticalOffset = NormalPadding;
            
            //tekst
            foreach (string text in CustomText)
            {
                // Lines are stacked with no extra spacing between them. Each call returns the
                // offset for the next line.
                currentVerticalOffset = drawInfoBoxText(dc, text, NormalFontSize, InfoBoxNormalFont, infoBoxRect, NormalPadding, currentVerticalOffset);
            }            
        }

        protected override Size getInfoBoxSize()
        {
            double fontSize = _transformProvider.SceneToVisual(InfoBoxNormalFontSize);
            double infoBoxPadding = _transformProvider.SceneToVisual(InfoBoxPadding);

            // maxWidth starts at -1. For an empty array with a visual padding of 5, the size comes
            // out as 9 wide and 10 high.
            double maxWidth = -1;
            double verticalPosition = 0;

            FormattedText formattedText;
            foreach (string text in CustomText)
            {
                formattedText = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, InfoBoxNormalFont, fontSize, Brushes.Black);
                maxWidth = Math.Max(formattedText.Width, maxWidth);
                // Line heights are summed with no gap, matching how DrawInfoBox stacks them.
                verticalPosition += formattedText.Height;
            }

            return new Size(maxWidth + infoBoxPadding * 2, verticalPosition + infoBoxPadding * 2);
        }
    }
}
