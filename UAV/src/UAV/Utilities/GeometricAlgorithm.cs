/*
 * Converts between degree-minute-second text and decimal degrees, and tests whether a point lies
 * inside a polygon; the methods keep no state.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace UAV.GeometricAlgorithm
{
    public static class GeometricAlgorithm
    {
        /// <summary>
        /// "30°15′36″" → 30.26. Missing parts count as 0; a leading '-' makes the result negative.
        /// </summary>
        public static double ConvertDegreesToDigital(string degrees)
        {
            string s = degrees.Trim();
            bool negative = s.StartsWith("-");
            if (negative)
                s = s.Substring(1);

            // Any listed mark, ASCII ' and " included, separates the parts: "30°15′36″" splits
            // into "30", "15", "36", "", giving 30 + 15/60 + 36/3600 = 30.26.
            string[] parts = s.Split(new[] { '°', '′', '″', '\'', '"' }, StringSplitOptions.None);
            double d = 0, m = 0, sec = 0;
            if (parts.Length > 0 && parts[0].Trim() != "")
                d = double.Parse(parts[0].Trim());
            if (parts.Length > 1 && parts[1].Trim() != "")
                m = double.Parse(parts[1].Trim());
            if (parts.Length > 2 && parts[2].Trim() != "")
                sec = double.Parse(parts[2].Trim());

            double ans = d + m / 60 + sec / 3600;
            return negative ? -ans : ans;
        }

        /// <summary>
        /// "30.26" → "30°15′36″"; seconds keep up to two decimals.
        /// </summary>
        public static string ConvertDigitalToDegrees(string digitalDegree)
        {
            double value = double.Parse(digitalDegree.Trim());
            bool negative = value < 0;
            // Rounding the total seconds first lets 59.999″ carry into the next minute rather than
            // print as 60″; 30.26 gives 108936 s, then 30°, 936 s left, 15′ and 36″.
            double totalsec = Math.Round(Math.Abs(value) * 3600, 2);

            int d = (int)(totalsec / 3600);
            totalsec -= d * 3600;
            int m = (int)(totalsec / 60);
            double sec = Math.Round(totalsec - m * 60, 2);

            return (negative ? "-" : "") + d + "°" + m + "′" + sec.ToString() + "″";
        }

        /// <summary>
        /// Ray casting; half-open edges so a shared vertex counts once.
        /// </summary>
        public static bool IsPointInPolygon(List<Point> polygon, double x, double y)
        {
            bool inside = false;
            // j trails i and starts at the last vertex, so the closing edge is tested too; an
            // empty list returns false.
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                if ((polygon[i].Y < y && polygon[j].Y >= y) || (polygon[j].Y < y && polygon[i].Y >= y))
                {
                    // Only edges straddling y reach here, so the divisor is never zero; each
                    // crossing left of x flips the result, e.g. square (0,0),(2,0),(2,2),(0,2)
                    // with point (1,1) crosses once at x=0, so inside.
                    if (polygon[i].X + (y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) * (polygon[j].X - polygon[i].X) < x)
                        inside = !inside;
                }
            }
            return inside;
        }
    }
}
