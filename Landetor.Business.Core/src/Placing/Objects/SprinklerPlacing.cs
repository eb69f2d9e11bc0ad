/*
 * Holds one placed sprinkler (position, radius, angle, equipment, the joint or edge it is attached
 * to and a usable polygon) plus helpers for its bounding square and polygon area.
 */
using System.Collections.Generic;
using System.Linq;
using Clipper;
using Landetor.Common.Math;
using Landetor.Model.DTO.Core;

namespace Landetor.Business.Core.Placing.Objects {
    public class SprinklerPlacing {

        public BasePlacingObject Parent { get; set; }

        public Vector2 Position { get; set; }

        public double Radius { get; set; }

        public double Angle { get; set; }

        public Sprinkler Sprinkler { get; set; }

        public SprinklerHead SprinklerHead { get; set; }

        /// <summary>
        /// Corners of the axis-aligned square of half-side Radius around Position; e.g. Position
        /// (10,4), Radius 2 gives TopLeft (8,2) and BottomRight (12,6).
        /// </summary>
        public Vector2 TopLeft { get { return Position + new Vector2(-Radius, -Radius); } }

        public Vector2 TopRight { get { return Position + new Vector2(Radius, -Radius); } }

        public Vector2 BottomRight { get { return Position + new Vector2(Radius, Radius); } }

        public Vector2 BottomLeft { get { return Position + new Vector2(-Radius, Radius); } }

        public IList<Vector2> UsablePoly { get; set; }

        /// <summary>
        /// Checks the four sides in turn and returns at the first hit; no containment test is made.
        /// </summary>
        public bool BoxIntersects(Segment segmenttoCheck) {
            Vector2 inter;
            Segment bbSegment = new Segment(TopLeft, TopRight);
            if (bbSegment.Intersection(segmenttoCheck, out inter)) {
                return true;
            }
            bbSegment = new Segment(TopRight, BottomRight);
            if (bbSegment.Intersection(segmenttoCheck, out inter)) {
                return true;
            }
            bbSegment = new Segment(BottomRight, BottomLeft);
            if (bbSegment.Intersection(segmenttoCheck, out inter)) {
                return true;
            }
            bbSegment = new Segment(BottomLeft, TopLeft);
            if (bbSegment.Intersection(segmenttoCheck, out inter)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null or empty polygon gives 0; otherwise the points are converted to Clipper points
        /// for its area routine.
        /// </summary>
        public double GetUsablePolyArea() {
            if (UsablePoly == null || UsablePoly.Count == 0) {
                return 0;
            }
            return TClipperMisc.Area(UsablePoly.Select(p => new TDoublePoint(p.x, p.y)).ToList());
        }

    }

}
