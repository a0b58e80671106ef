namespace WpfMap
{
    /// <summary>
    /// Mutable coordinate pair passed by ref through the tangent geometry (Draw). Callers also use
    /// it for screen pixels, with Y in lat and X in lng.
    /// </summary>
    public class Location
    {
        public double lat;
        public double lng;

        public Location()
        {
        }

        public Location(double lat, double lng)
        {
            this.lat = lat;
            this.lng = lng;
        }
    }
}
