/*
 * Places a dot at a camera feedback position, offset by half the control's width and height so the
 * dot's centre sits on that point.
 */
using System.Windows;
using System.Windows.Controls;
using GMap.NET.WindowsPresentation;

namespace WpfMap.Marker
{
    /// <summary>
    /// Camera feedback position (blue dot).
    /// </summary>
    public partial class ImagePointMarker2 : UserControl
    {
        public GMapMarker GMarker { get; set; }

        public ImagePointMarker2(ImagePoint2 ip)
        {
            InitializeComponent();
            GMarker = new GMapMarker(ip.camfeedback);
            GMarker.Shape = this;
            GMarker.ZIndex = 1;
            GMarker.Offset = new Point(-Width / 2, -Height / 2);
        }
    }
}
