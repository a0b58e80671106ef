using System;
using System.Windows;
using System.Windows.Controls;
using UAV.valrelio;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// HomePointUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class HomePointUserControl : UserControl
    {
        /// <summary>
        /// DataContext is set once, in the constructor, to this first instance.
        /// </summary>
        private HomePointViewModule sourceData = new HomePointViewModule();
        public HomePointUserControl()
        {
            InitializeComponent();
            this.DataContext = this.SourceData;

        }
        /// <summary>
        /// Assigning a new value does not update DataContext. Bindings keep the old object while
        /// the methods below write to the new one.
        /// </summary>
        public HomePointViewModule SourceData
        {
            get { return this.sourceData; }
            set { this.sourceData = value; }
        }
        public void ShowAdvance(bool show)
        {
            this.sourceData.ViewAdvance = show;
        }
        #region 公共方法
        public void init(LandLine l)
        {
            this.sourceData.PLine = l;
        }
        /// <summary>
        /// Sets only position and radius; other landing fields are left unchanged.
        /// </summary>
        public void changeHomePoint(double lat, double lng, int radius)
        {
            this.sourceData.Lat = lat;
            this.sourceData.Lng = lng;
            this.sourceData.Radius = radius;

        }
        /// <summary>
        /// Copies a landing line into the bound model field by field. The line object itself is not
        /// stored here; that is done by init.
        /// </summary>
        public void changeLandLine(UAV.valrelio.LandLine landline)
        {

            this.sourceData.Height = landline.hight;
            this.sourceData.Radius = landline.radius;
            this.sourceData.Direction = landline.direction;
            // Double.Parse uses the current culture. It throws on null or badly formatted text.
            // Fields copied before the throw keep their new values, and later fields keep their
            // old ones.
            this.sourceData.Lat = Double.Parse(landline.lat);
            this.sourceData.Lng = Double.Parse(landline.lng);
            this.sourceData.Altitude = landline.altitude;
            this.sourceData.HeightType = landline.hightType;
            this.sourceData.LandingLoiterPointBearing = landline.landingLoiterPointBearing;
            this.sourceData.LandingLoiterPointRadius = landline.landingLoiterPointRadius;
            this.sourceData.LandingLoiterPointHeight = landline.landingLoiterPointHeight;
            this.sourceData.LandingLoiterPointDistance = landline.landingLoiterPointDistance;
            this.sourceData.LandingLoiterPointLat = Double.Parse(landline.landingLoiterPointLat);
            this.sourceData.LandingLoiterPointLng = Double.Parse(landline.landingLoiterPointLng);
            this.sourceData.ParachuteeHeight = landline.parachuteeHeight;
            this.sourceData.LandApprochSpeed = landline.landApprochSpeed;
            this.sourceData.LandingLoiterPointHeightType = landline.landingLoiterPointHeightType;
            this.sourceData.ParachuteeHeightType = landline.parachuteeheightType;
        }
        #endregion
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
