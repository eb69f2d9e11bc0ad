/*
 * A valve box is a single-point scene object with a rotation angle and a list of valve ids. Moving
 * it adds the offset to Position. Rotating it adds the transform's angle to Angle and leaves
 * Position unchanged. Selection tests whether Position lies inside the rectangle. Its top-left and
 * bottom-right corners are both Position, so its bounds have zero size.
 */
using System.Windows;
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Common.Designer.Scene.Interfaces;
using System;
using System.Windows.Media;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Landetor.Common.Designer.Scene
{
    [DataContract(Name = "ValveBox", Namespace = "Landetor.Common.Designer.Scene")]
    [System.ComponentModel.Composition.Export(typeof(IValveBox))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class ValveBox : NotificationObject, IValveBox
    {
        #region Fields
        Point _position;
        double _angle;
        IList<Guid> _valvesIds;
        #endregion //Fields 
        #region Public Properties
        [DataMember]
        public Point Position
        {
            get { return _position; }
            set
            {
                _position = value;
                RaisePropertyChanged(() => Position);
            }
        }
        /// <summary>
        /// Keeps a List copy of what it is given: deserialization hands in a fixed-size array.
        /// </summary>
        [DataMember]
        public IList<Guid> ValvesIds
        {
            get { return _valvesIds; }
            // The given list is copied, so later changes to the caller's list do not reach the
            // box, and passing null makes the List constructor throw. The getter returns the
            // internal list itself, so edits made through it change the box without any
            // notification.
            set
            {
                _valvesIds = new List<Guid>(value);
                RaisePropertyChanged(() => ValvesIds);
            }
        }
        [DataMember]
        public double Angle
        {
            get { return _angle; }
            set
            {
                _angle = value;
                RaisePropertyChanged(() => Angle);
            }
        }

        public Nullable<Point> RotationCenter
        {
            get { return null; }
        }
        /// <summary>
        /// Both corners return Position, so any code that uses these bounds treats the box as a
        /// point.
        /// </summary>
        public Point TopLeft
        {
            get { return Position; }
        }

        public Point BottomRight
        {
            get { return Position; }

        }
        #endregion //Public Properties
        #region Constructors
        public ValveBox()
        {
            // When deserialized, this constructor does not run, and the ValvesIds member fills the
            // list through the setter instead.
            _valvesIds = new List<Guid>();
        }
        #endregion //Constructors
        #region IMoveableObject Members

        public void AddOffset(Vector offset, IScene scene)
        {
            Position += offset;
        }

        public void Rotate(RotateTransform transform)
        {
            // Only the angle changes, and it is not wrapped. For example, Angle 350 plus a
            // transform angle of 30 gives 380. The transform's center is ignored, so the box does
            // not move.
            Angle += transform.Angle;
        }
        #endregion // IMoveableObject Members
        #region ISelectableObject Members

        public bool IsInside(Rect boundRect)
        {
            // Rect.Contains counts points on the edges as inside.
            return boundRect.Contains(Position);
        }

        #endregion
    }
}
