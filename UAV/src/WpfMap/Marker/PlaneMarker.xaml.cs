/*
 * Draws the aircraft as a WPF control placed on the map through its own GMapMarker. The
 * constructor positions that marker at the PlaneInfo's position and makes this control its visual.
 * A left click toggles the owner's Pim element, and two methods show or hide the wind arrow and
 * the pod sweep area. InPlaneState and InErrorState together pick one of four images, plane or
 * copter shape in yellow or red, and each setter reads the other flag's current value.
 */
using GMap.NET.WindowsPresentation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using UAV;

namespace WpfMap.Marker
{
    /// <summary>
    /// PlaneMarker.xaml 的交互逻辑
    /// </summary>
    public partial class PlaneMarker : UserControl
    {
        PlaneInfo parent;  // 标记类别
        GMapMarker gMarker;  // GMap.NET中的标置
        MapControl map;  // 显示地图的map
        bool inErrorState;  // 处于错误的状态

        /// <summary>
        /// 标记类别
        /// </summary>
        public PlaneInfo Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// GMap.NET中的标置
        /// </summary>
        public GMapMarker GMarker
        {
            get { return gMarker; }
            set { gMarker = value; }
        }

        /// <summary>
        /// 显示地图的map
        /// </summary>
        public MapControl Map
        {
            get { return map; }
            set { map = value; }
        }

        /// <summary>
        /// Starts true, so the first change the setter reacts to is a switch to false.
        /// </summary>
        private bool inPlaneState = true;

        /// <summary>
        /// Initialize PlaneMarker.
        /// </summary>
        public PlaneMarker(PlaneInfo pi)
        {
            InitializeComponent();

            Parent = pi;
            // The marker starts at pi.Position and uses this control as its drawn shape.
            GMarker = new GMapMarker(pi.Position);
            this.GMarker.Shape = this;
            // ZIndex 4 keeps the aircraft above path segments, which use -1.
            this.GMarker.ZIndex = 4;

            map = pi.Map;
            // Lets XAML bindings resolve against this control's own properties.
            this.DataContext = this;
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only Hidden counts as hidden, so a Collapsed Pim becomes Hidden on the first click
            // and Visible on the next.
            if (parent.Pim.Visibility != Visibility.Hidden)
            {
                parent.Pim.Visibility = Visibility.Hidden;
            }
            else
            {
                parent.Pim.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 显示与隐藏风向箭头
        /// </summary>
        /// <param name="b"></param>
        public void show_wind(bool b)
        {
            if (b == true)
            {
                // The arrow and its value always change together.
                wind_arrow.Visibility = Visibility.Visible;
                wind_value.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden keeps the elements' layout space, unlike Collapsed.
                wind_arrow.Visibility = Visibility.Hidden;
                wind_value.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 显示与隐藏挂载摄像头扇形区域
        /// </summary>
        /// <param name="b"></param>
        public void show_pod_sweep(bool b)
        {
            if (b == true)
            {
                pod_sweep.Visibility = Visibility.Visible;
            }
            else
            {
                pod_sweep.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Is state okay?
        /// </summary>
        public bool InPlaneState
        {
            get
            {
                return inPlaneState;
            }
            set
            {
                // Only a real change swaps the image. The new value picks the shape, false for
                // copter and true for plane, and inErrorState picks red or yellow; the field is
                // updated after the image.
                if (inPlaneState != value)
                {
                    // state changed
                    if (!value)
                    {
                        if (inErrorState)
                            image_plane.Source = CStaticApp.WPFImageFromName("Obvevia_copter_red", ".png");
                        else
                            image_plane.Source = CStaticApp.WPFImageFromName("Obvevia_copter_yellow", ".png");
                    }
                    else
                    {
                        if (inErrorState)
                            image_plane.Source = CStaticApp.WPFImageFromName("Obvevia_plane_red", ".png");
                        else
                            image_plane.Source = CStaticApp.WPFImageFromName("Obvevia_plane_yellow", ".png");
                    }

                    inPlaneState = value;
                }
            }
        }

        /// <summary>
        /// Is state in error?
        /// </summary>
        public bool InErrorState
        {
            get
            {
                return inErrorState;
            }
            set
            {
                // Mirrors InPlaneState: the new value picks red or yellow and inPlaneState picks
                // the shape, so setting both flags in either order ends on the same image.
                if (inErrorState != value)
                {
                    // state changed
                    if (!value)
                    {
                        if (inPlaneState)
                            image_plane.Source = CStaticApp.WPFImageFromName("Obvevia_plane_yellow", ".png");
                        else
                            image_plane.Source = CStaticApp.WPFImageFromName("Obvevia_copter_yellow", ".png");
                    }
                    else
                    {
                        if (inPlaneState)
                            image_plane.Source = CStaticApp.WPFImageFromName("Obvevia_plane_red", ".png");
                        else
                            image_plane.Source = CStaticApp.WPFImageFromName("Obvevia_copter_red", ".png");
                    }

                    inErrorState = value;
                }
            }
        }
    }
}
