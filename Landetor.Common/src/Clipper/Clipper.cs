/*
 * Declares the enums shared by the polygon clipping code: clip operations, fill rules, polygon
 * roles, edge direction and side, and bit flags, plus an exception type.
 */
namespace Clipper
{
    using System;

    public enum TClipType
    {
        ctIntersection,
        ctUnion,
        ctDifference,
        ctXor
    }
    internal enum TDirection
    {
        dRightToLeft,
        dLeftToRight
    }
    internal enum TEdgeSide
    {
        esLeft,
        esRight
    }
    /// <summary>
    /// The values are distinct powers of two, so several can be combined with bitwise OR.
    /// </summary>
    [Flags]
    internal enum TOrientationFlag
    {
        ofEmpty = 0,
        ofClockwise = 1,
        ofCW = 2,
        ofForwardBound = 4,
        ofTop = 8,
        ofBottomMinima = 0x10
    }
    public enum TPolyFillType
    {
        pftEvenOdd,
        pftNonZero
    }
    public enum TPolyType
    {
        ptSubject,
        ptClip
    }
    [Flags]
    internal enum TProtects
    {
        ipNone = 0,
        ipLeft = 1,
        ipRight = 2,
        /// <summary>
        /// Equals ipLeft | ipRight, since 1 | 2 = 3.
        /// </summary>
        ipBoth = 3
    }

    internal class clipperException : Exception
    {
        private string m_description;
        /// <summary>
        /// Constructing one writes the description to the console and then throws a plain Exception
        /// carrying that text.
        /// </summary>
        public clipperException(string description)
        {
            m_description = description;
            System.Console.WriteLine(m_description);
            throw new Exception(m_description);
        }
    }
}
