/*
 * Simplifies a path of geographic points. Each point is projected to Web Mercator pixels at zoom
 * 16, and a greedy corridor test then drops middle points that stay within a metre tolerance of a
 * chord. The private helpers repeat the usual tile and projection arithmetic: matrix size, ground
 * resolution, and conversion from lat/lng to pixels and back. Both TrimPoints overloads run the
 * same algorithm and also remove consecutive points that fall on the same pixel from the caller's
 * list. TrimPointsByDistance thins a path in place by spacing alone.
 */
using GMap.NET;
using System;

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using UAV.Utilities;

namespace UAV
{
    public class TrimPointsHelper
    {
        /// <summary>
        /// ±85.05112878 is the latitude at which the Web Mercator world becomes a square; points
        /// beyond it are clipped to this limit before projection.
        /// </summary>
        private static readonly double MinLatitude = -85.05112878;
        private static readonly double MaxLatitude = 85.05112878;
        private static readonly double MinLongitude = -180;
        private static readonly double MaxLongitude = 180;

        // Clips a number to the specified minimum and maximum values.
        // @param n The number to clip.
        // @param minValue Minimum allowable value.
        // @param maxValue Maximum allowable value.
        // @return the clipped value.
        private static double Clip(double n, double minValue, double maxValue)
        {
            return Math.Min(Math.Max(n, minValue), maxValue);
        }

        /// <summary>
        /// Tile indices always start at 0 on both axes.
        /// </summary>
        private static GSize GetTileMatrixMinXY(int zoom)
        {
            return new GSize(0, 0);
        }

        /// <summary>
        /// There are 2^zoom tiles per side. At zoom 16 that is 65536, so the highest index is
        /// 65535. The shift is done on an int, and only 16 is passed in this class.
        /// </summary>
        private static GSize GetTileMatrixMaxXY(int zoom)
        {
            GSize ret;

            long zoom2 = 1 << zoom;
            ret = new GSize(zoom2 - 1, zoom2 - 1);

            return ret;
        }

        /// <summary>
        /// Each tile is 256 pixels wide, so zoom 16 gives 65536 × 256 = 16,777,216 pixels per side.
        /// </summary>
        private static GSize GetTileMatrixSizePixel(int zoom)
        {
            GSize ret;

            GSize t = GetTileMatrixSizeXY(zoom);

            ret = new GSize(t.Width * 256, t.Height * 256);

            return ret;
        }

        private static GSize GetTileMatrixSizeXY(int zoom)
        {
            GSize tileMatrixMinXY = GetTileMatrixMinXY(zoom);
            GSize tileMatrixMaxXY = GetTileMatrixMaxXY(zoom);

            return new GSize((tileMatrixMaxXY.Width - tileMatrixMinXY.Width) + 1, (tileMatrixMaxXY.Height - tileMatrixMinXY.Height) + 1);
        }

        /// <summary>
        /// The equator's length, 2π·6378137 ≈ 40,075,017 m, divided by 16,777,216 px gives about
        /// 2.389 m per pixel at the equator. This is scaled by cos(latitude), giving about 1.194 m
        /// at 60°.
        /// </summary>
        private static double GetGroundResolution(double latitude)
        {
            //Determines the ground resolution (in meters per pixel) at a specified
            //latitude.
            return Math.Cos(latitude * Math.PI / 180) * 2 * Math.PI * 6378137 / GetTileMatrixSizePixel(16).Width;
        }

        /// <summary>
        /// Worked example: (0, 0) gives x = 0.5 and y = 0.5, and 0.5 × 16,777,216 + 0.5 truncates
        /// to pixel 8,388,608 on both axes. The added 0.5 rounds to the nearest pixel before the
        /// cast truncates.
        /// </summary>
        private static GPoint FromLatLngToPixel(PointLatLng p)
        {
            GPoint ret = GPoint.Empty;

            double lat = p.Lat;
            double lng = p.Lng;

            // truncate
            lat = Clip(lat, MinLatitude, MaxLatitude);
            lng = Clip(lng, MinLongitude, MaxLongitude);

            double x = (lng + 180) / 360;
            double sinLatitude = Math.Sin(lat * Math.PI / 180);
            double y = 0.5 - Math.Log((1 + sinLatitude) / (1 - sinLatitude)) / (4 * Math.PI);

            GSize pixelMatrix = GetTileMatrixSizePixel(16);

            long mapSizeX = pixelMatrix.Width;
            long mapSizeY = pixelMatrix.Height;

            ret.X = (long)Clip(x * mapSizeX + 0.5, 0, mapSizeX - 1);
            ret.Y = (long)Clip(y * mapSizeY + 0.5, 0, mapSizeY - 1);

            return ret;
        }

        /// <summary>
        /// Inverse of FromLatLngToPixel at zoom 16. Pixel (8388608, 8388608) gives xx = yy = 0, so
        /// Lat = 90 − 360·atan(1)/π = 0 and Lng = 0.
        /// </summary>
        private static PointLatLng FromPixelToLatLng(long x, long y)
        {
            //Converts a pixel from pixel XY coordinates at a specified level of detail
            //into latitude/longitude WGS-84 coordinates (in degrees).

            PointLatLng ret = PointLatLng.Empty;

            GSize tileMatrixSizePixel = GetTileMatrixSizePixel(16);
            double mapSizeX = (double)tileMatrixSizePixel.Width;
            double mapSizeY = (double)tileMatrixSizePixel.Height;

            double xx = Clip(x, 0.0, mapSizeX - 1.0d) / mapSizeX - 0.5;
            double yy = 0.5 - Clip(y, 0.0, mapSizeY - 1.0d) / mapSizeY;

            ret.Lat = 90 - 360 * Math.Atan(Math.Exp(-yy * 2 * Math.PI)) / Math.PI;
            ret.Lng = 360 * (xx);

            return ret;
        }

        /// <summary>
        /// Lists with fewer than three points are copied unchanged. Otherwise, starting from an
        /// anchor, the chord is stretched one point at a time while every point between is
        /// accepted: either it lies within thr_dist metres of an end, or it projects inside the
        /// segment and within thr_dist of the line. The first and last points are always kept.
        /// </summary>
        public static List<PointLatLng> TrimPoints(List<PointLatLng> list,double thr_dist =10)
        {
            List<PointLatLng> pllist = new List<PointLatLng>();

            int i = 0;
            if (list.Count >= 3)
            {
                List<GPoint> glist = new List<GPoint>();

                foreach (PointLatLng pll in list)
                {
                    glist.Add(FromLatLngToPixel(pll));
                }

                for (i = 0; i < glist.Count - 1; i++)
                {
                    // list and glist are trimmed together so their indices stay aligned; this
                    // changes the caller's list. The Count > 3 check stops the removal once three
                    // points are left.
                    while (i < glist.Count - 1 && glist.Count > 3 && glist[i] == glist[i + 1])
                    {
                        glist.RemoveAt(i + 1);
                        list.RemoveAt(i + 1);
                    }
                }

                // The resolution at the first point's latitude is used for the whole path.
                double grd = GetGroundResolution(list[0].Lat);

                // For example, thr_dist = 10 m at the equator gives 10 / 2.389 ≈ 4.19 px.
                double thr_pixel = thr_dist / grd;

                pllist.Add(list[0]);

                // The anchor needs at least two points after it, hence the bound Count − 2.
                for (i = 0; i < glist.Count - 2; i++)
                {
                    int begin = i + 1;
                    int end = begin;

                    bool LineTrueInside = true;

                    Point pt = new Point(glist[i].X, glist[i].Y);

                    // The first candidate end is i + 2, so the check always has at least one
                    // middle point, at index i + 1.
                    do
                    {
                        end = end + 1;

                        LineTrueInside = true;

                        Point pt2 = new Point(glist[end].X, glist[end].Y);
                        Vector vec = new Vector(pt2.X - pt.X, pt2.Y - pt.Y);
                        // The test vec·v1 ≥ 0 together with (−vec)·v2 ≥ 0 holds only when pt_j
                        // projects onto the closed segment from pt to pt2, and not beyond either
                        // end.
                        Vector vec2 = -vec;

                        double A, B, C;
                        CalLine(pt, pt2, out A, out B, out C);

                        for (int j = begin; j < end; j++)
                        {
                            Point pt_j = new Point(glist[j].X, glist[j].Y);
                            if (CheckPointInCircle(pt_j, pt, thr_pixel) || CheckPointInCircle(pt_j, pt2, thr_pixel))
                            {
                                continue;
                            }
                            else
                            {
                                Vector v1 = new Vector(pt_j.X - pt.X, pt_j.Y - pt.Y);
                                Vector v2 = new Vector(pt_j.X - pt2.X, pt_j.Y - pt2.Y);
                                // The helper returns the squared distance, which is why it is
                                // compared with thr_pixel squared.
                                double dist = CalDistancePointToLineSqrt(pt_j, A, B, C);
                                if (!(vec * v1 >= 0 && vec2 * v2 >= 0 && dist <= thr_pixel * thr_pixel))
                                {
                                    LineTrueInside = false;
                                    break;
                                }
                            }
                        }
                    } while (LineTrueInside && end < glist.Count - 1);

                    

                    // Three outcomes. If the chord reaches the last point, that point is added. If
                    // it fails at the last point, the last candidate that passed (end − 1) and the
                    // final point are both added. If it fails earlier, end − 1 is added and
                    // becomes the next anchor.
                    if (LineTrueInside && end == glist.Count - 1)
                    {
                        pllist.Add(list[end]);
                    }
                    else if (!LineTrueInside && end == glist.Count - 1)
                    {
                        pllist.Add(list[end - 1]);
                        pllist.Add(list[end]);
                        
                    }

                    else
                    {
                        pllist.Add(list[end - 1]);
                    }

                    i = end - 2;
                }

            }
            else
            {
                pllist.AddRange(list);
            }



            return pllist;
        }


        /// <summary>
        /// Same algorithm, step for step, as the PointLatLng overload. Altitude plays no part in
        /// the corridor test but is kept on the points returned, and the input list is trimmed of
        /// pixel duplicates in the same way.
        /// </summary>
        public static List<PointLatLngAlt> TrimPoints(List<PointLatLngAlt> list, double thr_dist = 10)
        {
            List<PointLatLngAlt> pllist = new List<PointLatLngAlt>();

            int i = 0;
            if (list.Count >= 3)
            {
                List<GPoint> glist = new List<GPoint>();

                foreach (PointLatLngAlt pll in list)
                {
                    glist.Add(FromLatLngToPixel((PointLatLng)pll));
                }

                for (i = 0; i < glist.Count - 1; i++)
                {
                    while (i < glist.Count - 1 && glist.Count > 3 && glist[i] == glist[i + 1])
                    {
                        glist.RemoveAt(i + 1);
                        list.RemoveAt(i + 1);
                    }
                }

                double grd = GetGroundResolution(list[0].Lat);

                double thr_pixel = thr_dist / grd;

                pllist.Add(list[0]);

                for (i = 0; i < glist.Count - 2; i++)
                {
                    int begin = i + 1;
                    int end = begin;

                    bool LineTrueInside = true;

                    Point pt = new Point(glist[i].X, glist[i].Y);

                    do
                    {
                        end = end + 1;

                        LineTrueInside = true;

                        Point pt2 = new Point(glist[end].X, glist[end].Y);
                        Vector vec = new Vector(pt2.X - pt.X, pt2.Y - pt.Y);
                        Vector vec2 = -vec;

                        double A, B, C;
                        CalLine(pt, pt2, out A, out B, out C);

                        for (int j = begin; j < end; j++)
                        {
                            Point pt_j = new Point(glist[j].X, glist[j].Y);
                            if (CheckPointInCircle(pt_j, pt, thr_pixel) || CheckPointInCircle(pt_j, pt2, thr_pixel))
                            {
                                continue;
                            }
                            else
                            {
                                Vector v1 = new Vector(pt_j.X - pt.X, pt_j.Y - pt.Y);
                                Vector v2 = new Vector(pt_j.X - pt2.X, pt_j.Y - pt2.Y);
                                double dist = CalDistancePointToLineSqrt(pt_j, A, B, C);
                                if (!(vec * v1 >= 0 && vec2 * v2 >= 0 && dist <= thr_pixel * thr_pixel))
                                {
                                    LineTrueInside = false;
                                    break;
                                }
                            }
                        }
                    } while (LineTrueInside && end < glist.Count - 1);



                    if (LineTrueInside && end == glist.Count - 1)
                    {
                        pllist.Add(list[end]);
                    }
                    else if (!LineTrueInside && end == glist.Count - 1)
                    {
                        pllist.Add(list[end - 1]);
                        pllist.Add(list[end]);

                    }

                    else
                    {
                        pllist.Add(list[end - 1]);
                    }

                    i = end - 2;
                }

            }
            else
            {
                pllist.AddRange(list);
            }

            return pllist;
        }

        /// <summary>
        /// Returns (Ax + By + C)² / (A² + B²), the squared perpendicular distance from P to the
        /// line, despite the name.
        /// </summary>
        static double CalDistancePointToLineSqrt(Point P, double A,double B,double C)
        {
            double dist_t = A * P.X + B * P.Y + C;
            return dist_t * dist_t / (A * A + B * B);
        }


        /// <summary>
        /// Compares squared lengths so no square root is needed; a point exactly on the circle
        /// counts as inside.
        /// </summary>
        static bool CheckPointInCircle(Point point, Point center, double radius)
        {
            return (point.X - center.X) * (point.X - center.X) + (point.Y - center.Y) * (point.Y - center.Y) <= radius * radius;
        }

        /// <summary>
        /// Produces Ax + By + C = 0 through S and E. When S equals E, the first branch applies and
        /// yields the vertical line x = S.X.
        /// </summary>
        static void CalLine(Point S, Point E, out double A, out double B, out double C)
        {
            if (S.X == E.X)
            {
                A = 1;
                B = 0;
                C = -S.X;
            }
            else if (S.Y == E.Y)
            {
                A = 0;
                B = 1;
                C = -S.Y;
            }
            else
            {
                // In the general case A = Δy and B = −Δx, so (A, B) is normal to the segment and C
                // makes S satisfy the equation.
                A = E.Y - S.Y;
                B = S.X - E.X;
                C = E.X * S.Y - S.X * E.Y;
            }
        }

        /// <summary>
        /// Removes, in place, each point closer than distance to the last kept point, as measured
        /// by PointLatLngAlt.GetDistance. For example, with distance 5, gaps P0–P1 = 3 and P0–P2 =
        /// 8 drop P1 and keep P2. The check i + 1 &lt; Count − 1 never removes the final point, and
        /// the same list instance is returned.
        /// </summary>
        public static List<PointLatLngAlt> TrimPointsByDistance(List<PointLatLngAlt> list, double distance)
        {

            for (int i = 0; i < list.Count - 1; i++)
            {
                while (i + 1 < list.Count - 1 && PointLatLngAlt.GetDistance(list[i], list[i + 1]) < distance)
                {
                    list.RemoveAt(i + 1);
                }
            }

            return list;
        }

    }
}
