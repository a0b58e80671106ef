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
        private GMapMarker gMarker;
        private ImagePoint2 parent;

        public GMapMarker GMarker { get { return gMarker; } set { gMarker = value; } }

        public ImagePoint2 Parent { get { return parent; } set { parent = value; } }

        public ImagePointMarker2(ImagePoint2 ip)
        {
            InitializeComponent();
            parent = ip;
            GMarker = new GMapMarker(ip.camfeedback);
            GMarker.Shape = this;
            GMarker.ZIndex = 1;
            GMarker.Offset = new Point(-Width / 2, -Height / 2);
        }
    }
}
