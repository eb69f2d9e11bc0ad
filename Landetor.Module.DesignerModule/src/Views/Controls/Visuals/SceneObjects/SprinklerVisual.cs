/*
 * Draws one sprinkler as a WPF drawing visual: its watering area as a polygon or circle, a dashed
 * head-radius circle, an optional label and a fixed centre ring. It listens to the source
 * sprinkler's property changes and redraws everything on each one. It also redraws when the scene
 * transform or pixel scale matrix is replaced. Points go from scene units through PixelScaleMatrix
 * and then SceneTransform into visual coordinates, and Dispose detaches the visual from the source
 * object.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Landetor.Model.DTO.Core;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects
{
    /// <summary>
    /// Visual representation of ISprinkler
    /// </summary>
    class SprinklerVisual : BaseVisual
    {
        #region Statics
        /// <summary>
        /// Pens and brushes are shared by all instances and are frozen on first construction.
        /// </summary>
        static Pen strokePen = new Pen(new SolidColorBrush(Color.FromRgb(0, 0, 64)), 0.8);
        static Pen strokeHeadPen = new Pen(new SolidColorBrush(Color.FromRgb(64, 0, 0)), 0.8);
        static Brush innerRingBrush = Brushes.DarkRed;
        static Brush areaSprayHeadBrush = new SolidColorBrush(Color.FromArgb(128, 178, 0, 255));
        static Brush areaRotorBrush = new SolidColorBrush(Color.FromArgb(128, 0, 0, 128));
        static Brush textRectBackgBrush = Brushes.White;
        static Pen textRectPen = new Pen(Brushes.Black, 0.5);
        static Brush textRectForeBrush = Brushes.Black;
        #endregion


        #region Fields
        private Landetor.Common.Designer.Scene.ISprinkler _srcSprinkler;
        private string _text;
        private double _textFontSize;
        private Rect _sceneRect;     // scene rect in pixels
        private bool _fillSprinklers;
        #endregion


        #region Constructors
        /// <summary>
        /// Defaults to filled areas, no label and an empty scene rect, so labels are never shifted.
        /// </summary>
        public SprinklerVisual(Landetor.Common.Designer.Scene.ISprinkler src) : this(src, true, null, Rect.Empty)
        {
        }

        public SprinklerVisual(Landetor.Common.Designer.Scene.ISprinkler src, bool fillSprinklers, string text, Rect sceneRect) : base(src)
        {
            // create the visual

            freezeStatics();

            _srcSprinkler = src;
            _text = text;
            // Kept in scene units; drawText maps it through SceneTransform and uses the X result
            // as the pixel font size.
            _textFontSize = 0.4;    // resize by zoom anyway
            _sceneRect = sceneRect;
            _fillSprinklers = fillSprinklers;

            // render it immediately
            if (src != null)
            {
                // Subscribed before the first render so that later changes trigger recreate;
                // Dispose removes this subscription.
                src.PropertyChanged += this.src_PropertyChanged;
                recreate();
            }
        }
        #endregion


        #region Other public methods
        public override void Dispose()
        {
            if (_srcSprinkler != null) _srcSprinkler.PropertyChanged -= this.src_PropertyChanged;
            base.Dispose();
        }
        #endregion
        #region Private methods
        // method called by notify pattern of source object
        void src_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change, whatever its name, rebuilds the whole drawing.
            recreate();
        }

        // freeze all static objects
        // - pens and brushes
        private void freezeStatics()
        {
            if (!strokePen.IsFrozen) strokePen.Freeze();
            if (!strokeHeadPen.IsFrozen)
            {
                // Dash settings have to be applied before Freeze, because a frozen pen can no
                // longer be modified; the IsFrozen checks make later constructions skip this.
                strokeHeadPen.DashCap = PenLineCap.Round;
                strokeHeadPen.DashStyle = new DashStyle(new double[] { 3, 2 }, 1.2);
                strokeHeadPen.Freeze();
            }

            if (!innerRingBrush.IsFrozen) innerRingBrush.Freeze();
            if (!areaRotorBrush.IsFrozen) areaRotorBrush.Freeze();
            if (!areaSprayHeadBrush.IsFrozen) areaSprayHeadBrush.Freeze();
        }

        // get brush according to sprinkler type
        private Brush getAreaBrush()
        {
            // Rotors use the half-transparent navy fill, and every other type uses the
            // half-transparent violet one.
            if (_srcSprinkler.SprinklerType == SprinklerType.Rotor) return areaRotorBrush;
            else return areaSprayHeadBrush;
        }


        // draws the label text
        private void drawText(DrawingContext dc, Point center)
        {
            // get text font size transformed
            double textFontSizeScaled = SceneTransform.Transform(new Point(_textFontSize, _textFontSize)).X;

            // create text
            var text = new FormattedText(_text, System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight, new Typeface("Arial"), textFontSizeScaled, Brushes.Black);
            // Longer labels wrap at 150 pixels, which grows text.Height, so the background
            // rectangle below still encloses every line.
            text.MaxTextWidth = 150;

            // create text rectangle
            Rect textRect = new Rect(center, new Size(text.Width, text.Height));
            // Labels start at the centre and would run past the scene's right edge; they are
            // shifted left by the overflow. An empty sceneRect, whose Right is negative infinity,
            // shifts nothing.
            if (!_sceneRect.IsEmpty && textRect.Right > _sceneRect.Right)
            {
                // For example, a label spanning 900 to 1020 in a scene ending at 1000 moves left
                // by 20, to 880–1000.
                textRect.Offset(-(textRect.Right - _sceneRect.Right), 0);
            }

            // draw text into textRect
            dc.DrawRectangle(textRectBackgBrush, textRectPen, textRect);
            dc.DrawText(text, textRect.TopLeft);
        }
        #endregion
        #region SprinklerVisual rendering
        // create new visual
        private void recreate()
        {
            // RenderOpen replaces the previous content of this visual, so each call redraws from
            // scratch.
            using (DrawingContext dc = this.RenderOpen())
            {
                Point center = SceneTransform.Transform(_srcSprinkler.Position * PixelScaleMatrix);

                // draw area first (sits below everything)
                if ((_srcSprinkler.UsableArea != null) && (_srcSprinkler.UsableArea.Count > 0))
                {
                    // scene coords to pixels to visual coords

                    StreamGeometry g = new StreamGeometry();
                    using (StreamGeometryContext ctx = g.Open())
                    {
                        // The figure starts at the first usable-area point and is filled and
                        // closed, so the last point joins back to the first.
                        ctx.BeginFigure(SceneTransform.Transform(_srcSprinkler.UsableArea[0] * PixelScaleMatrix), true, true);
                        for (int i = 1; i < _srcSprinkler.UsableArea.Count; i++)
                        {
                            ctx.LineTo(SceneTransform.Transform(_srcSprinkler.UsableArea[i] * PixelScaleMatrix), true, false);
                        }
                        ctx.Close();
                    }
                    // With filling off, the area gets a fully transparent brush rather than none,
                    // so only the outline shows while the interior still counts for hit testing.
                    g.Freeze();

                    // draw it
                    dc.DrawGeometry(_fillSprinklers ? getAreaBrush() : new SolidColorBrush(Color.FromArgb(0, 0, 0, 0)), strokePen, g);
                }
                else
                {
                    // draw circular area

                    // scene radius to pixels to visual coords
                    Point radius = new Point(_srcSprinkler.Radius, _srcSprinkler.Radius);
                    // The radius is passed as a point so that the same two transforms used for
                    // positions can scale it; X and Y become the ellipse's radii.
                    radius = SceneTransform.Transform(radius * PixelScaleMatrix);

                    // draw it
                    dc.DrawEllipse(_fillSprinklers ? getAreaBrush() : new SolidColorBrush(Color.FromArgb(0, 0, 0, 0)), strokePen, center, radius.X, radius.Y);
                }

                // draw circle representing sprinkler head area
                if (_srcSprinkler.Radius > _srcSprinkler.SprinklerHeadRadius)
                {
                    // The dashed head circle is drawn only when the sprinkler radius exceeds the
                    // head radius: radius 5 with head radius 4 shows it, while radius 4 with head
                    // radius 4 does not.
                    Point sprinklerHeadRadius = new Point(_srcSprinkler.SprinklerHeadRadius, _srcSprinkler.SprinklerHeadRadius);
                    sprinklerHeadRadius = SceneTransform.Transform(sprinklerHeadRadius * PixelScaleMatrix);
                    dc.DrawEllipse(null, strokeHeadPen, center, sprinklerHeadRadius.X, sprinklerHeadRadius.Y);
                }

                // draw text
                if (!string.IsNullOrEmpty(_text))
                {
                    // Drawn before the inner ring, which therefore stays on top of the label; the
                    // ring's 3-pixel radius is not transformed and keeps its size at any zoom.
                    drawText(dc, center);
                }

                // draw inner (fixed) ring
                dc.DrawEllipse(innerRingBrush, strokePen, center, 3, 3);
            }

            // notify parent
            OnVisualShapeChanged();
        }
        #endregion


        public override System.Windows.Media.Transform SceneTransform
        {
            get
            {
                return base.SceneTransform;
            }
            set
            {
                base.SceneTransform = value;
                // Setting the transform redraws at once when a source object exists;
                // PixelScaleMatrix below follows the same rule.
                if (SceneObject != null) recreate();
            }
        }


        public override Matrix PixelScaleMatrix
        {
            get
            {
                return base.PixelScaleMatrix;
            }
            set
            {
                base.PixelScaleMatrix = value;
                if (SceneObject != null) recreate();
            }
        }
    }
}
