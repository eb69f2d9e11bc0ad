/*
 * Tests for the placing services, the polygonizer and the hydraulic factor tables. They run
 * sprinkler edge placing on rectangular parcels, with and without an obstacle, and check every
 * head against the catalogue and the parcel. Dripper grid placing is run in both windings, on a
 * bed smaller than the range, and through the Begin/End pair with a cancelled token. The rest
 * check a point test on a slanted section path, circle clipping against an outline with a hole,
 * and lookups, interpolation and clamping in the factor tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Landetor.Business.Core.Placing;
using Landetor.Business.Core.Placing.Objects;
using Landetor.Common.Math;
using Landetor.Model.DTO.Core;
using Xunit;

namespace Landetor.Tests
{
    public class BusinessCorePlacingTests
    {
        /// <summary>
        /// Corners are listed from (x0, y0) along the bottom edge and back down the left edge, so
        /// reversing the list gives the same rectangle in the other winding.
        /// </summary>
        private static IList<Vector2> Rect(double x0, double y0, double x1, double y1)
        {
            return new List<Vector2> { new Vector2(x0, y0), new Vector2(x1, y0), new Vector2(x1, y1), new Vector2(x0, y1) };
        }

        // One sprinkler with quarter, half, three-quarter and full heads for each range.
        private static Sprinkler Catalogue(params double[] ranges)
        {
            // Each range adds four heads, one per angle, so Catalogue(1.5, 2, 3, 4) holds 16 heads
            // under a single sprinkler.
            var sprinkler = new Sprinkler { Id = Guid.NewGuid(), AvailableHeads = new List<SprinklerHead>() };
            foreach (double range in ranges)
            {
                foreach (int angle in new[] { 90, 180, 270, 360 })
                {
                    sprinkler.AvailableHeads.Add(new SprinklerHead { Id = Guid.NewGuid(), Name = "H" + range, Angle = angle, Range = range });
                }
            }
            return sprinkler;
        }

        // The arguments as the sprinkler generator builds them.
        private static SprinklerPlacingArgs SprinklerArgs(Sprinkler sprinkler)
        {
            return new SprinklerPlacingArgs
            {
                MinDistanceFactor = 0.5,
                MaxDistanceFactor = 0.75,
                AvailableSprinklers = new List<Sprinkler> { sprinkler },
                EpsilonFactor = 0.099,
                EpsilonRadius = 0.01,
                MaxEdgeFilterIterations = 10,
                SprinklerGridDelta = 0.5,
                MinUsableRadius = 0.5,
                MinUsableSprinklerHeadRadiusFactor = 0.75,
            };
        }

        /// <summary>
        /// The 1e-6 margin makes a point lying on an edge count as not strictly inside, so heads on
        /// the outline fall outside this test.
        /// </summary>
        private static bool StrictlyInside(Vector2 p, double x0, double y0, double x1, double y1)
        {
            const double eps = 1e-6;
            return p.x > x0 + eps && p.x < x1 - eps && p.y > y0 + eps && p.y < y1 - eps;
        }

        /// <summary>
        /// Checks that placing succeeded, that each of the four parcel corners carries a head, and
        /// that every head lies in the closed parcel, belongs to the given sprinkler and one of its
        /// heads, and has a usable area. The radius check lets a head reach up to EpsilonRadius
        /// past its catalogue range.
        /// </summary>
        private static void AssertPlacedFromCatalogue(SprinklerPlacingResult result, Sprinkler sprinkler, SprinklerPlacingArgs args, double w, double h)
        {
            Assert.Equal(PlacingResultType.Success, result.ResultType);
            foreach (var corner in Rect(0, 0, w, h))
            {
                Assert.Contains(result.Placings, pl => (pl.Position - corner).Length < 1e-9);
            }
            foreach (var pl in result.Placings)
            {
                Assert.True(pl.Position.x >= -1e-9 && pl.Position.x <= w + 1e-9 && pl.Position.y >= -1e-9 && pl.Position.y <= h + 1e-9, "head outside the parcel");
                Assert.Same(sprinkler, pl.Sprinkler);
                Assert.Contains(pl.SprinklerHead, sprinkler.AvailableHeads);
                Assert.True(pl.Radius > 0 && pl.Radius <= pl.SprinklerHead.Range + args.EpsilonRadius, "radius beyond the head's range");
                Assert.True(Math.Abs(pl.GetUsablePolyArea()) > 0);
            }
        }

        [Fact]
        public void PlacingEdges_CoversARectangularParcelWithCatalogueHeads()
        {
            var sprinkler = Catalogue(1.5, 2, 3, 4);
            var args = SprinklerArgs(sprinkler);
            var parcel = new SprinklerBound(Rect(0, 0, 10, 6));

            var result = new SprinklerPlacingService().ExecutePlacingEdges(parcel, args);

            AssertPlacedFromCatalogue(result, sprinkler, args, 10, 6);
            Assert.Contains(result.Placings, pl => StrictlyInside(pl.Position, 0, 0, 10, 6));
            // A head placed inside keeps the tightest allowed spacing from every head on the outline.
            var outline = result.Placings.Where(pl => !StrictlyInside(pl.Position, 0, 0, 10, 6)).ToList();
            foreach (var inner in result.Placings.Except(outline))
            {
                // Worked example: an inner head of radius 2 next to an outline head of radius 3
                // must be at least 2 + 0.5 * 3 = 3.5 away, less 1e-6 for rounding.
                Assert.All(outline, pl => Assert.True((inner.Position - pl.Position).Length >= inner.Radius + args.MinDistanceFactor * pl.Radius - 1e-6));
            }
        }

        [Fact]
        public void PlacingEdges_KeepsHeadsOutOfAnObstacle()
        {
            var sprinkler = Catalogue(1, 1.5, 2, 3, 4);
            var args = SprinklerArgs(sprinkler);
            var parcel = new SprinklerBound(Rect(0, 0, 12, 8));
            var obstacle = new SprinklerBound(Rect(5, 3, 7, 5));
            // The generator adds an obstacle as an inner bound when it lies in the parcel.
            Assert.True(parcel.IsIntersectingOrInside(obstacle));
            parcel.InnerBounds.Add(obstacle);

            var result = new SprinklerPlacingService().ExecutePlacingEdges(parcel, args);

            AssertPlacedFromCatalogue(result, sprinkler, args, 12, 8);
            // Heads may still sit on the obstacle's edges, because only strictly inside positions
            // are rejected.
            Assert.DoesNotContain(result.Placings, pl => StrictlyInside(pl.Position, 5, 3, 7, 5));
            Assert.Contains(result.Placings, pl => StrictlyInside(pl.Position, 0, 0, 12, 8));
        }

        [Fact]
        public void GridPlacing_RunsOverTheWholeBedInBothWindings()
        {
            var args = new DripperPlacingArgs { AvailableDripper = new Dripper { Range = 1 }, UpdatePeriod = 10000 };
            var clockwise = Rect(0, 0, 4, 3);
            var counterClockwise = clockwise.Reverse().ToList();

            // The same assertions run for both windings, so grid placing must not depend on the
            // order of the bed's vertices.
            foreach (var points in new[] { clockwise, counterClockwise })
            {
                var results = new DripperPlacingService().ExecuteGridPlacing(new DripperBound(points), args, null);

                Assert.NotEmpty(results);
                foreach (var result in results)
                {
                    var path = result.Drippers.Single().Path;
                    // 4 x 3 cells of the dripper's range, one node at each centre.
                    Assert.Equal(12, path.Count);
                    // Coordinates are rounded to six decimals so tiny floating-point differences
                    // don't keep a repeated node from being counted as a duplicate; twelve
                    // distinct nodes means no cell is visited twice.
                    Assert.Equal(12, path.Select(p => Tuple.Create(Math.Round(p.x, 6), Math.Round(p.y, 6))).Distinct().Count());
                    Assert.All(path, p => Assert.True(StrictlyInside(p, 0, 0, 4, 3)));
                    // Each step is exactly one range long, so the path only moves between
                    // side-by-side cells; a diagonal step would be about 1.414.
                    for (int i = 1; i < path.Count; i++)
                    {
                        Assert.Equal(1, (path[i] - path[i - 1]).Length, 6);
                    }
                }
            }
        }

        [Fact]
        public void GridPlacing_GivesNothingForABedSmallerThanTheRangeAndHandsACancelToItsCaller()
        {
            var args = new DripperPlacingArgs { AvailableDripper = new Dripper { Range = 1 }, UpdatePeriod = 10000 };
            // A 0.3 by 0.3 bed can't hold one cell of range 1, so the list of results must be
            // empty rather than null.
            Assert.Empty(new DripperPlacingService().ExecuteGridPlacing(new DripperBound(Rect(0, 0, 0.3, 0.3)), args, null));

            // The generator cancels through the token; the pool run must end and report it.
            var cancelled = new DripperPlacingArgs { AvailableDripper = args.AvailableDripper, CancellationToken = new System.Threading.CancellationToken(true) };
            var service = new DripperPlacingService();
            var asyncResult = service.BeginExecuteGridPlacing(new DripperBound(Rect(0, 0, 4, 3)), cancelled, null, null, null);
            // The cancellation must come out of the End call, not out of Begin.
            Assert.Throws<OperationCanceledException>(() => service.EndExecuteGridPlacing(asyncResult));
        }

        [Fact]
        public void IsPointOnSection_FindsAPointOfASlantedPath()
        {
            var section = new SprinklerSection();
            // A single connection runs from (0, 0) to (3, 7), which is neither horizontal nor
            // vertical.
            section.Connections.Add(new SprinklerSectionConnection { Path = new List<Vector2> { new Vector2(0, 0), new Vector2(3, 7) } });

            // A tenth of the way along, as a projection onto the path gives it.
            Assert.True(section.IsPointOnSection(new Vector2(0.3, 0.7)));
            // This point is only 0.3 / √58, about 0.039, from the line through the path, so the
            // test also bounds how far from the path a point may lie and still count.
            Assert.False(section.IsPointOnSection(new Vector2(0.3, 0.8)));
        }

        [Fact]
        public void PolygonizeSprinklers_ClipsCirclesToTheOutlineAndDropsHeadsWithNoArea()
        {
            var parcel = new SprinklerBound(Rect(0, 0, 10, 10));
            parcel.InnerBounds.Add(new SprinklerBound(Rect(4, 4, 6, 6)));
            var corner = new SprinklerPlacing { Position = new Vector2(0, 0), Radius = 2 };
            var inHole = new SprinklerPlacing { Position = new Vector2(5, 5), Radius = 0.8 };
            var outside = new SprinklerPlacing { Position = new Vector2(20, 20), Radius = 2 };
            // The corner head is cut to a quarter by the outline. The head at (5, 5) with radius
            // 0.8 lies wholly in the 2 by 2 hole, since each hole edge is 1 away, and the far head
            // misses the parcel.
            var placings = new List<SprinklerPlacing> { corner, inHole, outside };

            new PlacingPolygonizer().PolygonizeSprinklers(parcel, placings);

            // The list is changed in place, and only the head with area left in the parcel
            // remains.
            Assert.Equal(new[] { corner }, placings);
            // A quarter of the circle lies in the parcel.
            Assert.Equal(Math.PI, Math.Abs(corner.GetUsablePolyArea()), 1);
            Assert.All(corner.UsablePoly, p => Assert.True(p.x >= -1e-6 && p.y >= -1e-6 && p.x <= 2 + 1e-6 && p.y <= 2 + 1e-6));
        }

        [Fact]
        public void HydraulicFactors_LookUpInterpolateAndClampTheTable()
        {
            // Rows are found exactly, and between rows the drop is interpolated.
            Assert.Equal(0.0105, SectionHydroCalculationsFactors.GetPressureDropFactor(3, 32, 6), 10);
            Assert.Equal(0.00775, SectionHydroCalculationsFactors.GetPressureDropFactor(2.5, 32, 6), 10);
            Assert.Equal(0.00095, SectionHydroCalculationsFactors.GetPressureDropFactor(7.5, 75, 6), 10);
            // Below the first row and from the last row on, the end rows are used.
            Assert.Equal(0.004, SectionHydroCalculationsFactors.GetPressureDropFactor(0.5, 25, 6), 10);
            Assert.Equal(0.0003, SectionHydroCalculationsFactors.GetPressureDropFactor(8, 90, 6), 10);
            Assert.Equal(0.0003, SectionHydroCalculationsFactors.GetPressureDropFactor(20, 90, 6), 10);
            // Diameters outside the table take the nearest end, unknown tube types drop nothing.
            Assert.Equal(0.004, SectionHydroCalculationsFactors.GetPressureDropFactor(1, 20, 6), 10);
            Assert.Equal(0.00001, SectionHydroCalculationsFactors.GetPressureDropFactor(1, 110, 6), 10);
            // The third argument 7 has no table, so the drop factor is 0.
            Assert.Equal(0, SectionHydroCalculationsFactors.GetPressureDropFactor(1, 32, 7));

            // With no exits the correction factor is 1, so it leaves the pressure drop unchanged.
            Assert.Equal(1, SectionHydroCalculationsFactors.GetExitsNumberCorrectionFactor(0));
            Assert.Equal(0.639, SectionHydroCalculationsFactors.GetExitsNumberCorrectionFactor(2));
            Assert.Equal(0.408, SectionHydroCalculationsFactors.GetExitsNumberCorrectionFactor(50));
        }
    }
}
