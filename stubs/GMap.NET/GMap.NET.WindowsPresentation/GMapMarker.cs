// Stand-in for GMap.NET (GMap.NET.WindowsPresentation): a map marker, i.e. a WPF element shown at a
// geographic position (plus a pixel offset) on a GMapControl.
using System.Windows;

namespace GMap.NET.WindowsPresentation
{
    public class GMapMarker
    {
        UIElement shape;
        PointLatLng position;
        Point offset;
        int zIndex;

        public GMapMarker()
        {
        }

        public GMapMarker(PointLatLng pos)
        {
            position = pos;
        }

        /// <summary>
        /// Map the marker belongs to; set when it is added to a map's Markers.
        /// </summary>
        public GMapControl Map { get; set; }

        /// <summary>
        /// Map whose Markers currently hold this marker.
        /// </summary>
        internal GMapControl Host { get; set; }

        public object Tag { get; set; }

        public UIElement Shape
        {
            get { return shape; }
            set
            {
                if (shape != value)
                {
                    UIElement old = shape;
                    shape = value;
                    if (Host != null)
                    {
                        Host.ShapeChanged(this, old);
                    }
                }
            }
        }

        public PointLatLng Position
        {
            get { return position; }
            set
            {
                position = value;
                Update();
            }
        }

        /// <summary>
        /// Pixel offset of the shape's top-left corner from the position.
        /// </summary>
        public Point Offset
        {
            get { return offset; }
            set
            {
                offset = value;
                Update();
            }
        }

        public int ZIndex
        {
            get { return zIndex; }
            set
            {
                zIndex = value;
                Update();
            }
        }

        void Update()
        {
            if (Host != null)
            {
                Host.UpdateMarker(this);
            }
        }
    }
}
