/*
 * Describes a point in a section's network: its position and type, the connector it carries, the
 * segments attached to it, its number, and its pressure values.
 */
namespace Landetor.Common.Designer.Scene
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using Landetor.Model.DTO.Core;

    public interface ISectionNode
    {
        Guid ConnectorId { get; set; }

        ConnectorType ConnectorType { get; set; }

        Point Position { get; set; }

        SectionNodeType SectionNodeType { get; set; }

        int MaxSegmentTubeDiameter { get; }

        ObservableCollection<ISectionSegment> Segments { get; }

        int NodeNumber { get; set; }

        double NodePressure { get; set; }
        
        double NodePressureDropPercent { get; set; }
    }
}
