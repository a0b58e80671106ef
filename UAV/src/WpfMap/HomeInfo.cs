/*
 * Keeps the home point's settings and its GMap markers in step, raising PropertyChanged from its
 * value setters. The constructor creates the home, landing-loiter info, landing-loiter and fence
 * markers and adds them to the map's marker list, so every setter that moves a marker needs those
 * objects to exist. Setting Position, Direction, Bearing, LandingLoiterPointRadius or
 * LandingLoiterPointDistance recomputes the landing-loiter point through
 * getLandingLoiterPointPosition, which also updates LandingLoiterPointPosition and its info
 * marker. CalBearing works the other way and derives Bearing from a chosen loiter point. The path
 * methods rebuild PathMarker objects and then ask the mission to redraw.
 */
using GMap.NET;
using System;

using System.ComponentModel;
using System.Windows;
using UAV.Utilities;
using WpfMap.Marker;

namespace WpfMap
{
    public class HomeInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the null check and
        /// the call cannot leave it null.
        /// </summary>
        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }


       
        PointLatLng position;/* 单纯的home点 */

        public PointLatLng Position
        {
            get { return position; }
            set
            {
                // The field is stored before the markers move because
                // getLandingLoiterPointPosition reads Position.
                position = value;

                Hm.GMarker.Position = value;
                Fencepm.GMarker.Position = value;
                Llpm.GMarker.Position = getLandingLoiterPointPosition();
                OnPropertyChanged("Position");
            }
        }


        double fenceRadius = 500;
        public double FenceRadius { get { return fenceRadius; } set { fenceRadius = value; OnPropertyChanged("FenceRadius"); } }


        double homeRadius;
        public double HomeRadius { get { return homeRadius; } set { homeRadius = value; OnPropertyChanged("HomeRadius"); } }


        int dirction;
        /// <summary>
        /// Only a value of exactly 1 puts the loiter point on the Bearing − 90 side; every other
        /// value uses Bearing + 90.
        /// </summary>
        public int Direction { get { return dirction; } set { dirction = value; Llpm.GMarker.Position = getLandingLoiterPointPosition(); OnPropertyChanged("Direction"); } }



        int alt;
        public int Alt { get { return alt; } set { alt = value; OnPropertyChanged("Alt"); } }


        bool isSelected;
        public bool IsSelected { get { return isSelected; } set { isSelected = value; OnPropertyChanged("IsSelected"); } }

        HomeMarker hm;
        LandingLoiterPointInfoMarker llpim;
        FenceCircleMarker fencepm;
        LandingLoiterPointMarker llpm;

        public HomeMarker Hm { get => hm; set => hm = value; }
        public LandingLoiterPointInfoMarker LLPim { get => llpim; set => llpim = value; }
        public FenceCircleMarker Fencepm { get => fencepm; set => fencepm = value; }
        public LandingLoiterPointMarker Llpm { get => llpm; set => llpm = value; }

        /*      圆半径      */
        double landingLoiterPointRadius = 110;

        public double LandingLoiterPointRadius { get { return landingLoiterPointRadius; } set { landingLoiterPointRadius = value; Llpm.GMarker.Position = getLandingLoiterPointPosition(); OnPropertyChanged("LandingLoiterPointRadius"); } }

        /*      home点与圆距离      */
        double landingLoiterPointDistance = 400;

        public double LandingLoiterPointDistance { get { return landingLoiterPointDistance; } set { landingLoiterPointDistance = value; Llpm.GMarker.Position = getLandingLoiterPointPosition(); OnPropertyChanged("LandingLoiterPointDistance"); } }
        

        PointLatLng landingLoiterPointPosition;
        /*      落点地标点      */
        public PointLatLng LandingLoiterPointPosition { get { return landingLoiterPointPosition; } set { landingLoiterPointPosition = value; LLPim.GMarker.Position = value; OnPropertyChanged("LandingLoiterPointPosition"); } }
        
        int landingLoiterPointHeight;
        public int LandingLoiterPointHeight { get { return landingLoiterPointHeight; } set { landingLoiterPointHeight = value; OnPropertyChanged("LandingLoiterPointHeight"); } }
        
        /// <summary>
        /// LandingLoiterPointLat and LandingLoiterPointLng are stored on their own; setting them
        /// moves no marker and leaves LandingLoiterPointPosition unchanged.
        /// </summary>
        double landingLoiterPointLat;
        public double LandingLoiterPointLat { get { return landingLoiterPointLat; } set { landingLoiterPointLat = value; OnPropertyChanged("LandingLoiterPointLat"); } }
       
        double landingLoiterPointLng;
        public double LandingLoiterPointLng { get { return landingLoiterPointLng; } set { landingLoiterPointLng = value; OnPropertyChanged("LandingLoiterPointLng"); } }

        int parachuteeHeight = 50;
        public int ParachuteeHeight { get => parachuteeHeight; set { parachuteeHeight = value; OnPropertyChanged("ParachuteeHeight"); } }

        double landingAreaWidth = 50;
        public double LandingAreaWidth { get => landingAreaWidth; set { landingAreaWidth = value; OnPropertyChanged("LandingAreaWidth"); } }

        double landingAreaHeight = 55;
        public double LandingAreaHeight { get => landingAreaHeight; set { landingAreaHeight = value; OnPropertyChanged("LandingAreaHeight"); } }
        

        /*管理home航线*/
        public Point landingpoint_local1/* 圆内侧展缓点 */ { get; set; }
        public Point landingpoint_local2/* 圆外侧展缓点 */ { get; set; }

        PathMarker path;
        public PathMarker Path { get => path; set => path = value; }
        PathMarker[] landingpath;
        public PathMarker[] Landingpath { get => landingpath; set => landingpath = value; }

        MapControl map;
        public MapControl Map { get => map; set => map = value; }

        WayPoint lastWPPosition;
        public WayPoint LastWPPosition { get => lastWPPosition; set => lastWPPosition = value; }

        double bearing;
        public double Bearing { get { return bearing; } set { bearing = value; Llpm.GMarker.Position = getLandingLoiterPointPosition(); OnPropertyChanged("Bearing"); } }

        /// <summary>
        /// position and dirction are set through their fields because those property setters read
        /// Llpm, which is still null at this point. LLPim is created before Llpm, and
        /// getLandingLoiterPointPosition writes to LLPim's marker.
        /// </summary>
        public HomeInfo(MapControl m, PointLatLng pll,double d=0,double r=50)
        {
            Map = m;
            position = pll;
            HomeRadius = r;
            dirction = 1;
            Hm = new HomeMarker(this);
            Map.mapControlBase.Markers.Add(Hm.GMarker);
            LLPim = new LandingLoiterPointInfoMarker(this);
            Map.mapControlBase.Markers.Add(LLPim.GMarker);
            Landingpath = new PathMarker[2];
            Llpm = new LandingLoiterPointMarker(this);
            Map.mapControlBase.Markers.Add(Llpm.GMarker);
            Fencepm = new FenceCircleMarker(this);
            Map.mapControlBase.Markers.Add(Fencepm.GMarker);
            Fencepm.Visibility = Visibility.Hidden;
        }

        

        /// <summary>
        /// Rebuilds Path from this home and LastWPPosition, leaving it null when there is no last
        /// waypoint, then asks the mission to redraw.
        /// </summary>
        public void reDrawPath()
        {
            /*      清除      */
            if (Path != null)
                Path = null;

            if (LastWPPosition != null)
                Path = new PathMarker(this, lastWPPosition, Map.mapControlBase);
            Map.Mission.redrawPath();
        }

        /// <summary>
        /// With remove true both Landingpath slots stay null; otherwise they get new PathMarkers
        /// built with index 0 and 1. The mission redraw runs in either case.
        /// </summary>
        public void reDrawLandingPath(bool remove = false)
        {
            /*      清除      */
            if (Landingpath[0] != null)
                Landingpath[0] = null;
            if (Landingpath[1] != null)
                Landingpath[1] = null;




            if (!remove)
            {
                Landingpath[0] = new PathMarker(this, Map.mapControlBase, 0);
                Landingpath[1] = new PathMarker(this, Map.mapControlBase, 1);
            }
            Map.Mission.redrawPath();
        }

        /// <summary>
        /// Steps from Position along Bearing by LandingLoiterPointDistance, then sideways by
        /// LandingLoiterPointRadius; with Bearing 0 and Direction 1 the second step is at −90. It
        /// also sets LandingLoiterPointPosition, so each call moves LLPim's marker and raises that
        /// change.
        /// </summary>
        public PointLatLng getLandingLoiterPointPosition()
        {

            PointLatLngAlt newposhome = (PointLatLngAlt)Position;

            newposhome = newposhome.newpos(Bearing, LandingLoiterPointDistance);
            newposhome = newposhome.newpos(Bearing + (Direction == 1 ? -90 : 90), LandingLoiterPointRadius);

            LandingLoiterPointPosition = (PointLatLng)newposhome;

            return (PointLatLng)newposhome;
        }

        /// <summary>
        /// Finds the Bearing that puts the loiter point from getLandingLoiterPointPosition at
        /// loiterpoint when loiterpoint lies √(D² + r²) from home, with D and r the configured
        /// distance and radius; it works in the UTM X and Y values from ToUTM.
        /// </summary>
        internal void CalBearing(PointLatLng loiterpoint)
        {
            /*      读取中心点坐标      */
            double[] center = new PointLatLngAlt(Position).ToUTM();
            /*      读取当前点坐标      */
            double[] current = new PointLatLngAlt(loiterpoint).ToUTM();
            /*      中心点X            */
            double centerX = center[0];
            /*      中心点Y            */
            double centerY = center[1];
            /*      当前点X            */
            double currentX = current[0];
            /*      当前点Y            */
            double currentY = current[1];

            double distanceSquared = Math.Pow((currentY - centerY), 2) + Math.Pow((currentX - centerX), 2);

            // Turns the UTM angle into a compass bearing: a point with larger Y and the same X
            // gives 0, and a point with larger X and the same Y gives 90.
            double arch = 90 - Math.Atan2((currentY - centerY), (currentX - centerX)) * 57.29577;

            // Offset between the centre's bearing and Bearing, since asin(r/√(D²+r²)) equals
            // atan(r/D). E.g. distance 400, radius 110: √172100 ≈ 414.8, angle ≈ 15.38°, so a
            // centre bearing of 344.62 gives Bearing 360, wrapped to 0. A point inside the radius
            // is treated as lying on it, giving an offset of 90°.
            double angle = Math.Asin(Math.Min(1.0, LandingLoiterPointRadius / Math.Sqrt(distanceSquared))) * 57.29577;

            // Direction above 0 adds the offset, since that side places the loiter point
            // counter-clockwise of Bearing; 0 or below subtracts it.
            double arch2 = arch + (Direction > 0 ? 1 : -1) * angle;

            // The loops bring the result into [0, 360); for example, −10 becomes 350.
            while (arch2 < 0)
                arch2 += 360;
            while (arch2 >= 360)
                arch2 -= 360;

            // The Bearing setter moves Llpm to the configured distance and radius, so only the
            // direction of loiterpoint is kept, not its exact position.
            Bearing = arch2;
        }
    }
}
