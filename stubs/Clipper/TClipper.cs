// Stands in for the TClipper engine of the old Clipper API (Angus Johnson's Clipper, namespace
// Clipper); the clipping itself is handed to the Clipper2 package (Clipper2Lib).
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

namespace Clipper
{
    /// <summary>
    /// Boolean operations on polygons. Subject and clip polygons are collected with
    /// <see cref="AddPolygon"/> and <see cref="AddPolyPolygon"/> and kept until <see cref="Clear"/>,
    /// so <see cref="Execute"/> can run again after more are added.
    /// </summary>
    public class TClipper
    {
        /// <summary>
        /// Decimal places kept by Clipper2, which clips on integers.
        /// </summary>
        private const int Precision = 6;

        private readonly PathsD _subjects = new PathsD();
        private readonly PathsD _clips = new PathsD();

        /// <summary>
        /// Adds a copy of the polygon; one with fewer than 3 vertices is skipped.
        /// </summary>
        /// <returns>True when the polygon was added.</returns>
        public bool AddPolygon(List<TDoublePoint> polygon, TPolyType polyType)
        {
            if (polygon.Count < 3)
                return false;

            var path = new PathD(polygon.Count);
            foreach (var point in polygon)
                path.Add(new PointD(point.X, point.Y));

            if (polyType == TPolyType.ptSubject)
                _subjects.Add(path);
            else
                _clips.Add(path);
            return true;
        }

        /// <returns>True when at least one polygon was added.</returns>
        public bool AddPolyPolygon(List<List<TDoublePoint>> polygons, TPolyType polyType)
        {
            var result = false;
            foreach (var polygon in polygons)
                result |= AddPolygon(polygon, polyType);
            return result;
        }

        public void Clear()
        {
            _subjects.Clear();
            _clips.Clear();
        }

        /// <summary>
        /// The box round every polygon added; all zero when there is none.
        /// </summary>
        public TDoubleRect GetBounds()
        {
            var result = new TDoubleRect();
            var first = true;
            foreach (var path in _subjects.Concat(_clips))
            {
                foreach (var point in path)
                {
                    if (first || point.x < result.left)
                        result.left = point.x;
                    if (first || point.x > result.right)
                        result.right = point.x;
                    if (first || point.y < result.top)
                        result.top = point.y;
                    if (first || point.y > result.bottom)
                        result.bottom = point.y;
                    first = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Clears <paramref name="solution"/> and fills it with the result: each outer polygon
        /// followed by its holes (outer polygons have the opposite orientation to holes).
        /// <paramref name="solution"/> may be the list the inputs were added from.
        /// </summary>
        /// <returns>False when Clipper2 fails; <paramref name="solution"/> is then empty.</returns>
        public bool Execute(TClipType clipType, List<List<TDoublePoint>> solution, TPolyFillType subjFillType, TPolyFillType clipFillType)
        {
            // Clipper2 takes one fill rule for both sets. The clip polygons are first united under
            // their own rule, which leaves no overlaps, so the subject's rule reads them the same.
            var clips = _clips;
            if (clipFillType != subjFillType)
                clips = Clipper2Lib.Clipper.Union(_clips, new PathsD(), toFillRule(clipFillType), Precision);

            var clipper = new ClipperD(Precision);
            clipper.AddSubject(_subjects);
            clipper.AddClip(clips);

            var tree = new PolyTreeD();
            var result = clipper.Execute(toClipType(clipType), toFillRule(subjFillType), tree);

            solution.Clear();
            if (result)
                addPolygons(tree, solution);
            return result;
        }

        /// <summary>
        /// The unit normal of the edge a→b, (dy, −dx) / length; (0, 0) when a equals b.
        /// </summary>
        public static TDoublePoint GetUnitNormal(TDoublePoint a, TDoublePoint b)
        {
            var dx = b.X - a.X;
            var dy = b.Y - a.Y;
            if (dx == 0.0 && dy == 0.0)
                return new TDoublePoint(0.0, 0.0);

            var length = System.Math.Sqrt(dx * dx + dy * dy);
            return new TDoublePoint(dy / length, -dx / length);
        }

        private static void addPolygons(PolyPathD node, List<List<TDoublePoint>> solution)
        {
            for (var i = 0; i < node.Count; i++)
            {
                var child = node[i];
                var polygon = new List<TDoublePoint>(child.Polygon.Count);
                foreach (var point in child.Polygon)
                    polygon.Add(new TDoublePoint(point.x, point.y));
                solution.Add(polygon);

                addPolygons(child, solution);
            }
        }

        private static ClipType toClipType(TClipType clipType)
        {
            switch (clipType)
            {
                case TClipType.ctIntersection:
                    return ClipType.Intersection;
                case TClipType.ctUnion:
                    return ClipType.Union;
                case TClipType.ctDifference:
                    return ClipType.Difference;
                default:
                    return ClipType.Xor;
            }
        }

        private static FillRule toFillRule(TPolyFillType fillType)
        {
            return fillType == TPolyFillType.pftEvenOdd ? FillRule.EvenOdd : FillRule.NonZero;
        }
    }
}
