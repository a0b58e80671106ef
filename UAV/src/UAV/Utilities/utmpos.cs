namespace UAV.Utilities
{
    /// <summary>
    /// A UTM position: easting x and northing y in metres within zone.
    /// </summary>
    public struct utmpos
    {
        public double x;
        public double y;
        public int zone;

        public utmpos(double x, double y, int zone)
        {
            this.x = x;
            this.y = y;
            this.zone = zone;
        }
    }
}
