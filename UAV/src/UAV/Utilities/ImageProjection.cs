using System;
using System.Collections.Generic;

namespace UAV.Utilities
{
    /// <summary>
    /// Ground footprint of a downward camera over flat ground.
    /// </summary>
    public static class ImageProjection
    {
        const double deg2rad = Math.PI / 180;
        const double rad2deg = 180 / Math.PI;
        /// <summary>a corner ray this close to the horizon is cut off at this elevation (tan)</summary>
        const double MinDown = 0.1;

        /// <summary>
        /// Corners of the image on the ground, clockwise from front-left. p.Alt is the camera height
        /// above ground; the camera looks down the body z axis, the image height along the nose.
        /// Angles in degrees.
        /// </summary>
        public static List<PointLatLngAlt> calc(PointLatLngAlt p, double roll, double pitch, double yaw, double hfov, double vfov)
        {
            double tx = Math.Tan(vfov / 2 * deg2rad);
            double ty = Math.Tan(hfov / 2 * deg2rad);
            double[,] corners = { { tx, -ty }, { tx, ty }, { -tx, ty }, { -tx, -ty } };

            double cr = Math.Cos(roll * deg2rad), sr = Math.Sin(roll * deg2rad);
            double cp = Math.Cos(pitch * deg2rad), sp = Math.Sin(pitch * deg2rad);
            double cy = Math.Cos(yaw * deg2rad), sy = Math.Sin(yaw * deg2rad);

            var ans = new List<PointLatLngAlt>();
            for (int i = 0; i < 4; i++)
            {
                // body ray (forward, right, down) rotated to north-east-down (yaw-pitch-roll)
                double bx = corners[i, 0], by = corners[i, 1], bz = 1;
                double n = cp * cy * bx + (sr * sp * cy - cr * sy) * by + (cr * sp * cy + sr * sy) * bz;
                double e = cp * sy * bx + (sr * sp * sy + cr * cy) * by + (cr * sp * sy - sr * cy) * bz;
                double d = -sp * bx + sr * cp * by + cr * cp * bz;

                double horiz = Math.Sqrt(n * n + e * e);
                if (d < MinDown * horiz)
                    d = MinDown * horiz;
                double scale = p.Alt / d;

                var corner = p.newpos(Math.Atan2(e, n) * rad2deg, horiz * scale);
                corner.Alt = 0;
                ans.Add(corner);
            }
            return ans;
        }
    }
}
