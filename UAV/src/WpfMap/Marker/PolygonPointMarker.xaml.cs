/*
 * Marks a planning polygon corner at Plla, cast to PointLatLng, and binds the control to the point
 * through DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using GMap.NET.WindowsPresentation;

namespace WpfMap.Marker
{
    /// <summary>
    /// Corner of a planning polygon; shown while PolygonPoint.IsVisible is Visible.
    /// </summary>
    public partial class PolygonPointMarker : UserControl
    {
        public GMapMarker GMarker { get; set; }

        public PolygonPointMarker(PolygonPoint pp)
        {
            InitializeComponent();
            this.DataContext = pp;
            GMarker = new GMapMarker((GMap.NET.PointLatLng)pp.Plla);
            GMarker.Shape = this;
            GMarker.ZIndex = 5;
            // The half-size offset centres the control on the corner.
            GMarker.Offset = new Point(-Width / 2, -Height / 2);
        }
    }
}
