// Stand-in for YLScsDrawing (YLScsDrawing.Drawing3d): a 3-D vector.
using System;

namespace YLScsDrawing.Drawing3d
{
    public class Vector3d
    {
        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3d(Vector3d v) : this(v.X, v.Y, v.Z)
        {
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        /// <summary>
        /// Scales this vector to unit length (a zero vector stays zero).
        /// </summary>
        public void Normalise()
        {
            double l = Math.Sqrt(X * X + Y * Y + Z * Z);
            if (l > 0)
            {
                X /= l;
                Y /= l;
                Z /= l;
            }
        }

        public static Vector3d CrossProduct(Vector3d a, Vector3d b)
        {
            return new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static Vector3d operator +(Vector3d a, Vector3d b)
        {
            return new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3d operator -(Vector3d a, Vector3d b)
        {
            return new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Vector3d operator *(Vector3d a, double k)
        {
            return new Vector3d(a.X * k, a.Y * k, a.Z * k);
        }

        public static Vector3d operator /(Vector3d a, double k)
        {
            return new Vector3d(a.X / k, a.Y / k, a.Z / k);
        }
    }
}
