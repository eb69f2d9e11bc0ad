/*
 * Represents one vertex of a bound's ring, holding its position and the edges coming in and going
 * out. Calling SetOutgoingJoint on each joint in turn builds the ring, as BaseBound.FromPoints
 * does.
 */
using System;
using Landetor.Common.Math;

namespace Landetor.Business.Core.Placing.Objects
{
    public class Joint : BasePlacingObject
    {
        protected Edge _outgoing;

        #region Public Properties

        public Edge IngoingEdge { get; set; }
        public Edge OutgoingEdge { get; set; }

        public Vector2 Position { get; set; }
        #endregion

        #region Constructors
        public Joint()
        { 
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Every call creates a new Edge and replaces both links; an earlier edge stays referenced
        /// by its other joint.
        /// </summary>
        public void SetOutgoingJoint(Joint outJoint)
        {
            Edge edge = new Edge() { FirstJoint = this, SecondJoint = outJoint };
            this.OutgoingEdge = edge;
            outJoint.IngoingEdge = edge;
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Returns a unit vector from this joint toward the other end of alongEdge.
        /// </summary>
        internal Vector2 GetDirection(Edge alongEdge)
        {
            var other = alongEdge.GetOtherJoint(this);
            var dir = other.Position - this.Position;
            dir.Normalize();
            return dir;
        }
        #endregion

        #region Helper Properties
        /// <summary>
        /// Returns IngoingEdge when the two edges are the same length.
        /// </summary>
        public Edge LongerEdge
        {
            get
            {
                if (this.IngoingEdge.Length < this.OutgoingEdge.Length)
                {
                    return this.OutgoingEdge;
                }
                return this.IngoingEdge;
            }
        }
        #endregion

        #region Helper/Internal Methods

        /// <summary>
        /// Returns null when currentEdge is neither of this joint's edges.
        /// </summary>
        internal Edge GetOtherEdge(Edge currentEdge)
        {
            if(this.IngoingEdge == currentEdge)
            {
                return this.OutgoingEdge;
            }
            else if(this.OutgoingEdge == currentEdge)
            {
                return this.IngoingEdge;
            }
            return null;
        }
        #endregion
    }
}
