// Stand-in for GMap.NET (GMap.NET.WindowsPresentation): an open polyline marker (a route or track).
using System.Collections.Generic;

namespace GMap.NET.WindowsPresentation
{
    public class GMapRoute : GMapMarker
    {
        public GMapRoute(IEnumerable<PointLatLng> points)
        {
            Points = new List<PointLatLng>(points);
        }

        public List<PointLatLng> Points { get; private set; }

        /// <summary>
        /// Rebuilds the shape from Points for the map's current view.
        /// </summary>
        public virtual void RegenerateShape(GMapControl map)
        {
            if (map != null)
            {
                Map = map;
                map.RegenerateShape(this, Points, false);
            }
        }
    }
}
