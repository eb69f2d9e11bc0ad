/*
 * Keeps a drawing in step with its path object. The subclass's recreate runs at construction,
 * after each change to the source's points, and whenever either transform is set. The handler that
 * the constructor adds to Points is removed in Dispose. Point changes also raise
 * OnVisualShapeChanged, while transform changes do not.
 */
using System.Collections.Specialized;
using System.Windows.Media;
using Landetor.Common.Designer.Scene.Interfaces;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects
{
    /// <summary>
    /// Base for visuals of path objects; redraws when the points or the scene transforms change.
    /// </summary>
    abstract class PathObjectVisual<T> : BaseVisual
        where T : class, IPathObject
    {
        protected T _src;

        public override Transform SceneTransform
        {
            get
            {
                return base.SceneTransform;
            }
            set
            {
                base.SceneTransform = value;
                // The base constructor sets transforms before the source is known.
                if (_src != null)
                    recreate();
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
                // Redrawn here too, so a zoom or pixel-scale change updates the geometry without
                // any change to the points.
                base.PixelScaleMatrix = value;
                if (_src != null)
                    recreate();
            }
        }

        public PathObjectVisual(T src)
            : base(src)
        {
            _src = src;

            if (src != null)
            {
                // Through this subscription the source's collection keeps the visual referenced
                // until Dispose removes the handler.
                src.Points.CollectionChanged += new NotifyCollectionChangedEventHandler(Points_CollectionChanged);
                recreate();
            }
        }

        public override void Dispose()
        {
            if (_src != null)
            {
                // A new delegate for the same method and target removes the earlier one, because
                // delegates compare by target and method.
                _src.Points.CollectionChanged -= new NotifyCollectionChangedEventHandler(Points_CollectionChanged);
            }
            base.Dispose();
        }

        protected void Points_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            recreate();
            // Raised after the redraw, so listeners see the new shape.
            this.OnVisualShapeChanged();
        }

        protected abstract void recreate();
    }
}
