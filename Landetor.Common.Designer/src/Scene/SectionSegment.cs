/*
 * Describes one segment of a route graph as a polyline (Points, inherited from PathObject) running
 * from StartNode to EndNode, with tube id, diameter and number. Length is computed from the points
 * on each read. Both node references are serialized, and each node also serializes its own segment
 * list.
 */
namespace Landetor.Common.Designer.Scene
{
    using CommonServiceLocator;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Runtime.Serialization;
    using System.Windows;

    [Export(typeof(ISectionSegment))]
    [DataContract(Name = nameof(SectionSegment), Namespace = "Landetor.Common.Designer.Scene")]
    [KnownType(typeof(SectionNode))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SectionSegment : PathObject, ISectionSegment
    {
        #region Serialized properties

        [DataMember]
        public Guid TubeId { get; set; }

        [DataMember]
        public int TubeDiameter { get; set; }

        [DataMember]
        public int SegmentNumber { get; set; }

        [DataMember]
        public ISectionNode StartNode { get; set; }

        [DataMember]
        public ISectionNode EndNode { get; set; }
      
        public double Length
        {
            get
            {
                return Utils.PathLength(Points);
            }
        }

        /// <summary>
        /// Replaces the contents of the existing Points collection in place rather than swapping it
        /// for a new collection, so anything holding that collection sees the new points.
        /// </summary>
        public void SetPoints(IList<Point> points)
        {
            Points.Clear();
            foreach (var pt in points)
            {
                Points.Add(pt);
            }
        }

       
        #endregion

        /// <summary>
        /// Uses reference equality. Any node other than StartNode, including one not on this
        /// segment, gets StartNode back. If both ends are the same node, that node is returned.
        /// </summary>
        public ISectionNode GetOtherNode(ISectionNode n)
        {
            if (n == StartNode)
            {
                return EndNode;
            }

            return StartNode;
        }
    }
}
