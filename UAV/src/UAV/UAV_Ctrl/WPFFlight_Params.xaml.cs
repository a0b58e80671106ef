/*
 * Shows live flight telemetry (battery, link quality, two GPS receivers, distance, altitude,
 * speeds, throttle, position and vibration) as text and status icons. All values come from
 * CStaticApp.comPort.MAV.cs each time UpdateDataView runs, and that method calls setIcon to
 * refresh the images. Icon choice is cached in CStaticApp.last_battery_remain and
 * CStaticApp.last_linkqualitygcs, so those static fields are shared with any other code that
 * touches them. The control is its own DataContext, so the XAML can bind to ExpandedItemHeight,
 * which the expand button toggles and announces through PropertyChanged.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using UAV.Comms;
using UAV.Controls;
using UAV.Properties;
using UAV.Utilities;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFFlight_Params.xaml 的交互逻辑
    /// </summary>
    public partial class WPFFlight_Params : UserControl,INotifyPropertyChanged
    {
        /// <summary>
        /// In this control it is raised only for ExpandedItemHeight, from the expand button
        /// handler.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Checks for null first, so raising the event with no subscribers does nothing.
        /// </summary>
        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this,new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Starts at 0 and is toggled between 0 and 25 by the expand button.
        /// </summary>
        private int expandedItemHeight;
        /// <summary>
        /// Flipped by clicks on prr_link, and read by UpdateDataView to decide whether the radio
        /// RSSI is appended to the signal text.
        /// </summary>
        private bool ShowRSSI;
        private byte last_satcount1;
        private byte last_satcount2;

        /// <summary>
        /// The setter does not raise PropertyChanged, so bindings see a new value only when the
        /// caller also raises it, as btn_expand_Click does.
        /// </summary>
        public int ExpandedItemHeight
        {
            get { return expandedItemHeight;}
            set
            {
                expandedItemHeight = value;
            }
        }

        /// <summary>
        /// InitializeComponent must run before BindImage, because BindImage writes to named XAML
        /// elements. Setting DataContext to this lets XAML bindings resolve ExpandedItemHeight on
        /// this control.
        /// </summary>
        public WPFFlight_Params()
        {
            InitializeComponent();
            BindImage();

            this.DataContext = this;
        }

        /// <summary>
        /// Loads the same icons that setIcon shows when disconnected, so the control looks
        /// disconnected until the first update.
        /// </summary>
        void BindImage()
        {
            ImgBattery.Source = (CStaticApp.WPFImageFromName("icon_battery0", ".png"));
            ImgSignals.Source = (CStaticApp.WPFImageFromName("icon_link0", ".png"));
            ImgSatellite.Source = (CStaticApp.WPFImageFromName("icon_satellite_blue1", ".png"));
            ImgSatellite2.Source = (CStaticApp.WPFImageFromName("icon_satellite_blue2", ".png"));
        }

        /// <summary>
        /// Takes the live branch when connected or replaying a log. Otherwise it writes fixed
        /// placeholder text, but it still reads flight time and position from cs.
        /// </summary>
        public void UpdateDataView()      
        {
            if (CStaticApp.IsConnected || CStaticApp.comPort.logreadmode)
			{
				// The parentheses are literal characters in the format string, so 12.3 is shown as
				// "(12.30V)".
				txtBatteryVoltage.Text = CStaticApp.comPort.MAV.cs.battery_voltage.ToString("(0.00V)");
				txtBattery2Voltage.Text = CStaticApp.comPort.MAV.cs.battery_voltage2.ToString("0.00V");
				// The escaped percent sign is a literal character, so the value is not multiplied
				// by 100: 75 is shown as "75%".
				txtBatteryPer.Text = CStaticApp.comPort.MAV.cs.battery_remaining.ToString("0\\%");
                txtCurrentFlightVoyage.Text = CStaticApp.comPort.MAV.cs.CurrentFlightVoyage.ToString("0.0 km");
                txtSignals.Text = CStaticApp.comPort.MAV.cs.linkqualitygcs.ToString("0\\%");
				// RSSI is added only on a live link (not during log replay) over a MicroHardSerial
				// stream, and only after ShowRSSI has been toggled on. For example, 80 and 42 give
				// "80%(42)".
				if (CStaticApp.IsConnected && CStaticApp.comPort.BaseStream is MicroHardSerial && ShowRSSI)
					txtSignals.Text += ((MicroHardSerial)CStaticApp.comPort.BaseStream).RSSI.ToString("(0)");
                   

                // Maps the fix status to a label: 0 gives N/A, 3 or 4 gives 3D, 5 gives FLT and 6
                // gives FIX. Any other value gives an empty label, and the satellite text is then
                // just the count. For example, status 6 with 12 satellites shows "12(FIX)".
                string ret = CStaticApp.comPort.MAV.cs.gpsstatus1 == 0f ? "N/A" : 
					             CStaticApp.comPort.MAV.cs.gpsstatus1 == 3f || 
					             CStaticApp.comPort.MAV.cs.gpsstatus1 == 4f ? "3D" : 
					             CStaticApp.comPort.MAV.cs.gpsstatus1 == 5f ? "FLT" : 
					             CStaticApp.comPort.MAV.cs.gpsstatus1 == 6f ? "FIX" : "";
				
                //卫星数
					txtSatellite.Text = CStaticApp.comPort.MAV.cs.gpssatcount1.ToString("0") + (ret == "" ? "" : "(" + ret + ")");
                
                // Reuses ret with the same mapping for the second receiver.
                ret = CStaticApp.comPort.MAV.cs.gpsstatus2 == 0f ? "N/A" :
					      CStaticApp.comPort.MAV.cs.gpsstatus2 == 3f ||
					      CStaticApp.comPort.MAV.cs.gpsstatus2 == 4f ? "3D" :
					      CStaticApp.comPort.MAV.cs.gpsstatus2 == 5f ? "FLT" :
					      CStaticApp.comPort.MAV.cs.gpsstatus2 == 6f ? "FIX" : "";
				//卫星数
				txtSatellite2.Text = CStaticApp.comPort.MAV.cs.gpssatcount2.ToString("0") + (ret == "" ? "" : "(" + ret + ")");





				
                //如果两个GPS信号获取失败,高度自动变化
                if (CStaticApp.comPort.MAV.cs.gpsstatus1 == 0f && CStaticApp.comPort.MAV.cs.gpsstatus2 == 0f) {
                    // When both receivers report status 0, both rows are 35 px. Comparing
                    // ActualHeight first avoids assigning a new Height, and so triggering layout,
                    // on every update.
                    if(row_gps1.ActualHeight != 35 || row_gps2.ActualHeight != 35)
                    {
                        row_gps1.Height = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);
                        row_gps2.Height = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);
                    }
                }
                else if (CStaticApp.comPort.MAV.cs.gpsstatus1 > 0f && CStaticApp.comPort.MAV.cs.gpsstatus2 == 0f)
                {
                    // Only GPS1 reports a status, so its row doubles to 70 px and the GPS2 row
                    // collapses to 0.
                    if (row_gps1.ActualHeight != 70 ){
                        row_gps1.Height = new System.Windows.GridLength(70, System.Windows.GridUnitType.Pixel);
                    }    
                    if(row_gps2.ActualHeight != 0)
                    {
                        row_gps2.Height = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
                    }
                }
                else if (CStaticApp.comPort.MAV.cs.gpsstatus1 == 0f && CStaticApp.comPort.MAV.cs.gpsstatus2 > 0f)
                {
                    // The mirror case: only GPS2 reports, so the GPS1 row collapses and the GPS2
                    // row takes 70 px.
                    if(row_gps1.ActualHeight != 0)
                    {
                        row_gps1.Height = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
                    }
                    if (row_gps2.ActualHeight != 70){
                        row_gps2.Height = new System.Windows.GridLength(70, System.Windows.GridUnitType.Pixel);
                    }      
                }else if(row_gps1.ActualHeight != 35 || row_gps2.ActualHeight != 35)
                {
                    // Any other combination, such as both receivers reporting, splits the space
                    // into two 35 px rows.
                    row_gps1.Height = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);
                    row_gps2.Height = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);
                }


                // getDistanceStart already returns whole meters, so only the suffix is added.
                txtDistanceStart.Text = getDistanceStart().ToString("0m");
				txtReAlt.Text = CStaticApp.comPort.MAV.cs.alt.ToString("0.00m");
				txtAbsAlt.Text = CStaticApp.comPort.MAV.cs.altasl.ToString("0.00m");
				// Seconds are truncated to an int and shown as minutes:seconds without rolling
				// over into hours: 125 shows "02:05" and 3725 shows "62:05".
				var time = (int)CStaticApp.comPort.MAV.cs.timeInAir;
				txtFlightTime.Text = (time / 60).ToString("00") + ":" + (time % 60).ToString("00");
				txtGroundSpeed.Text = CStaticApp.comPort.MAV.cs.groundspeed.ToString("0.0m/s");
				txtAirspeed.Text = CStaticApp.comPort.MAV.cs.airspeed.ToString("0.0m/s");
				txtThrottle.Text = CStaticApp.comPort.MAV.cs.throttle.ToString("0\\%");
                txtMultiRotroRPM.Text = CStaticApp.comPort.MAV.cs.mthrottle.ToString("0\\%");
                txtLeftFlightVoyage.Text = CStaticApp.comPort.MAV.cs.MissionDistanceLeft.ToString("0.00 km");

                // Runs after the text update and reads the same cs snapshot fields to choose the
                // icons.
                setIcon();      


                //位置坐标
				txtLat.Text = CStaticApp.comPort.MAV.cs.lat.ToString();
				txtLng.Text = CStaticApp.comPort.MAV.cs.lng.ToString();
				// vibez is divided by 10 before banding: under 1, under 3, under 5, under 10, else
				// serious. For example, vibez 25 becomes 2.5 and falls in the Good band, shown as
				// "2.5(...)" with that resource text.
				var resvibeZ = CStaticApp.comPort.MAV.cs.vibez / 10.0 < 1 ? UAV.Properties.Resources.TextVibezExcellent :
									CStaticApp.comPort.MAV.cs.vibez / 10.0 < 3 ? UAV.Properties.Resources.TextVibezGood :
									CStaticApp.comPort.MAV.cs.vibez / 10.0 < 5 ? UAV.Properties.Resources.TextVibezMedium :
									CStaticApp.comPort.MAV.cs.vibez / 10.0 < 10 ? UAV.Properties.Resources.TextVibezBad : UAV.Properties.Resources.TextVibezSerious;
				txtVibe.Text = (CStaticApp.comPort.MAV.cs.vibez / 10.0).ToString("0.0") + "(" + resvibeZ + ")";
			}
			else
			{
                txtBatteryVoltage.Text = "(0.00V)";
                txtBattery2Voltage.Text = "0.00V";
                txtBatteryPer.Text = "0%";
                txtCurrentFlightVoyage.Text = "0.0 km";

                txtSignals.Text = "0%";

                txtSatellite.Text = "N/A";
                txtSatellite2.Text = "N/A";
                
                txtDistanceStart.Text = "0m";
                // Flight time is still read from cs when disconnected, so the last known airborne
                // time stays visible.
                var time = (int)CStaticApp.comPort.MAV.cs.timeInAir;
				txtFlightTime.Text = (time / 60).ToString("00") + ":" + (time % 60).ToString("00");
                txtGroundSpeed.Text = "0.0m/s";
				txtAirspeed.Text = "0.0m/s";
				txtThrottle.Text = "0 %";
                txtMultiRotroRPM.Text = "0 %";

                // Rows are reset to 35 px only if both are collapsed. Otherwise the layout from
                // the last live update is kept.
                if (row_gps1.ActualHeight <= 0 && row_gps2.ActualHeight <= 0)
                {
                    row_gps1.Height = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);
                    row_gps2.Height = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);
                }

                // With no connection, setIcon takes its reset branch and shows the disconnected
                // icons.
                setIcon();

                txtLat.Text = CStaticApp.comPort.MAV.cs.lat.ToString();
				txtLng.Text = CStaticApp.comPort.MAV.cs.lng.ToString();				
			}
		}

        /// <summary>
        /// Battery and link icons are reloaded only when their bucket differs from the cached one
        /// in CStaticApp. Satellite icons are reloaded on every call.
        /// </summary>
        private void setIcon()
        {
            //根据状态加载相应的图片
            if (CStaticApp.IsConnected || CStaticApp.comPort.logreadmode)
            {
                //电池状态
                if (CStaticApp.comPort.MAV.cs.battery_remaining >= 80 && CStaticApp.last_battery_remain != 5)
                {
                    // Buckets are: 80 and up gives 5, 60–79 gives 4, 40–59 gives 3, 20–39 gives 2,
                    // above 0 and under 20 gives 1, and exactly 0 gives 0. If the value is
                    // unchanged in its bucket, or negative, no branch matches and the icon stays
                    // as it is.
                    ImgBattery.Source = (CStaticApp.WPFImageFromName("icon_battery5", ".png"));
                    CStaticApp.last_battery_remain = 5;
                }
                else if (CStaticApp.comPort.MAV.cs.battery_remaining >= 60 && CStaticApp.comPort.MAV.cs.battery_remaining < 80 && CStaticApp.last_battery_remain != 4)
                {

                    ImgBattery.Source = (CStaticApp.WPFImageFromName("icon_battery4", ".png"));
                    CStaticApp.last_battery_remain = 4;
                }
                else if (CStaticApp.comPort.MAV.cs.battery_remaining >= 40 && CStaticApp.comPort.MAV.cs.battery_remaining < 60 && CStaticApp.last_battery_remain != 3)
                {

                    ImgBattery.Source = (CStaticApp.WPFImageFromName("icon_battery3", ".png"));
                    CStaticApp.last_battery_remain = 3;

                }
                else if (CStaticApp.comPort.MAV.cs.battery_remaining >= 20 && CStaticApp.comPort.MAV.cs.battery_remaining < 40 && CStaticApp.last_battery_remain != 2)
                {

                    ImgBattery.Source = (CStaticApp.WPFImageFromName("icon_battery2", ".png"));
                    CStaticApp.last_battery_remain = 2;

                }
                else if (CStaticApp.comPort.MAV.cs.battery_remaining > 0 && CStaticApp.comPort.MAV.cs.battery_remaining < 20 && CStaticApp.last_battery_remain != 1)
                {

                    ImgBattery.Source = (CStaticApp.WPFImageFromName("icon_battery1", ".png"));
                    CStaticApp.last_battery_remain = 1;

                }
                else if (CStaticApp.comPort.MAV.cs.battery_remaining == 0 && CStaticApp.last_battery_remain != 0)
                {

                    ImgBattery.Source = (CStaticApp.WPFImageFromName("icon_battery0", ".png"));
                    CStaticApp.last_battery_remain = 0;

                }
                //信号状态
                if (CStaticApp.comPort.MAV.cs.linkqualitygcs >= 75 && CStaticApp.last_linkqualitygcs != 4)
                {
                    // Link buckets are: 75 and up gives 4, 50–74 gives 3, 25–49 gives 2, above 0
                    // and under 25 gives 1, and 0 gives 0. These are cached the same way as the
                    // battery buckets.
                    ImgSignals.Source = (CStaticApp.WPFImageFromName("icon_link4", ".png"));
                    CStaticApp.last_linkqualitygcs = 4;
                }
                else if (CStaticApp.comPort.MAV.cs.linkqualitygcs >= 50 && CStaticApp.comPort.MAV.cs.linkqualitygcs < 75 && CStaticApp.last_linkqualitygcs != 3)
                {

                    ImgSignals.Source = (CStaticApp.WPFImageFromName("icon_link3", ".png"));
                    CStaticApp.last_linkqualitygcs = 3;
                }
                else if (CStaticApp.comPort.MAV.cs.linkqualitygcs >= 25 && CStaticApp.comPort.MAV.cs.linkqualitygcs < 50 && CStaticApp.last_linkqualitygcs != 2)
                {

                    ImgSignals.Source = (CStaticApp.WPFImageFromName("icon_link2", ".png"));
                    CStaticApp.last_linkqualitygcs = 2;

                }
                else if (CStaticApp.comPort.MAV.cs.linkqualitygcs > 0 && CStaticApp.comPort.MAV.cs.linkqualitygcs < 25 && CStaticApp.last_linkqualitygcs != 1)
                {

                    ImgSignals.Source = (CStaticApp.WPFImageFromName("icon_link1", ".png"));
                    CStaticApp.last_linkqualitygcs = 1;

                }
                else if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0 && CStaticApp.last_linkqualitygcs != 0)
                {

                    ImgSignals.Source = (CStaticApp.WPFImageFromName("icon_link0", ".png"));
                    CStaticApp.last_linkqualitygcs = 0;
                }
                //GPS1卫星
                if (CStaticApp.comPort.MAV.cs.gpssatcount1 > 0)
                {
                    // A primary instance of 0 or 2 marks GPS1 green, and 1 or 2 marks GPS2 green,
                    // so a value of 2 lights both. A receiver that has satellites but is not
                    // primary shows gray.
                    if (CStaticApp.comPort.MAV.cs.gps_primary_instance == 0 || CStaticApp.comPort.MAV.cs.gps_primary_instance == 2) {
                        ImgSatellite.Source = (CStaticApp.WPFImageFromName("icon_satellite_green1", ".png"));
                    }
                    else
                    {
                        ImgSatellite.Source = (CStaticApp.WPFImageFromName("icon_satellite_gray1", ".png"));
                    }
                    
 
                }
                else if (CStaticApp.comPort.MAV.cs.gpssatcount1 == 0)
                {

                    // With no satellites the receiver shows the blue icon, the same one used when
                    // disconnected.
                    ImgSatellite.Source = (CStaticApp.WPFImageFromName("icon_satellite_blue1", ".png"));
                }


                if (CStaticApp.comPort.MAV.cs.gpssatcount2 > 0)
                {
                    if(CStaticApp.comPort.MAV.cs.gps_primary_instance == 1 || CStaticApp.comPort.MAV.cs.gps_primary_instance == 2)
                    {
                        ImgSatellite2.Source = (CStaticApp.WPFImageFromName("icon_satellite_green2", ".png"));
                    }
                    else
                    {
                        ImgSatellite2.Source = (CStaticApp.WPFImageFromName("icon_satellite_gray2", ".png"));
                    }
                    
                }
                else if (CStaticApp.comPort.MAV.cs.gpssatcount2 == 0)
                {

                    ImgSatellite2.Source = (CStaticApp.WPFImageFromName("icon_satellite_blue2", ".png"));
                }
                


            }

            else
            {
                // Resetting the caches to 0 means that after reconnecting, any nonzero bucket
                // reloads its icon. A zero bucket needs no reload, because the zero icon is
                // already shown.
                ImgBattery.Source = (CStaticApp.WPFImageFromName("icon_battery0", ".png"));
                CStaticApp.last_battery_remain = 0;

                ImgSignals.Source = (CStaticApp.WPFImageFromName("icon_link0", ".png"));
                CStaticApp.last_linkqualitygcs = 0;


                ImgSatellite.Source = (CStaticApp.WPFImageFromName("icon_satellite_blue1", ".png"));
                ImgSatellite2.Source = (CStaticApp.WPFImageFromName("icon_satellite_blue2", ".png"));

                last_satcount1 = 0;
                last_satcount2 = 0;
            }
        }

		/// <summary>
		/// Returns 0 while the plane position is exactly 0,0. Otherwise the home-to-plane distance
		/// from the map projection is multiplied by 1000 and truncated, so 1.2345 becomes 1234.
		/// </summary>
		public int getDistanceStart()
		{
			if (CStaticApp.cdapp.Map.Mission.planeInfo.Position.Lat == 0.0 && CStaticApp.cdapp.Map.Mission.planeInfo.Position.Lng == 0.0)
				return 0;
			return (int)(1000.0 * CStaticApp.cdapp.Map.mapControlBase.MapProvider.Projection.GetDistance(CStaticApp.cdapp.Map.Mission.homeInfo.Position, CStaticApp.cdapp.Map.Mission.planeInfo.Position));
		}

        private void btn_expand_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Toggles between 0 and 25. Any other value set through the property also goes to 0.
            ExpandedItemHeight = ExpandedItemHeight == 0 ? 25 : 0;
            if (PropertyChanged != null)
            {
                OnPropertyChanged("ExpandedItemHeight");
            }
        }

        /// <summary>
        /// This only flips the flag. The signal text changes on the next UpdateDataView call.
        /// </summary>
        private void prr_link_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShowRSSI = !ShowRSSI;
        }
    }
}
