// Stand-in for GMap.NET (GMap.NET.WindowsPresentation): a closed, filled polygon marker.
using System.Collections.Generic;

namespace GMap.NET.WindowsPresentation
{
    public class GMapPolygon : GMapMarker
    {
        public GMapPolygon(IEnumerable<PointLatLng> points) : this(points, null)
        {
        }

        public GMapPolygon(IEnumerable<PointLatLng> points, string name)
        {
            Points = new List<PointLatLng>(points);
            Name = name;
        }

        public string Name { get; set; }

        public List<PointLatLng> Points { get; private set; }

        /// <summary>
        /// Rebuilds the shape from Points for the map's current view.
        /// </summary>
        public virtual void RegenerateShape(GMapControl map)
        {
            if (map != null)
            {
                Map = map;
                map.RegenerateShape(this, Points);
            }
        }
    }
}
