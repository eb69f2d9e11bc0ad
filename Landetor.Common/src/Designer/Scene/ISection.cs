/*
 * Defines a section as a network of nodes joined by segments and reached through RootNodes. It
 * offers lookups by position or number, listings of every node and segment, node insertion that
 * splits a segment, renumbering starting from a given number, and flags that toggle the display of
 * descriptions and pressures.
 */
namespace Landetor.Common.Designer.Scene
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using Landetor.Common.Designer.Scene.Interfaces;

    public interface ISection : INotifyPropertyChanged, ISelectableObject
	{ 
		string Name { get; set; }

		bool IsVisible { get; set; }

        ObservableCollection<ISectionNode> RootNodes { get; }

        bool IsSegmentsDescriptionVisible { get; set; }
        bool IsNodesDescriptionVisible { get; set; }
        bool IsNodesPressuresVisible { get; set; }

        /// <summary>
        /// This is one value for the whole section, while each ISectionNode carries its own
        /// NodePressure and pressure drop percent.
        /// </summary>
        double SectionPressure { get; set; }

        ISectionNode FindNodeByPosition(Point pos);

        IList<ISectionSegment> GetAllSegments();

        IList<ISectionNode> GetAllNodes();

        ISectionSegment FindSegmentByNumber(int segmentNumber);

        ISectionNode FindNodeByNumber(int nodeNumber);

        void AddNodeSplitSegment(ISectionNode nodeToAdd, double precision);

        void SectionChanged();

        int RenumerateSegments(int startNumber);

        int RenumerateNodes(int startNumber, SectionNodeType typeToRenumerate);

        void FixRootNodes();
    }
}
