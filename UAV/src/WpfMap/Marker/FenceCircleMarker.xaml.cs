/*
 * Draws the geofence as a circle around home, sized in pixels from the fence radius in metres. The
 * constructor subscribes to the home's property changes and the map's zoom event, and both lead to
 * UpdateSize, which resets Width, Height and the offset.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GMap.NET.WindowsPresentation;

namespace WpfMap.Marker
{
    /// <summary>
    /// Geofence circle of HomeInfo.FenceRadius metres around home; resized on zoom and on radius
    /// change.
    /// </summary>
    public partial class FenceCircleMarker : UserControl
    {
        private HomeInfo parent;

        public GMapMarker GMarker { get; set; }

        public FenceCircleMarker(HomeInfo hi)
        {
            InitializeComponent();
            parent = hi;
            GMarker = new GMapMarker(hi.Position);
            GMarker.Shape = this;
            GMarker.ZIndex = -4;
            hi.PropertyChanged += parent_PropertyChanged;
            hi.Map.mapControlBase.OnMapZoomChanged += UpdateSize;
            UpdateSize();
        }

        private void parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FenceRadius" || e.PropertyName == "Position")
            {
                UpdateSize();
            }
        }

        /// <summary>
        /// Radius in pixels is metres divided by the ground resolution at home's latitude.
        /// </summary>
        public void UpdateSize()
        {
            MapControlBase map = parent.Map.mapControlBase;
            // Without a provider there is no projection to measure with, so the size stays as it
            // was.
            if (map.MapProvider == null)
            {
                return;
            }
            // For example, 500 m at a ground resolution of 2.5 m per pixel gives r = 200, so the
            // control becomes 400 pixels wide.
            double r = parent.FenceRadius / map.MapProvider.Projection.GetGroundResolution((int)map.Zoom, parent.Position.Lat);
            if (double.IsNaN(r) || double.IsInfinity(r) || r < 0)
            {
                return;
            }
            Width = 2 * r;
            Height = 2 * r;
            // Offsetting by -r centres the circle on its position rather than hanging it from the
            // top-left corner.
            GMarker.Offset = new Point(-r, -r);
        }
    }
}
