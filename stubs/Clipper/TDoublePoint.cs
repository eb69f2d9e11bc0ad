// Stands in for the TClipper engine of the old Clipper API (Angus Johnson's Clipper, namespace
// Clipper); the clipping itself is handed to the Clipper2 package (Clipper2Lib).
namespace Clipper
{
    /// <summary>
    /// A polygon vertex.
    /// </summary>
    public struct TDoublePoint
    {
        public double X;
        public double Y;

        public TDoublePoint(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
