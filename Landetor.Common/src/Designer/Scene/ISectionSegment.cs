/*
 * Describes a segment as a path between a start node and an end node, with a number, a tube id, a
 * diameter and a length.
 */
namespace Landetor.Common.Designer.Scene
{
    using System;
    using System.Collections.Generic;
    using System.Windows;

    using Landetor.Common.Designer.Scene.Interfaces;

    public interface ISectionSegment : IPathObject
    {
        int SegmentNumber { get; set; }

        Guid TubeId { get; set; }

        int TubeDiameter { get; set; }

        ISectionNode StartNode { get; set; }

        ISectionNode EndNode { get; set; }

        void SetPoints(IList<Point> points);

        double Length { get; }

        /// <summary>
        /// Given one end node of the segment, returns the node at its other end.
        /// </summary>
        ISectionNode GetOtherNode(ISectionNode n);
    }
}
