/*
 * Map shape for the mission start point: the StartPointInfo constructor wraps this control in a
 * GMap.NET marker at the point's position, takes the map from it and binds the XAML to the control
 * itself.
 */
using System.Windows;
using System.Windows.Controls;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using UAV;
using Microsoft.Expression.Shapes;

namespace WpfMap.Marker
{
    /// <summary>
    /// StartPointInfoMarker.xaml 的交互逻辑
    /// </summary>
    public partial class StartPointInfoMarker : UserControl
    {
        private StartPointInfo parent;
        public StartPointInfo Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        private GMapMarker gMarker;
        public GMapMarker GMarker
        {
            get { return gMarker; }
            set { gMarker = value; }
        }

        MapControl map;
        public MapControl Map
        {
            get { return map; }
            set { map = value; }
        }

        /// <summary>
        /// The parameterless constructor leaves Parent, GMarker and Map unset and sets no
        /// DataContext.
        /// </summary>
        public StartPointInfoMarker()
        {
            InitializeComponent();
        }

        public StartPointInfoMarker(StartPointInfo wp)
        {
            InitializeComponent();
            Parent = wp;
            GMarker = new GMapMarker(wp.Position);
            GMarker.Shape = this;
            // ZIndex 3 is higher than the home marker's 2 and the temporary point's -1.
            GMarker.ZIndex = 3;
            map = wp.Map;
            this.DataContext = this;
        }
    }
}
