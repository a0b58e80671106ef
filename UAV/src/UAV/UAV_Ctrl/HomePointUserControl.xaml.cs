/*
 * Connects a WPF panel of landing-point inputs to one view model, which is also the panel's
 * DataContext, so the bindings and the event handlers work on the same object. The constructor
 * sends each header click, combo-box choice and numeric edit to a matching view model handler. The
 * public methods write into that same object: init stores a landing line, changeHomePoint sets the
 * position and radius, and changeLandLine copies every field of a line. ShowAdvance switches the
 * model's ViewAdvance flag.
 */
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
        /// <summary>
        /// Field initialisers run before the constructor body, so sourceData already exists, and
        /// every subscription below targets that instance.
        /// </summary>
        public HomePointUserControl()
        {
            // InitializeComponent must come first because it creates the named controls used
            // below; before it runs they are null.
            InitializeComponent();
            this.DataContext = this.SourceData;

            // The view model's handlers take RoutedEventArgs while the input controls raise
            // EventHandler events, so they are forwarded here.
            landingPointHeader.MouseLeftButtonUp += sourceData.OnLandingPointHeaderClick;
            // The headers react on mouse-up, so the view model handler runs when the button is
            // released.
            landingLoiterPointHeader.MouseLeftButtonUp += sourceData.OnLandingLoiterPointHeaderClick;
            landingSettingHeader.MouseLeftButtonUp += sourceData.OnLandingSettingHeaderClick;
            btn_locate.Click += sourceData.OnIconLocateClick;
            foreach (ComboBox cb in new ComboBox[] { cbb_heightType, cbb_direction, cbb_altitude, cbb_loiter_heightType, cbb_parachute_heightType })
            {
                // Each combo box gets this lambda before its view model handler, and handlers on
                // one element run in the order they were added, so TakePickFocus runs first on
                // every selection change.
                cb.SelectionChanged += (s, e) => LineGroupView.TakePickFocus(s);
            }
            cbb_heightType.SelectionChanged += sourceData.OnHeightTypeChanged;
            cbb_direction.SelectionChanged += sourceData.OnDirectionChanged;
            cbb_altitude.SelectionChanged += sourceData.OnAltitudeChanged;
            cbb_loiter_heightType.SelectionChanged += sourceData.OnLandingLoiterPointHeightTypeChanged;
            cbb_parachute_heightType.SelectionChanged += sourceData.OnParachuteeHeightTypeChanged;
            // The cast throws InvalidCastException unless the control passes a RoutedEventArgs
            // instance as its ValueChanged arguments.
            tb_lat.ValueChanged += (s, e) => sourceData.OnLatValueChanged(s, (RoutedEventArgs)e);
            tb_lat.ValueLostFocus += sourceData.OnLatLostFocus;
            tb_lng.ValueChanged += (s, e) => sourceData.OnLngValueChanged(s, (RoutedEventArgs)e);
            tb_lng.ValueLostFocus += sourceData.OnLngLostFocus;
            udb_height.ValueChanged += (s, e) => sourceData.OnHeightValueChanged(s, (RoutedEventArgs)e);
            udb_height.ValueLostFocus += sourceData.OnHeightValueLostFocus;
            udb_radius.ValueChanged += (s, e) => sourceData.OnRadiusValueChanged(s, (RoutedEventArgs)e);
            // The radius inputs, here and for the loiter point, also forward GotFocus; the other
            // numeric inputs forward only changes and lost focus.
            udb_radius.ValueGotFocus += sourceData.OnRadiusValueGotFocus;
            udb_radius.ValueLostFocus += sourceData.OnRadiusValueLostFocus;
            tb_loiter_lat.ValueChanged += (s, e) => sourceData.OnLandingLoiterPointLatValueChanged(s, (RoutedEventArgs)e);
            tb_loiter_lat.ValueLostFocus += sourceData.OnLandingLoiterPointLatLostFocus;
            tb_loiter_lng.ValueChanged += (s, e) => sourceData.OnLandingLoiterPointLngValueChanged(s, (RoutedEventArgs)e);
            tb_loiter_lng.ValueLostFocus += sourceData.OnLandingLoiterPointLngLostFocus;
            udb_loiter_height.ValueChanged += (s, e) => sourceData.OnLandingLoiterPointHeightValueChanged(s, (RoutedEventArgs)e);
            udb_loiter_height.ValueLostFocus += sourceData.OnLandingLoiterPointHeightValueLostFocus;
            udb_loiter_radius.ValueChanged += (s, e) => sourceData.OnLandingLoiterPointRadiusValueChanged(s, (RoutedEventArgs)e);
            udb_loiter_radius.ValueGotFocus += sourceData.OnLandingLoiterPointRadiusValueGotFocus;
            udb_loiter_radius.ValueLostFocus += sourceData.OnLandingLoiterPointRadiusValueLostFocus;
            udb_loiter_distance.ValueChanged += (s, e) => sourceData.OnLandingLoiterPointDistanceValueChanged(s, (RoutedEventArgs)e);
            udb_loiter_distance.ValueLostFocus += sourceData.OnLandingLoiterPointDistanceValueLostFocus;
            udb_parachute_height.ValueChanged += (s, e) => sourceData.OnParachuteeHeightValueChanged(s, (RoutedEventArgs)e);
            udb_parachute_height.ValueLostFocus += sourceData.OnParachuteeHeightValueLostFocus;
            udb_approach_speed.ValueChanged += (s, e) => sourceData.OnLandApprochSpeedValueChanged(s, (RoutedEventArgs)e);
            udb_approach_speed.ValueLostFocus += sourceData.OnLandApprochSpeedValueLostFocus;
        }
        /// <summary>
        /// Assigning a new value does not update DataContext. Bindings keep the old object while
        /// the methods below write to the new one.
        /// </summary>
        public HomePointViewModule SourceData
        {
            get { return this.sourceData; }
            // The constructor subscribed the old object's handlers, so a replacement object also
            // receives no control events.
            set { this.sourceData = value; }
        }
        public void ShowAdvance(bool show)
        {
            // This reaches the bindings only while sourceData is still the object set as
            // DataContext.
            this.sourceData.ViewAdvance = show;
        }
        #region 公共方法
        public void init(LandLine l)
        {
            // Only the reference is stored and no fields are copied, so changeLandLine is what
            // shows the line's values.
            this.sourceData.PLine = l;
        }
        /// <summary>
        /// Sets only position and radius; other landing fields are left unchanged.
        /// </summary>
        public void changeHomePoint(double lat, double lng, int radius)
        {
            // Example: changeHomePoint(30.5, 114.2, 50) changes only Lat, Lng and Radius; height,
            // direction and loiter values stay as they were.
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

            // The line's own field names hight and hightType map to Height and HeightType. Each
            // assignment runs its setter in the order written.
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
            // The loiter coordinates are parsed the same way. If the loiter latitude is bad,
            // everything up to LandingLoiterPointDistance is already updated, and the loiter
            // coordinates, parachute height, approach speed and both height types keep their old
            // values.
            this.sourceData.LandingLoiterPointLat = Double.Parse(landline.landingLoiterPointLat);
            this.sourceData.LandingLoiterPointLng = Double.Parse(landline.landingLoiterPointLng);
            this.sourceData.ParachuteeHeight = landline.parachuteeHeight;
            this.sourceData.LandApprochSpeed = landline.landApprochSpeed;
            this.sourceData.LandingLoiterPointHeightType = landline.landingLoiterPointHeightType;
            this.sourceData.ParachuteeHeightType = landline.parachuteeheightType;
        }
        #endregion
        /// <summary>
        /// All setup happens in the constructor; this handler adds nothing when the control loads.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
