using System.Windows;
using System.Windows.Controls;
using GMap.NET.WindowsPresentation;
using UAV;

namespace WpfMap.Marker
{
    /// <summary>
    /// Photo position reported by the aircraft; the "image_point" icon, or a red dot without it.
    /// </summary>
    public partial class ImagePointMarker : UserControl
    {
        public GMapMarker GMarker { get; set; }

        public ImagePointMarker(ImagePoint ip)
        {
            InitializeComponent();
            image_point.Source = CStaticApp.WPFImageFromName("image_point", ".png");
            GMarker = new GMapMarker(ip.imgposition);
            GMarker.Shape = this;
            GMarker.ZIndex = 1;
            GMarker.Offset = new Point(-Width / 2, -Height / 2);
        }
    }
}
