/*
 * Contract for converting lengths and points between pixel, meter, scene and visual spaces, with
 * settable scale and translation transforms and three change events that the Invoke methods raise.
 * RulerVisual listens for the scale and pixel-to-meter events and uses the translation transform
 * and conversions to place its ticks.
 */
using System;
using System.Windows.Media;
using System.Windows;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals
{
    public interface IDesignerTransformProvider
    {
        event EventHandler SceneScaleChanged;
        event EventHandler SceneTranslationChanged;
        event EventHandler PixelToMeterChanged;

        Transform SceneToVisualScale { get; set; }
        Transform VisualToSceneScale { get; set; }
        Transform InitialSceneToVisualScale { get; }
        Transform SceneToVisualTranslation { get; set; }
        Transform VisualToSceneTranslation { get; set; }
        double PixelToMeterScale { get; set; }

        double PixelToMeter(double pixelLen);
        Point PixelToMeter(Point input);

        Point MeterToPixel(Point meterPt);
        double MeterToPixel(double meterLen);

        double SceneToVisual(double sceneLen);
        Point SceneToVisual(Point input);

        double MeterToVisual(double meterLen);
        Point MeterToVisual(Point meterPt);

        void InvokeSceneTranslationChanged();
        void InvokeSceneScaleChanged();
        void InvokePixelToMeterChanged();
    }
}
