using System.Windows;
using System.Windows.Controls;
using GMap.NET.WindowsPresentation;

namespace WpfMap.Marker
{
    /// <summary>
    /// Height label shown beside a mission waypoint (bound to WayPoint.Alt).
    /// </summary>
    public partial class WayPointInfoMarker : UserControl
    {
        public GMapMarker GMarker { get; set; }

        public WayPointInfoMarker(WayPoint wp)
        {
            InitializeComponent();
            this.DataContext = wp;
            GMarker = new GMapMarker(wp.WayPointPosition);
            GMarker.Shape = this;
            GMarker.ZIndex = 4;
            // Sits to the lower right of the dot, clear of the number drawn above it.
            GMarker.Offset = new Point(10, 4);
        }
    }
}
