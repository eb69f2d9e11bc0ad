using System;
using System.Collections.Generic;

namespace Clipper
{
    /// <summary>
    /// Zestaw metod użytecznych.
    /// </summary>
    public class TClipperMisc
    {
        /// <summary>
        /// Wyznacza pole powierzchni zawartej w wielokącie. Wynikiem jest wartość ujemna gdy wierzchołki wielokąta zostały tak umieszczone, że będą one przebybywane w kierunku przeciwnym do ruchu wskazówek zegara. Algorytm oblicza pole powierzchni dla dowonego wielokąta, nie musi to być convex.
        /// </summary>
        /// <param name="poly">Wierzchołki wielokąta.</param>
        /// <returns>Pole powierzchni wielokąta, w przypadku gdy <i>poly</i> zawiera mniej niż 3 elementy, zwrócona zostanie wartość 0.</returns>
        public static double Area(List<TDoublePoint> poly)
        {
            // Same shoelace formula as the designer area helper, with the same sign convention and
            // a closing edge to vertex 0.
            int size = poly.Count - 1;

            if (size < 2)
                return 0.0;

            double area = 0.0;
            for (int i = 0; i < size; i++)
            {
                area += (poly[i].X + poly[i + 1].X) * (poly[i].Y - poly[i + 1].Y);
            }
            area += (poly[size].X + poly[0].X) * (poly[size].Y - poly[0].Y);
            area /= 2.0;

            return area;
        }

        /// <summary>
        /// Buduje zbiór punktów na tej postawie możliwe stanie się utworzenie łuku.
        /// </summary>
        /// <param name="pt">Środek koła.</param>
        /// <param name="a1">Kąt.</param>
        /// <param name="a2">Kąt.</param>
        /// <param name="r">Promień koła.</param>
        /// <returns>Zbiór punktów definiujących łuk.</returns>
        static private List<TDoublePoint> BuildArc(TDoublePoint pt, double a1, double a2, double r)
        {
            //nr steps = PI /acos(1 - arbitrary_tolerance / abs_delta) or
            //nr steps ~= 3.141592 * sqrt(abs_delta) * abs(angle_rads) //empirically
            //where 0 < arbitrary_tolerance <= abs_delta
            int steps = Math.Max(6, (int)(Math.Sqrt(Math.Abs(r)) * Math.Abs(a2 - a1)));

            List<TDoublePoint> result = new List<TDoublePoint>();
            result.Capacity = steps;
            int n = steps - 1;
            // steps - 1 intervals, so both a1 and a2 are included as endpoints.
            double da = (a2 - a1) / n;
            double a = a1;
            for (int i = 0; i <= n; ++i)
            {
                // r may be negative (a negative delta), which mirrors the points through pt,
                // matching an inward offset.
                double y = Math.Sin(a) * r;
                double x = Math.Cos(a) * r;
                result.Add(new TDoublePoint(pt.X + x, pt.Y + y));
                a += da;
            }
            return result;
        }

        /// <summary>
        /// Funkcja definiuje poly offset area. W szczególności jest to adaptacja algorytmu biblioteki Clipper do potrzeb tego projektu.
        /// Funkcja nie przejmuje rol parametru <i>deltac</i>, ponieważ nie jest moźliwe wyznaczenie w konkretny sposób wartości tego parametru.
        /// Oryginalny algorytm operuje na kątach ( tolerancja na łuku podyktowana jest wielkością kąta łuku), lecz interesuje mnie bardziej dokładność przybliżenia. Stąd moja modyfikacja.
        /// </summary>
        /// <param name="pts">Źródłowe punkty.</param>
        /// <param name="delta">Offset area.</param>
        /// <returns>Zbiór offsetowanych punktów.</returns>
        static public List<List<TDoublePoint>> OffsetPolygons(List<List<TDoublePoint>> pts, double delta)
        {
            //a small 'inset' is reqd to prevent problems where polygons partially
            //overlap each other (polygons "touching" is fine).
            double inset = delta * delta;
            List<List<TDoublePoint>> result = new List<List<TDoublePoint>>(pts.Count);

            for (int j = 0; j < pts.Count; j++)
            {
                // highI is the index of the last vertex; setting it to 0 below empties the output
                // ring.
                int highI = pts[j].Count - 1;
                List<TDoublePoint> res = new List<TDoublePoint>((highI + 1) * 2 + 2);
                result.Add(res); //*2 for squares
                double area = Area(pts[j]);
                if (delta < 0)
                {
                    if (area > 0 && area < inset)
                        highI = 0;
                }
                else if (area < 0 && -area < inset)
                    highI = 0;

                if (highI >= 2)
                {
                    List<TDoublePoint> normals = new List<TDoublePoint>(highI + 1);
                    // normals[0] belongs to the closing edge from the last vertex to the first;
                    // normals[i] belongs to the edge from i-1 to i.
                    normals.Add(TClipper.GetUnitNormal(pts[j][highI], pts[j][0]));
                    for (int i = 1; i <= highI; i++)
                        normals.Add(TClipper.GetUnitNormal(pts[j][i - 1], pts[j][i]));

                    for (int i = 0; i < highI; i++)
                    {
                        // Each vertex is emitted twice, shifted along both adjacent edge normals,
                        // so corners become bevels before rounding.
                        res.Add(new TDoublePoint(pts[j][i].X + delta * normals[i].X, pts[j][i].Y + delta * normals[i].Y));
                        res.Add(new TDoublePoint(pts[j][i].X + delta * normals[i + 1].X, pts[j][i].Y + delta * normals[i + 1].Y));
                    }

                    res.Add(new TDoublePoint(pts[j][highI].X + delta * normals[highI].X, pts[j][highI].Y + delta * normals[highI].Y));
                    res.Add(new TDoublePoint(pts[j][highI].X + delta * normals[0].X, pts[j][highI].Y + delta * normals[0].Y));
                    // A cross product with the same sign as delta marks a convex corner for this
                    // offset direction. The dot product below 0.985 skips nearly straight corners,
                    // about 10 degrees or less.
                    if ((normals[highI].X * normals[0].Y - normals[0].X * normals[highI].Y) * delta > 0 &&
                       (normals[0].X * normals[highI].X + normals[0].Y * normals[highI].Y < 0.985))
                    {//adding extra vertices to round strongly convex angles
                        double a1 = Math.Atan2(normals[highI].Y, normals[highI].X);
                        double a2 = Math.Atan2(normals[0].Y, normals[0].X);
                        // The arc is forced to sweep in the direction of delta's sign, taking the
                        // short way round the corner.
                        if (delta > 0 && a2 < a1)
                            a2 += Math.PI * 2;
                        else if (delta < 0 && a2 > a1)
                            a2 -= Math.PI * 2;
                        List<TDoublePoint> arc = BuildArc(pts[j][highI], a1, a2, delta);
                        // Inserted between the two bevel points of the last vertex.
                        res.InsertRange(highI * 2 + 1, arc);
                    }
                    // The loop runs backwards, so inserting arcs does not shift the indices of
                    // vertices not yet processed.
                    for (int i = highI; i > 0; --i)
                    {
                        if ((normals[i - 1].X * normals[i].Y - normals[i].X * normals[i - 1].Y) * delta > 0 &&
                           (normals[i].X * normals[i - 1].X + normals[i].Y * normals[i - 1].Y < 0.985))
                        {//adding extra vertices to round strongly convex angles
                            double a1 = Math.Atan2(normals[i - 1].Y, normals[i - 1].X);
                            double a2 = Math.Atan2(normals[i].Y, normals[i].X);
                            if (delta > 0 && a2 < a1)
                                a2 += Math.PI * 2;
                            else if (delta < 0 && a2 > a1)
                                a2 -= Math.PI * 2;
                            List<TDoublePoint> arc = BuildArc(pts[j][i - 1], a1, a2, delta);
                            res.InsertRange((i - 1) * 2 + 1, arc);
                        }

                    }
                }
            }

            //finally, clean up self-intersections
            TClipper clpr = new TClipper();
            clpr.AddPolyPolygon(result, TPolyType.ptSubject);
            if (delta > 0)
            {
                if (!clpr.Execute(TClipType.ctUnion, result, TPolyFillType.pftNonZero, TPolyFillType.pftNonZero))
                    result.Clear();
            }
            else
            {
                // For a negative delta the result is united with a frame 10 units larger than the
                // bounds. The first polygon of the result is then taken as that frame and removed.
                TDoubleRect r = clpr.GetBounds();
                List<TDoublePoint> outer = new List<TDoublePoint>(4);
                outer.Add(new TDoublePoint(r.left - 10, r.bottom + 10));
                outer.Add(new TDoublePoint(r.right + 10, r.bottom + 10));
                outer.Add(new TDoublePoint(r.right + 10, r.top - 10));
                outer.Add(new TDoublePoint(r.left - 10, r.top - 10));
                clpr.AddPolygon(outer, TPolyType.ptSubject);
                if (clpr.Execute(TClipType.ctUnion, result, TPolyFillType.pftNonZero, TPolyFillType.pftNonZero))
                    result.RemoveAt(0);
                else
                    result.Clear();
            }
            return result;
        }
    }
}
