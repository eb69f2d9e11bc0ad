/*
 * Wraps an ISectionSegment between two SectionHydroNodes. Length, tube id and diameter pass
 * through to the source segment, while TubeType is kept locally.
 */
using System;
using Landetor.Common.Designer.Scene;

namespace Landetor.Business.Core.Placing
{
    public class SectionHydroSegment
    {
        private ISectionSegment _srcSegment;

        public SectionHydroNode Start { get; set; }
        public SectionHydroNode End { get; set; }

        public double Lenght
        {
            get { return _srcSegment.Length; }
        }

        public Guid TubeId
        {
            get { return _srcSegment.TubeId; }
            set { _srcSegment.TubeId = value; }
        }

        public int TubeDiameter
        {
            get { return _srcSegment.TubeDiameter; }
            set { _srcSegment.TubeDiameter = value; }
        }

        public int TubeType { get; set; }

        public SectionHydroSegment(ISectionSegment srcSegment)
        {
            this._srcSegment = srcSegment;
            this.TubeType = 6; // Default PE
        }

        public SectionHydroNode GetOtherNodeThan(SectionHydroNode node)
        {
            // Any node other than Start, including a node not on this segment, gets Start back.
            if(node == Start)
            {
                return End;
            }

            return Start;
        }

        public double GetSegmentPressureDrop(double efficency)
        {
            // The drop is length times a factor based on efficiency, diameter and type; for
            // example, a length of 10 with a factor of 0.03 gives 0.3.
            var pressureDropF = SectionHydroCalculationsFactors.GetPressureDropFactor(efficency, this.TubeDiameter, this.TubeType);
            var segmentDrop = Lenght * pressureDropF;

            return segmentDrop;
        }
    }
}
