using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer.Scene.Interfaces;
using Landetor.Model.DTO.Core;

namespace Landetor.Common.Designer
{
    public static class Utils
    {
        public static double PathObjectArea(IPathObject pathObject)
        {
            if (pathObject == null)
                return 0.0;

            return PolyArea(pathObject.Points);
        }

        /// <summary>
        /// Oblicza pole powierzchni wielokatu (wielokat niekoniecznie convex). Moze zwrocic wartosc ujemna, gdy wierzcholki wielokata sa podane w kierunku przeciwnym do zgodnego ruchu wskazowek zegara. Moze zwrócic 0, gdy wielokat jest zdegenerowany.
        /// </summary>
        /// <param name="poly">Wierzcholki wielokata.</param>
        /// <returns>Pole wielokata.</returns>
        private static double area(IList<Point> poly)
        {
            // size is the index of the last vertex, so fewer than three vertices give zero area.
            int size = poly.Count - 1;

            if (size < 2)
                return 0.0;

            double area = 0.0;

            for (var i = 0; i < size; i++)
            {
                // Trapezoid (shoelace) term. With this sign convention a clockwise ring in y-up
                // coordinates gives a positive area.
                area += (poly[i].X + poly[i + 1].X) * (poly[i].Y - poly[i + 1].Y);
            }

            // Closing edge from the last vertex back to the first, so the ring must not repeat its
            // first point at the end.
            area += (poly[size].X + poly[0].X) * (poly[size].Y - poly[0].Y);
            area /= 2.0;

            return area;
        }

        public static double PolyArea(IList<Point> poly)
        {
            double signedArea = area(poly);

            // The sign gives orientation only, and the area callers need is the magnitude.
            return System.Math.Abs(signedArea);
        }

        /// <summary>
        /// Sprawdza czy <b>zamknięty</b> wielokat o wierzcholkach <i>poly</i> jest zorientowany zgodnie z ruchem wskazowek zegara lub nie.
        /// Działa poprawnie dla wielokątów typu convex i non-convex.
        /// </summary>
        /// <param name="poly">Wierzchołki wielokata.</param>
        /// <returns>True, jeżeli jest on zorientowany zgodnie z RWZ; false w przeciwnym przypadku.</returns>
        public static bool IsPolyClockwise(IList<Point> poly)
        {
            double signedArea = area(poly);

            // Degenerate polygons with zero area count as not clockwise.
            return signedArea > 0;
        }
        
        /// <summary>
        /// Wyznacza długość ścieżki.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static double PathLength(IList<Point> path)
        {
            if (path == null || path.Count == 0)
                return 0;

            var length = 0.0;

            for (var i = 0; i < path.Count - 1; ++i)
            {
                // Polyline length with no closing edge, so a single point gives 0.
                length += (path[i] - path[i + 1]).Length;
            }

            return length;
        }

        /// <summary>
        /// Sprawdza czy punkt <i>point</i> jest wewnątrz wielokąta o wierzchołkach <i>bound</i>.
        /// </summary>
        /// <param name="bound">Punkty tworzące wielokąt.</param>
        /// <param name="point">Punkt, dla którego ma zostać wykonany test.</param>
        /// <returns>
        /// Zwraca <i>true</i>, gdy punkt znajduje się wewnątrz wielokąta o wierzchołkach <i>bound</i>, false wpp
        /// </returns>
        public static bool IsPointInside(IList<Point> bound, Point point)
        {
            // Even-odd ray casting toward +X; an empty bound throws on bound[0].
            var cnt = 0;
            var p1 = bound[0];

            for (var i = 1; i <= bound.Count; i++)
            {
                // The modulo wraps to vertex 0 so the closing edge is tested too.
                var p2 = bound[i % bound.Count];

                // The test is strict at the lower Y and inclusive at the upper Y, so a vertex on
                // the ray is counted once.
                if (point.Y > System.Math.Min(p1.Y, p2.Y))
                {
                    if (point.Y <= System.Math.Max(p1.Y, p2.Y))
                    {
                        if (point.X <= System.Math.Max(p1.X, p2.X))
                        {
                            // Horizontal edges are skipped because they never cross a horizontal
                            // ray properly and would divide by zero.
                            if (p1.Y != p2.Y)
                            {
                                // X where the edge crosses the horizontal line through the point.
                                var xinters = (point.Y - p1.Y) * (p2.X - p1.X) / (p2.Y - p1.Y) + p1.X;

                                if (p1.X == p2.X || point.X <= xinters)
                                {
                                    cnt++;
                                }
                            }
                        }
                    }
                }

                p1 = p2;
            }

            if (cnt % 2 == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Page sizes are in centimetres, given landscape first and swapped for other orientations.
        /// A size other than A3 or A4 gives a 0 by 0 size.
        /// </summary>
        public static Size GetPageSizeForType(PageSize pageSize, PageOrientation pageOrientation)
        {
            if (pageSize == PageSize.Unknown || pageOrientation == PageOrientation.Unknown)
                return Size.Empty;

            double width = 0;
            double height = 0;

            switch (pageSize)
            {
                case PageSize.A3:
                    height = 29.7;
                    width = 42.0;
                    break;
                case PageSize.A4:
                    height = 21.0;
                    width = 29.7;
                    break;
            }

            if (pageOrientation == PageOrientation.Horizontal)
                return new Size(width, height);

            return new Size(height, width);
        }

        /// <summary>
        /// Appends points approximating the arc pt1-&gt;pt2 of radius radiusY, then appends
        /// circleCenter, which closes a sector shape.
        /// </summary>
        public static void FlattenArc(IList<Point> points, Point pt1, Point pt2, Point circleCenter, double radiusY, bool isLargeArc, bool isCounterclockwise, double tolerance)
        {
            Point ptMidPoint = new Point((pt1.X + pt2.X) / 2.0, (pt1.Y + pt2.Y) / 2.0);
            var mid2End = pt2 - pt1;
            double shorterHalfAxis = mid2End.Length / 2.0;

            // The half-chord is clamped to the radius so the square root below never takes a
            // negative argument.
            if (shorterHalfAxis > radiusY)
                shorterHalfAxis = radiusY;

            // get the normal of chord, it points to the center of the circle
            Vector normal;

            // The side of the chord the centre lies on depends on both large-arc and
            // sweep-direction flags.
            if (isLargeArc == isCounterclockwise)
                normal = new Vector(-mid2End.Y, mid2End.X);
            else
                normal = new Vector(mid2End.Y, -mid2End.X);

            normal.Normalize();

            // using pythagoras to get the length from mid point to center
            double lengthFromMid2Center = System.Math.Sqrt(radiusY * radiusY - shorterHalfAxis * shorterHalfAxis);
            // avoid the rounding error
            if (lengthFromMid2Center < 0.001)
                lengthFromMid2Center = 0.0;

            Point ptCenter = ptMidPoint + lengthFromMid2Center * normal;
            double fromAng = System.Math.Atan2(pt1.Y - ptCenter.Y, pt1.X - ptCenter.X);
            double toAng = System.Math.Atan2(pt2.Y - ptCenter.Y, pt2.X - ptCenter.X);

            // Adjusts the angles so the sweep covers the large or small arc as requested, by
            // adding a full turn to one end.
            if (isLargeArc == System.Math.Abs(toAng - fromAng) < System.Math.PI)
                if (fromAng < toAng)
                    fromAng += 2.0 * System.Math.PI;
                else
                    toAng += 2.0 * System.Math.PI;

            // The number of points grows with the diameter and the swept fraction of a full turn,
            // divided by tolerance, and is at least 1 so the arc end points are always emitted.
            int pointsNum = System.Math.Max(1, (int)(4.0 * (radiusY + radiusY) * System.Math.Abs(toAng - fromAng) / (2.0 * System.Math.PI) / tolerance));

            for (int iPoint = 0; iPoint <= pointsNum; iPoint++)
            {
                double ang = ((pointsNum - iPoint) * fromAng + (double)iPoint * toAng) / (double)pointsNum;
                double x = ptCenter.X + radiusY * System.Math.Cos(ang);
                double y = ptCenter.Y + radiusY * System.Math.Sin(ang);
                Point pt = new Point(x, y);

                points.Add(pt);
            }

            points.Add(circleCenter);
        }

        /// <summary>
        /// Localized full name for a fitting type. Unknown gives an empty string, and any unlisted
        /// value throws.
        /// </summary>
        public static string GetConnectorTypeName(ConnectorType connType)
        {
            switch (connType)
            {
                case ConnectorType.Kolanko: return Resource.Common.Kolanko;
                case ConnectorType.Obejma: return Resource.Common.Obejma;
                case ConnectorType.Kolanko_wcisk: return Resource.Common.Kolanko_wcisk;
                case ConnectorType.Kolanko_zraszacz: return Resource.Common.Kolanko_zraszacz;
                case ConnectorType.Trojnik: return Resource.Common.Trojnik;
                case ConnectorType.Trojnik_zraszacz: return Resource.Common.Trojnik_zraszacz;
                case ConnectorType.Rura_lacznik: return Resource.Common.Rura_lacznik;
                case ConnectorType.Szybkozlacza_przelot: return Resource.Common.Szybkozlacza_przelot;
                case ConnectorType.Szybkozlacza_kolanko: return Resource.Common.Szybkozlacza_kolanko;
                case ConnectorType.CloseCap: return "Zaślepka";

                case ConnectorType.Unknown: return "";
            
                default:
                    throw new NotImplementedException("Unknown connector type: " + connType);
            }
        }

        /// <summary>
        /// Quick-connector types and CloseCap have no short label and take their full name; any
        /// unlisted value throws.
        /// </summary>
        public static string GetConnectorTypeShortName(ConnectorType connType)
        {
            switch (connType)
            {
                case ConnectorType.Kolanko: return Resource.Common.Kolanko_Short;
                case ConnectorType.Obejma: return Resource.Common.Obejma_Short;
                case ConnectorType.Kolanko_wcisk: return Resource.Common.Kolanko_wcisk_Short;
                case ConnectorType.Kolanko_zraszacz: return Resource.Common.Kolanko_zraszacz_Short;
                case ConnectorType.Trojnik: return Resource.Common.Trojnik_Short;
                case ConnectorType.Trojnik_zraszacz: return Resource.Common.Trojnik_zraszacz_Short;
                case ConnectorType.Rura_lacznik: return Resource.Common.Rura_lacznik_Short;
                case ConnectorType.Szybkozlacza_przelot:
                case ConnectorType.Szybkozlacza_kolanko:
                case ConnectorType.CloseCap: return GetConnectorTypeName(connType);

                case ConnectorType.Unknown: return "";

                default:
                    throw new NotImplementedException("Unknown connector type: " + connType);
            }
        }

        /// <summary>
        /// Unknown gives "-" rather than an empty string.
        /// </summary>
        public static string GetConnectorSizeName(ConnectorSize connSize)
        {
            switch (connSize)
            {
                case ConnectorSize.FI50: return "1/2'";
                case ConnectorSize.FI75: return "3/4'";
                case ConnectorSize.SrpinklerFastConnector1: return "Szybkozłącze 1";
                case ConnectorSize.Unknown: return "-";
                    
                default:
                    throw new NotImplementedException("Unknown connector size: " + connSize);
            }
        }
    }
}
