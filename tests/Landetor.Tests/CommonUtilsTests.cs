using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Landetor.Common.Designer;
using Landetor.Common.Designer.Scene;
using Landetor.Model.DTO.Core;
using Xunit;

namespace Landetor.Tests
{
    public class CommonUtilsTests
    {
        // A U shape, 3 by 3 with a 1 by 2 notch cut from the top middle, listed clockwise with y up.
        private static readonly List<Point> UShape = new List<Point>
        {
            new Point(0, 0), new Point(0, 3), new Point(1, 3), new Point(1, 1),
            new Point(2, 1), new Point(2, 3), new Point(3, 3), new Point(3, 0)
        };

        [Fact]
        public void ConcavePolygonAreaAndOrientationFollowTheWinding()
        {
            var reversed = Enumerable.Reverse(UShape).ToList();

            Assert.Equal(7.0, Utils.PolyArea(UShape), 9);
            Assert.Equal(7.0, Utils.PolyArea(reversed), 9);
            Assert.True(Utils.IsPolyClockwise(UShape));
            Assert.False(Utils.IsPolyClockwise(reversed));
        }

        [Theory]
        [InlineData(0.5, 2.0, true)]   // left arm
        [InlineData(2.5, 2.5, true)]   // right arm
        [InlineData(1.5, 0.5, true)]   // base
        [InlineData(0.5, 1.0, true)]   // the ray runs along the notch floor
        [InlineData(1.5, 2.0, false)]  // inside the notch
        [InlineData(-1.0, 1.0, false)] // left of the shape, ray through the notch corners
        [InlineData(4.0, 1.0, false)]  // right of the shape
        public void PointInsideConcavePolygon(double x, double y, bool inside)
        {
            Assert.Equal(inside, Utils.IsPointInside(UShape, new Point(x, y)));
        }

        [Fact]
        public void AShortArcIsFlattenedToItsEndPointsAndTheCentre()
        {
            // A 10 degree arc of radius 1 is shorter than one step of the 0.5 tolerance that a
            // sprinkler's usable area is flattened with.
            var points = new List<Point>();
            double end = 10 * Math.PI / 180;

            Utils.FlattenArc(points, new Point(1, 0), new Point(Math.Cos(end), Math.Sin(end)), new Point(0, 0), 1, false, false, 0.5);

            Assert.Equal(3, points.Count);
            Assert.All(points, p => Assert.False(double.IsNaN(p.X) || double.IsNaN(p.Y)));
        }

        [Fact]
        public void PageSizeIsLandscapeFirstAndSwappedForPortrait()
        {
            Assert.Equal(new Size(29.7, 21.0), Utils.GetPageSizeForType(PageSize.A4, PageOrientation.Landscape));
            Assert.Equal(new Size(21.0, 29.7), Utils.GetPageSizeForType(PageSize.A4, PageOrientation.Portrait));
        }

        [Fact]
        public void ConnectorNamesComeFromTheEmbeddedResources()
        {
            // The section generator writes these types into joint nodes, and the section view
            // labels them with the short names.
            Assert.Equal("K", Utils.GetConnectorTypeShortName(ConnectorType.TwoOutputJoint));
            Assert.Equal("T", Utils.GetConnectorTypeShortName(ConnectorType.ThreeOutputJoint));
            Assert.Equal("", Utils.GetConnectorTypeShortName(ConnectorType.Undefined));

            // The printout measures the name of every type, and lists the size of every part.
            // A node takes the type of any catalogue connector, and is labelled with its short name.
            foreach (ConnectorType type in Enum.GetValues(typeof(ConnectorType)))
            {
                Assert.NotNull(Utils.GetConnectorTypeName(type));
                Assert.NotNull(Utils.GetConnectorTypeShortName(type));
            }
            foreach (ConnectorSize size in Enum.GetValues(typeof(ConnectorSize)))
                Assert.NotNull(Utils.GetConnectorSizeName(size));
        }

        [Fact]
        public void SectionNodeTypesWrittenByTheSectioningAreReadByTheirUsers()
        {
            // Sprinkler ends are written as Public; the hydraulic check and the connector sets
            // look for Sprinkler, the section settings count SectionOutlet.
            Assert.Equal(SectionNodeType.Sprinkler, SectionNodeType.Public);
            Assert.Equal(SectionNodeType.SectionOutlet, SectionNodeType.Public);
            // Joints and knees are written as Internal; the generator gives a connector to Joint
            // nodes, and the printout and the connector settings list Connector nodes.
            Assert.Equal(SectionNodeType.Joint, SectionNodeType.Internal);
            Assert.Equal(SectionNodeType.Connector, SectionNodeType.Internal);
            // The valve box end carries the valve id, which the printout counts as Valve; it stays
            // the root that FixRootNodes keeps (Compressor).
            Assert.Equal(SectionNodeType.Valve, SectionNodeType.ValveBoxConnection);
            Assert.Equal(SectionNodeType.Compressor, SectionNodeType.ValveBoxConnection);
            // A fresh node is Null, the default value.
            Assert.Equal(default(SectionNodeType), SectionNodeType.Null);
        }
    }
}
