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
        private GMapMarker gMarker;
        private ImagePoint parent;

        public GMapMarker GMarker { get { return gMarker; } set { gMarker = value; } }

        public ImagePoint Parent { get { return parent; } set { parent = value; } }

        public ImagePointMarker(ImagePoint ip)
        {
            InitializeComponent();
            parent = ip;
            image_point.Source = CStaticApp.WPFImageFromName("image_point", ".png");
            GMarker = new GMapMarker(ip.imgposition);
            GMarker.Shape = this;
            GMarker.ZIndex = 1;
            GMarker.Offset = new Point(-Width / 2, -Height / 2);
        }
    }
}
