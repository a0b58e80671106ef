using GMap.NET;

namespace UAV
{
    /// <summary>
    /// A saved place marker: a name at a position.
    /// </summary>
    public class PlaceMarkerData
    {
        public PlaceMarkerData(string name, PointLatLng loc)
        {
            Name = name;
            Location = loc;
        }

        public string Name { get; set; }
        public PointLatLng Location { get; set; }
    }
}
