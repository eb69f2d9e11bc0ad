/*
 * Models a polygon with optional holes in two forms: the Points list and a closed ring of Joints
 * linked by Edges. FromPoints (or the points constructor) builds both forms and the bounding box,
 * so it must run before any query. Most queries start at StartJoint, follow OutgoingEdge until
 * they come back to StartJoint, and then often repeat the walk on each InnerBounds entry.
 * IsPointInside and IsIntersectingOrInside use the Points list instead of the ring. With fewer
 * than two points nothing is built and StartJoint stays null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Landetor.Common.Math;

namespace Landetor.Business.Core.Placing.Objects
{
    public class BaseBound
    {
        #region Pulbic Properties
        public Joint StartJoint { get; set; }
        public Vector2 TopLeft { get; protected set; }
        public Vector2 BottomRight { get; protected set; }

        /// <summary>
        /// Sorted points representing bound - ordered alongside bound itself
        /// </summary>
        public IList<Vector2> Points { get; protected set; }
        /// <summary>
        /// Inner Boudns are subset of holes in bound.
        /// </summary>
        public IList<BaseBound> InnerBounds { get; protected set; }
        #endregion

        #region Constructors
        public BaseBound()
        {
            this.InnerBounds = new List<BaseBound>(); 
        }

        public BaseBound(IList<Vector2> points) : this()
        {
            this.FromPoints(points);
        }
        #endregion


        #region Helper Methods
        public void FromPoints(IList<Vector2> points)
        {
            if(points.Count < 2)
            {
                return;
            }
            // The caller's list object is stored as it is, so later changes made through that list
            // also show up in Points.
            Points = points;

            Joint curJoint = null;
            // Each point becomes a Joint linked to the one before it, and the first point becomes
            // StartJoint; the line after the loop closes the ring back to it.
            for(int index = 0; index < points.Count; ++index)
            {
                if(StartJoint == null)
                {
                    StartJoint = new Joint()
                    {
                        Position = points[index] 
                    };
                    curJoint = StartJoint;
                }
                else 
                {

                    Joint newJoint = new Joint()
                    {
                        Position = points[index]
                    };
                    curJoint.SetOutgoingJoint(newJoint);
                    curJoint = newJoint;
                    
                }
            }
            // Create terminating edge with all previous joints
            curJoint.SetOutgoingJoint(StartJoint);


            // Compute top left
            double x  = points.Min(el => el.x);
            double y = points.Min(el => el.y);

            // Minimum x and minimum y are taken separately, so TopLeft is a box corner and need
            // not be a vertex; points (0,5), (4,1), (2,8) give TopLeft (0,1) and BottomRight
            // (4,8).
            TopLeft = new Vector2(x, y);

            // Compute bottom right
            x = points.Max(el => el.x);
            y = points.Max(el => el.y);

            BottomRight = new Vector2(x, y);
        }
        #endregion

        #region Helper/Internal Methods
        internal Vector2 FindClosestTo(Joint toJoint)
        {
            // Both edges that touch the joint are excluded, so the joint's own position (distance
            // 0) cannot win, and the result lies on another part of the bound.
            return FindClosestTo(toJoint.Position, new Edge[]{toJoint.IngoingEdge, toJoint.OutgoingEdge});
        }

        internal Vector2 FindClosestTo(Vector2 point, Edge excludeEdge)
        {
            return FindClosestTo(point, new Edge[] { excludeEdge });
        }
        internal Vector2 FindClosestTo(Vector2 point)
        {
            return FindClosestTo(point, (IEnumerable<Edge>)null);
        }

        /// <summary>
        /// minDist of -1 means no candidate has been found yet. If every outer edge is excluded and
        /// no inner bound gives a result, Vector2.Invalid is returned. Inner bounds are searched
        /// with the same exclusion list.
        /// </summary>
        internal Vector2 FindClosestTo(Vector2 point, IEnumerable<Edge> excludeEdge)
        {
            var curj = this.StartJoint;
            // Find closest point on this bound
            Vector2 minPoint = Vector2.Invalid;
            double minDist = -1;
            do
            {
                var curEdge = curj.OutgoingEdge;
                if (excludeEdge == null || 
                    (excludeEdge != null && !excludeEdge.Contains(curEdge)))
                {
                    var curSeg = curEdge.Segment;
                    var cur = curSeg.ClosestTo(point);
                    var dist = (cur - point).Length;

                    if (minDist < 0 || dist < minDist)
                    {
                        minDist = dist;
                        minPoint = cur;
                    }
                }
                curj = curEdge.GetOtherJoint(curj);

            } while (curj != StartJoint);
            
            // Compute closest for innner bounds as well
            foreach(var inB in InnerBounds)
            {
                var curInVec = inB.FindClosestTo(point, excludeEdge);
                // The first valid result from an inner bound replaces a still-invalid minPoint;
                // after that, an inner result must be strictly closer to win.
                if(minPoint.IsInvalid() && !curInVec.IsInvalid())
                {
                    minPoint = curInVec;
                }
                else if(!minPoint.IsInvalid() && !curInVec.IsInvalid())
                {
                    var curInDist = (curInVec - point).Length;
                    if(curInDist < ((minPoint - point).Length))
                    {
                        minPoint = curInVec;
                    }
                }
            }


            return minPoint;
        }

        /// <summary>
        /// This method returns any closest point on any edge of Bound to
        /// specified point. It differs from FindClosestTo that it returns the
        /// closest point to specified edge from all edges in contrast to FindClosestTo
        /// only returning one point, which is the closest along all edges - this is important
        /// for edges alignment - we want for each edge to find its closest point and then compare.
        /// So returns set of points (projections of specified point onto bound edges)
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public IList<Vector2> GetClosestPointsOnEdgesTo(Vector2 point)
        {
            // Adds one projected point per edge, in ring order, and then appends the lists from
            // each inner bound. Duplicates are kept; for example, two edges that meet at a corner
            // can both project to that corner.
            var curj = this.StartJoint;
            // Find closest point on this bound
            List<Vector2> resList = new List<Vector2>();
            
            do
            {
                var edge = curj.OutgoingEdge;
                var segm = edge.Segment;

                var curP = segm.ClosestTo(point);

                resList.Add(curP);

                curj = edge.GetOtherJoint(curj);

            } while (curj != StartJoint);

            IList<Vector2> curRes;
            foreach (var b in this.InnerBounds)
            {
                curRes = b.GetClosestPointsOnEdgesTo(point);
                resList.AddRange(curRes);
            }

            return resList;
        }
        /// <summary>
        /// Finds edge that is the closest to given point
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public Edge FindClosestEdgeTo(Vector2 point)
        {
            // Only the outer ring is searched. Because the comparison is strict, the earliest edge
            // in ring order wins a tie.
            var curj = this.StartJoint;
            // Find closest point on this bound
            Edge minEdge = null;
            double minDist = -1;
            do
            {
                var edge = curj.OutgoingEdge;
                var segm = edge.Segment;

                var curP = segm.ClosestTo(point);

                if (minDist < 0 || ((curP - point).Length < minDist))
                {
                    minEdge = edge;
                    minDist = (curP - point).Length;
                }

                curj = edge.GetOtherJoint(curj);

            } while (curj != StartJoint);

            return minEdge;
        }
        
        /// <summary>
        /// Ray casting toward +x over the Points list. i runs up to Count, and the modulo adds the
        /// closing edge from the last point back to the first. The half-open y test (min, max]
        /// counts a shared vertex once, and horizontal edges are skipped. For the square
        /// (0,0),(4,0),(4,4),(0,4) and p (2,2), only edge (4,0)-(4,4) is hit: odd, so inside. When
        /// excludeInnerBounds is true, a point inside any inner bound counts as outside.
        /// </summary>
        public bool IsPointInside(Vector2 p, bool excludeInnerBounds)
        {
            int numHits = 0;
            // Implementation of Ray Casting algorithm
            var xStart = Points[0];
            for(int i = 1; i <= Points.Count; ++i)
            { 
                var xEnd = Points[i % Points.Count];

                if (p.y > Math.Min(xStart.y, xEnd.y) && p.y <= Math.Max(xStart.y, xEnd.y) &&
                    p.x <= Math.Max(xStart.x, xEnd.x) && xStart.y != xEnd.y)
                {
                    // This is the x where the edge crosses the horizontal line at p.y; p counts as
                    // a hit when it lies at or left of that x.
                    double intersection = (p.y - xStart.y) * (xEnd.x - xStart.x) / (xEnd.y - xStart.y) + xStart.x;

                    if(xStart.x == xEnd.x || p.x <= intersection)
                    {
                        ++numHits;
                    }
                }

                xStart = xEnd;
            }
            if(numHits % 2 == 0)
            {
                return false;
            }

            if (excludeInnerBounds == false)
            {
                return true;
            }

            foreach(var innerBound in InnerBounds)
            {
                if(innerBound.IsPointInside(p, false))
                {
                    return false;
                }
            }

            return true;
        }

        public bool IsIntersectingOrInside(BaseBound otherBound)
        {
            // Returns true when at least one vertex of otherBound lies inside this bound's outer
            // ring. Holes count as inside here because false is passed.
            foreach(var p in otherBound.Points)
            {
                if(IsPointInside(p, false))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Inner bounds are searched with false, so only one level of holes is visited. Distinct
        /// merges equal points, such as a crossing at a vertex that two adjacent edges both report.
        /// </summary>
        public IList<Vector2> FindIntersectionsWith(Segment s, bool includeInnerBounds)
        {
            Joint curJoint = this.StartJoint;
            List<Vector2> curRes = new List<Vector2>();

            do
            {
                var edge = curJoint.OutgoingEdge;
                Vector2 intersection = Vector2.Invalid;
                if (edge.Segment.Intersection(s, out intersection))
                {
                    curRes.Add(intersection);
                }

                curJoint = edge.GetOtherJoint(curJoint);
            } while (curJoint != this.StartJoint);

            if (includeInnerBounds)
            {
                foreach (var innerBound in this.InnerBounds)
                {
                    curRes.AddRange(innerBound.FindIntersectionsWith(s, false));
                }
            }

            curRes = curRes.Distinct().ToList();
            return curRes;
        }

        public IList<Pair<Edge, Vector2>> FindIntersectionsEdgesAndPointsWith(Segment s, bool includeInnerBounds)
        {
            Joint curJoint = this.StartJoint;
            List<Pair<Edge, Vector2>> curRes = new List<Pair<Edge, Vector2>>();

            do
            {
                var edge = curJoint.OutgoingEdge;
                var edgeSeg = edge.Segment;
                Vector2 intersection = Vector2.Invalid;
                if (edgeSeg.Intersection(s, out intersection))
                {
                    curRes.Add(new Pair<Edge, Vector2>(edge, intersection));
                }
                else
                {
                    // When Intersection reports nothing, an endpoint of the edge still counts if
                    // it lies on s. Double.Epsilon makes this a check for an effectively exact
                    // match.
                    var p1 = s.ClosestTo(edgeSeg.Begin);
                    var p2 = s.ClosestTo(edgeSeg.End);

                    if ((p1 - edgeSeg.Begin).Length <= Double.Epsilon)
                    {
                        curRes.Add(new Pair<Edge, Vector2>(edge, edgeSeg.Begin));
                    }

                    if ((p2 - edgeSeg.End).Length <= Double.Epsilon)
                    {
                        curRes.Add(new Pair<Edge, Vector2>(edge, edgeSeg.End));
                    }
                }

                curJoint = edge.GetOtherJoint(curJoint);
            } while (curJoint != this.StartJoint);

            if (includeInnerBounds)
            {
                foreach (var innerBound in this.InnerBounds)
                {
                    curRes.AddRange(innerBound.FindIntersectionsEdgesAndPointsWith(s, false));
                }
            }

            // Duplicate pairs are removed according to Pair's equality.
            curRes = curRes.Distinct().ToList();
            return curRes;
        }

        /// <summary>
        /// True when some outer edge has the same two endpoints as s, in either direction; inner
        /// bounds are not checked.
        /// </summary>
        public bool IsCoveringEdge(Segment s)
        {
            Joint curJoint = this.StartJoint;

            do
            {
                var edge = curJoint.OutgoingEdge;
                var dist = (edge.Start - s.Begin);
                if (Math.Abs(dist.Length) <= Double.Epsilon)
                {
                    dist = (edge.End - s.End);
                    if (Math.Abs(dist.Length) <= Double.Epsilon)
                    {
                        return true;
                    }
                }
                dist = (edge.End - s.Begin);
                if (Math.Abs(dist.Length) <= Double.Epsilon)
                {
                    dist = (edge.Start - s.End);
                    if(Math.Abs(dist.Length) <= Double.Epsilon)
                    {
                        return true;
                    }
                }
      
                curJoint = edge.GetOtherJoint(curJoint);
            } while (curJoint != this.StartJoint);

            return false;
        }


        /// <summary>
        /// Only the outer ring is searched; because of the strict comparison, the first longest
        /// edge in ring order is returned.
        /// </summary>
        public Edge GetLongestEdge()
        {
            Joint curJoint = this.StartJoint;
            double maxDist = -1;
            Edge longestEdge = null;
            do
            {
                var e = curJoint.OutgoingEdge;
                
                if(e.Length > maxDist)
                {
                    maxDist = e.Length;
                    longestEdge = e;
                }
                curJoint = e.GetOtherJoint(curJoint);

            } while (this.StartJoint != curJoint);

            return longestEdge;
        }
    }
}
