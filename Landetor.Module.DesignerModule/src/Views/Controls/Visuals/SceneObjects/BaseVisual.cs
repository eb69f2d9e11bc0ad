/*
 * Base class for drawing visuals of scene objects. It holds the scene object, a scene transform
 * and a pixel scale matrix (both identity at first), a selection flag for subclasses to read, and
 * a shape-changed event they raise. It also draws a text label centred between two points, rotated
 * along the line between them and kept upright, with its size found by passing a fixed font size
 * through both transforms.
 */
using System;
using System.Windows.Media;
using System.Windows;
using Landetor.Common.Designer.Scene;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects
{
    public abstract class BaseVisual : DrawingVisual, IDisposable
    {
        protected static double DescriptionFontSize = 0.5;

        public ISceneObject SceneObject
        {
            get;
            protected set;
        }

        public virtual Transform SceneTransform
        {
            get;
            set;
        }
        
        public virtual Matrix PixelScaleMatrix
        {
            get;
            set;
        }
        protected double TransformedDescriptionFontSize
        {
            get
            {
                // The point (0.5, 0.5) is scaled by the pixel matrix, then mapped by the scene
                // transform, and its X becomes the size; with both at identity the size stays 0.5.
                // Any translation in the scene transform is added to that X as well.
                return SceneTransform.Transform(new Point(DescriptionFontSize, DescriptionFontSize) * PixelScaleMatrix).X;
            }
        }

        public event EventHandler VisualShapeChanged;

        public virtual void Dispose()
        {
        }

        protected bool _isSelected;

        public BaseVisual(ISceneObject src)
        {
            SceneTransform = Transform.Identity;
            PixelScaleMatrix = Matrix.Identity;
            SceneObject = src;
        }

        protected void OnVisualShapeChanged()
        {
            if (VisualShapeChanged != null)
            {
                VisualShapeChanged(this, EventArgs.Empty);
            }
        }

        public virtual void Selected(bool isSelected)
        {
            _isSelected = isSelected;
        }

        protected virtual void drawTextBetweenPoints(DrawingContext dc, string text, Point pt1, Point pt2,
            Action<DrawingContext, Point> additionalDrawing)
        {
            double textSize = TransformedDescriptionFontSize;
            double lineLength = (pt2 - pt1).Length;

            Typeface typeface = new Typeface("Arial");
            FormattedText txt = new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                typeface, textSize, Brushes.Black);

            double angle = Math.Atan2(pt2.Y - pt1.Y, pt2.X - pt1.X) * 180 / Math.PI;
            // Angles past vertical are turned half a turn so the text never reads upside down; for
            // example, 135 becomes -45, and -120 becomes -300, which points the same way as 60.
            if (angle > 90 || (angle < -90 && angle > -180))
            {
                angle -= 180;
            }

            TranslateTransform objectsCenterTransform = new TranslateTransform((pt2.X + pt1.X) / 2, (pt2.Y + pt1.Y) / 2);
            RotateTransform rotation = new RotateTransform(angle);

            // Rotation applies first, about the local origin, and the result is then moved to the
            // midpoint, so the text's top-left corner sits on the midpoint.
            TransformGroup transform = new TransformGroup();
            transform.Children.Add(rotation);
            transform.Children.Add(objectsCenterTransform);

            dc.PushTransform(transform);
            Point pt = new Point();
            dc.DrawText(txt, pt);
            // The callback draws in the same rotated frame, at the text origin, before the
            // transform is popped; a null callback throws here.
            additionalDrawing(dc, pt);
            dc.Pop();
        }

    }
}
