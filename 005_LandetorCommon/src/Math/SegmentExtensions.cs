namespace Landetor.Common.Math
{
    /// <summary>
    /// Lets callers that pass the intersection point by <c>ref</c> use <see cref="Segment.Intersection"/>.
    /// </summary>
    public static class SegmentExtensions
    {
        /// <summary>
        /// Same as <see cref="Segment.Intersection(Segment, out Vector2)"/>; <paramref name="intersection"/>
        /// is overwritten.
        /// </summary>
        public static bool Intersection(this Segment segment, Segment other, ref Vector2 intersection)
        {
            return segment.Intersection(other, out intersection);
        }
    }
}
