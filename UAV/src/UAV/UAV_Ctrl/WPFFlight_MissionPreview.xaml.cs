/*
 * A mission preview panel that works out, from the current line list and mission points, the total
 * voyage in km, the number of flights, the flight time in minutes and the photo count. Each figure
 * is written to its text block and stored in a public property. UpdateView throttles refreshes to
 * about one per second. A call inside that window starts a one-shot timer, and the timer marshals
 * the refresh back onto the dispatcher thread. Each refresh first rebuilds the route in the
 * updater. Both calculations then read its CurrentFlightRoute, so that step must come first.
 * lastupdatetime, the timer and the lock are the state shared by both paths.
 */
using GMap.NET;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using UAV.Mission.Models;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFFlight_MissionPreview.xaml 的交互逻辑
    /// </summary>
    public partial class WPFFlight_MissionPreview : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// One-shot timer (AutoReset off) that runs a deferred refresh one interval after it is
        /// started.
        /// </summary>
        System.Timers.Timer updateTimer = new System.Timers.Timer();
        /// <summary>
        /// Guards the check-and-start of the timer against its Elapsed handler on a pool thread.
        /// </summary>
        object locker = new object();

        /// <summary>
        /// Holds the computed route; calSurveyVoyage and calPhotosNum read its CurrentFlightRoute
        /// by line index.
        /// </summary>
        ListFlightRoutePointUpdater updater = new ListFlightRoutePointUpdater();
        /// <summary>
        /// Set at the start of each refresh and used by UpdateView for the one-second throttle.
        /// </summary>
        DateTime lastupdatetime = DateTime.Now;
        public WPFFlight_MissionPreview()
        {
            InitializeComponent();
            DataContext = this;

            updateTimer.Elapsed += updateTimer_Elapsed;
            updateTimer.Interval = 1000;
            updateTimer.AutoReset = false;
        }

        private void updateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (locker)
            {
                // Elapsed runs off the UI thread, so the refresh is queued on the dispatcher,
                // where touching the text blocks is allowed.
                this.Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(delegate()
                {
                    UpdateViewInternal();
                }));
            }
        }

        public void UpdateView()
        {
            // More than a second since the last refresh: any pending timer is stopped and the
            // refresh runs now. Otherwise the timer is started once, so a burst collapses into one
            // deferred refresh. Calls at 0, 0.3 and 0.6 s give an immediate refresh, then one
            // timer that fires at 1.3 s; the 0.6 s call finds the timer enabled and does nothing.
            if (lastupdatetime.AddMilliseconds(1000) < DateTime.Now)
            {
                updateTimer.Stop();
                UpdateViewInternal();
            }
            else
            { 
                lock (locker) 
                { 
                    if (lastupdatetime.AddMilliseconds(1000) >= DateTime.Now)
                    {
                        if (updateTimer.Enabled == false)
                        {
                            updateTimer.Start();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Plain properties holding the last computed figures; setting them raises no
        /// PropertyChanged.
        /// </summary>
        public double Voyage { get; set; }
        public double FlightTime { get; set; }
        public int FlightNum { get; set; }
        public int PhotoNum { get; set; }
        private void UpdateViewInternal()
        {
            try
            {
                // Stamped before the work, so a refresh that throws still counts for the throttle.
                lastupdatetime = DateTime.Now;

                List<FlightRoutePoint> list = new List<FlightRoutePoint>();
                foreach (ModelsM.Line line in CStaticApp.cdapp.LineList) 
                {
                    // lat and lng are strings parsed with double.Parse, and a bad value throws
                    // into the catch below. Any positive direction becomes 1, zero or negative
                    // becomes -1.
                    list.Add(new FlightRoutePoint() { Position = new PointLatLng(double.Parse(line.lat), double.Parse(line.lng)), Radius = line.radius, Direction = line.direction > 0 ? 1 : -1, Alt = line.hight, MinAngular = line.minAngular ,WapointType=line.lineType});
                }
                updater.UpdateFlightRoute(list);

                double voyage = calSurveyVoyage();
                Voyage = voyage;
                // With the "#.0" format a voyage under 1 km has no leading zero: 0.5 shows ".5
                // km".
                txtTotalMileage.Text = voyage.ToString("#.0 km");
                // Truncated division: below 70 km gives 1 flight, 70 up to 140 gives 2, 150 gives
                // 3.
                var num = (int)(voyage / 70 + 1);
                FlightNum = num;
                txtFlightNum.Text = num.ToString();

                float crsp = CStaticApp.cdapp.Criuse_Speed_m_s;
                double time;
                if (crsp == 0)
                {
                    time = 0;
                }
                else
                {
                    // Cruise speed in m/s times 3.6 is km/h, so this is minutes plus 5. For
                    // example, 36 km at 20 m/s is 72 km/h, 30 minutes, 35 in total. A zero speed
                    // skips this and reports 0.
                    time = 60 * voyage / (crsp * 3.6) + 5;
                    if (CStaticApp.cdapp.Map.Mission.wayPointList.Count >= 3)
                    {
                        // With three or more waypoints, each altitude change is divided by 5 and
                        // by 60 and added. A 300 m gap between the start point and the first
                        // waypoint adds 1 minute; the last waypoint against the landing loiter
                        // height is added the same way.
                        time += (float)(Math.Abs(CStaticApp.cdapp.Map.Mission.startPointInfo.Alt - CStaticApp.cdapp.Map.Mission.wayPointList[0].Alt) / 5.0 / 60.0);
                        time += (float)(Math.Abs(CStaticApp.cdapp.Map.Mission.wayPointList[CStaticApp.cdapp.Map.Mission.wayPointList.Count - 1].Alt - CStaticApp.cdapp.landLine.landingLoiterPointHeight) / 5.0 / 60.0);
                    }
                }
                FlightTime = time;
                // "{0:0}" rounds to whole minutes, so 35.4 shows 35.
                txtFlightTime.Text = string.Format("{0:0} {1}", time, UAV.Properties.Resources.TextMinute);

                var pnum = calPhotosNum();
                PhotoNum = pnum;
                txtImgNum.Text = pnum.ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine("UpdateViewInternal:" + ex);
            }
        }

        /// <summary>
        /// Sum in km. GetDistance gives km, so the metre terms are divided by 1000. The start and
        /// landing parts are the same with or without lines; with lines, the legs, per-point arcs
        /// and height corrections are added as well.
        /// </summary>
        private double calSurveyVoyage() 
        {
           
            ObservableCollection<ModelsM.Line> lineinfo = CStaticApp.cdapp.LineList;

            List<GMap.NET.PointLatLng> allpoints = new List<GMap.NET.PointLatLng>();
            foreach (ModelsM.Line line in lineinfo)
            {
                allpoints.Add(new GMap.NET.PointLatLng(double.Parse(line.lat), double.Parse(line.lng)));
            }
            double voyage = 0;
            if (lineinfo.Count == 0)
            {
                // Arc of the start circle: turned angle over 360 times the circumference, in km;
                // 90° on a 200 m radius gives about 0.314 km.
                voyage += Math.Abs(CStaticApp.cdapp.Map.Mission.startPointInfo.EndAngle - CStaticApp.cdapp.Map.Mission.startPointInfo.StartAngle) / 360.0 * 2.0 * CStaticApp.cdapp.Map.Mission.startPointInfo.Radius * Math.PI / 1000.0;
                // One full circle of the landing loiter radius.
                voyage += 2.0 * CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointRadius * Math.PI / 1000.0; //盘旋降落

                double startlaunchdistance = GMap.NET.MapProviders.GMapProviders.EmptyProvider.Projection.GetDistance(CStaticApp.cdapp.Map.Mission.homeInfo.Position, CStaticApp.cdapp.Map.Mission.startPointInfo.Position)*1000.0;
                // The home-to-start distance in metres times 5/18. Any start altitude above that
                // adds (Alt − that) × 18/5 metres. For 1800 m and Alt 800, the limit is 500 and
                // 1.08 km is added.
                double maxlaunchdistance = startlaunchdistance / 18.0 * 5.0;
                if (maxlaunchdistance < CStaticApp.cdapp.Map.Mission.startPointInfo.Alt)
                {
                    voyage += (CStaticApp.cdapp.Map.Mission.startPointInfo.Alt - maxlaunchdistance) / 5.0 * 18.0 / 1000.0;
                }
                // This term is signed, so a start altitude below ParachuteeHeight lowers the
                // total.
                if (CStaticApp.cdapp.Map.Mission.startPointInfo.Alt != CStaticApp.cdapp.Map.Mission.homeInfo.ParachuteeHeight)
                {
                    voyage += (CStaticApp.cdapp.Map.Mission.startPointInfo.Alt - CStaticApp.cdapp.Map.Mission.homeInfo.ParachuteeHeight) / 5.0 * 18.0 / 1000.0;
                }

                // Straight legs home to start and start to the landing loiter point, plus the
                // landing distance given in metres.
                voyage += GMap.NET.MapProviders.GMapProviders.EmptyProvider.Projection.GetDistance(CStaticApp.cdapp.Map.Mission.homeInfo.Position, CStaticApp.cdapp.Map.Mission.startPointInfo.Position) +
                    GMap.NET.MapProviders.GMapProviders.EmptyProvider.Projection.GetDistance(CStaticApp.cdapp.Map.Mission.startPointInfo.Position, CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointPosition) + CStaticApp.cdapp.landLine.landingLoiterPointDistance/1000.0;

                return voyage;
            }
            // Legs between consecutive line points. allpoints[0] below is only reached here, since
            // an empty list returned earlier.
            for (int i = 1; i < lineinfo.Count; i++)
            {
                voyage += GMap.NET.MapProviders.GMapProviders.EmptyProvider.Projection.GetDistance(allpoints[i - 1], allpoints[i]);
            }
            //add starting voyage
            voyage += Math.Abs(CStaticApp.cdapp.Map.Mission.startPointInfo.EndAngle - CStaticApp.cdapp.Map.Mission.startPointInfo.StartAngle) / 360.0 * 2.0 * CStaticApp.cdapp.Map.Mission.startPointInfo.Radius * Math.PI / 1000.0;
            voyage += 2.0 * CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointRadius * Math.PI / 1000.0;

            double _startlaunchdistance = GMap.NET.MapProviders.GMapProviders.EmptyProvider.Projection.GetDistance(CStaticApp.cdapp.Map.Mission.homeInfo.Position, CStaticApp.cdapp.Map.Mission.startPointInfo.Position)*1000.0;
            double _maxlaunchdistance = _startlaunchdistance / 18.0 * 5.0;

            if (_maxlaunchdistance < CStaticApp.cdapp.Map.Mission.startPointInfo.Alt)
            {
                //为爬升时间
                voyage += (CStaticApp.cdapp.Map.Mission.startPointInfo.Alt - _maxlaunchdistance) / 5.0 * 18.0 / 1000.0;
            }
            if (CStaticApp.cdapp.Map.Mission.startPointInfo.Alt != CStaticApp.cdapp.Map.Mission.homeInfo.ParachuteeHeight)
            {
                voyage += (CStaticApp.cdapp.Map.Mission.startPointInfo.Alt - CStaticApp.cdapp.Map.Mission.homeInfo.ParachuteeHeight) / 5.0 * 18.0 / 1000.0;
            }

            // Links the route to start and landing: home to start, start to the first point, and
            // the last point to the landing loiter point.
            voyage += GMap.NET.MapProviders.GMapProviders.EmptyProvider.Projection.GetDistance(CStaticApp.cdapp.Map.Mission.homeInfo.Position, CStaticApp.cdapp.Map.Mission.startPointInfo.Position) +
                GMap.NET.MapProviders.GMapProviders.EmptyProvider.Projection.GetDistance(CStaticApp.cdapp.Map.Mission.startPointInfo.Position, allpoints[0]) +
                GMap.NET.MapProviders.GMapProviders.EmptyProvider.Projection.GetDistance(CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointPosition, allpoints[lineinfo.Count - 1]) + CStaticApp.cdapp.landLine.landingLoiterPointDistance / 1000.0;
            //add circle voyage
            for (int j = 0; j < lineinfo.Count; j++)
            {
                // Arc each point's circle turns, taken from the updater's route, which must have
                // an entry for every line.
                double deltaangle = Math.Abs(updater.CurrentFlightRoute[j].EndAngle - updater.CurrentFlightRoute[j].StartAngle);
                if (deltaangle < 0)
                {
                    Console.WriteLine("deltaangle < 0");
                }
                // minAngular is scaled by 360 to degrees. When that exceeds the turned arc, the
                // arc is enlarged by one of the two rules below.
                if (lineinfo[j].minAngular * 360 > deltaangle)
                {
                    if ((lineinfo[j].minAngular * 360) % 360 > deltaangle)
                    {
                        // The added term cancels the arc, leaving exactly 360; minAngular 0.5 with
                        // a 90° arc gives 360.
                        deltaangle += lineinfo[j].minAngular * 360 + (360 - lineinfo[j].minAngular * 360 - deltaangle);
                    }
                    else
                    {
                        // Here (minAngular·360) % 360 is at most the arc d, and the result is 2d +
                        // minAngular·360 − (minAngular·360 % 360). For minAngular 1.5 and d 200
                        // that is 400 + 540 − 180 = 760.
                        deltaangle += (lineinfo[j].minAngular * 360) - lineinfo[j].minAngular * 360 % 360 + deltaangle;
                    }
                }

                // Enlarged arc length in km for this point's radius.
                voyage += deltaangle / 360.0 * 2.0 * lineinfo[j].radius * Math.PI / 1000.0;
            }


            for (int k = 1; k < lineinfo.Count; k++)
            {
                if (lineinfo[k].altitude == 0)
                {
                    // Seconds to fly the leg at cruise speed. If 5 m per second of climb over that
                    // time can't reach the next height, the rest is added as distance. For a 1 km
                    // leg at 20 m/s, 50 s allows 250 m; going from 100 to 500 m leaves 150 m,
                    // which is 30 s, or 0.6 km.
                    double time = GMap.NET.MapProviders.GMapProviders.EmptyProvider.Projection.GetDistance(allpoints[k - 1], allpoints[k]) * 1000.0 / CStaticApp.cdapp.Criuse_Speed_m_s;
                    if (lineinfo[k - 1].hight + time * 5 < lineinfo[k].hight)
                    {
                        voyage += (lineinfo[k].hight - lineinfo[k - 1].hight - time * 5) / 5.0 * CStaticApp.cdapp.Criuse_Speed_m_s / 1000.0;
                    }
                }
                else if (lineinfo[k].altitude == 1)
                {
                    // altitude 1 adds the whole height change, signed, so a descent subtracts.
                    voyage += (lineinfo[k].hight - lineinfo[k - 1].hight) / 5.0 * CStaticApp.cdapp.Criuse_Speed_m_s / 1000.0;
                }
            }
            return voyage;
        }
        /// <summary>
        /// Counts photos for every waypoint with a positive PhotoDist, by its line's action. Action
        /// 1 counts the straight approach, 2 the full circle, and 3 both. Each count is rounded
        /// half up, e.g. 995 m at 100 m spacing gives 10 and a 100 m radius at 50 m gives 13. It
        /// relies on the updater route from the latest refresh.
        /// </summary>
        public int calPhotosNum() 
        {
            int num=0;
             
            List<WpfMap.WayPoint> waypoint = CStaticApp.cdapp.Map.Mission.wayPointList;
            for (int i = 0; i < waypoint.Count; i++)
            {
                if (waypoint[i].PhotoDist > 0)//有距离要求的话,就要计算起飞数,航向数
                {
                    if (i == 0)
                    {
                        //首先加起飞拍照
                        CStaticApp.cdapp.Map.Mission.startPointInfo.reDrawPath();
                        // reDrawPath just above refreshes the start path, so its locQ circle,
                        // angle and exit point are current before they are read.
                        if (CStaticApp.cdapp.LineList[i].action == 1)
                        {
                            GMap.NET.GPoint local = CStaticApp.cdapp.Map.mapControlBase.FromLatLngToLocal(CStaticApp.cdapp.Map.Mission.startPointInfo.Startpath.locQ.WayPointPosition);
                            // Radius converted from metres to map pixels at the current zoom and
                            // latitude.
                            double raidus = CStaticApp.cdapp.Map.Mission.startPointInfo.Startpath.locQ.WayPointRadius / CStaticApp.cdapp.Map.mapControlBase.MapProvider.Projection.GetGroundResolution(CStaticApp.cdapp.Map.Zoom, CStaticApp.cdapp.Map.Mission.startPointInfo.Startpath.locQ.WayPointPosition.Lat);
                            // Point on the locQ circle at locQ_angle. Screen Y grows downward,
                            // hence the minus cosine; the cast to whole pixels below drops
                            // sub-pixel precision.
                            System.Windows.Point endpoint = new System.Windows.Point(local.X + raidus * Math.Sin(CStaticApp.cdapp.Map.Mission.startPointInfo.Startpath.locQ_angle * Math.PI / 180), local.Y - raidus * Math.Cos(CStaticApp.cdapp.Map.Mission.startPointInfo.Startpath.locQ_angle * Math.PI / 180));
                            GMap.NET.PointLatLng pnt = CStaticApp.cdapp.Map.mapControlBase.FromLocalToLatLng(new GMap.NET.GPoint((long)endpoint.X, (long)endpoint.Y));

                            // Straight run from the start path exit to that point in metres, less
                            // 5.
                            double dis = GMap.NET.MapProviders.GMapProviders.EmptyProvider.Projection.GetDistance(CStaticApp.cdapp.Map.Mission.startPointInfo.Startpath.exit_pll, pnt) * 1000 - 5;
                            num += (int)(dis / waypoint[i].PhotoDist + 0.5);
                        }
                        else if (CStaticApp.cdapp.LineList[i].action == 2)
                        {
                            num += (int)((2 * Math.PI * waypoint[i].WayPointRadius) / waypoint[i].PhotoDist + 0.5);
                        }
                        else if (CStaticApp.cdapp.LineList[i].action == 3)
                        {
                            GMap.NET.GPoint local = CStaticApp.cdapp.Map.mapControlBase.FromLatLngToLocal(CStaticApp.cdapp.Map.Mission.startPointInfo.Startpath.locQ.WayPointPosition);
                            double raidus = CStaticApp.cdapp.Map.Mission.startPointInfo.Startpath.locQ.WayPointRadius / CStaticApp.cdapp.Map.mapControlBase.MapProvider.Projection.GetGroundResolution(CStaticApp.cdapp.Map.Zoom, CStaticApp.cdapp.Map.Mission.startPointInfo.Startpath.locQ.WayPointPosition.Lat);
                            System.Windows.Point endpoint = new System.Windows.Point(local.X + raidus * Math.Sin(CStaticApp.cdapp.Map.Mission.startPointInfo.Startpath.locQ_angle * Math.PI / 180), local.Y - raidus * Math.Cos(CStaticApp.cdapp.Map.Mission.startPointInfo.Startpath.locQ_angle * Math.PI / 180));
                            GMap.NET.PointLatLng pnt = CStaticApp.cdapp.Map.mapControlBase.FromLocalToLatLng(new GMap.NET.GPoint((long)endpoint.X, (long)endpoint.Y));

                            double dis = GMap.NET.MapProviders.GMapProviders.EmptyProvider.Projection.GetDistance(CStaticApp.cdapp.Map.Mission.startPointInfo.Startpath.exit_pll, pnt) * 1000 - 5;
                            num += (int)(dis / waypoint[i].PhotoDist + 0.5);
                            num += (int)((2 * Math.PI * waypoint[i].WayPointRadius) / waypoint[i].PhotoDist + 0.5);

                        }
                        
                        
                    }
                    else
                    {
                        if (CStaticApp.cdapp.LineList[i].action == 1)
                        {
                            // For later waypoints the straight run goes from the previous route
                            // end to this route's start, less 5 m; LineList and CurrentFlightRoute
                            // must have an entry at i.
                            double dist = GMap.NET.MapProviders.GMapProviders.EmptyProvider.Projection.GetDistance(updater.CurrentFlightRoute[i - 1].EndPoint, updater.CurrentFlightRoute[i].StartPoint) * 1000 - 5;
                            num += (int)(dist / waypoint[i].PhotoDist + 0.5);
                        }
                        else if (CStaticApp.cdapp.LineList[i].action == 2)
                        {
                            num += (int)((2 * Math.PI * waypoint[i].WayPointRadius) / waypoint[i].PhotoDist + 0.5);
                        }
                        else if (CStaticApp.cdapp.LineList[i].action == 3)
                        {
                            double dist = GMap.NET.MapProviders.GMapProviders.EmptyProvider.Projection.GetDistance(updater.CurrentFlightRoute[i - 1].EndPoint, updater.CurrentFlightRoute[i].StartPoint) * 1000 - 5;
                            num += (int)(dist / waypoint[i].PhotoDist + 0.5);
                            num += (int)((2 * Math.PI * waypoint[i].WayPointRadius) / waypoint[i].PhotoDist + 0.5);
                        }
                    }
                }
            }
            return num;
        }
    }

}
