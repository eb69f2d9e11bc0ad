using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Landetor.Common.Math;
using ISPrism.ViewModel.Common.Collections;
using System.Runtime.Serialization;
using Landetor.Common.Designer.Scene.Interfaces;
using Microsoft.Practices.Prism.ViewModel;

namespace Landetor.Common.Designer.Scene
{
    /// <summary>
    /// Exported as NonShared so every resolve returns a new object with its own point list.
    /// </summary>
    [DataContract(Name = "PathObject", Namespace = "Landetor.Common.Designer.Scene")]
    [Export(typeof(IPathObject))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public abstract class PathObject : NotificationObject, IPathObject, ITransformableObject, ISelectableObject
    {
        /// <summary>
        /// Only the point list is serialized; the bounds and rotation center are derived from it.
        /// </summary>
        [DataMember(Name = "Points")]
        protected ObservableCollectionEx<Point> _points;

        public PathObject()
        {
            _points = new ObservableCollectionEx<Point>();
        }

        #region IPathObject Members

        /// <summary>
        /// Returs the points of the multiline object.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<System.Windows.Point> Points
        {
            get { return _points; }
        }

        /// <summary>
        /// Returns the TopLeft point of the bounding rectangle of the points.
        /// </summary>
        public Point TopLeft
        {
            get
            {
                // An empty shape reports (0,0) as its bounds rather than throwing from Min.
                if (_points == null || _points.Count == 0)
                {
                    return default(Point);
                }

                // Bounds are computed per axis; for points (2,5) and (4,1) TopLeft is (2,1).
                double x = _points.Min(el => el.X);
                double y = _points.Min(el => el.Y);

                return new Point(x, y);
            }
        }

        /// <summary>
        /// Returns the BottomRight point of the bounding rectangle of the points.
        /// </summary>
        public Point BottomRight
        {
            get
            {
                // An empty shape reports (0,0), matching TopLeft, instead of throwing from Max.
                if (_points == null || _points.Count == 0)
                {
                    return default(Point);
                }

                double x = _points.Max(el => el.X);
                double y = _points.Max(el => el.Y);

                return new Point(x, y);
            }
        }

        /// <summary>
        /// Returns the point around which the object can be rotated.
        /// A value of Nothing indicates that this point should be calculated from the
        /// object's boundaries.
        /// </summary>
        public Nullable<Point> RotationCenter
        {
            // Always null, so rotation turns around the centre of the bounding box.
            get { return null; }
        }

        public virtual void AddOffset(Vector offset, IScene scene)
        {
            // Suppresses change notifications while every point is rewritten, so listeners do not
            // react to each point separately.
            using (new CollectionChangedSuppressor<Point>(_points))
            {
                for (int i = 0; i < _points.Count; i++)
                {
                    // The scene argument is not used here; derived types may use it.
                    _points[i] = _points[i] + offset;
                }
            }
        }

        public virtual void Rotate(RotateTransform transform)
        {
            using (new CollectionChangedSuppressor<Point>(_points))
            {
                for (int i = 0; i < _points.Count; i++)
                {
                    // Points are changed in place; repeated small rotations build up
                    // floating-point drift.
                    _points[i] = transform.Transform(_points[i]);
                }
            }
        }

        public bool IsInside(Rect boundRect)
        {
            // An empty shape counts as inside every rectangle, because All returns true for no
            // elements.
            return _points.All(el => { return boundRect.Contains(el); });
        }

        #endregion

        #region  ToVector2

        /// <summary>
        /// Returns a collection of Vector2 with the points from the point object
        /// </summary>
        /// <returns>ICollection of Vector2 with the points of the polygon</returns>
        public IList<Vector2> ToVector2()
        {
            List<Vector2> pointList = Points.Select<Point, Vector2>(p => { return new Vector2(p.X, p.Y); }).ToList();
            return pointList;
        }

        #endregion
    }
}
