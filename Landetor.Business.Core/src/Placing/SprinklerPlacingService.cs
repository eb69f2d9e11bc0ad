/*
 * Lays out sprinklers inside a bound in three stages. First it places them along the edges of the
 * outer ring and of each inner ring. Then it fills the interior greedily on a grid, and finally it
 * fits each sprinkler's head angle to the usable part of its circle. Edge placement anchors
 * sprinklers at segment ends and fills the gaps between them, retrying smaller radii until args
 * can supply one that fits the clearance to the bound. Every placed sprinkler is registered on a
 * joint or edge, and later stages find them through those objects, so the stages must run in the
 * order ExecutePlacingEdges uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Landetor.Model.DTO.Core;
using Landetor.Common.Math;
using Landetor.Business.Core.Placing.Objects;

namespace Landetor.Business.Core.Placing {
    /// <summary>
    /// Has no fields: every method works only on its arguments and on the sprinklers it registers
    /// on the joints and edges of the bounds it is given.
    /// </summary>
    public class SprinklerPlacingService {
        /// <summary>
        /// Sizes a sprinkler to sit on a joint without registering it. The clearance is the
        /// distance from the joint to the closest point of the bound, or of the parent bound when
        /// one is given, and args picks the sprinkler for that clearance. Returns null when the
        /// clearance is zero within args' radius tolerance or when no sprinkler is found.
        /// </summary>
        private SprinklerPlacing findSprinklerForJoint(SprinklerPlacingArgs args, SprinklerBound bound, SprinklerBound parentBound, Joint joint) {
            SprinklerBound actualBound = (parentBound == null) ? bound : parentBound;
            Vector2 closestPt = actualBound.FindClosestTo(joint);
            double maxAvailableRadius = (closestPt - joint.Position).Length;
            if (args.AreRadiusesEqual(maxAvailableRadius, 0)) {
                return null;
            }
            Sprinkler sprinkler = null;
            SprinklerHead head = null;
            double maxRadius = 0;
            bool found = args.FindSprinklerMaxRadius(maxAvailableRadius, out sprinkler, out head, out maxRadius);
            if (!found) {
                return null;
            }
            SprinklerPlacing added = new SprinklerPlacing() { Position = joint.Position, Radius = maxRadius, Sprinkler = sprinkler, SprinklerHead = head };
            return added;
        }

        /// <summary>
        /// Same as findSprinklerForJoint, but it also records the result on the joint, which is how
        /// later passes see it through the joint's Sprinklers list.
        /// </summary>
        private SprinklerPlacing addToJoint(SprinklerPlacingArgs args, SprinklerBound bound, SprinklerBound parentBound, Joint joint) {
            SprinklerPlacing added = findSprinklerForJoint(args, bound, parentBound, joint);
            if (added == null) {
                return null;
            }
            joint.AddSprinkler(added);
            return added;
        }

        /// <summary>
        /// Places a sprinkler centered at a point on addToEdge. Clearance is measured to the bound
        /// while ignoring the given edges plus addToEdge itself, because the center lies on that
        /// edge and the distance to it would be zero. Unlike the joint version there is no
        /// zero-clearance check, so a null return only means args found no sprinkler.
        /// </summary>
        public SprinklerPlacing addToEdge(SprinklerPlacingArgs args, SprinklerBound bound, SprinklerBound parentBound, Edge addToEdge, IList<Edge> except, Vector2 center) {
            SprinklerBound actualBound = (parentBound == null) ? bound : parentBound;
            // The caller's list is copied so that adding addToEdge here leaves it unchanged.
            IList<Edge> actualExcept = null;
            if (except != null) {
                actualExcept = new List<Edge>(except);
            } else {
                actualExcept = new List<Edge>();
            }
            actualExcept.Add(addToEdge);
            Vector2 closestPt = actualBound.FindClosestTo(center, actualExcept);
            double maxAvailableRadius = (closestPt - center).Length;
            Sprinkler sprinkler = null;
            SprinklerHead head = null;
            double maxRadius = 0;
            bool found = args.FindSprinklerMaxRadius(maxAvailableRadius, out sprinkler, out head, out maxRadius);
            if (found) {
                SprinklerPlacing added = new SprinklerPlacing() { Position = center, Radius = maxRadius, Sprinkler = sprinkler, SprinklerHead = head };
                addToEdge.AddSprinkler(added);
                return added;
            }
            return null;
        }

        /// <summary>
        /// Tests one candidate center and radius. Returns true and registers the sprinkler on the
        /// edge only when args can supply the requested radius within its tolerance. Otherwise it
        /// returns false with maxRadius set to a radius to retry with: the measured clearance, the
        /// radius args offers, or zero when nothing is found. The except list is used as given, not
        /// extended.
        /// </summary>
        public bool checkSprinklerPlacingOnEdge(SprinklerPlacingArgs args, SprinklerBound bound, SprinklerBound parentBound, Edge addToEdge, IList<Edge> except, 
                                                Vector2 center, double maxAvailableRadius, out double maxRadius, out SprinklerPlacing added) {
            maxRadius = 0;
            added = null;
            SprinklerBound actualBound = (parentBound == null) ? bound : parentBound;
            Vector2 closestPt = actualBound.FindClosestTo(center, except);
            double maxDetectedRadius = (closestPt - center).Length;
            // The bound is nearer than the requested radius, or not meaningfully beyond it, so the
            // caller should retry with the clearance itself. Example: requesting 5 with a
            // clearance of 3.2 returns false with maxRadius 3.2.
            if (maxDetectedRadius - maxAvailableRadius <= args.EpsilonRadius && !args.AreRadiusesEqual(maxDetectedRadius, maxAvailableRadius)) {
                maxRadius = maxDetectedRadius;
                return false;
            }
            Sprinkler sprinkler = null;
            SprinklerHead head = null;
            double maxFoundRadius = 0;
            bool found = args.FindSprinklerMaxRadius(maxAvailableRadius, out sprinkler, out head, out maxFoundRadius);
            if (found) {
                // A catalog radius that differs from the request is not placed; it is handed back
                // so the caller can recompute the position for it.
                if (args.AreRadiusesEqual(maxAvailableRadius, maxFoundRadius)) {
                    SprinklerPlacing localAdded = new SprinklerPlacing() { Position = center, Radius = maxFoundRadius, Sprinkler = sprinkler, SprinklerHead = head };
                    addToEdge.AddSprinkler(localAdded);
                    added = localAdded;
                    return true;
                } else {
                    maxRadius = maxFoundRadius;
                }
            }
            return false;
        }

        /// <summary>
        /// Median radius. The list must not be empty, which needToFilterSprinklers ensures.
        /// Example: with 5 sorted items, index (5+1)/2-1 = 2 is the middle one; with 4 items,
        /// indices 1 and 2 are averaged.
        /// </summary>
        private double calcMedian(IList<SprinklerPlacing> sprinklers) {
            List<SprinklerPlacing> ordered = sprinklers.OrderBy(el => el.Radius).ToList();
            if ((ordered.Count % 2) > 0) {
                int ind = (ordered.Count + 1) / 2 - 1;
                return ordered[ind].Radius;
            } else {
                int medianIndex = ordered.Count / 2;
                double median = (ordered[medianIndex].Radius + ordered[medianIndex - 1].Radius) / 2.0;
                return median;
            }
        }

        /// <summary>
        /// Flags a set whose radii spread too widely. The cutoffs are the median plus and minus the
        /// population standard deviation of the radii, and the method counts the radii outside each
        /// side. Example: radii 2, 2, 2, 8 give mean 3.5, deviation sqrt(27/4) ≈ 2.6 and median 2.
        /// The band is then about -0.6 to 4.6, so numToHigh is 1 and numToLow is 0, returning true.
        /// </summary>
        private bool needToFilterSprinklers(IList<SprinklerPlacing> sprinklers, out int numToLow, out int numToHigh) {
            numToHigh = 0;
            numToLow = 0;
            if (sprinklers == null || sprinklers.Count == 0) {
                return false;
            }
            double avgRadius = 0;
            double disp = 0;
            foreach (SprinklerPlacing pl in sprinklers) {
                avgRadius += pl.Radius;
            }
            avgRadius /= sprinklers.Count;
            foreach (SprinklerPlacing pl in sprinklers) {
                disp += (pl.Radius - avgRadius) * (pl.Radius - avgRadius);
            }
            double dispMeasure = Math.Sqrt(disp / sprinklers.Count);
            double median = calcMedian(sprinklers);
            double highCutoff = median + dispMeasure;
            double lowCutoff = median - dispMeasure;
            numToLow = sprinklers.Count(el => el.Radius < lowCutoff);
            numToHigh = sprinklers.Count(el => el.Radius > highCutoff);
            return (numToLow > 0) || (numToHigh > 0);
        }

        /// <summary>
        /// Runs the same spread test over an edge's own sprinklers together with those on both end
        /// joints. An edge with no sprinklers of its own is never flagged, whatever its joints
        /// hold.
        /// </summary>
        private bool needToFilterEdge(Edge edge, out int numToLow, out int numToHigh) {
            numToHigh = 0;
            numToLow = 0;
            if (edge.Sprinklers.Count == 0) {
                return false;
            }
            List<SprinklerPlacing> testPlacings = new List<SprinklerPlacing>();
            testPlacings.AddRange(edge.Sprinklers);
            testPlacings.AddRange(edge.FirstJoint.Sprinklers);
            testPlacings.AddRange(edge.SecondJoint.Sprinklers);
            return needToFilterSprinklers(testPlacings, out numToLow, out numToHigh);
        }

        /// <summary>
        /// Fills the stretch between beginPoint (radius beginRadius) and endPoint (radius
        /// endRadius) by stepping from the begin side toward the end along placingDir. Each new
        /// sprinkler becomes the new begin side, so the remaining gap keeps shrinking. A radius of
        /// 0 at either end means no sprinkler stands there. Returns only the sprinklers placed
        /// here, which checkSprinklerPlacingOnEdge has already registered on the edge.
        /// </summary>
        private IList<SprinklerPlacing> addToSegment(SprinklerPlacingArgs args, SprinklerBound bound, SprinklerBound parentBound,
                                                Vector2 beginPoint, double beginRadius, Edge edge, IList<Edge> ignoreEdgesInIntersections,
                                                Vector2 placingDir, Vector2 endPoint, double endRadius, double distFactorToUse, double minDistFactor) {
            Vector2 prevPt;
            double prevRadius;
            double edgeLength;
            double distFactor;
            double minFactor;
            Vector2 defDir;
            IList<SprinklerPlacing> added = new List<SprinklerPlacing>();
            prevPt = beginPoint;
            prevRadius = beginRadius;
            edgeLength = edge.Length;
            defDir = placingDir;
            distFactor = distFactorToUse;
            minFactor = minDistFactor;
            IList<Edge> localExcept = null;
            if (ignoreEdgesInIntersections != null) {
                localExcept = new List<Edge>(ignoreEdgesInIntersections);
            } else {
                localExcept = new List<Edge>();
            }
            // The edge being filled is excluded from clearance checks because every candidate
            // center lies on it.
            localExcept.Add(edge);
            bool check = true;
            double curRadius;
            while (check) {
                args.CheckCancellation();
                // Remaining distance from the last placed sprinkler to the end point; rFactorY
                // compares it with the sum of the two neighboring radii.
                edgeLength = (endPoint - prevPt).Length;
                double rX = prevRadius + endRadius;
                double rFactorY = edgeLength / rX;
                // The gap is already no wider than distFactor times the sum of the radii, so the
                // neighbors are spaced closely enough and nothing more is placed.
                if (rFactorY - distFactor <= args.EpsilonFactor) {
                    break;
                }
                // Solves L = f(prev+r) + f(r+end) for r, giving one sprinkler spaced by the factor
                // from both neighbors. Example: L 10, both radii 2 and f 1 give r = (10-4)/2 = 3,
                // with its center 5 from each side.
                curRadius = (edgeLength - distFactor * (prevRadius + endRadius)) / (2.0 * distFactor);
                // A radius this small still gets one attempt below, but the outer loop will not
                // run again.
                if (curRadius <= args.MinUsableRadius) {
                    check = false;
                }
                // The gap is wider than the spacing target but rFactorY is at most 1, so the
                // neighbors touch or overlap. One sprinkler sized to the smaller neighbor is tried
                // close to that neighbor, and success ends the segment.
                if (rFactorY - distFactor > args.EpsilonFactor && rFactorY - 1 <= args.EpsilonFactor) {
                    double minR = Math.Min(prevRadius, endRadius);
                    double curDist = minFactor * (minR + minR);
                    double curPos = curDist;
                    // Positions are measured from prevPt. When the begin side is the larger one,
                    // the position is taken back from the end point instead, which keeps the new
                    // sprinkler next to the smaller neighbor.
                    if (prevRadius > endRadius) {
                        curPos = edgeLength - curDist;
                    }
                    curRadius = minR;
                    while (curRadius > double.Epsilon) {
                        Vector2 testPt = prevPt + curPos * defDir;
                        double newRadius = 0;
                        SprinklerPlacing testAdded = null;
                        if (checkSprinklerPlacingOnEdge(args, bound, parentBound, edge, localExcept, testPt, curRadius, out newRadius, out testAdded)) {
                            added.Add(testAdded);                          
                            return added;
                        } else {
                            // Retries with the radius checkSprinklerPlacingOnEdge proposed,
                            // recomputing the position as minFactor times that radius plus minR; a
                            // zero proposal ends the loop.
                            curRadius = newRadius;
                            curPos = minFactor * (curRadius + minR);
                            if (prevRadius > endRadius) {
                                curPos = edgeLength - minFactor * (curRadius + minR);
                            }
                        }
                    }
                }
                // A failed overlap attempt leaves curRadius near zero, which also ends the outer
                // loop.
                if (curRadius <= double.Epsilon) {
                    check = false;
                }
                // Shrinks the candidate until it fits, taking the radius
                // checkSprinklerPlacingOnEdge proposes after each failure. One success advances
                // the begin side and restarts the outer loop with the new gap.
                while (curRadius > args.MinUsableRadius) {
                    double dist = distFactor * (curRadius + prevRadius);
                    // When the begin side has no usable sprinkler, for example radius 0, the first
                    // center goes one radius in so the circle reaches back to the begin point.
                    if (prevRadius < args.MinUsableRadius) {
                        dist = curRadius;
                    }
                    Vector2 testPt = prevPt + dist * defDir;
                    double newRadius = 0;
                    SprinklerPlacing testAdded = null;
                    if (checkSprinklerPlacingOnEdge(args, bound, parentBound, edge, localExcept, testPt, curRadius, out newRadius, out testAdded)) {
                        prevPt = testPt;
                        prevRadius = curRadius;
                        added.Add(testAdded);
                        break;
                    } else {
                        curRadius = newRadius;
                        if (curRadius <= args.MinUsableRadius) {
                            check = false;
                        }
                    }
                }
            }
            return added;
        }

        /// <summary>
        /// Walks the joints of the bound's ring from StartJoint, following each joint's outgoing
        /// edge, and puts a sprinkler on the first joint that can take one; startJoint reports
        /// which joint that was. Returns null after a full lap without success.
        /// </summary>
        private SprinklerPlacing placeStartSprinkler(SprinklerBound bound, SprinklerBound parentBound, SprinklerPlacingArgs args, out Joint startJoint) {
            startJoint = null;
            Joint curJoint = bound.StartJoint;
            do {
                SprinklerPlacing added = findSprinklerForJoint(args, bound, parentBound, curJoint);
                if (added != null) {
                    curJoint.AddSprinkler(added);
                    startJoint = curJoint;
                    return added;
                }
                curJoint = curJoint.OutgoingEdge.GetOtherJoint(curJoint);
            } while (curJoint != bound.StartJoint);
            return null;
        }

        /// <summary>
        /// Covers one ring of the bound edge by edge. For each free segment it anchors the two ends
        /// first. An end that coincides with a joint reuses the joint's first sprinkler or places
        /// one there, and any other end gets a sprinkler on the edge itself. addToSegment then
        /// fills the gap between the anchors.
        /// </summary>
        private SprinklerPlacingResult placeOnBoundEdges(SprinklerBound bound, SprinklerBound parentBound, SprinklerPlacingArgs args) {

            SprinklerPlacingResult result = new SprinklerPlacingResult();
            Joint curJoint = bound.StartJoint;
            Joint startJoint = curJoint;
            Edge curEdge = curJoint.OutgoingEdge;
            do {
                Joint otherJoint = curEdge.GetOtherJoint(curJoint);
                Edge nextEdge = otherJoint.GetOtherEdge(curEdge);
                // Each pair holds a free segment of the edge and the edges to ignore when
                // measuring clearance for it; an edge with no segments is skipped.
                IList<Pair<Segment, IList<Edge>>> segments = bound.GetAvailableSegmentsOnEdge(curEdge);
                if (segments.Count == 0) {
                    curEdge = nextEdge;
                    curJoint = otherJoint;
                    // In a do-while, continue jumps to the loop condition, so curJoint is advanced
                    // first to avoid handling the same edge again.
                    continue;
                }
                foreach (Pair<Segment, IList<Edge>> segment in segments) {
                    Segment seg = segment.First;
                    IList<Edge> except = segment.Second;
                    SprinklerPlacing itemToAdd1 = null;
                    SprinklerPlacing itemToAdd2 = null;
                    Vector2 defPoint = curJoint.Position - seg.Begin;
                    // EpsilonFactor serves as the distance tolerance for deciding whether the
                    // segment starts at the joint.
                    if (defPoint.Length <= args.EpsilonFactor) {
                        if (curJoint.Sprinklers.Count > 0) {
                            itemToAdd1 = curJoint.Sprinklers[0];
                        } else {
                            itemToAdd1 = addToJoint(args, bound, parentBound, curJoint);
                        }
                    } else {
                        itemToAdd1 = addToEdge(args, bound, parentBound, curEdge, except, seg.Begin);
                    }
                    defPoint = otherJoint.Position - seg.End;
                    if (defPoint.Length <= args.EpsilonFactor) {
                        if (otherJoint.Sprinklers.Count > 0) {
                            itemToAdd2 = otherJoint.Sprinklers[0];
                        } else {
                            itemToAdd2 = addToJoint(args, bound, parentBound, otherJoint);
                        }
                    } else {
                        itemToAdd2 = addToEdge(args, bound, parentBound, curEdge, except, seg.End);
                    }
                    Vector2 placingDir = curJoint.GetDirection(curEdge);
                        IList<SprinklerPlacing> addedSprinklers = null;
                        // A missing anchor counts as radius 0, which addToSegment treats as no
                        // sprinkler on that side.
                        double regL = (itemToAdd1 == null) ? 0 : itemToAdd1.Radius;
                        double regR = (itemToAdd2 == null) ? 0 : itemToAdd2.Radius;
                        double distF = args.MaxDistanceFactor;
                        IList<SprinklerPlacing> prevRes = null;
                        // Refines the spacing factor: each round removes the previous round's fill
                        // from the edge and refills it. When more radii fall below the band than
                        // above, distF moves halfway toward MinDistanceFactor; when more fall
                        // above, it moves halfway toward MaxDistanceFactor. Example with Min 0.6
                        // and Max 1.0: 1.0, then 0.8, then 0.7. A balanced or unflagged result, or
                        // running out of iterations, keeps the current fill.
                        for (int i = 0; i < args.MaxEdgeFilterIterations; i++) {
                            curEdge.RemoveSprinklers(prevRes);
                            addedSprinklers = addToSegment(args, bound, parentBound, seg.Begin, regL, curEdge, except, placingDir, seg.End, regR, distF, args.MinDistanceFactor);
                            // An empty refill puts the previous round's sprinklers back so the
                            // edge is not left bare.
                            if (addedSprinklers.Count == 0) {
                                curEdge.AddSprinklers(prevRes);
                                break;
                            } else {
                                prevRes = new List<SprinklerPlacing>(addedSprinklers);
                                int numToLow, numToHigh;
                                if (needToFilterSprinklers(addedSprinklers, out numToLow, out numToHigh)) {
                                    if (numToLow > numToHigh) {
                                        distF = (distF + args.MinDistanceFactor) / 2.0;
                                    } else {
                                        if (numToHigh > numToLow) {
                                            distF = (distF + args.MaxDistanceFactor) / 2.0;
                                        } else {
                                            break;
                                        }
                                    }
                                } else {
                                    break;
                                }
                            }
                        }
                }
                curEdge = nextEdge;
                curJoint = otherJoint;
            } while (curJoint != startJoint);  
            // Gathers the placements into the result starting from the ring's start joint, with no
            // parent bound.
            result.AddFromJoints(bound.StartJoint, null);
            return result;
        }

        /// <summary>
        /// Entry point, and the order matters. The outer edges come first, then each inner bound's
        /// edges with the outer bound as parent, so their clearance is measured against it. Next
        /// comes the interior fill, which reads every sprinkler already registered on these rings,
        /// and finally polygonizing and head fitting.
        /// </summary>
        public SprinklerPlacingResult ExecutePlacingEdges(SprinklerBound bound, SprinklerPlacingArgs args) {
            SprinklerPlacingResult currentRes = placeOnBoundEdges(bound, null, args);
            // If the outer ring reports it could not start, that result is returned as it is,
            // without touching the inner bounds.
            if (currentRes.ResultType == PlacingResultType.CannotAddStartSprinkler) {
                return currentRes;
            }
            args.CheckCancellation();
            SprinklerPlacingResult innerRes;
            foreach (BaseBound innerBound in bound.InnerBounds) {
                innerRes = placeOnBoundEdges((SprinklerBound)innerBound, bound, args);
                // An inner bound that could not start adds nothing to the result.
                if (innerRes.ResultType != PlacingResultType.CannotAddStartSprinkler) {
                    currentRes.AddFromJoints(innerBound.StartJoint, bound);
                    args.CheckCancellation();
                }
            }
            currentRes.Placings.AddRange(createDistMap(bound, args));
            PlacingPolygonizer polyzer = new PlacingPolygonizer();
            polyzer.PolygonizeSprinklers(bound, currentRes.Placings);
            // fixPlacingHeads may replace radii, so the usable polygons are rebuilt for the new
            // values.
            if (fixPlacingHeads(args, currentRes.Placings)) {
                    polyzer.PolygonizeSprinklers(bound, currentRes.Placings);
            }
            args.CheckCancellation();
            return currentRes;
        }



        /// <summary>
        /// Best candidate at one grid point: the sprinkler, head and radius args chose there.
        /// </summary>
        private struct pointInfo {
            public Sprinkler SprinklerFound;
            public SprinklerHead SprinklerHeadFound;
            public double RadiusFound;
            public Vector2 Point;
        }

        /// <summary>
        /// Greedy interior fill. Each pass scans a grid with step SprinklerGridDelta over the
        /// bound's bounding box. It keeps points inside the bound that lie outside every existing
        /// circle and away from the boundary, and gives each the smallest radius allowed by any
        /// existing sprinkler. The point with the largest such radius gets a sprinkler, which joins
        /// the set, and the scan repeats until a pass finds no point. With no existing sprinklers
        /// no point gets a candidate, so nothing is added.
        /// </summary>
        private IList<SprinklerPlacing> createDistMap(SprinklerBound bound, SprinklerPlacingArgs args) {
            IList<SprinklerPlacing> addedSprinklers = new List<SprinklerPlacing>();
            List<SprinklerPlacing> currentSprinklers = bound.LinearizeSprinklers();
            foreach (SprinklerBound innerBound in bound.InnerBounds) {
                currentSprinklers.AddRange(innerBound.LinearizeSprinklers());
            }
            // Every pass checks each grid point against every existing sprinkler, so the work
            // grows with both the grid size and the sprinkler count.
            double delta = args.SprinklerGridDelta;
            List<pointInfo> pts = new List<pointInfo>();
            double xCoord;
            double yCoord;
            double dist;
            double distToBound;
            double maxAvailableRadius;
            double destMinUsableRadius;
            do {
                pts.Clear();
                xCoord = bound.TopLeft.x;
                while (xCoord <= bound.BottomRight.x) {
                    yCoord = bound.TopLeft.y;
                    while (yCoord <= bound.BottomRight.y) {
                        args.CheckCancellation();
                        Vector2 pt = new Vector2(xCoord, yCoord);
                        if (!bound.IsPointInside(pt, true)) {
                            yCoord = yCoord + delta;
                            continue;
                        }
                        List<pointInfo> candidates = new List<pointInfo>();
                        bool canInscribe = false;
                        foreach (SprinklerPlacing spr in currentSprinklers) {
                            Vector2 dirToCenter = pt - spr.Position;
                            dist = dirToCenter.Length;
                            // A negative value means the point lies strictly inside that
                            // sprinkler's circle, so it is already covered and skipped.
                            double centerDist = dist - spr.Radius;
                            if (centerDist < 0) {
                                canInscribe = true;
                                break;
                            }
                        }
                        if (canInscribe) {
                            yCoord = yCoord + delta;
                            continue;
                        }
                        foreach (SprinklerPlacing spr in currentSprinklers) {
                            Vector2 dirToCenter = pt - spr.Position;
                            dist = dirToCenter.Length;
                            Vector2 closestPt = bound.FindClosestTo(pt);
                            distToBound = (pt - closestPt).Length;
                            // Points within EpsilonRadius of the boundary get no candidate.
                            if (distToBound < args.EpsilonRadius) {
                                continue;
                            }
                            // Radius allowed next to this sprinkler for a spacing factor f is
                            // (dist - f*R)/(1+f). Example: dist 10 and R 4 give 8/1.5 ≈ 5.33 with
                            // f 0.5, and 6/2 = 3 with f 1.
                            maxAvailableRadius = (dist - args.MinDistanceFactor * spr.Radius) / (1 + args.MinDistanceFactor);
                            destMinUsableRadius = (dist - args.MaxDistanceFactor * spr.Radius) / (1 + args.MaxDistanceFactor);
                            Sprinkler nsprinkler = null;
                            SprinklerHead nhead = null;
                            double nmaxRadius = 0;
                            pointInfo nnPt = new pointInfo();
                            nnPt.Point = pt;
                            // The radius for MaxDistanceFactor is tried first; both radii are
                            // capped by the distance to the boundary.
                            destMinUsableRadius = Math.Min(destMinUsableRadius, distToBound);
                            if (destMinUsableRadius > 0 && args.FindSprinklerMaxRadius(destMinUsableRadius, out nsprinkler, out nhead, out nmaxRadius)) {
                                nnPt.RadiusFound = nmaxRadius;
                                nnPt.SprinklerFound = nsprinkler;
                                nnPt.SprinklerHeadFound = nhead;
                                candidates.Add(nnPt);
                            } else {
                                maxAvailableRadius = Math.Min(maxAvailableRadius, distToBound);
                                if (maxAvailableRadius > 0 && args.FindSprinklerMaxRadius(maxAvailableRadius, out nsprinkler, out nhead, out nmaxRadius)) {
                                    nnPt.RadiusFound = nmaxRadius;
                                    nnPt.SprinklerFound = nsprinkler;
                                    nnPt.SprinklerHeadFound = nhead;
                                    candidates.Add(nnPt);
                                }
                            }
                        }
                        // The most restrictive neighbor wins: the point takes the smallest radius
                        // over all existing sprinklers.
                        double minRad = -1.0;
                        pointInfo minEl = new pointInfo();
                        for (int i = 0; i < candidates.Count; i++) {
                            if (minRad < 0 || candidates[i].RadiusFound < minRad) {
                                minRad = candidates[i].RadiusFound;
                                minEl = candidates[i];
                            }
                        }
                        if (minRad > 0) {
                            pts.Add(minEl);
                        }
                        yCoord = yCoord + delta;
                    }
                    xCoord = xCoord + delta;
                }
                double maxRad2 = -1.0;
                pointInfo maxEl2 = new pointInfo();
                for (int i = 0; i < pts.Count; i++) {
                    if (pts[i].RadiusFound > maxRad2) {
                        maxRad2 = pts[i].RadiusFound;
                        maxEl2 = pts[i];
                    }
                }
                // The chosen point lies inside the new circle, so later passes skip it.
                if (maxRad2 > 0) {
                    SprinklerPlacing entity = new SprinklerPlacing() { Position = maxEl2.Point, Radius = maxEl2.RadiusFound, Sprinkler = maxEl2.SprinklerFound, SprinklerHead = maxEl2.SprinklerHeadFound };
                    addedSprinklers.Add(entity);
                    currentSprinklers.Add(entity);
                }
            } while (pts.Count > 0);
            return addedSprinklers;
        }
 
        /// <summary>
        /// Matches each head to how much of its circle is usable. Usable polygon area over the full
        /// circle area picks a 360, 270, 180 or 90 degree class, and Angle stores the exact share
        /// in degrees. Example: ratio 0.6 picks 270 and sets Angle to 216. Returns true only when
        /// some radius was replaced.
        /// </summary>
        private bool fixPlacingHeads(SprinklerPlacingArgs args, IList<SprinklerPlacing> placings) {
            bool changed = false;
            double usableArea;
            double totalArea;
            double ratio;
            int type;
            foreach (SprinklerPlacing plc in placings) {
                // Abs makes the area independent of the polygon's winding direction.
                usableArea = Math.Abs(plc.GetUsablePolyArea());
                totalArea = Math.PI * plc.Radius * plc.Radius;
                ratio = usableArea / totalArea;
                type = 0;
                if (ratio > 0.75) {
                    type = 360;
                } else if (ratio > 0.5) {
                    type = 270;
                } else if (ratio > 0.25) {
                    type = 180;
                } else {
                    type = 90;                    
                }
                plc.Angle = ratio * 360.0;
                if ((int)plc.SprinklerHead.Angle == type) {
                    continue;
                }
                // The first choice keeps the sprinkler, name and range and only swaps the head, so
                // the radius stays as it is.
                SprinklerHead found = args.FindSprinklerHeadForAngle(type, plc.Sprinkler, plc.SprinklerHead.Name, plc.SprinklerHead.Range);
                if (found != null) {
                    plc.SprinklerHead = found;
                    
                    continue;
                }
                // A head wider than the class needs is kept.
                if (plc.SprinklerHead.Angle > type) {
                    continue;
                }
                Sprinkler sprinkler = null;
                SprinklerHead head = null;
                double maxRadius = 0;
                // Otherwise a sprinkler and head with the needed angle are searched for at the
                // current radius; if none is found, the placing is left with neither.
                bool res = args.FindSprinklerMaxRadius(plc.Radius, type, out sprinkler, out head, out maxRadius);
                if (res) {
                    plc.Sprinkler = sprinkler;
                    plc.SprinklerHead = head;
                    plc.Radius = maxRadius;
                    changed = true;
                } else {
                    plc.Sprinkler = null;
                    plc.SprinklerHead = null;
                }
            }
            return changed;
        }
    }
}
