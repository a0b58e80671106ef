// Stand-in for YLScsDrawing (YLScsDrawing.Drawing3d): a rotation quaternion.
using System;

namespace YLScsDrawing.Drawing3d
{
    public class Quaternion
    {
        double w = 1, x, y, z;

        /// <summary>
        /// Sets this quaternion to a rotation of angle radians about axis (right-hand rule).
        /// </summary>
        public void FromAxisAngle(Vector3d axis, double angle)
        {
            Vector3d n = new Vector3d(axis);
            n.Normalise();
            double s = Math.Sin(angle / 2);
            w = Math.Cos(angle / 2);
            x = n.X * s;
            y = n.Y * s;
            z = n.Z * s;
        }

        /// <summary>
        /// The vector rotated by this quaternion (q v q*).
        /// </summary>
        public Vector3d Rotate(Vector3d v)
        {
            // t = 2 (q.xyz × v); v' = v + w t + q.xyz × t
            double tx = 2 * (y * v.Z - z * v.Y);
            double ty = 2 * (z * v.X - x * v.Z);
            double tz = 2 * (x * v.Y - y * v.X);
            return new Vector3d(v.X + w * tx + (y * tz - z * ty), v.Y + w * ty + (z * tx - x * tz), v.Z + w * tz + (x * ty - y * tx));
        }
    }
}
