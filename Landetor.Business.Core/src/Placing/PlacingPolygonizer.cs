/*
 * Turns each sprinkler's circular reach into a ring of points one degree apart and clips it
 * against a bound outline with Clipper. PolygonizeSprinklers, the public entry, subtracts the
 * inner bounds from the outline, intersects every circle with what remains, and stores the first
 * piece as the sprinkler's UsablePoly. It then drops sprinklers with no piece from the caller's
 * list. The outline and its edges are cached in fields on the first call, so the private
 * wedge-picking path, which reads those edges, needs PolygonizeSprinklers to have run first.
 */
using System.Collections.Generic;
using System.Linq;
using Clipper;
using Landetor.Business.Core.Placing.Objects;
using Landetor.Common.Math;
using System;

namespace Landetor.Business.Core.Placing
{
    public class PlacingPolygonizer
    {
        /// <summary>
        /// An edge of a point ring that keeps the indexes of its two endpoints, so a crossing found
        /// on an edge maps back to circle points.
        /// </summary>
        public class SprinklerSegment : Segment
        {
            public int BeginSrcIndex { get; set; }
            public int EndSrcIndex { get; set; }
        }

        /// <summary>
        /// A run of circle points from BeginPointIndex up to, but not including, EndPointIndex,
        /// wrapping past the end of the list.
        /// </summary>
        public struct ArcSegmentInfo
        {
            public int BeginPointIndex { get; set; }
            public int EndPointIndex { get; set; }
        }

        /// <summary>
        /// Set from the first bound passed to PolygonizeSprinklers and never reset, so later calls
        /// reuse it.
        /// </summary>
        private List<TDoublePoint> _boundsPolygon;
        private List<SprinklerSegment> _boundsSegments;

        /// <summary>
        /// Splits the circle into arcs where its edges cross outline edges. Crossings pair up in
        /// order around the circle: the first opens, and the second emits an arc from the opening
        /// edge's end to the closing edge's start. For example, crossings on edges 10 and 50 give
        /// {Begin 11, End 50}.
        /// </summary>
        private List<ArcSegmentInfo> checkBoundsIntersections(SprinklerPlacing sprinkler,
            List<SprinklerSegment> sprinklerSegments)
        {
            var sprinklerSegmentInfos = new List<ArcSegmentInfo>();
            var intersectionIndex = -1;

            for (var i = 0; i < sprinklerSegments.Count; i++)
            {
                var sprSegment = sprinklerSegments[i];

                var intersection = new Vector2();
                foreach (var segment in _boundsSegments)
                {
                    if(sprSegment.Intersection(segment, out intersection))
                    {
                        // A trailing unmatched crossing stays open and emits nothing.
                        if (intersectionIndex >= 0)
                        {
                            sprinklerSegmentInfos.Add(new ArcSegmentInfo
                                                          {
                                                              BeginPointIndex = sprinklerSegments[intersectionIndex].EndSrcIndex,
                                                              EndPointIndex = sprinklerSegments[i].BeginSrcIndex
                                                          });

                            intersectionIndex = -1;
                        }
                        else
                            intersectionIndex = i;
                    }
                }
            }

            // Adds the gap between each arc and the next, wrapping from the last arc to the first,
            // so together the arcs cover the ring; the example above gains {Begin 50, End 11}.
            if (sprinklerSegmentInfos.Count > 0)
            {
                var addList = new List<ArcSegmentInfo>();
                for (var i = 0; i < sprinklerSegmentInfos.Count; i++)
                {
                    var currInfo = sprinklerSegmentInfos[i];
                    var nextIndex = i + 1;
                    if (nextIndex >= sprinklerSegmentInfos.Count)
                        nextIndex = 0;
                    var nextInfo = sprinklerSegmentInfos[nextIndex];
                    var beginPointIndex = currInfo.EndPointIndex;
                    var endPointIndex = nextInfo.BeginPointIndex;
                    addList.Add(new ArcSegmentInfo
                    {
                        BeginPointIndex = beginPointIndex,
                        EndPointIndex = endPointIndex
                    });
                }

                sprinklerSegmentInfos.AddRange(addList);
            }
            else //sprinkler full inside bound
            {
                // With no crossing there is one arc from point 0 to the last point, which the
                // wedge walk stops short of.
                sprinklerSegmentInfos.Add(new ArcSegmentInfo
                                              {
                                                  BeginPointIndex = sprinklerSegments[0].BeginSrcIndex,
                                                  EndPointIndex = sprinklerSegments[sprinklerSegments.Count - 1].BeginSrcIndex
                                              });
            }

            return sprinklerSegmentInfos;
        }
        
        private List<TDoublePoint> polygonize(SprinklerPlacing obj)
        {
            const double circleDeatlizationAngleToRadians = 1 * (Math.PI / 180.0);

            var objPoly = new List<TDoublePoint>();
            // Gives roughly 360 points, with floating-point sums deciding whether a 361st appears;
            // radius 2 at (0,0) starts at (2,0) and reaches about (0,2) at index 90.
            for (var angle = 0.0; angle < Math.PI * 2; angle += circleDeatlizationAngleToRadians)
            {
                objPoly.Add(new TDoublePoint(
                    obj.Position.x + obj.Radius * Math.Cos(angle),
                    obj.Position.y + obj.Radius * Math.Sin(angle)));
            }

            return objPoly;
        }

        /// <summary>
        /// Builds a closed pie wedge of the centre, the arc's points, and the centre again. Begin
        /// 350 and End 10 on 360 points give indexes 350 to 359 and 0 to 9, which is 22 points in
        /// all; Begin equal to End gives the centre twice.
        /// </summary>
        private List<TDoublePoint> polygonize(ArcSegmentInfo arcSegment, SprinklerPlacing obj, List<TDoublePoint> objPoly)
        {
            var result = new List<TDoublePoint>();
            result.Add(new TDoublePoint(obj.Position.x, obj.Position.y));

             var i = arcSegment.BeginPointIndex;
            // EndPointIndex must lie within objPoly, or this walk never ends.
            while(i != arcSegment.EndPointIndex)
            {
                result.Add(objPoly[i]);
                i++;
                if(i >= objPoly.Count)
                    i = 0;
            }

            result.Add(result[0]);

            return result;
        }

        /// <summary>
        /// Measures how much of the wedge lies inside the cached outline; inner bounds are not
        /// subtracted here.
        /// </summary>
        private double intersectionAreaWithBounds(List<TDoublePoint> polyToCheck)
        {
            var c = new TClipper();
            c.AddPolygon(_boundsPolygon, TPolyType.ptSubject);
            c.AddPolygon(polyToCheck, TPolyType.ptClip);

            var boundsInterSection = new List<List<TDoublePoint>>();
            c.Execute(
                TClipType.ctIntersection,
                boundsInterSection,
                TPolyFillType.pftNonZero,
                TPolyFillType.pftNonZero);

            // Clipper's area is signed by ring orientation, so each area is made positive before
            // summing.
            var sumArea = boundsInterSection.Sum(el => Math.Abs(TClipperMisc.Area(el)));

            return sumArea;
        }

        /// <summary>
        /// For each sprinkler, adds the full circle when no outline edge touches its box, otherwise
        /// the wedge with most area inside. A sprinkler whose wedges all have zero area adds
        /// nothing, so result positions need not match input positions.
        /// </summary>
        private List<List<TDoublePoint>> polygonizeSprinklers(IList<SprinklerPlacing> objects)
        {
            var objectsPolys = new List<List<TDoublePoint>>();

            foreach (var obj in objects)
            {
                var checkIntersectionWithBounds = false;
                foreach (var segment in _boundsSegments)
                {
                    if (obj.BoxIntersects(segment))
                    {
                        checkIntersectionWithBounds = true;
                        break;
                    }
                }

                var objPoly = polygonize(obj);

                // sprinkler is totally inside bounds
                if (!checkIntersectionWithBounds)
                    objectsPolys.Add(objPoly);
                // sprinkler is intersect with bounds segment
                else
                {
                    // segmentize polygon
                    var segments = createSegments(objPoly);

                    // base on intersection in bound determine two arc segments
                    var checkedArcSegments = checkBoundsIntersections(obj, segments);

                    // pick poly area with biggest area in bounds
                    var sumAreaInBounds = 0.0;
                    // Only a strictly larger area replaces the best, so a tie keeps the earlier
                    // wedge.
                    List<TDoublePoint> bestPoly = null;
                    var polysForChecking = new Dictionary<List<TDoublePoint>, double>();
                    foreach (var arcSegment in checkedArcSegments)
                    {
                        var polyToCheck = polygonize(arcSegment, obj, objPoly);
                        var polySum = intersectionAreaWithBounds(polyToCheck);

                        polysForChecking.Add(polyToCheck, polySum);

                        if (polySum > sumAreaInBounds)
                        {
                            sumAreaInBounds = polySum;
                            bestPoly = polyToCheck;
                        }
                    }

                    if(bestPoly != null)
                    {
                        objectsPolys.Add(bestPoly);
                        polysForChecking.Remove(bestPoly);
                    }
                }
            }

            return objectsPolys;
        }

        /// <summary>
        /// Turns n points into n edges: edge i joins point i to point i+1, and the last edge joins
        /// back to point 0.
        /// </summary>
        private List<SprinklerSegment> createSegments(List<TDoublePoint> srcPoly)
        {
            var segments = new List<SprinklerSegment>();

            for(int i = 0; i < srcPoly.Count; i++)
            {
                var j = i + 1;
                if (j >= srcPoly.Count)
                    j = 0;
                segments.Add(new SprinklerSegment()
                                 {
                                     BeginSrcIndex = i, 
                                     Begin = new Vector2(srcPoly[i].X, srcPoly[i].Y), 
                                     EndSrcIndex = j,
                                     End = new Vector2(srcPoly[j].X, srcPoly[j].Y)
                                 });
            }

            return segments;
        }

        /// <summary>
        /// Edits the caller's list in place, so removals are visible to the caller.
        /// </summary>
        public void PolygonizeSprinklers(BaseBound bound, IList<SprinklerPlacing> objects)
        {
            var c = new TClipper();

            // InnerBounds, by contrast, is read from every call's bound.
            if(_boundsPolygon == null)
            {
                _boundsPolygon = bound.Points.Select(p => new TDoublePoint(p.x, p.y)).ToList();
                _boundsSegments = createSegments(_boundsPolygon);
            }

            c.AddPolygon(_boundsPolygon, TPolyType.ptSubject);

            foreach(var innerBound in bound.InnerBounds)
            {
                var innerBoundPolygon = innerBound.Points.Select(p => new TDoublePoint(p.x, p.y)).ToList();
                c.AddPolygon(innerBoundPolygon, TPolyType.ptClip);
            }

            var boundsDifference = new List<List<TDoublePoint>>();
            c.Execute(
                TClipType.ctDifference, 
                boundsDifference, 
                TPolyFillType.pftNonZero,
                TPolyFillType.pftNonZero);

            var objDifferences = new List<List<TDoublePoint>>();
            var result = false;

            var invalidObjects = new List<SprinklerPlacing>();

            foreach(var obj in objects)
            {
                var objPoly = polygonize(obj);

                // The clipper is reused; without Clear, the polygons from the difference step
                // would stay loaded.
                c.Clear();
                c.AddPolyPolygon(boundsDifference, TPolyType.ptSubject);
                c.AddPolygon(objPoly, TPolyType.ptClip);
                objDifferences.Add(objPoly);
                
                var objBoundDifferences = new List<List<TDoublePoint>>();
                result = c.Execute( 
                    TClipType.ctIntersection, 
                    objBoundDifferences,
                    TPolyFillType.pftNonZero,
                    TPolyFillType.pftNonZero);

                // If the overlap comes out in several pieces, only the first is kept; no overlap,
                // or a failed Execute, marks the sprinkler for removal.
                if (result && objBoundDifferences.Count > 0)
                    obj.UsablePoly = objBoundDifferences[0].Select(pointInSol => new Vector2(pointInSol.X, pointInSol.Y)).ToList();
                else 
                    invalidObjects.Add(obj);
            }

            // Removing items from objects inside the foreach would change the collection while it
            // is being enumerated.
            foreach (var invObj in invalidObjects)
            {
                objects.Remove(invObj);
            }
        }
    }
}
