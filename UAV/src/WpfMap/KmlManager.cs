using System.Collections.Generic;
using System.Windows.Media;
using GMap.NET;

namespace WpfMap
{
    /// <summary>
    /// Routes and polygons imported from KML, drawn in LineColor.
    /// </summary>
    public class KmlManager
    {
        public MapControl Map { get; set; }

        public Color LineColor { get; set; }

        public KmlManager(MapControl m)
        {
            Map = m;
            LineColor = Colors.Red;
        }

        /// <summary>
        /// Adds the points as one line (a ring when closed); fewer than two points are refused.
        /// </summary>
        public bool AddRouteToMap(List<PointLatLng> pts, bool closed)
        {
            if (pts == null || pts.Count < 2)
            {
                return false;
            }
            RouteLineMarker route = new RouteLineMarker(new List<PointLatLng>(pts), closed);
            route.Stroke = new SolidColorBrush(LineColor);
            route.ZIndex = -1;
            route.RegenerateShape(Map.mapControlBase);
            Map.mapControlBase.Markers.Add(route);
            return true;
        }
    }
}
