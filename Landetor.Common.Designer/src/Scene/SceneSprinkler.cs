using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Landetor.Common.Designer.Scene.Interfaces;
using Landetor.Model.DTO.Core;

namespace Landetor.Common.Designer.Scene
{
    /// <summary>
    /// KnownType lets the data contract serializer read the concrete connection set behind the
    /// ISprinklerConnectionSet member.
    /// </summary>
    [Export(typeof(ISprinkler)),
    KnownType(typeof(SceneSprinklerConnectionSet)), 
    PartCreationPolicy(CreationPolicy.NonShared),
    DataContract(Name = "Sprinkler", Namespace = "Landetor.Common.Designer.Scene")]
    public class SceneSprinkler : Microsoft.Practices.Prism.ViewModel.NotificationObject, ISprinkler
    {
        /// <summary>
        /// minimal sprinkler head radius factor, in relation to rendered sprinkler radius
        /// </summary>
        private const double minUsableSprinklerHeadRadiusFactor = 0.75;
        
        /// <summary>
        /// stores sprinkler position
        /// </summary>
        private Point _position;

        /// <summary>
        /// stores sprinkler radius
        /// </summary>
        private double _radius;

        /// <summary>
        /// stores sprinkler angle
        /// </summary>
        private double _angle;
        
        /// <summary>
        /// stores sprinkler head radius
        /// </summary>
        private double _sprinklerHeadRadius;
        
        /// <summary>
        /// stores sprinkler model id
        /// </summary>
        private Guid _sprinklerId;

        /// <summary>
        /// stores sprinkler head model id
        /// </summary>
        private Guid _sprinklerHeadId;

        /// <summary>
        /// stores sprinkler type
        /// </summary>
        private SprinklerType _sprinklerType;

        /// <summary>
        /// stores sprinkler efficiency
        /// </summary>
        private double _efficiency;
        
        /// <summary>
        /// stores sprinkler head angle
        /// </summary>
        private double _sprinklerHeadAngle;

        /// <summary>
        /// stores sprinkler head pressure
        /// </summary>
        private double _sprinklerHeadPressure;
        
        /// <summary>
        /// usable sprinkler area
        /// </summary>
        private List<Point> _usableArea;

        /// <summary>
        /// stores first create vector
        /// </summary>
        private Vector _createVector1;
        
        /// <summary>
        /// stores second create vector
        /// </summary>
        private Vector _createVector2;

        /// <summary>
        /// stores object's connections
        /// </summary>
        private ISprinklerConnectionSet _connectionSet;

        /// <summary>
        /// used for serialization purposes
        /// </summary>
        private ExtensionDataObject _extensibleData;

        #region ISprinkler Members
        
        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        [DataMember]
        public Point Position
        {
            get
            {
                return _position;

            }
            set
            {
                _position = value;
                RaisePropertyChanged(() => Position);
            }
        }

        /// <summary>
        /// Gets a point, which is a top left corner of rectangular area which covers object (using min values).
        /// It is used for finding whether this object is in given area.
        /// </summary>
        /// <value>
        /// The coved area left bound.
        /// </value>
        public Point TopLeft
        {
            get 
            {
                // With no usable area the bounds fall back to a square of side 2 * Radius around
                // Position.
                if (UsableArea == null || UsableArea.Count == 0)
                {
                    return Position - new Vector(Radius, Radius);
                }

                // The bounds come from the flattened arc points, so a partial arc gives a box
                // smaller than the full circle.
                double minX = UsableArea.Min((el) => el.X);
                double minY = UsableArea.Min((el) => el.Y);
                
                return new Point(minX, minY);
            }
        }

        /// <summary>
        /// Gets a point, which is a bottom right corner of rectangular area which covers object (using max values).
        /// It is used for finding whether this object is in given area.
        /// </summary>
        /// <value>
        /// The coved area right bound.
        /// </value>
        public Point BottomRight
        {
            get
            {
                if (UsableArea == null || UsableArea.Count == 0)
                {
                    return Position + new Vector(Radius, Radius);
                }

                double maxX = UsableArea.Max((el) => el.X);
                double maxY = UsableArea.Max((el) => el.Y);
                
                return new Point(maxX, maxY);
            }
        }

        private bool areCreateVectorsValid
        {
            // A zero create vector marks a full circle or a sprinkler whose arc has not been set
            // up yet.
            get { return _createVector1.Length > 0 && _createVector2.Length > 0; }
        }

        /// <summary>
        /// Gets or sets the sprinkler head radius. 
        /// </summary>
        /// <value>
        /// The sprinkler head radius.
        /// </value>
        [DataMember]
        public double SprinklerHeadRadius
        {
            get
            {
                return _sprinklerHeadRadius;
            }
            set
            {
                _sprinklerHeadRadius = value;
                RaisePropertyChanged(() => SprinklerHeadRadius);
            }
        }
        
        /// <summary>
        /// Gets or sets the sprinkler head angle.
        /// </summary>
        /// <value>
        /// The sprinkler head angle.
        /// </value>
        [DataMember]
        public double SprinklerHeadAngle
        {
            get
            {
                return _sprinklerHeadAngle;
            }
            set
            {
                _sprinklerHeadAngle = value;
                RaisePropertyChanged(() => SprinklerHeadAngle);
            }
        }
        
        /// <summary>
        /// Gets the min usable sprinkler head radius.
        /// There is difference between real sprinkler head radius and usable sprinkler head radius in relation to technology. 
        /// </summary>
        /// <value>
        /// The min usable sprinkler head radius.
        /// </value>
        public double MinUsableSprinklerHeadRadius
        {
            get
            {
                // For example, a head radius of 4.0 gives a minimal usable radius of 3.0.
                return minUsableSprinklerHeadRadiusFactor * _sprinklerHeadRadius;
            }
        }

        /// <summary>
        /// Gets or sets the sprinkler id.
        /// </summary>
        /// <value>
        /// The sprinkler id.
        /// </value>
        [DataMember]
        public Guid SprinklerId
        {
            get
            {
                return _sprinklerId;
            }
            set
            {
                _sprinklerId = value;
                RaisePropertyChanged(() => SprinklerId);
            }
        }

        /// <summary>
        /// Gets or sets the sprinkler head id.
        /// </summary>
        /// <value>
        /// The sprinkler head id.
        /// </value>
        [DataMember]
        public Guid SprinklerHeadId
        {
            get
            {
                return _sprinklerHeadId;
            }
            set
            {
                _sprinklerHeadId = value;
                RaisePropertyChanged(() => SprinklerHeadId);
            }
        }


        /// <summary>
        /// Gets or sets the type of the sprinkler.
        /// </summary>
        /// <value>
        /// The type of the sprinkler.
        /// </value>
        [DataMember]
        public SprinklerType SprinklerType
        {
            get
            {
                return _sprinklerType;
            }
            set
            {
                _sprinklerType = value;
                RaisePropertyChanged(() => SprinklerType);
            }
        }

        #endregion

        #region IPivotSprinklerHead Members

        /// <summary>
        /// Gets or sets the radius.
        /// </summary>
        /// <value>
        /// The radius.
        /// </value>
        [DataMember(Order=2)]
        public double Radius
        {
            get
            {
                return _radius;
            }
            set
            {
                _radius = value;
                RaisePropertyChanged(() => Radius);

                // Every radius change rebuilds the arc points at once, from the current angle and
                // create vectors.
                RecreateUsableArea();
            }
        }

        /// <summary>
        /// Gets or sets the angle.
        /// </summary>
        /// <value>
        /// The angle.
        /// </value>
        [DataMember(Order=1)]
        public double Angle
        {
            get
            {
                return _angle;
            }
            set
            {
                // The angle is rounded to whole degrees; 180 is nudged to 179.6 or 180.4 so the
                // rotated vector is not exactly opposite and the arc side stays clear.
                _angle = System.Math.Round(value);

                // adjust value for 1 degree for 180 degree, since angle calcualted by math operations is not accurate enaugh
                if ((int)_angle == 180)
                {
                    // Rounding makes 179.5 up to 180.49 land here; input below 180 stays under
                    // 180, so RecreateUsableArea draws it counter-clockwise.
                    _angle = (value < 180.0 ? 179.6 : 180.4);
                }

                RaisePropertyChanged(() => Angle);

                // The vectors are rebuilt before the area, because RecreateUsableArea draws the
                // arc between them.
                recreateVectorsFromAngle();

                RecreateUsableArea();
            }
        }

        /// <summary>
        /// Gets the create vector1.
        /// </summary>
        /// <value>
        /// The create vector1.
        /// </value>
        public Vector CreateVector1
        {
            get { return _createVector1; }
            private set
            {
                _createVector1 = value;
            }
        }

        /// <summary>
        /// Gets the create vector2.
        /// </summary>
        /// <value>
        /// The create vector2.
        /// </value>
        public Vector CreateVector2
        {
            get { return _createVector2; }
            private set
            {
                _createVector2 = value;
            }
        }

        /// <summary>
        /// Gets or sets the usable area.
        /// Setting it recreates the create vectors.
        /// </summary>
        /// <value>
        /// The usable area.
        /// </value>
        [DataMember(Order=3)]
        public IList<Point> UsableArea
        {
            get
            {
                return _usableArea;
            }
            set
            {
                // The list is copied, so later changes to the passed list do not reach the
                // sprinkler; a null value throws.
                _usableArea = new List<Point>(value);
                // Setting the area works the vectors back out of its points; with no points the
                // angle becomes 360 and the area is cleared again.
                CreateVectorsFromUsableArea();
            }
        }

        #endregion


        /// <summary>
        /// Gets or sets the efficiency per hour.
        /// </summary>
        /// <value>
        /// The efficiency per hour.
        /// </value>
        [DataMember]
        public double EfficiencyPerHour
        {
            get
            {
                return _efficiency;
            }
            set
            {
                _efficiency = value;
                RaisePropertyChanged(() => EfficiencyPerHour);
            }
        }

        /// <summary>
        /// Gets or sets the sprinkler head pressure.
        /// </summary>
        /// <value>
        /// The sprinkler head pressure.
        /// </value>
        [DataMember]
        public double SprinklerHeadPressure
        {
            get
            {
                return _sprinklerHeadPressure;
            }
            set
            {
                _sprinklerHeadPressure = value;
                RaisePropertyChanged(() => SprinklerHeadPressure);
            }
        }

        /// <summary>
        /// Gets the rotation center.
        /// </summary>
        /// <value>
        /// The rotation center.
        /// </value>
        public Point? RotationCenter
        {
            // This always returns the origin (0,0), not Position.
            get { return new Point(); }
        }

        /// <summary>
        /// Gets or sets the connection set.
        /// </summary>
        [DataMember]
        public ISprinklerConnectionSet ConnectionSet
        {
            get
            {
                return _connectionSet;
            }
            set
            {
                _connectionSet = value;
                RaisePropertyChanged(() => ConnectionSet);
            }
        }
        
        /// <summary>
        /// Gets or sets the extensible data.
        /// </summary>
        /// <value>
        /// The extensible data.
        /// </value>
        public virtual ExtensionDataObject ExtensionData
        {
            get { return _extensibleData; }
            set { _extensibleData = value; }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="SceneSprinkler"/> class.
        /// </summary>
        public SceneSprinkler()
            : base()
        {
            _usableArea = new List<Point>();
            _createVector1 = new Vector();
            _createVector2 = new Vector();
        }

        /// <summary>
        /// Calculates the vectors from angle.
        /// </summary>
        private void recreateVectorsFromAngle()
        {
            // Angle 0 and 360 mean a full circle, which has no start or end vector.
            if (Angle == 360.0 || Angle == 0.0)
            {
                _createVector1 = new Vector();
                _createVector2 = new Vector();
                return;
            }

            // An existing first vector is kept, so rotations and the area-derived direction
            // survive an angle change; only a zero vector defaults to straight along +Y.
            if (_createVector1.Length == 0.0)
            {
                _createVector1 = new Vector(0.0, 1.0);
                _createVector1.Normalize();
            }

            RotateTransform rotation = new RotateTransform(_angle);
            // The second vector is the first one turned by the angle, e.g. 90 degrees turns (0,1)
            // into (-1,0).
            _createVector2 = (Vector)rotation.Transform((Point)_createVector1);
            _createVector2.Normalize();
        }

        /// <summary>
        /// Recreates the usable area.
        /// </summary>
        public void RecreateUsableArea()
        {
            if (UsableArea != null)
            {
                // The area list is cleared in place, so anyone holding the list sees it emptied
                // and refilled.
                UsableArea.Clear();
            }
            else
            {
                _usableArea = new List<Point>();
            }

            if (Angle == 360.0 || Angle == 0.0)
            {
                _createVector1 = new Vector();
                _createVector2 = new Vector();

                RaisePropertyChanged(() => UsableArea);
                return;
            }

            bool isClockwise = false;

            if (!areCreateVectorsValid)
            {
                recreateVectorsFromAngle();
            }

            // Angles of 180 and over are flattened clockwise; smaller ones counter-clockwise.
            if((int)Angle >= 180)
            {
                isClockwise = true;
            }

            // Arc ends are Position plus each unit vector scaled by Radius; the 0.5 is passed on
            // to FlattenArc unexplained.
            Utils.FlattenArc(
                    UsableArea, 
                    Position + _createVector1 * Radius, 
                    Position + _createVector2 * Radius,
                    Position, 
                    Radius, 
                    isClockwise, 
                    false, 
                    0.5
                );

            RaisePropertyChanged(() => UsableArea);
        }

        /// <summary>
        /// Calculates the create vectors from usable area.
        /// </summary>
        public void CreateVectorsFromUsableArea()
        {
            // An empty area means a full circle.
            if (_usableArea == null || _usableArea.Count == 0)
            {
                Angle = 360.0;
                return;
            }

            _createVector1 = new Vector();
            _createVector2 = new Vector();
            // The winding direction decides whether the neighbour before or after the centre point
            // starts the arc.
            bool isClockwise = Utils.IsPolyClockwise(_usableArea);

            for(int i = 0; i < _usableArea.Count; i++)
            {
                Point p = _usableArea[i];
                Vector diff = p - _position;
                double len = diff.Length;

                // A vertex within 0.0001 of Position is taken as the arc's centre point; its
                // neighbour on the open side gives the first vector.
                if (len <= 0.0001)
                {
                    if (i == 0)
                    {
                        if (isClockwise)
                        {
                            // For the first vertex the previous neighbour wraps to the last point;
                            // if that is also the centre, the one before it is used.
                            Point p1 = _usableArea[_usableArea.Count - 1];

                            if ((p1 - _position).Length <= 0.0001)
                            {
                                p1 = _usableArea[_usableArea.Count - 2];
                            }

                            _createVector1 = p1 - _position;
                        }
                        else
                        {
                            _createVector1 = _usableArea[i + 1] - _position;
                        }
                    }
                    else if (i == _usableArea.Count - 1)
                    {
                        if (isClockwise)
                        {
                            _createVector1 = _usableArea[i - 1] - _position;
                        }
                        else
                        {
                            // For the last vertex the next neighbour wraps to the first point,
                            // skipping it if it is the centre too.
                            Point p1 = _usableArea[0];

                            if ((p1 - _position).Length <= 0.0001)
                            {
                                p1 = _usableArea[1];
                            }

                            _createVector1 = p1 - _position;
                        }
                    }
                    else if (isClockwise)
                    {
                        _createVector1 = _usableArea[i - 1] - _position;

                    }
                    else
                    {
                        Point p1 = _usableArea[i + 1];
                        _createVector1 = p1 - _position;
                    }

                    _createVector1.Normalize();
                    // The second vector is always rebuilt from the current Angle, not read from
                    // the points.
                    recreateVectorsFromAngle();
                }
            }

            // create vectors not yet created
            if (!areCreateVectorsValid)
            {
                for (int i = 0; i < _usableArea.Count; i++)
                {
                    Point p1 = _usableArea[i];
                    Point p2 = _usableArea[(i + 1) % _usableArea.Count];
                    double lenBetween = (p1 - p2).Length;
                    
                    // An edge about 2 * Radius long (within 0.015 after rounding) is taken as the
                    // chord across a half circle, e.g. radius 5 matches lengths 9.985 to 10.015.
                    if (System.Math.Round(System.Math.Abs(Radius * 2.0 - lenBetween), 4) <= 0.015)
                    {
                        if (isClockwise)
                        {
                            _createVector1 = p1 - _position;
                        }
                        else
                        {
                            _createVector1 = p2 - _position;
                        }

                        _createVector1.Normalize();
                        recreateVectorsFromAngle();
                        break;
                    }
                }

            }

            // create vectors not yet created
            if (!areCreateVectorsValid)
            {
                for (int i = 0; i < _usableArea.Count; i++)
                {
                    Point p1 = _usableArea[i];
                    Point p2 = _usableArea[(i + 1) % _usableArea.Count];
                    double lenBetween = (p1 - p2).Length;

                    // Failing that, the first edge longer than 4/3 of the radius is taken as the
                    // closing chord of the arc.
                    if (lenBetween > Radius * 1.3333333333333333)
                    {
                        if (isClockwise)
                        {
                            _createVector1 = p1 - _position;
                        }
                        else
                        {
                            _createVector1 = p2 - _position;
                        }

                        _createVector1.Normalize();
                        recreateVectorsFromAngle();
                        break;
                    }
                }
            }

            // create vectors not yet created
            if (!areCreateVectorsValid)
            {
                // If no rule found the arc ends, the sprinkler falls back to a full circle, which
                // also rebuilds the area.
                Angle = 360.0;
            }
        }

        /// <summary>
        /// Add provided offset to position and every single usable area's vertex.
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <param name="scene">The scene.</param>
        public void AddOffset(System.Windows.Vector offset, IScene scene)
        {
            if (this.UsableArea != null && this.UsableArea.Count > 0)
            {
                for (int i = 0; i < this.UsableArea.Count; i++)
                {
                    // Points are moved in place; the area is not rebuilt, so the vectors stay as
                    // they were.
                    this.UsableArea[i] += offset;
                }
            }

            Position += offset;
        }

        /// <summary>
        /// Rotate both create vetors with transformation and then recreate usable area.
        /// </summary>
        /// <param name="transform">The transformation.</param>
        public void Rotate(RotateTransform transform)
        {
            // Only the direction vectors turn; Angle keeps its value, and the area is redrawn
            // around the unchanged Position.
            _createVector1 = (Vector)transform.Transform((Point)_createVector1);
            _createVector2 = (Vector)transform.Transform((Point)_createVector2);

            RecreateUsableArea();
        }

        /// <summary>
        /// Checks whether this instance is inside specified bound rect.
        /// Used during group seclection.
        /// </summary>
        /// <param name="boundRect">The bound rect.</param>
        public bool IsInside(Rect boundRect)
        {
            // Both corners inside the rectangle means the whole bounding box, and so the whole
            // spray area, is inside.
            return (boundRect.Contains(this.TopLeft) && boundRect.Contains(this.BottomRight));
        }
    }
}
