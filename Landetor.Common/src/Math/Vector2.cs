using System;

namespace Landetor.Common.Math
{
    /// <summary>
    /// A point or direction on the plane. A mutable value type: callers copy it and change the
    /// copy's fields.
    /// </summary>
    public struct Vector2 : IEquatable<Vector2>
    {
        public double x;
        public double y;

        /// <summary>
        /// Marks "no point". Infinite rather than NaN, so a distance to it is +∞ and loops that
        /// keep the smallest distance still work.
        /// </summary>
        public static Vector2 Invalid
        {
            get { return new Vector2(double.PositiveInfinity, double.PositiveInfinity); }
        }

        public Vector2(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public double Length
        {
            get { return System.Math.Sqrt(LengthSquare); }
        }

        public double LengthSquare
        {
            get { return x * x + y * y; }
        }

        /// <summary>
        /// Scales this vector to length 1 in place. A zero vector stays zero.
        /// </summary>
        public void Normalize()
        {
            var length = Length;
            if (length > 0.0)
            {
                x /= length;
                y /= length;
            }
        }

        public double Dot(Vector2 other)
        {
            return x * other.x + y * other.y;
        }

        /// <summary>
        /// True when either coordinate is NaN or infinite, as <see cref="Invalid"/> is and as
        /// <see cref="Segment.Intersection"/> writes for overlapping segments.
        /// </summary>
        public bool IsInvalid()
        {
            return double.IsNaN(x) || double.IsNaN(y) || double.IsInfinity(x) || double.IsInfinity(y);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static Vector2 operator *(Vector2 v, double d)
        {
            return new Vector2(v.x * d, v.y * d);
        }

        public static Vector2 operator *(double d, Vector2 v)
        {
            return new Vector2(v.x * d, v.y * d);
        }

        public bool Equals(Vector2 other)
        {
            return x.Equals(other.x) && y.Equals(other.y);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector2 && Equals((Vector2)obj);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() * 397 ^ y.GetHashCode();
        }
    }
}
