/*
 * Models an edge between two joints that also holds sprinklers through its base class. Start, End,
 * Segment and Length are read live from the joints' positions, so moving a joint changes the edge,
 * and GetOtherJoint lets a caller step across the edge from one joint to the next.
 */
using System;
using System.Collections.Generic;
using Landetor.Model.DTO.Core;
using Landetor.Common.Math;

using Landetor.Common.Designer.Scene;

namespace Landetor.Business.Core.Placing.Objects
{
    public class Edge : BasePlacingObject
    {
        public Joint FirstJoint { get; set; }

        public Joint SecondJoint { get; set; }

        /// <summary>
        /// Both joints must be set before these are read; the parameterless constructor leaves them
        /// null.
        /// </summary>
        public Vector2 Start { get { return FirstJoint.Position; } }
        public Vector2 End { get { return SecondJoint.Position; } }

        public Segment Segment { get { return new Segment(Start, End); } }

        public double Length { get { return (End - Start).Length; } }

        public Edge()
        {

        }

        public Edge(Joint first, Joint second)
        {
            this.FirstJoint = first;
            this.SecondJoint = second;
        }

        /// <summary>
        /// Returns null when the given joint is neither end, comparing with ==.
        /// </summary>
        internal Joint GetOtherJoint(Joint joint)
        {
            if (joint == FirstJoint)
                return SecondJoint;

            if (joint == SecondJoint)
                return FirstJoint;

            return null;
        }

        /// <summary>
        /// Rotates the direction from Start to End a quarter turn, (x, y) to (-y, x), then
        /// normalizes: Start (0,0) and End (2,0) give (0,1).
        /// </summary>
        public Vector2 GetNormal()
        {
            var normal = End - Start;
            Vector2 n = new Vector2(-normal.y, normal.x);
            n.Normalize();
            return n;
        }

        internal void RemoveSprinklers(IList<SprinklerPlacing> sprinklersToRemove)
        {
            if (sprinklersToRemove == null || sprinklersToRemove.Count == 0)
                return;

            foreach (var v in sprinklersToRemove)
            {
                this.Sprinklers.Remove(v);
            }
        }

        /// <summary>
        /// Unlike AddSprinkler, neither this nor RemoveSprinklers changes a sprinkler's Parent;
        /// null or empty input does nothing.
        /// </summary>
        internal void AddSprinklers(IList<SprinklerPlacing> sprinklersToAdd)
        {
            if (sprinklersToAdd == null || sprinklersToAdd.Count == 0)
                return;

            foreach (var v in sprinklersToAdd)
            {
                this.Sprinklers.Add(v);
            }
        }
    }
}
