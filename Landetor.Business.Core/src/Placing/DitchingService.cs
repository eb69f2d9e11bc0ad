/*
 * Turns section segments and optional dripping lines into straight ditch paths, one per pair of
 * consecutive points. Each piece goes through addSegment, which either stretches a nearly
 * parallel, nearby ditch already in the working list or appends a copy of the piece.
 * findParallelDitches supplies the candidates by direction alone, and addSegment then checks
 * endpoint distances against MaxDitchDistance. Once all input is processed, each remaining segment
 * becomes a two-point DitchingPath, so the order of the input decides which ditches absorb later
 * pieces.
 */
using Landetor.Common.Designer.Scene;
using Landetor.Common.Math;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Landetor.Business.Core.Placing
{
    public class DitchingService
    {
        public DitchingResult GenerateDitches(DitchingArgs args)
        {
            var result = new DitchingResult();
            IList<Segment> ditchSegments = new List<Segment>();

            foreach (var section in args.Sections)
            {
                IList<ISectionSegment> segments = section.GetAllSegments();

                foreach (var segment in segments)
                {
                    // A segment with fewer than two points yields no pieces.
                    for (int i = 0; i < segment.Points.Count - 1; i++)
                    {
                        var currPos = segment.Points[i];
                        var nextPos = segment.Points[i + 1];

                        var seg = new Segment(currPos.X, currPos.Y, nextPos.X, nextPos.Y);
                        this.addSegment(seg, ditchSegments, args);
                    }
                }
            }

            // Dripping lines are optional, unlike Sections, and go through the same merge as
            // section pieces.
            if (args.DrippingsLines != null)
            {
                foreach (var drippingLine in args.DrippingsLines)
                {
                    for (int i = 0; i < drippingLine.Points.Count - 1; i++)
                    {
                        var currPos = drippingLine.Points[i];
                        var nextPos = drippingLine.Points[i + 1];

                        var seg = new Segment(currPos.X, currPos.Y, nextPos.X, nextPos.Y);
                        this.addSegment(seg, ditchSegments, args);
                    }
                }
            }

            // Convert paths
            foreach(var seg in ditchSegments)
            {
                // Merged segments are not chained together, so each output path holds exactly two
                // points.
                var path = new DitchingPath();
                path.Path.Add(seg.Begin);
                path.Path.Add(seg.End);
                result.Paths.Add(path);
            }

            return result;
        }

        private void addSegment(Segment seg, IList<Segment> ditchSegments, DitchingArgs args)
        {
            // Only the first candidate that passes the distance test is changed, because the loop
            // breaks after a merge.
            IList<Segment> parallelDitches = this.findParallelDitches(seg, ditchSegments);
            bool hasMerged = false;
            foreach(var otherSeg in parallelDitches)
            {
                // Indices 0 and 1 are the new piece's ends and 2 and 3 the existing ditch's ends;
                // each is measured against the other segment.
                var points = new Vector2[] { seg.Begin, seg.End, otherSeg.Begin, otherSeg.End };
                var projPoints = new Vector2[]
                {
                    otherSeg.ClosestTo(points[0]), otherSeg.ClosestTo(points[1]),
                    seg.ClosestTo(points[2]), seg.ClosestTo(points[3])
                };

                var distances = new double[projPoints.Length];
                for (int i = 0; i < projPoints.Length; i++)
                {
                    distances[i] = (projPoints[i] - points[i]).Length;
                }

                // Check which points are within the max distance

                var sameSegIndices = new List<int>();
                // The loop stops after two near endpoints, so the remaining list then holds
                // exactly the other two.
                var remainingIndices = new List<int>(new int[] { 0, 1, 2, 3 });
                for (int i = 0; i < distances.Length; i++)
                {
                    if (distances[i] <= args.MaxDitchDistance)
                    {
                        sameSegIndices.Add(i);
                        remainingIndices.Remove(i);
                        if (sameSegIndices.Count == 2)
                        {
                            break;
                        }
                    }
                }

                // At least two points are near to the original points.
                if (sameSegIndices.Count >= 2 && remainingIndices.Count >= 2)
                {
                    hasMerged = true;
                    // The existing ditch is stretched to the two far endpoints: if ends 1 and 2
                    // lie close, it becomes seg.Begin to otherSeg.End.
                    otherSeg.Begin = points[remainingIndices[0]];
                    otherSeg.End = points[remainingIndices[1]];
                    break;
                }
            }

            if (!hasMerged)
            {
                // Without a merge the piece becomes its own ditch and is a candidate for later
                // pieces.
                ditchSegments.Add(new Segment(seg.Begin, seg.End));
            }
        }

        private IList<Segment> findParallelDitches(Segment seg, IList<Segment> ditchSegments)
        {
            IList<Segment> nearSegments = new List<Segment>();
            Vector2 currDirection = seg.Begin - seg.End;
            currDirection.Normalize();
            foreach (var otherSeg in ditchSegments)
            {
                Vector2 dir = otherSeg.Begin - otherSeg.End;
                dir.Normalize();

                double dot = currDirection.Dot(dir);
                // The absolute dot product accepts segments running either way, so a reversed
                // piece still counts as parallel.
                if (Math.Abs(dot) > 0.98)
                {
                    nearSegments.Add(otherSeg);
                }
            }

            return nearSegments;
        }
    }
}
