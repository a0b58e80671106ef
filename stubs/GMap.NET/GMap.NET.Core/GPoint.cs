// Stand-in for GMap.NET (GMap.NET.Core): integer pixel point and pixel/tile size.
namespace GMap.NET
{
    public struct GPoint
    {
        public static readonly GPoint Empty = new GPoint();

        public GPoint(long x, long y)
        {
            X = x;
            Y = y;
        }

        public long X { get; set; }

        public long Y { get; set; }

        public void Offset(long dx, long dy)
        {
            X += dx;
            Y += dy;
        }

        public static bool operator ==(GPoint a, GPoint b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(GPoint a, GPoint b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is GPoint && this == (GPoint)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() * 397);
        }

        public override string ToString()
        {
            return "{X=" + X + ",Y=" + Y + "}";
        }
    }

    public struct GSize
    {
        public GSize(long width, long height)
        {
            Width = width;
            Height = height;
        }

        public long Width { get; set; }

        public long Height { get; set; }

        public static bool operator ==(GSize a, GSize b)
        {
            return a.Width == b.Width && a.Height == b.Height;
        }

        public static bool operator !=(GSize a, GSize b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is GSize && this == (GSize)obj;
        }

        public override int GetHashCode()
        {
            return Width.GetHashCode() ^ (Height.GetHashCode() * 397);
        }
    }
}
