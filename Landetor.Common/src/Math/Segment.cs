using System;

namespace Landetor.Common.Math
{
    public class Segment
    {
        private Vector2 _begin;
        private Vector2 _end;

        public Vector2 Begin
        {
            get { return _begin; }
            set { _begin = value; }
        }

        public Vector2 End
        {
            get { return _end; }
            set { _end = value; }
        }

        public Segment()
        {
        }

        public Segment(double x1, double y1, double x2, double y2):
            this(new Vector2(x1, y1), new Vector2(x2, y2))
        {
        }

        public Segment(Vector2 b, Vector2 e)
        {
            _begin = b;
            _end = e;
        }

        /// <summary>
        /// Wyznacza punkt przeciecia obecnego odcinka z odcinkiem przekazanym jako parametr.
        /// Algorytm został zaczerpnięty z tego miejsca: http://wazniak.mimuw.edu.pl/index.php?title=Ogólny_schemat_przeciecia_odcinków
        /// </summary>
        /// <param name="other">Odcinek z którym ma zachodzić przecięcie</param>
        /// <param name="intersection">Punkt przecięcia</param>
        /// <returns></returns>
        public bool Intersection(Segment other, out Vector2 intersection)
        {
            /*Ablauf: Wie man behandelt die Sonderfälle? (im wesentlichen haben wir die parallelen Fälle),
            sind sie identisch, alle Fälle wurden herausgeworfen, bleibt nur das Übliche. */
            intersection = new Vector2();

            var s1PointX = _begin.x;
            var s1PointY = _begin.y;
            var s1EndX = _end.x;
            var s1EndY = _end.y;

            var s2PointX = other.Begin.x;
            var s2PointY = other.Begin.y;
            var s2EndX = other.End.x;
            var s2EndY = other.End.y;

            // The cross product of the two direction vectors; zero means the segments are parallel
            // or collinear.
            double denominator = (s2EndY - s2PointY) * (s1EndX - s1PointX) - (s2EndX - s2PointX) * (s1EndY - s1PointY);
            // Numerator of t1, the parameter along this segment (0 at Begin, 1 at End) where the
            // lines meet.
            double t1DivPoint = (s2EndX - s2PointX) * (s1PointY - s2PointY) - (s2EndY - s2PointY) * (s1PointX - s2PointX);
            // Numerator of t2, the parameter along the other segment.
            double t2DivEnd = (s1EndX - s1PointX) * (s1PointY - s2PointY) - (s1EndY - s1PointY) * (s1PointX - s2PointX);

            // A zero denominator with non-zero numerators means parallel lines that never meet, so
            // there is no point to report.
            if (System.Math.Abs(denominator) <= double.Epsilon && System.Math.Abs(t1DivPoint) > double.Epsilon && System.Math.Abs(t2DivEnd) > double.Epsilon)
            {//rownolegle i niepokrywajace sie
                return false;
            }
            else if (System.Math.Abs(denominator) <= double.Epsilon && System.Math.Abs(t1DivPoint) <= double.Epsilon && System.Math.Abs(t2DivEnd) <= double.Epsilon)
            {//rownolegle i nakladajace sie
                intersection.x = Double.NaN;
                intersection.y = Double.NaN;
                return false;
            }

            // Dividing by a near-zero denominator that passed neither test above can give huge
            // parameters, which the range check then rejects.
            var t1 = t1DivPoint / denominator;
            var t2 = t2DivEnd / denominator;

            // Both parameters must lie in [0, 1], so lines that cross beyond either segment's ends
            // count as no intersection. Endpoints are included.
            if ((t1 >= 0.0) && (t1 <= 1.0) && (t2 >= 0.0) && (t2 <= 1.0))
            {
                intersection.x = s1PointX + t1 * (s1EndX - s1PointX);
                intersection.y = s1PointY + t1 * (s1EndY - s1PointY);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Znajduje x na odcinku najbliższy punktowi <i>point</i>. 
        /// </summary>
        /// <param name="point"></param>
        /// <returns>Punkt najbliższy, <i>Vector2.Invalid</i> gdy długość odcinka poolczenia jest bliska zeru</returns>
        public Vector2 ClosestTo(Vector2 point)
        {
            // Segments shorter than double.Epsilon return Vector2.Invalid, since the projection
            // would divide by almost zero.
            var d = this.End - this.Begin;

            var len2 = d.LengthSquare;

            if (len2 <= double.Epsilon)
                return Vector2.Invalid;

            var x1 = _begin.x;
            var y1 = _begin.y;

            var x2 = _end.x;
            var y2 = _end.y;

            var x3 = point.x;
            var y3 = point.y;

            // Dot product of Begin->point with Begin->End; dividing by the squared length gives
            // the projection parameter t.
            var u = (x3 - x1)*(x2 - x1) + (y3 - y1)*(y2 - y1);

            // For example, Begin (0,0), End (4,0) and point (1,3) give u = 4, len2 = 16 and t =
            // 0.25, so the result is (1,0).
            var t = u/len2;

            Vector2 ipoint = new Vector2();

            if (0.0 <= t && t <= 1.0)
            {
                ipoint.x = x1 + t*(x2 - x1);
                ipoint.y = y1 + t*(y2 - y1);
                return ipoint;
            }

            // If the projection falls outside the segment, the nearer endpoint is the closest
            // point.
            var l1 = (point - this.Begin).Length;
            var l2 = (point - this.End).Length;

            if (l1 < l2)

                return this.Begin;

            return this.End;
        }
    }
}
