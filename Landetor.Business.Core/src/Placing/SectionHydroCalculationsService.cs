/*
 * Propagates pressure through a graph of hydraulic nodes joined by segments, depth first from each
 * root node. One visited-segment set is shared across all roots, so each segment is walked once in
 * total. calcForNodeWithPath and calcForSegmentWithPath call each other, each segment step
 * lowering the pressure given to the next node. At a sprinkler node short of required pressure the
 * path so far moves to its next tube diameter and the pressure is recomputed; nodes where that
 * runs out are collected, and the run succeeds only if none were.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Landetor.Model.DTO.Core;

namespace Landetor.Business.Core.Placing {
    public class SectionHydroCalculationsService {

        public bool ExecuteCalculations(SectionHydroCalculationArgs args, out IList<SectionHydroNode> nodesWithoutPressure) {
            CalculationPath currentCalculationPath = new CalculationPath();
            HashSet<SectionHydroSegment> visitedSegments = new HashSet<SectionHydroSegment>();
            nodesWithoutPressure = new List<SectionHydroNode>();
            foreach (SectionHydroNode node in args.RootNodes) {
                calcForNodeWithPath(args, node, currentCalculationPath, visitedSegments, nodesWithoutPressure);
            }
            return nodesWithoutPressure.Count == 0;
        }

        /// <summary>
        /// Recurses through each segment's End and, on the way back, raises that segment's
        /// TubeDiameter and TubeId to the largest found below it. tubeDiameter is shared by ref, so
        /// later sibling branches see earlier maxima. A node with one segment wider than the
        /// current maximum records it and stops.
        /// </summary>
        private void findMaxTube(SectionHydroNode node, ref Guid tubeId, ref int tubeDiameter) {
            if (node.Segments.Count == 1) {
                SectionHydroSegment onlyAvailableSegment = node.Segments[0];
                if (onlyAvailableSegment.TubeDiameter > tubeDiameter) {
                    tubeDiameter = onlyAvailableSegment.TubeDiameter;
                    tubeId = onlyAvailableSegment.TubeId;
                    return;
                }
            }
            foreach (SectionHydroSegment segment in node.Segments) {
                if (segment.End != node) {
                    findMaxTube(segment.End, ref tubeId, ref tubeDiameter);
                    if (tubeDiameter > segment.TubeDiameter) {
                        segment.TubeDiameter = tubeDiameter;
                        segment.TubeId = tubeId;
                    }
                }
            }
        }

        private void calcForNodeWithPath(SectionHydroCalculationArgs args, SectionHydroNode node, CalculationPath calcPathToNode, HashSet<SectionHydroSegment> visitedSegments, IList<SectionHydroNode> nodesWithoutPressure) {
            if (node.Segments.Count == 0) return;
            IEnumerable<SectionHydroSegment> availableSegments = node.Segments;
            if (node.IsSprinklerNode) {
                // Repeats until HasRequiredPressure holds or NextTubeDiameter returns false; then
                // the node is recorded once and left short.
                while (!node.HasRequiredPressure) {
                    if (calcPathToNode.NextTubeDiameter(args)) {
                        node.NodePressure = calcPathToNode.CalcPressureAtTheEnd();
                    } else {
                        nodesWithoutPressure.Add(node);
                        break;
                    }
                }
            }
            // Recomputed after each branch because deeper recursion, e.g. around a loop, can mark
            // this node's other segments visited.
            availableSegments = node.Segments.Except(visitedSegments);
            while(availableSegments.Count() > 0) {
                SectionHydroSegment currentSegment = availableSegments.First();
                // Marked before the sum and recursion so no walk comes back along it.
                visitedSegments.Add(currentSegment);
                PathNode newPathNode = new PathNode {
                    Node = node,
                    DirectionSegment = currentSegment,
                    NodeSumEfficency = calcSumEfficiencyForNode(node, currentSegment, visitedSegments)
                };
                CalculationPath newPath = new CalculationPath(calcPathToNode);
                newPath.Add(newPathNode);
                calcForSegmentWithPath(args, newPathNode, newPath, visitedSegments, nodesWithoutPressure);
                availableSegments = node.Segments.Except(visitedSegments);
            }
        }

        /// <summary>
        /// Target is source pressure minus drop times the source's NodeExitCorrection; e.g. 3.0,
        /// drop 0.4, correction 1.25 gives 3.0 − 0.5 = 2.5, which overwrites the next node's
        /// NodePressure.
        /// </summary>
        private void calcForSegmentWithPath(SectionHydroCalculationArgs args, PathNode node, CalculationPath calcPath, HashSet<SectionHydroSegment> visitedSegments, IList<SectionHydroNode> nodesWithoutPressure) {
            SectionHydroNode nextNode = node.DirectionSegment.GetOtherNodeThan(node.Node);
            double drop = node.DirectionSegment.GetSegmentPressureDrop(node.NodeSumEfficency);
            double drop2 = drop * node.Node.NodeExitCorrection;
            double sourcePressure = node.Node.NodePressure;
            double targetPressure = sourcePressure - drop2;
            nextNode.NodePressure = targetPressure;
                
            calcForNodeWithPath(args, nextNode, calcPath, visitedSegments, nodesWithoutPressure);
        }

        /// <summary>
        /// Depth-first sum over sprinkler nodes reachable through unvisited segments, marking each
        /// crossed segment in the given set so each counts once.
        /// </summary>
        private double sumLocalSprinklerEfficiency(SectionHydroNode node, HashSet<SectionHydroSegment> visitedSegments) {
            if (node == null) return 0;
            double res = 0;
            if (node.IsSprinklerNode) {
                res += node.SprinklerEfficiency;
            }
            foreach (SectionHydroSegment sg in node.Segments) {
                if (!visitedSegments.Contains(sg)) {
                    visitedSegments.Add(sg);
                    res += sumLocalSprinklerEfficiency(sg.GetOtherNodeThan(node), visitedSegments);
                }
            }
            return res;
        }

        /// <summary>
        /// Same walk, keeping the largest efficiency found, or 0 when none.
        /// </summary>
        private double maxLocalSprinklerEfficiency(SectionHydroNode node, HashSet<SectionHydroSegment> visitedSegments) {
            if (node == null) return 0;
            double res = 0;
            if (node.IsSprinklerNode) {
                res = node.SprinklerEfficiency;
            }
            foreach (SectionHydroSegment sg in node.Segments) {
                if (!visitedSegments.Contains(sg)) {
                    visitedSegments.Add(sg);
                    res = Math.Max(maxLocalSprinklerEfficiency(sg.GetOtherNodeThan(node), visitedSegments), res);
                }
            }
            return res;
        }

        /// <summary>
        /// Copies visitedSegments so the caller's set is untouched and adds segment to block
        /// walking back; e.g. a far node of 0.5 branching to nodes of 0.3 and 0.2 gives 1.0.
        /// </summary>
        private double calcSumEfficiencyForNode(SectionHydroNode node, SectionHydroSegment segment, HashSet<SectionHydroSegment> visitedSegments) {
            double res = 0;
            HashSet<SectionHydroSegment> newVisitedSegments = new HashSet<SectionHydroSegment>(visitedSegments);
            newVisitedSegments.Add(segment);
            SectionHydroNode nextNode = segment.GetOtherNodeThan(node);
            res += sumLocalSprinklerEfficiency(nextNode, newVisitedSegments);
            return res;
        }

        /// <summary>
        /// Returns the same downstream sum as calcSumEfficiencyForNode, or 0 if that sum is
        /// negative.
        /// </summary>
        private double calcMaxEfficiencyForNode(SectionHydroNode node, SectionHydroSegment segment, HashSet<SectionHydroSegment> visitedSegments) {
            double res = 0;
            HashSet<SectionHydroSegment> newVisitedSegments = new HashSet<SectionHydroSegment>(visitedSegments);
            newVisitedSegments.Add(segment);
            SectionHydroNode nextNode = segment.GetOtherNodeThan(node);
            res = Math.Max(sumLocalSprinklerEfficiency(nextNode, newVisitedSegments), res);
            return res;
        }

        /// <summary>
        /// Follows nodes with fewer than three segments and not exactly one, adding each segment's
        /// Lenght to pathLen, appending it to pathSegments and marking it visited. Stops at a node
        /// with one segment or three or more, or when no unvisited segment is left, and returns
        /// that node.
        /// </summary>
        private SectionHydroNode findNodeBeforeJunction(SectionHydroNode node, SectionHydroSegment segment, HashSet<SectionHydroSegment> visitedSegments, IList<SectionHydroSegment> pathSegments, out double pathLen) {
            pathLen = segment.Lenght;
            visitedSegments.Add(segment);
            pathSegments.Add(segment);
            SectionHydroNode currNode = segment.GetOtherNodeThan(node);
            bool found = true;
            while (found && currNode.Segments.Count < 3 && currNode.Segments.Count != 1) {
                found = false;
                foreach (SectionHydroSegment sg in currNode.Segments) {
                    if (!visitedSegments.Contains(sg)) {
                        visitedSegments.Add(sg);
                        pathLen += sg.Lenght;
                        pathSegments.Add(sg);
                        currNode = sg.GetOtherNodeThan(currNode);
                        found = true;
                        break;
                    }
                }
            }
            return currNode;
        }

    }

}
