/*
 * Describes a node of a route graph: its position, type, number, connector data, pressure values
 * and the segments attached to it. Properties are plain auto-properties with no change
 * notification. The segment list is serialized through its field, and KnownType lets the
 * serializer read SectionSegment objects behind the interface.
 */
namespace Landetor.Common.Designer.Scene
{
    using Landetor.Model.DTO.Core;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Windows;

    [Export(typeof(ISectionNode))]
    [DataContract(Name = nameof(SectionNode), Namespace = "Landetor.Common.Designer.Scene")]
    [KnownType(typeof(SectionSegment))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SectionNode : ISectionNode
    {
        #region Serialized props

        [DataMember]
        public Guid ConnectorId { get; set; }

        [DataMember]
        public Point Position { get; set; }

        [DataMember]
        public SectionNodeType SectionNodeType { get; set; }

        [DataMember]
        public int NodeNumber { get; set; }

        [DataMember]
        public ConnectorType ConnectorType { get; set; }

        /// <summary>
        /// Serialized under the name Segments through the field, because the Segments property has
        /// no setter.
        /// </summary>
        [DataMember(Name = "Segments")]
        private ObservableCollection<ISectionSegment> _segments;

        [DataMember]
        public double NodePressure { get; set; }

        [DataMember]
        public double NodePressureDropPercent { get; set; }

        #endregion 

        #region Not serialized methods

        /// <summary>
        /// Returns the largest TubeDiameter among attached segments, or 0 when there are none.
        /// Example: diameters 100 and 150 give 150.
        /// </summary>
        public int MaxSegmentTubeDiameter
        {
            get
            {
                if (Segments.Count == 0)
                {
                    return 0;
                }

                return Segments.Max(el => el.TubeDiameter);
            }
        }

        #endregion

        #region Not serialized properties

        public ObservableCollection<ISectionSegment> Segments
        {
            get { return _segments; }
        }

        #endregion

        #region Constructors

        public SectionNode()
        {
            // This is the only place the list is created; callers add and remove segments on this
            // instance.
            _segments = new ObservableCollection<ISectionSegment>();
        }
        #endregion
    }
}
