/*
 * Shows a tooltip marker above the landing loiter point and uses a multi-value converter to keep
 * it in place. The constructor wraps the control in a GMapMarker at the HomeInfo's position with
 * ZIndex 4. It also takes the HomeInfo's map and makes itself the data context. The converter
 * receives a height, a position and the marker itself, moves the marker to that position, and
 * lifts it by the height converted to pixels at the current zoom and latitude. The converter's
 * empty-string result carries nothing, because moving the marker is its only effect.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using GMap.NET.WindowsPresentation;
using GMap.NET;
using System.Globalization;

namespace WpfMap.Marker
{
    public partial class LandingLoiterPointInfoMarker
    {
        private HomeInfo parent;
        private GMapMarker gMarker;
        private MapControl map;

        /// <summary>
        /// This constructor leaves Parent, GMarker and Map null. The converter dereferences GMarker
        /// and Map, so only markers built by the HomeInfo constructor can be passed to it.
        /// </summary>
        public LandingLoiterPointInfoMarker()
        {
            InitializeComponent();
        }
        public HomeInfo Parent
        {
            get { return parent; }
            set
            {
                parent = value;
            }
        }
        public GMapMarker GMarker
        {
            get
            {
                return gMarker;
            }
            set { gMarker = value; }
        }
        public MapControl Map
        {
            get { return map; }
            set { map = value; }
        }
        public LandingLoiterPointInfoMarker(HomeInfo wp)  //着陆盘旋点的提示
        {
            InitializeComponent();

            this.Parent = wp;

            this.GMarker = new GMapMarker(wp.Position);
            this.GMarker.Shape = this;
            this.GMarker.ZIndex = 4;

            this.map = wp.Map;
            this.DataContext = this;
        }
    }
    class HomePointInfoMarkerConverter : IMultiValueConverter
    {
        public object Convert(Object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // If any of the three bound values is null, it returns at once and the marker is not
            // moved.
            if (values[0] == null || values[1] == null || values[2] == null)
            {
                return String.Empty;
            }

            LandingLoiterPointInfoMarker pim = (LandingLoiterPointInfoMarker)values[2];
            PointLatLng p = (PointLatLng)values[1];
            Double height = (Double)values[0];
            pim.GMarker.Position = p;

            // Ground resolution is in metres per pixel, so dividing the height by it gives pixels.
            // For example, a height of 100 at 2 m/px gives an offset of 50, and the Y offset below
            // becomes -95 - 50 = -145.
            Double offset = height / pim.Map.mapControlBase.MapProvider.Projection.GetGroundResolution(pim.Map.Zoom, p.Lat);
            // Minus half the width centres the marker horizontally, and -95 is a fixed pixel lift
            // above the point. ActualWidth is 0 until the first layout pass, so the centring only
            // takes effect after layout.
            pim.GMarker.Offset = new Point((-((FrameworkElement)pim.GMarker.Shape).ActualWidth / 2), -95 - offset);   //设置航点提示图标的位置

            return String.Empty;
        }

        public object[] ConvertBack(Object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Bindings using this converter must be one-way, because converting back throws.
            throw new NotImplementedException();
        }
    }
}
