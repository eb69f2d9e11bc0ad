// Stands in for the TClipper engine of the old Clipper API (Angus Johnson's Clipper, namespace
// Clipper); the clipping itself is handed to the Clipper2 package (Clipper2Lib).
namespace Clipper
{
    /// <summary>
    /// An axis-aligned box: <see cref="top"/> is the smallest y and <see cref="bottom"/> the
    /// largest.
    /// </summary>
    public struct TDoubleRect
    {
        public double left;
        public double top;
        public double right;
        public double bottom;
    }
}
