using System.Windows;
using System.Windows.Controls;
using GMap.NET;
using GMap.NET.WindowsPresentation;

namespace WpfMap.Marker
{
    /// <summary>
    /// Cross hair at the position the aircraft is told to follow.
    /// </summary>
    public partial class TrackPositionMarker : UserControl
    {
        public GMapMarker GMarker { get; set; }

        public TrackPositionMarker(PointLatLng pll)
        {
            InitializeComponent();
            GMarker = new GMapMarker(pll);
            GMarker.Shape = this;
            GMarker.ZIndex = 5;
            GMarker.Offset = new Point(-Width / 2, -Height / 2);
        }
    }
}
