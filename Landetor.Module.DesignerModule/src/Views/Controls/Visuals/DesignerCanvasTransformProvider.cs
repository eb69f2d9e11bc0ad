/*
 * Keeps the scene-to-visual transforms and the pixel-to-meter factor that designer visuals share,
 * and converts values between meter, pixel and visual units. Setting a property raises nothing, so
 * whoever changes a transform or the factor must call the matching Invoke method for subscribed
 * visuals to redraw or move. The first non-null scale assigned after construction is cloned and
 * kept as the initial scale.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals
{
    [Export(typeof(IDesignerTransformProvider))]
    public class DesignerCanvasTransformProvider : IDesignerTransformProvider
    {
        #region IDesignerTransformProvider Members

        public event EventHandler SceneScaleChanged;
        public event EventHandler SceneTranslationChanged;
        public event EventHandler PixelToMeterChanged;


        private Transform _initialSceneToVisualScale;

        private Transform _sceneToVisualScale;
        public Transform SceneToVisualScale
        {
            get
            {
                return _sceneToVisualScale;
            }
            set
            {
                _sceneToVisualScale = value;
                // Only the first non-null value is captured, and as a clone, so later changes to
                // the assigned transform object do not alter the snapshot.
                if (_initialSceneToVisualScale == null && _sceneToVisualScale!=null)
                {
                    _initialSceneToVisualScale = _sceneToVisualScale.Clone();
                }
            }
        }

        public Transform VisualToSceneScale { get; set; }

        public double PixelToMeterScale { get; set; }

        public Transform SceneToVisualTranslation { get; set; }

        public Transform VisualToSceneTranslation { get; set; }

        public Transform InitialSceneToVisualScale
        {
            get { return _initialSceneToVisualScale; }
            internal set { _initialSceneToVisualScale = value; }
        }

        public DesignerCanvasTransformProvider()
        {
            SceneToVisualScale = Transform.Identity;
            VisualToSceneScale = Transform.Identity;

            SceneToVisualTranslation = Transform.Identity;
            VisualToSceneTranslation = Transform.Identity;

            PixelToMeterScale = 2; //default
            // The constructor's assignment above has already captured an Identity clone. Clearing
            // it here means the snapshot comes from the next non-null scale assigned instead.
            _initialSceneToVisualScale = null;
        }


        #endregion

        #region convert

        public double PixelToMeter(double input)
        {
            return PixelToMeterScale * input;
        }

        public Point PixelToMeter(Point input)
        {
            return new Point(input.X * PixelToMeterScale, input.Y * PixelToMeterScale);
        }

        /// <summary>
        /// Inverse of PixelToMeter: with the default factor 2, a value of 10 gives 5. A factor of 0
        /// yields infinity or NaN.
        /// </summary>
        public Point MeterToPixel(Point input)
        {
            return new Point(input.X / PixelToMeterScale, input.Y / PixelToMeterScale);
        }

        public double MeterToPixel(double input)
        {
            return input / PixelToMeterScale;
        }


        /// <summary>
        /// Runs (input, input) through the scale transform and keeps X, so only the X part applies:
        /// a ScaleTransform of 3 maps 2 to 6.
        /// </summary>
        public double SceneToVisual(double input)
        {          
            return SceneToVisualScale.Transform(new Point(input, input)).X;
        }

        public Point SceneToVisual(Point input)
        {
            return SceneToVisualScale.Transform(input);
        }


        /// <summary>
        /// Divides by PixelToMeterScale, then applies the scene scale: with factor 2 and a scene
        /// scale of 3, 10 becomes 5 and then 15.
        /// </summary>
        public double MeterToVisual(double input)
        {
            return SceneToVisual(MeterToPixel(input));
        }

        public Point MeterToVisual(Point input)
        {
            return SceneToVisual(MeterToPixel(input));
        }

        #endregion

        public void InvokeSceneTranslationChanged()
        {
            if (SceneTranslationChanged != null)
            {
                SceneTranslationChanged(this, EventArgs.Empty);
            }
        }
        public void InvokeSceneScaleChanged()
        {
            if (SceneScaleChanged != null)
            {
                SceneScaleChanged(this, EventArgs.Empty);
            }
        }

        public void InvokePixelToMeterChanged()
        {
            if (PixelToMeterChanged != null)
            {
                PixelToMeterChanged(this, EventArgs.Empty);
            }
        }
    }
}
