using GMap.NET;
using GMap.NET.WindowsPresentation;

namespace WpfMap
{
    /// <summary>
    /// The map surface inside MapControl.
    /// </summary>
    public class MapControlBase : GMapControl
    {
        public PointLatLng FromLocalToLatLng(GPoint p)
        {
            return FromLocalToLatLng((int)p.X, (int)p.Y);
        }
    }
}
