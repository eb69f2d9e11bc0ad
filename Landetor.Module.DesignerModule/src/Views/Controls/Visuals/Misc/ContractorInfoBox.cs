/*
 * Draws a framed info box with a contractor label and name, a separator, a description label and
 * text, another separator and a scale line. Font sizes and padding are kept in scene units and
 * converted to visual units through the transform provider just before drawing. Each
 * drawInfoBoxText call returns the vertical offset at which the next call draws.
 */
using System.Windows;
using System.Windows.Media;
using Landetor.Module.DesignerModule.Properties;


namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.Misc
{
    public class ContractorInfoBox : PageInfoBox
    {
        public string ContractorName { get; set; }
        public string Description { get; set; }

        public ContractorInfoBox(IDesignerTransformProvider transformProvider)
            :base(transformProvider)
        {
        }

        public override void DrawInfoBox(DrawingContext dc, Rect pageRect, double offsetBottom)
        {
            // Recomputed on every draw, before the rectangle is obtained. It adds up two
            // small-font heights, five normal-font heights and four paddings, all in scene units,
            // without conversion.
            InfoBoxPixelHeight = InfoBoxSmallFontSize * 2 + InfoBoxNormalFontSize * 5 + InfoBoxPadding * 4;
            Rect infoBoxRect = getInfoBoxRect(pageRect, offsetBottom);
            
            dc.DrawRectangle(null, infoBoxPen, infoBoxRect);
            
            // Converted to visual units, so the text scales together with the page drawing.
            double InfoBoxSmallFontSize1 = _transformProvider.SceneToVisual(InfoBoxSmallFontSize);
            double InfoBoxNormalFontSize1 = _transformProvider.SceneToVisual(InfoBoxNormalFontSize);
            double InfoBoxNormalPadding = _transformProvider.SceneToVisual(InfoBoxPadding);

            double curentVerticalOffset = InfoBoxNormalPadding;

            //wykonawca
            curentVerticalOffset = drawInfoBoxText(dc, VisualsStrings.Wykonawca, InfoBoxSmallFontSize1, InfoBoxSmallFont, infoBoxRect, InfoBoxNormalPadding, curentVerticalOffset);

            curentVerticalOffset = drawInfoBoxText(dc, ContractorName, InfoBoxNormalFontSize1, InfoBoxNormalFont, infoBoxRect, InfoBoxNormalPadding, curentVerticalOffset);

            //separator
            drawInfoBoxSeparator(dc, infoBoxRect, InfoBoxNormalPadding, curentVerticalOffset);
            // After each separator the offset moves down by one padding, so the next label does
            // not touch the line.
            curentVerticalOffset += InfoBoxNormalPadding;

            //opis
            curentVerticalOffset = drawInfoBoxText(dc, VisualsStrings.Opis, InfoBoxSmallFontSize1, InfoBoxSmallFont, infoBoxRect, InfoBoxNormalPadding, curentVerticalOffset);

            curentVerticalOffset = drawInfoBoxText(dc, Description, InfoBoxNormalFontSize1, InfoBoxNormalFont, infoBoxRect, InfoBoxNormalPadding, curentVerticalOffset);
            
            //separator
            drawInfoBoxSeparator(dc, infoBoxRect, InfoBoxNormalPadding, curentVerticalOffset);
            curentVerticalOffset += InfoBoxNormalPadding;

            //skala
            curentVerticalOffset = drawInfoBoxText(dc, string.Format(VisualsStrings.Skala, _transformProvider.PixelToMeterScale * 100), InfoBoxNormalFontSize1, InfoBoxNormalFont, infoBoxRect, InfoBoxNormalPadding, curentVerticalOffset);
        }
    }
}
