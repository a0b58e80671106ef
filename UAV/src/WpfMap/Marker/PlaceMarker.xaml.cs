using System.Windows;
using System.Windows.Controls;
using GMap.NET.WindowsPresentation;

namespace WpfMap.Marker
{
    /// <summary>
    /// Named place pin (PlaceMarkerManager); the pin tip sits on the location.
    /// </summary>
    public partial class PlaceMarker : UserControl
    {
        public GMapMarker GMarker { get; set; }

        public PlaceMarker(PlaceMarkerInfo pmi)
        {
            InitializeComponent();
            this.DataContext = pmi;
            GMarker = new GMapMarker(pmi.Location);
            GMarker.Shape = this;
            GMarker.ZIndex = 0;
            GMarker.Offset = new Point(-6, -18);
            // A click on the pin shows the place's name and position.
            MouseLeftButtonUp += (s, e) =>
            {
                new UAV.UAV_Ctrl.WPFPlaceMarkerMessageWindow(pmi).ShowDialog();
                e.Handled = true;
            };
        }
    }
}
