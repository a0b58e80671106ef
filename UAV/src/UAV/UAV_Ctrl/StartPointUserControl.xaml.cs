/*
 * A WPF user control for editing a start point: position, height, radius, direction, altitude mode
 * and takeoff settings. Its public methods load values into a view model that is bound as the
 * control's DataContext. The view model's handlers compare edited values with the committed
 * StartLine (pLine). On a change, a handler copies pLine into the static oldLine and newLine
 * before and after the edit, then calls update_LostFocus. That call records a history item and
 * pushes the start point, undoing if the push fails. Changed handlers on focused editors only
 * preview on the map. Lost-focus handlers commit.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Windows.Controls;

#endregion

namespace UAV.UAV_Ctrl {
    public partial class StartPointUserControl : UserControl {
        StartPointViewModule sourceData = new StartPointViewModule();
        public StartPointViewModule SourceData { get { return sourceData; } set {  sourceData = value; } }

        //StartPointViewModule.line是共用的。。。

        public void ShowAdvance(bool show) {
            // Each view model setter raises PropertyChanged, so bindings on ViewAdvance refresh as
            // soon as this runs.
            sourceData.ViewAdvance = show;
        }

        public void ShowTakeoffAngle(bool show) {
            sourceData.ViewTakeoffAngle = show;
        }

        public StartPointUserControl () {
            
            InitializeComponent();
            // DataContext is set after InitializeComponent, and the bindings resolve against this
            // view model instance.
            this.DataContext = SourceData;
        }

        //Lat lng init
        public void init(UAV.valrelio.StartLine l, int hight, int hightType, int direction, int altitude, int radius, string lat, string lng, int autoNext, int action, int takeoffHeight, int takeoffAngle, int altcontrol, CDynamicApp pcdapp) {
            // pLine is set first because the view model's handlers compare against it and
            // dereference it, so init must run before any editor event. lat and lng go through
            // double.Parse with the current culture and throw on malformed text. autoNext maps any
            // nonzero value to true, so 2 gives true. Id is copied from l.id.
            sourceData.PLine = l;
            sourceData.Height = hight;
            sourceData.Radius = radius;
            sourceData.Direction = direction;
            sourceData.Lat = double.Parse(lat);
            sourceData.Lng = double.Parse(lng);
            sourceData.Altitude = altitude;
            sourceData.HeightType = hightType;
            sourceData.Id = l.id;
            sourceData.TakeoffHeight = takeoffHeight;
            sourceData.TakeoffAngle = takeoffAngle;
            sourceData.AltControl = altcontrol;
            sourceData.AutoNext = autoNext != 0;
        }

        /// <summary>
        /// Updates only the view model, not pLine. A later OnLatLostFocus or OnLngLostFocus will
        /// see the difference and commit it.
        /// </summary>
        public void changeStartPoint(double lat, double lng, int radius) {
            sourceData.Lat = lat;
            sourceData.Lng = lng;
            sourceData.Radius = radius;
        }

        /// <summary>
        /// Like init, but keeps the current PLine and Id. Omitted arguments take the defaults
        /// shown, for example radius 110 and takeoffHeight 30.
        /// </summary>
        public void changeStartLine(string lat, string lng, int alt, int commandID, int radius = 110, int direction = 1, int hightType = 0, int altitude = 0, int autoNext = 1, int action = 0, int takeoffHeight = 30, int takeoffAngle = 30, int altcontrol = 1) {
            sourceData.Height = alt;
            sourceData.Radius = radius;
            sourceData.Direction = direction;
            sourceData.Lat = double.Parse(lat);
            sourceData.Lng = double.Parse(lng);
            sourceData.Altitude = altitude;
            sourceData.HeightType = hightType;
            sourceData.TakeoffHeight = takeoffHeight;
            sourceData.TakeoffAngle = takeoffAngle;
            sourceData.AltControl = altcontrol;
            sourceData.AutoNext = autoNext != 0;
        }

        /// <summary>
        /// Sets only the displayed Direction; it records no history and does not touch pLine.
        /// </summary>
        public void reverseStartPointDirection(int direction) {
            SourceData.Direction = direction;
        }
    }
}

namespace UAV.UAV_Ctrl {
    /// <summary>
    /// View model behind the start point control. Its properties raise PropertyChanged, and its
    /// event handlers turn edits into committed StartLine changes.
    /// </summary>
    public class StartPointViewModule : INotifyPropertyChanged {

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check covers the case where nothing has subscribed yet.
        /// </summary>
        protected internal virtual void OnPropertyChanged(string propertyName) {
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private bool viewAdvance = false;
        public bool ViewAdvance { get { return viewAdvance; } set { viewAdvance = value; OnPropertyChanged("ViewAdvance"); } }
        private bool viewTakeoffAngle = false;
        public bool ViewTakeoffAngle { get { return viewTakeoffAngle; } set { viewTakeoffAngle = value; OnPropertyChanged("ViewTakeoffAngle"); } }

        /// <summary>
        /// Static, so every instance shares these snapshots. Each commit path fills both
        /// immediately before update_LostFocus reads them.
        /// </summary>
        public static valrelio.StartLine oldLine, newLine;
        /// <summary>
        /// Holds values previewed by the Changed handlers (lat, lng, height, radius, takeoff angle
        /// and height). The takeoff lost-focus handlers commit from it.
        /// </summary>
        public static valrelio.StartLine line = new valrelio.StartLine();

        
        private int direction;
        private int altitude;
        private int radius;
        private double lat;
        private double lng;
        private int id;
        private int height;
        private int heightType;
        private int action;
        private bool autoNext;
        private int altcontrol;
        private int takeoffHeight;
        private int takeoffAngle;
        private int takeoffHeightType;
        /// <summary>
        /// Starts true and is flipped by OnHeaderClick.
        /// </summary>
        private   Boolean isSelected=true;

        public int Direction { get { return direction; } set { direction = value; OnPropertyChanged("Direction"); } }
        public int Altitude { get { return altitude; } set { altitude = value; OnPropertyChanged("Altitude"); } }
        public int Radius { get { return radius; } set { radius = value; OnPropertyChanged("Radius"); } }
        public double Lat { get { return lat; } set { lat = value; OnPropertyChanged("Lat"); } }
        public double Lng { get { return lng; } set { lng = value; OnPropertyChanged("Lng"); } }
        public int Id { get { return id; } set { id = value; OnPropertyChanged("Id"); } }
        public int Height { get { return height; } set { height = value; OnPropertyChanged("Height"); } }
        public int HeightType { get { return heightType; } set { heightType = value; OnPropertyChanged("HeightType"); } }
        public int Action { get { return action; } set { action = value; OnPropertyChanged("Action"); } }
        public bool AutoNext { get { return autoNext; } set { autoNext = value; OnPropertyChanged("AutoNext"); } }
        public int AltControl { get { return altcontrol; } set { altcontrol = value; OnPropertyChanged("AltControl"); } }

        public Boolean IsSelected {
            get { return isSelected; }
            set { isSelected=value;
                    OnPropertyChanged("IsSelected");
            }
        
        }

        public int TakeoffHeight { get { return takeoffHeight; } set { takeoffHeight = value; OnPropertyChanged("TakeoffHeight"); } }
        public int TakeoffAngle { get { return takeoffAngle; } set { takeoffAngle = value; OnPropertyChanged("TakeoffAngle"); } }
        public int TakeoffHeightType { get { return takeoffHeightType; } set { takeoffHeightType = value; OnPropertyChanged("TakeoffHeightType"); } }

        /// <summary>
        /// The committed start line. Handlers read and write its fields directly, and every change
        /// is mirrored by the oldLine/newLine snapshots.
        /// </summary>
        private valrelio.StartLine pLine;
        public valrelio.StartLine PLine { get { return pLine; } set { pLine = value; } }
        /// <summary>
        /// Set to true just before update_LostFocus, which acts only when it is true and clears it
        /// afterwards.
        /// </summary>
        public bool need_to_send;

        /// <summary>
        /// Captured when the radius editor gains focus, so a declined small radius can be restored.
        /// </summary>
        private int radiusOriginValue;
        public int RadiusOriginValue { get { return radiusOriginValue; } set { radiusOriginValue = value; } }

        /// <summary>
        /// Adds a history item with fresh copies of oldLine and newLine, then calls updateStart. If
        /// updateStart returns false, Undo(false) runs after the item has been recorded.
        /// </summary>
        public void update_LostFocus(object sender, EventArgs e) {
            if (need_to_send) {
                CStaticApp.cdapp.History.addHistoryItem(OperationHistory.OperationObject.StartPoint,
                    OperationHistory.OperationType.CHANGE, new valrelio.StartLine(oldLine), new valrelio.StartLine(newLine));
                bool ret = CStaticApp.cdapp.updateStart();
                if (!ret)
                    CStaticApp.cdapp.Undo(false);
                need_to_send = false;
            }
        }

        public void OnHeightTypeChanged(object sender, System.Windows.RoutedEventArgs e) {
            // Events raised while the source element is not focused are ignored, so only a focused
            // editor can start a commit.
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused) {
                return;
            }
            int newhttype = HeightType;//text as int >> [7] | [1-3]

            // An unchanged value returns early, which keeps history free of no-op items.
            if (pLine.hightType == newhttype)
                return;
            oldLine = new valrelio.StartLine(pLine);
            pLine.hightType = newhttype;

            newLine = new valrelio.StartLine(pLine);
            need_to_send = true;
            // Commits at once on change; height and radius commit only on lost focus.
            update_LostFocus(null, null);
        }

        public void OnDirectionChanged(object sender, System.Windows.RoutedEventArgs e) {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused) {
                return;
            }
            int newDir = Direction;//Greater then zero

            if (pLine.direction == newDir)
                return;
            oldLine = new valrelio.StartLine(pLine);
            pLine.direction = newDir;

            newLine = new valrelio.StartLine(pLine);
            // Direction 0 maps to -1 on the map and any other value maps to 1, so 2 gives 1. The
            // path is redrawn after that.
            CStaticApp.cdapp.Map.Mission.startPointInfo.Direction=pLine.direction==0?-1:1;
            CStaticApp.cdapp.Map.Mission.startPointInfo.reDrawPath();
            need_to_send = true;
            update_LostFocus(null, null);
        }

        public void OnAltitudeChanged(object sender, System.Windows.RoutedEventArgs e) {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused) {
                return;
            }
            int newAltitude = Altitude;

            if (pLine.altitude == newAltitude)
                return;
            oldLine = new valrelio.StartLine(pLine);
            pLine.altitude = newAltitude;

            newLine = new valrelio.StartLine(pLine);
            need_to_send = true;
            update_LostFocus(null, null);
        }

        public void OnLatValueChanged(object sender, System.Windows.RoutedEventArgs e) {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused) {
                return;
            }
            double lat = this.Lat;
            // Formats to seven decimals, so 31.23456789 becomes "31.2345679". The map position
            // pairs this previewed latitude with the committed pLine.lng, and nothing is committed
            // here.
            line.lat = lat.ToString("0.0000000");
            CStaticApp.cdapp.Map.Mission.startPointInfo.Position = new GMap.NET.PointLatLng(double.Parse(line.lat), double.Parse(pLine.lng));
            CStaticApp.cdapp.Map.Mission.startPointInfo.reDrawPath();
        }

        public void OnLngValueChanged(object sender, System.Windows.RoutedEventArgs e) {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused) {
                return;
            }
            double lng = this.Lng;
            // Mirror of the latitude preview: the previewed longitude is paired with the committed
            // pLine.lat.
            line.lng = lng.ToString("0.0000000");
            CStaticApp.cdapp.Map.Mission.startPointInfo.Position =new GMap.NET.PointLatLng( double.Parse(pLine.lat),double.Parse(line.lng) );
            CStaticApp.cdapp.Map.Mission.startPointInfo.reDrawPath();
        }

        public void OnActionChanged(object sender, System.Windows.RoutedEventArgs e) {
        }

        public void OnAltControlChanged(object sender, System.Windows.RoutedEventArgs e) {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused) {
                return;
            }
            // Reads the backing field, which is the same value that AltControl exposes.
            int newaltcontrol = altcontrol;

            if (pLine.altcontrol == newaltcontrol)
                return;
            oldLine = new valrelio.StartLine(pLine);
            pLine.altcontrol = newaltcontrol;

            newLine = new valrelio.StartLine(pLine);
            need_to_send = true;
            update_LostFocus(null, null);

            return;
        }

        public void OnHeaderClick(object sender, System.Windows.RoutedEventArgs e) {
            // Flips the IsSelected binding each time the header is clicked.
            IsSelected=!IsSelected;
        }

        public void OnHeightValueChanged(object sender, System.Windows.RoutedEventArgs e) {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused) {
                return;
            }
            // Previews the height on the map's start point without redrawing or committing.
            double imdstHeight = this.Height;
            try {
                line.hight = (int)imdstHeight;
                CStaticApp.cdapp.Map.Mission.startPointInfo.Alt = line.hight;

            } catch (Exception exp) {
                System.Windows.Forms.MessageBox.Show((Properties.Resources.TextEnterCorrectData));
            }
        }

        public void OnHeightValueLostFocus(object sender, EventArgs e) {
            // If the value equals pLine.hight, only the map is resynced and redrawn. Otherwise
            // pLine is snapshotted, updated, redrawn and sent.
            if (Height == pLine.hight) {
                if (Height != pLine.hight) {
                    pLine.hight = Height;
                }
                CStaticApp.cdapp.Map.Mission.startPointInfo.Alt = pLine.hight;
                CStaticApp.cdapp.Map.Mission.startPointInfo.reDrawPath();
            } else {
                oldLine = new valrelio.StartLine(pLine);
                // The committed value is Height, the value entered in the field.
                pLine.hight = Height;
                newLine = new valrelio.StartLine(pLine);
                CStaticApp.cdapp.Map.Mission.startPointInfo.Alt = pLine.hight;
                CStaticApp.cdapp.Map.Mission.startPointInfo.reDrawPath();

                if (oldLine.hight != newLine.hight) {
                    need_to_send = true;
                    update_LostFocus(null, null);
                }
            }

        }

        /// <summary>
        /// Previews the radius on the map and redraws; nothing is committed until the editor loses
        /// focus.
        /// </summary>
        public void OnRadiusValueChanged(object sender, System.Windows.RoutedEventArgs e) {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused) {
                return;
            }
            try {
                int newRadius = (Radius);
                line.radius = newRadius;
                CStaticApp.cdapp.Map.Mission.startPointInfo.Radius = line.radius;
                CStaticApp.cdapp.Map.Mission.startPointInfo.reDrawPath();
            } catch (Exception exp) {

            }
        }

        public void OnRadiusValueGotFocus(object sender, EventArgs e){
            RadiusOriginValue = Radius;
        }

        public void OnRadiusValueLostFocus(object sender, EventArgs e) {
            // A matching radius only resyncs the map; a changed one may need confirmation before
            // it is committed.
            if (Radius == pLine.radius) {
                if (Radius != pLine.radius) {
                    pLine.radius = Radius;
                }
                CStaticApp.cdapp.Map.Mission.startPointInfo.Radius = pLine.radius;
                CStaticApp.cdapp.Map.Mission.startPointInfo.reDrawPath();
            } else {
                try {
                    // Radii below 20 need confirmation, and No is the default button. Example:
                    // focus at 50, type 15, decline. Radius returns to 50 and the map returns to
                    // pLine.radius, with no history item.
                    if (Radius < 20) {
                        if (System.Windows.Forms.MessageBox.Show(Properties.Resources.TextAskRadius,Properties.Resources.TextWarning, 
                            System.Windows.Forms.MessageBoxButtons.YesNo, 
                            System.Windows.Forms.MessageBoxIcon.Warning,
                            System.Windows.Forms.MessageBoxDefaultButton.Button2) != System.Windows.Forms.DialogResult.Yes){
                            Radius = RadiusOriginValue;
                            CStaticApp.cdapp.Map.Mission.startPointInfo.Radius = pLine.radius;
                            CStaticApp.cdapp.Map.Mission.startPointInfo.reDrawPath();
                            return;
                        }
                    }
                    oldLine = new valrelio.StartLine(pLine);
                    pLine.radius = Radius;
                    newLine = new valrelio.StartLine(pLine);
                    CStaticApp.cdapp.Map.Mission.startPointInfo.Radius = pLine.radius;
                    CStaticApp.cdapp.Map.Mission.startPointInfo.reDrawPath();
                    if (oldLine.radius != newLine.radius) {
                        need_to_send = true;
                        update_LostFocus(null, null);
                    }
                } catch (Exception exp) {

                }
            }
        }

        public void OnLatLostFocus(object sender, EventArgs e){
            // Commits only when the parsed stored latitude differs from Lat. The stored text is
            // rounded to seven decimals.
            if (double.Parse(pLine.lat) == Lat) {
                return;
            }
            oldLine = new valrelio.StartLine(pLine);
            pLine.lat = (Lat).ToString("0.0000000");
            newLine = new valrelio.StartLine(pLine);
            need_to_send = true;
            update_LostFocus(null, null);
        }

        public void OnLngLostFocus(object sender, EventArgs e) {
            // Same commit rule as latitude, applied to longitude.
            if (double.Parse(pLine.lng) == Lng) {
                return;
            }
            oldLine = new valrelio.StartLine(pLine);
            pLine.lng = (Lng).ToString("0.0000000");
            newLine = new valrelio.StartLine(pLine);
            need_to_send = true;
            update_LostFocus(null, null);
        }

        public void OnAutoNextChanged(object sender, EventArgs e) {
            // There is no focus check here. The bool is mapped to the 1/0 stored in
            // pLine.autoNext, and the handler commits whenever that differs.
            int newAutoNext = 0;
            if (autoNext)
                newAutoNext = 1;
            else
                newAutoNext = 0;

            if (pLine.autoNext == newAutoNext)
                return;

            oldLine = new valrelio.StartLine(pLine);
            pLine.autoNext = newAutoNext;

            newLine = new valrelio.StartLine(pLine);
            need_to_send = true;
            update_LostFocus(null, null);
        }

        public void OnTakeoffAngleValueChanged(object sender, System.Windows.RoutedEventArgs e) {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused) {
                return;
            }
            // Stores the angle in the shared line only; there is no map preview.
            double takeoffAngle = this.TakeoffAngle;
            try {
                line.takeoffAngle = (int)takeoffAngle;

            } catch (Exception exp) {
                System.Windows.Forms.MessageBox.Show((Properties.Resources.TextEnterCorrectData));
            }
        }

        public void OnTakeoffAngleLostFocus(object sender, EventArgs e) {
            if (TakeoffAngle == pLine.takeoffAngle) {
                if (TakeoffAngle != pLine.takeoffAngle) {
                    pLine.takeoffAngle = TakeoffAngle;
                }
            } else {
                // Commits line.takeoffAngle, not TakeoffAngle, so the value comes from
                // OnTakeoffAngleValueChanged having run during the edit.
                oldLine = new valrelio.StartLine(pLine);
                pLine.takeoffAngle = line.takeoffAngle;
                newLine = new valrelio.StartLine(pLine);

                if (oldLine.takeoffAngle != newLine.takeoffAngle) {
                    need_to_send = true;
                    update_LostFocus(null, null);
                }
            }

        }

        public void OnTakeoffHeightValueChanged(object sender, System.Windows.RoutedEventArgs e) {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused) {
                return;
            }
            double takeoffHeight = this.TakeoffHeight;
            try {
                // Stores the takeoff height in the shared line for OnTakeoffHeightLostFocus to
                // commit.
                line.takeoffHeight = (int)takeoffHeight;

            } catch (Exception exp) {
                System.Windows.Forms.MessageBox.Show((Properties.Resources.TextEnterCorrectData));
            }
        }

        public void OnTakeoffHeightLostFocus(object sender, EventArgs e) {
            if (TakeoffHeight == pLine.takeoffHeight) {
                if (TakeoffHeight != pLine.takeoffHeight) {
                    pLine.takeoffHeight = TakeoffHeight;
                }
            } else {
                oldLine = new valrelio.StartLine(pLine);
                // Commits the value previewed into the shared line, not TakeoffHeight itself.
                pLine.takeoffHeight = line.takeoffHeight;
                newLine = new valrelio.StartLine(pLine);

                if (oldLine.takeoffHeight != newLine.takeoffHeight) {
                    need_to_send = true;
                    update_LostFocus(null, null);
                }
            }
        }

        public void OnIconLocateClick(object sender, EventArgs e){
                        
            // Marks a routed event as handled so it goes no further after the map has located the
            // point.
            CStaticApp.cdapp.Map.locate_point(2);
            if (e is System.Windows.RoutedEventArgs) {
                ((System.Windows.RoutedEventArgs)(object)e).Handled = true;
            }
        }
    }
}
