/*
 * Provides base classes for visuals that draw tool objects. The non-generic class gives every such
 * visual one common type with a virtual Dispose. The generic class holds the source object and a
 * transform provider, forwards the provider's three events to virtual hooks that do nothing unless
 * overridden, and detaches from the provider on Dispose. It also supplies a helper that writes the
 * length of a segment at its midpoint, rotated to follow the segment.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using Landetor.Common.Designer.Tool;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.ToolObjects
{
    /// <summary>
    /// base class for use in compositions so that we have non generic base class aggregator
    /// </summary>
    [Export]
    public abstract class ToolObjectVisualBase : DrawingVisual, IToolObjectVisual, IDisposable
    {
        public virtual void Dispose()
        {
            ;
        }
    }

    /// <summary>
    /// generic version, typed on the tool object it visualizes
    /// </summary>
    [Export]
    public abstract class ToolObjectVisualBase<IToolObjectType> : ToolObjectVisualBase 
    {
        
        protected IToolObjectType _src;

        IDesignerTransformProvider _transformProvider;
        protected IDesignerTransformProvider transformProvider
        {
            get { return _transformProvider; }
            // Moving the subscriptions inside the setter keeps at most one provider wired to this
            // visual's hooks.
            set
            {
                if (_transformProvider != null)
                {
                    _transformProvider.SceneScaleChanged -= _transformProvider_SceneScaleChanged;
                    _transformProvider.SceneTranslationChanged -= _transformProvider_SceneTranslationChanged;
                    _transformProvider.PixelToMeterChanged -= _transformProvider_PixelToMeterChanged;
                }
                _transformProvider = value;
                if (_transformProvider != null)
                {
                    _transformProvider.SceneScaleChanged += new EventHandler(_transformProvider_SceneScaleChanged);
                    _transformProvider.SceneTranslationChanged += new EventHandler(_transformProvider_SceneTranslationChanged);
                    _transformProvider.PixelToMeterChanged += _transformProvider_PixelToMeterChanged;
                }
            }
        }


        public ToolObjectVisualBase(IDesignerTransformProvider transformProvider, IToolObjectType src)
        {
            _src = src;
            // The source is stored before the provider is attached. Attaching fires no event, so
            // derived constructors must draw on their own.
            this.transformProvider = transformProvider;
        }

        public override void Dispose()
        {
            base.Dispose();
            if (_transformProvider != null)
            {
                _transformProvider.SceneScaleChanged -= _transformProvider_SceneScaleChanged;
                _transformProvider.SceneTranslationChanged -= _transformProvider_SceneTranslationChanged;
                _transformProvider.PixelToMeterChanged -= _transformProvider_PixelToMeterChanged;
            }
        }

        void _transformProvider_SceneScaleChanged(object sender, EventArgs e)
        {
            onScenceScaleChanged();
        }
         
        void _transformProvider_SceneTranslationChanged(object sender, EventArgs e)
        {
            onSceneTranslationChanged();
        }

        void _transformProvider_PixelToMeterChanged(object sender, EventArgs e)
        {
            onPixelToMeterChanged();
        }


        protected virtual void onScenceScaleChanged()
        {
            ;
        }

        protected virtual void onSceneTranslationChanged()
        {
            ;
        }

        protected virtual void onPixelToMeterChanged()
        {
            ;
        }

        /// <summary>
        /// Expects pt1 and pt2 in the units MeterToVisual takes. The printed distance is measured
        /// before that conversion.
        /// </summary>
        protected virtual void drawTextDistanceMeters(DrawingContext dc, Point pt1, Point pt2)
        {
            var fontsize = 1.0;
            //font scale
            var fontsizevis = transformProvider.SceneToVisual(fontsize);
            var d = (pt2 - pt1).Length;
            var dist = d;
            var tf = new Typeface("Courier New");
            // Prints one decimal in the current culture: a distance of 12.345 prints as 12.3m in
            // English cultures.
            var tmetric = new FormattedText(string.Format("{0:N1}m", dist),
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                tf,
                fontsizevis, Brushes.Black);
            pt2 = transformProvider.MeterToVisual(pt2);
            pt1 = transformProvider.MeterToVisual(pt1);

            var angle = Math.Atan2(pt2.Y - pt1.Y, pt2.X - pt1.X) * 180.0 / Math.PI;
            // Keeps text upright. Atan2 gives a value in (-180, 180], and angles beyond ±90 are
            // turned a half circle: 135 becomes -45, and -135 becomes -315, which draws like 45.
            if (angle > 90.0 || (angle < -90.0 && angle > -180.0)) angle -= 180.0;

            // Rotation is applied first and the move to the midpoint second, so the text turns
            // about its own top-left corner, which lands on the midpoint.
            var tm = new TranslateTransform((pt2.X + pt1.X) / 2.0, (pt2.Y + pt1.Y) / 2.0);
            var rt = new RotateTransform(angle);
            var gr = new TransformGroup();
            gr.Children.Add(rt);
            gr.Children.Add(tm);
            dc.PushTransform(gr);
            dc.DrawText(tmetric, new Point(0.0, 0.0));
            dc.Pop();
        }
    }
}
