using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GMap.NET;
using WpfMap;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// Inspection tab: a route along the outline of a survey area.
    /// </summary>
    public partial class WPF_Inspection : UserControl
    {
        private MapControl m_map;

        public WPF_Inspection()
        {
            InitializeComponent();
        }

        public MapControl map
        {
            set { m_map = value; }
        }

        private Visibility isView = Visibility.Hidden;

        /// <summary>
        /// Set Visible when the inspection tab is shown; the area list is read again then.
        /// </summary>
        public Visibility IsView
        {
            get { return isView; }
            set
            {
                isView = value;
                if (value == Visibility.Visible)
                    ReloadCurrentArea();
            }
        }

        /// <summary>
        /// Lists the survey areas as they are now; the last one is selected, as a new area is
        /// added at the end.
        /// </summary>
        public void ReloadCurrentArea()
        {
            cb_area.ItemsSource = null;
            cb_area.ItemsSource = AerialSurveyAreas.Areas;
            cb_area.SelectedIndex = AerialSurveyAreas.Areas.Count - 1;
        }

        /// <summary>
        /// Replaces the route with the area's corners, back to the first one when closed.
        /// </summary>
        private void btn_generate_ClickEvent(object sender, RoutedEventArgs e)
        {
            AerialSurveyAreaInfo area = cb_area.SelectedItem as AerialSurveyAreaInfo;
            if (area == null || area.Points.Count < 2 || m_map == null)
                return;
            List<PointLatLng> route = new List<PointLatLng>(area.Points);
            if (cb_closed.IsChecked == true)
                route.Add(route[0]);
            WPF_AerialSurvey.AddRoute(m_map, route, (int)ud_altitude.Value, (int)ud_waypoint_radius.Value, cbb_waypoint_type.SelectedIndex, (float)ud_photo_dist.Value);
        }
    }
}
