/*
 * Wraps an ISectionNode for hydraulic calculation. Pressure is read and written through to the
 * source node, while sprinkler data is copied from the head when the node is created.
 */
using System.Collections.Generic;
using System.Linq;
using Landetor.Model.DTO.Core;
using Landetor.Common.Designer.Scene;

namespace Landetor.Business.Core.Placing
{
    public class SectionHydroNode
    {
        private ISectionNode _srcNode;

        public double NodePressure
        {
            get { return _srcNode.NodePressure; }
            set { _srcNode.NodePressure = value; }
        }

        public bool HasRequiredPressure
        {
            get
            {
                if (IsSprinklerNode == false)
                {
                    return true;
                }
                // Non-sprinkler nodes always pass; a sprinkler needs at least 10% above its
                // required pressure, so a requirement of 2.0 needs 2.2 or more.
                return this.NodePressure >= SprinklerRequiredPressure * 1.1;
            }
        }
        
        public double NodeExitCorrection
        {
            get
            {
                // One segment is treated as the feed, so a node with 3 segments uses the factor
                // for 2 exits and an end node uses 0.
                return SectionHydroCalculationsFactors.GetExitsNumberCorrectionFactor(this.Segments.Count - 1);
            }
        }
        
        // Used when moving from root to terminal
        public double PressureDropFromStart
        {
            get; set;
        }

        public IList<SectionHydroSegment> Segments { get; private set; }

        public bool IsSprinklerNode { get; private set; }
        public double SprinklerEfficiency { get; private set; }
        public double SprinklerRequiredPressure { get; private set; }

        public SectionHydroNode(ISectionNode src, SprinklerHead head)
        {
            this.Segments = new List<SectionHydroSegment>();
            this._srcNode = src;
            // Both the Sprinkler node type and a non-null head are needed; otherwise efficiency
            // and required pressure stay 0.
            if (_srcNode.SectionNodeType == SectionNodeType.Sprinkler && head != null)
            {
                this.SprinklerEfficiency = head.EfficiencyPerHour;
                this.IsSprinklerNode = true;
                this.SprinklerRequiredPressure = head.Pressure;
            }
            else
            {
                this.IsSprinklerNode = false;
            }
        }
    }
}
