/*
 * Turns an ISection graph into linked SectionHydroNode and SectionHydroSegment wrappers for
 * hydraulic calculation, and holds the tube choices and limits used by the calculation.
 * CreateFromSection walks depth-first from each section root. Each node is wrapped once and each
 * segment once, and sprinkler nodes get their head looked up by scene position and then by
 * repository id. The visited sets are shared across roots, so a node reachable from two roots
 * belongs only to the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Landetor.Model.DTO.Core;
using Landetor.Common.Designer.Scene;
using Landetor.Business.Core.Repository;

namespace Landetor.Business.Core.Placing
{
    public class SectionHydroCalculationArgs
    {
        /// <summary>
        /// tubes available to chose from, they're sorted in ascending diameter order
        /// </summary>
        public IList<Tube> AvailableTubes { get; set; }
        public IList<SectionHydroNode> RootNodes { get; private set; }

        /// <summary>
        /// type of tube to use - PE or PVC, by default PE
        /// </summary>
        public int TubeType { get; set; }
        public double MaxPressureDropPercent { get; set; }
        public IList<SectionHydroNode> AllNodes { get; private set; }
        public SectionHydroCalculationArgs()
        {
            RootNodes = new List<SectionHydroNode>();
            TubeType = 6; // 6 is for PE and 7 is for PVC
            MaxPressureDropPercent = 0.2;
            AllNodes = new List<SectionHydroNode>();
        }

        /// <summary>
        /// The diameter is cast to int here and in GetBiggerTube, as the segment stores it. The
        /// tubes are sorted by diameter, so FirstOrDefault returns the next larger one, or null.
        /// </summary>
        internal bool BiggerTubeExists(int refTubeDiameter)
        {
            return AvailableTubes.Any(el => (int)el.Diameter > refTubeDiameter);
        }

        internal Tube GetBiggerTube(int refTubeDiameter)
        {
            return AvailableTubes.FirstOrDefault(el => (int)el.Diameter > refTubeDiameter);
        }

        /// <summary>
        /// Returns null for a node that was already wrapped. In a loop, the segment that closes
        /// back to such a node keeps End null and appears only in its Start node's Segments.
        /// </summary>
        private SectionHydroNode addNode(ISectionNode n, HashSet<ISectionNode> visitedNodes, HashSet<ISectionSegment> visitedSegment, 
            bool addToRoot, IScene scene, ISprinklerHeadRepository sprinklerHeadRepo)
        {
            if(visitedNodes.Contains(n))
            {
                return null;
            }
            visitedNodes.Add(n);

            SprinklerHead sprinklerHead = null;
            // Find for sprinkler node
            ISprinkler se = null;
            if(n.SectionNodeType == SectionNodeType.Sprinkler)
            {
                // If no sprinkler is found at the position, the head stays null and
                // SectionHydroNode treats the node as a plain one.
                se = scene.FindSprinkler(n.Position);
                if(se != null)
                {
                    sprinklerHead = sprinklerHeadRepo.GetById(se.SprinklerHeadId);
                }
            }
            SectionHydroNode child = new SectionHydroNode(n, sprinklerHead);
            if(addToRoot)
            {
                this.RootNodes.Add(child);
            }

            // Nodes are added before their descendants, so AllNodes is in pre-order.
            this.AllNodes.Add(child);

            foreach(var s in n.Segments)
            {
                if(visitedSegment.Contains(s))
                {
                    continue;
                }
                // The segment is marked before recursing so that the child does not walk back
                // along it to this node.
                visitedSegment.Add(s);

                var segment = new SectionHydroSegment(s);
                segment.Start = child;
                child.Segments.Add(segment);
                var otherNode = addNode(s.GetOtherNode(n), visitedNodes, visitedSegment, false,
                                        scene, sprinklerHeadRepo);
                if(otherNode != null)
                {
                    segment.End = otherNode;
                    otherNode.Segments.Add(segment);
                }
            }

            return child;
        }

        /// <summary>
        /// The lists are not cleared, so a second call appends another full set of nodes.
        /// </summary>
        public void CreateFromSection(ISection section, IScene scene,  ISprinklerHeadRepository sprinklerHeadRepo)
        {
            HashSet<ISectionNode> visitedNodes = new HashSet<ISectionNode>();
            HashSet<ISectionSegment> visitedSegments = new HashSet<ISectionSegment>();

            foreach(var rootNode in section.RootNodes)
            {
                addNode(rootNode, visitedNodes, visitedSegments, true, scene, sprinklerHeadRepo);
            }
        }
    }
}
