/*
 * Keeps sprinkler placings attached to the joints and edges of a closed ring of joints and answers
 * questions about them. Most methods walk the ring the same way: start at StartJoint, handle the
 * joint, follow its OutgoingEdge to the other joint, and stop on getting back to StartJoint.
 * ContainsSprinkler and AreDirectlyConnected can repeat that walk once on each inner bound that is
 * itself a SprinklerBound. AssignSprinklers attaches loose placings to nearby joints or edges,
 * FindPathAlongEdges builds a polyline around the ring to a placing, and
 * GetAvailableSegmentsOnEdge cuts an edge where inner bounds cross it.
 */
using System.Collections.Generic;
using System.Linq;
using Landetor.Common.Math;

namespace Landetor.Business.Core.Placing.Objects {
    public class SprinklerBound : BaseBound {

        public SprinklerBound() {

        }

        public SprinklerBound(IList<Vector2> points)
            : base(points) {

        }

        /// <summary>
        /// Gives placings in ring order from StartJoint, each joint's sprinklers before those of
        /// its outgoing edge: joint A, edge A–B, joint B, edge B–C, and so on.
        /// </summary>
        public List<SprinklerPlacing> LinearizeSprinklers() {
            List<SprinklerPlacing> res = new List<SprinklerPlacing>();
            Joint currJoint = StartJoint;
            do {
                res.AddRange(currJoint.Sprinklers);
                Edge outgoingEdge = currJoint.OutgoingEdge;
                res.AddRange(outgoingEdge.Sprinklers);
                currJoint = outgoingEdge.GetOtherJoint(currJoint);
            } while (currJoint != StartJoint);
            return res;
        }

        /// <summary>
        /// Null gives false without walking. With includeInner, each inner SprinklerBound is
        /// searched with includeInner false, so only one level of nesting is checked and inner
        /// bounds of other types are skipped.
        /// </summary>
        public bool ContainsSprinkler(SprinklerPlacing toFind, bool includeInner) {
            if (toFind == null) return false;
            Joint currJoint = StartJoint;
            do {
                if (currJoint.ContainsSprinkler(toFind)) {
                    return true;
                }
                Edge outgoingEdge = currJoint.OutgoingEdge;
                if (outgoingEdge.ContainsSprinkler(toFind)) {
                    return true;
                }
                currJoint = outgoingEdge.GetOtherJoint(currJoint);
            } while (currJoint != StartJoint);
            if (includeInner) {
                foreach (BaseBound b in InnerBounds) {
                    SprinklerBound sb = b as SprinklerBound;
                    if (sb != null && sb.ContainsSprinkler(toFind, false)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when one placing is on a joint and the other on either adjacent edge or either
        /// neighbouring joint, when both are on the same edge, or when one is on an edge and the
        /// other on one of that edge's joints.
        /// </summary>
        public bool AreDirectlyConnected(SprinklerPlacing first, SprinklerPlacing second, bool includeInner) {
            Joint currJoint = StartJoint;
            do {
                if (currJoint.ContainsSprinkler(first)) {
                    if (currJoint.IngoingEdge.ContainsSprinkler(second) || currJoint.OutgoingEdge.ContainsSprinkler(second) || currJoint.IngoingEdge.GetOtherJoint(currJoint).ContainsSprinkler(second) ||
                        currJoint.OutgoingEdge.GetOtherJoint(currJoint).ContainsSprinkler(second)) {
                        return true;
                    }
                } else if (currJoint.ContainsSprinkler(second)) {
                    if (currJoint.IngoingEdge.ContainsSprinkler(first) || currJoint.OutgoingEdge.ContainsSprinkler(first) || currJoint.IngoingEdge.GetOtherJoint(currJoint).ContainsSprinkler(first) ||
                        currJoint.OutgoingEdge.GetOtherJoint(currJoint).ContainsSprinkler(first)) {
                        return true;
                    }
                }
                // Edge test: both on this edge, or one on it and the other on either of its end
                // joints.
                Edge outgoingEdge = currJoint.OutgoingEdge;
                bool firstInEdge = outgoingEdge.ContainsSprinkler(first);
                bool secondInEdge = outgoingEdge.ContainsSprinkler(second);
                if (firstInEdge && secondInEdge) {
                    return true;
                }
                if (firstInEdge) {
                    if (outgoingEdge.FirstJoint.ContainsSprinkler(second) || outgoingEdge.SecondJoint.ContainsSprinkler(second)) {
                        return true;
                    }
                } else if (secondInEdge) {
                    if (outgoingEdge.FirstJoint.ContainsSprinkler(first) || outgoingEdge.SecondJoint.ContainsSprinkler(first)) {
                        return true;
                    }
                }
                currJoint = outgoingEdge.GetOtherJoint(currJoint);
            } while (currJoint != StartJoint);
            if (includeInner) {
                foreach (BaseBound b in InnerBounds) {
                    SprinklerBound sb = b as SprinklerBound;
                    if (sb != null && sb.AreDirectlyConnected(first, second, false)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sums the distances between consecutive points, e.g. (0,0),(3,4),(3,10) gives 5 + 6 = 11;
        /// a single point gives 0 and null gives -1.
        /// </summary>
        private double calcPathLen(IList<Vector2> path) {
            if (path == null) return -1;
            double res = 0;
            for (int i = 0; i < path.Count - 1; ++i) {
                res += (path[i] - path[i + 1]).Length;
            }
            return res;
        }

        /// <summary>
        /// True when the placing sits on this edge or on a joint whose ingoing or outgoing edge is
        /// this edge; any other Parent type gives false.
        /// </summary>
        private bool sameEdge(Edge edgeToCheck, SprinklerPlacing sprinkler) {
            if (sprinkler.Parent is Joint) {
                Joint jInter = sprinkler.Parent as Joint;
                if (jInter.IngoingEdge == edgeToCheck || jInter.OutgoingEdge == edgeToCheck) {
                    return true;
                }
            } else if (sprinkler.Parent is Edge) {
                Edge eInter = sprinkler.Parent as Edge;
                if (eInter == edgeToCheck) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds two polylines from startPoint, beginning at the edge nearest it: one steps across
        /// each edge's FirstJoint, the other across each edge's SecondJoint, and each ends at the
        /// target's Position once sameEdge matches. Returns the only one that reached the target,
        /// the shorter if both did (path2 on a tie), or null if neither did, if there is no closest
        /// edge, or if the target has no Parent.
        /// </summary>
        public IList<Vector2> FindPathAlongEdges(Vector2 startPoint, SprinklerPlacing targetSprinkler) {
            Edge closestEdge = FindClosestEdgeTo(startPoint);
            if (closestEdge == null || targetSprinkler.Parent == null) return null;
            IList<Vector2> path1 = new List<Vector2>();
            path1.Add(startPoint);
            bool found1 = false;
            Edge currEdge = closestEdge;
            // The closest edge is tested first, so a target on it gives just startPoint and the
            // target's Position.
            do {
                if (sameEdge(currEdge, targetSprinkler)) {
                    path1.Add(targetSprinkler.Position);
                    found1 = true;
                    break;
                }
                Edge nextEdge = currEdge.FirstJoint.GetOtherEdge(currEdge);
                path1.Add(currEdge.FirstJoint.Position);
                currEdge = nextEdge;
            } while (currEdge != closestEdge);

            IList<Vector2> path2 = new List<Vector2>();
            path2.Add(startPoint);
            bool found2 = false;
            currEdge = closestEdge;
            do {
                if (sameEdge(currEdge, targetSprinkler)) {
                    path2.Add(targetSprinkler.Position);
                    found2 = true;
                    break;
                }
                Edge nextEdge = currEdge.SecondJoint.GetOtherEdge(currEdge);
                path2.Add(currEdge.SecondJoint.Position);
                currEdge = nextEdge;
            } while (currEdge != closestEdge);

            if (found1 && !found2) {
                return path1;
            }
            if (!found1 && found2) {
                return path2;
            }
            if (!found1 && !found2) {
                return null;
            }
            double len1 = calcPathLen(path1);
            double len2 = calcPathLen(path2);
            if (len1 < len2) {
                return path1;
            }
            return path2;
        }

        /// <summary>
        /// Two passes over placings whose Parent is null. The first picks the nearest joint holding
        /// no sprinklers within maxSprinklerDistance; e.g. with a limit of 2 and free joints at 1.5
        /// and 3, the one at 1.5 wins, and with none within 2 the placing is left alone. The second
        /// pass takes placings whose Parent is still null and uses the nearest edge if the closest
        /// point on its segment is within the limit.
        /// </summary>
        public void AssignSprinklers(IList<SprinklerPlacing> placings,  double maxSprinklerDistance) {
            foreach (SprinklerPlacing sp in placings) {
                if (sp.Parent == null) {
                    // minDistance starts at ten times the limit; a joint must also be within the
                    // limit, so any qualifying joint beats it.
                    double len, minDistance = maxSprinklerDistance * 10;
                    Joint currJoint = StartJoint, minLen = null;
                    do {
                        if (currJoint.Sprinklers.Count == 0) {
                            len = (currJoint.Position - sp.Position).Length;
                            if (len <= maxSprinklerDistance && len < minDistance) {
                                minDistance = len;
                                minLen = currJoint;
                            }
                        }
                        Edge outgoing = currJoint.OutgoingEdge;
                        currJoint = outgoing.GetOtherJoint(currJoint);
                    } while (currJoint != StartJoint);
                    if (minLen != null) {
                        minLen.AddSprinkler(sp);
                    }
                }
            }
            foreach (SprinklerPlacing sp in placings) {
                if (sp.Parent == null) {
                    Edge cEdge = FindClosestEdgeTo(sp.Position);
                    if (cEdge != null) {
                        Vector2 close = cEdge.Segment.ClosestTo(sp.Position);
                        if ((close - sp.Position).Length <= maxSprinklerDistance) {
                            cEdge.AddSprinkler(sp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the kept pieces of currentEdge's segment, each paired with the inner-bound edges
        /// met at its ends. With no inner bounds or no crossings, the whole segment comes back with
        /// a null edge list.
        /// </summary>
        internal IList<Pair<Segment, IList<Edge>>> GetAvailableSegmentsOnEdge(Edge currentEdge) {
            IList<Pair<Segment, IList<Edge>>> res = new List<Pair<Segment, IList<Edge>>>();
            if (InnerBounds == null || InnerBounds.Count == 0) {
                res.Add(new Pair<Segment, IList<Edge>>(currentEdge.Segment, null));
                return res;
            }
            List<Pair<Edge, Vector2>> allIntersections = new List<Pair<Edge, Vector2>>();
            Segment currSegment = currentEdge.Segment;
            foreach (BaseBound bound in InnerBounds) {
                IList<Pair<Edge, Vector2>> intersections = bound.FindIntersectionsEdgesAndPointsWith(currSegment, false);
                allIntersections.AddRange(intersections);
            }
            if (allIntersections.Count == 0) {
                res.Add(new Pair<Segment, IList<Edge>>(currentEdge.Segment, null));
                return res;
            }
            // Crossings are ordered by distance from Begin. Those within double.Epsilon of the
            // previous one merge into one point carrying all their edges; a crossing exactly at
            // Begin has no previous entry and starts a new one.
            IOrderedEnumerable<Pair<Edge, Vector2>> orderedI = allIntersections.OrderBy(el => (el.Second - currSegment.Begin).Length);
            IList<Pair<Vector2, IList<Edge>>> compoundedI = new List<Pair<Vector2, IList<Edge>>>();
            Vector2 prevP = currSegment.Begin;
            foreach (Pair<Edge, Vector2> pt in orderedI) {
                if ((pt.Second - prevP).Length <= double.Epsilon) {
                    Pair<Vector2, IList<Edge>> lastOrDefault = compoundedI.LastOrDefault();
                    if (lastOrDefault == null) {
                        compoundedI.Add(new Pair<Vector2, IList<Edge>>(pt.Second, new List<Edge> { pt.First }));
                    } else {
                        lastOrDefault.Second.Add(pt.First);
                    }
                } else {
                    compoundedI.Add(new Pair<Vector2, IList<Edge>>(pt.Second, new List<Edge> { pt.First }));
                }
                prevP = pt.Second;
            }
            // Pieces alternate from Begin: the first, third and so on are kept. E.g. crossings at
            // 2, 5 and 8 on a segment of length 10 keep Begin–2 with the edges at 2, and 5–8 with
            // the edges at 5 and 8.
            bool posB = true;
            Vector2 prevP1 = currSegment.Begin;
            IList<Edge> prevELst = null;
            foreach (Pair<Vector2, IList<Edge>> pt in compoundedI) {
                Segment newSg = new Segment(prevP1, pt.First);
                if (posB) {
                    List<Edge> newEdges = new List<Edge>();
                    if (prevELst != null) {
                        newEdges.AddRange(prevELst);
                    }
                    newEdges.AddRange(pt.Second);
                    res.Add(new Pair<Segment, IList<Edge>>(newSg, newEdges));
                }
                prevP1 = pt.First;
                prevELst = pt.Second;
                posB = !posB;
            }
            // The piece from the last crossing to End is always appended with that crossing's
            // edges; in the example, 8–End with the edges at 8.
            Segment end = new Segment(prevP1, currSegment.End);
            List<Edge> endEdges = new List<Edge>();
            if (prevELst != null) {
                endEdges.AddRange(prevELst);
            }
            res.Add(new Pair<Segment, IList<Edge>>(end, endEdges));
            return res;
        }
    }

}
