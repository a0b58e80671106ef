using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ModelsM;
using UAV.UAV_Ctrl;
using GMap.NET;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// One row of the waypoint list. The properties hold the values being edited, while pLine holds
    /// the stored waypoint. The handlers change pLine only on commit, which records history and
    /// sends the waypoint.
    /// </summary>
    public class LineGroupViewModule : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every row. The ValueChanged handlers write in-progress edits here, and
        /// OnHeightValueLostFocus commits hight from it. That commit therefore relies on
        /// OnHeightValueChanged having run for the same row just before.
        /// </summary>
        public static Line line = new Line();

        /// <summary>
        /// Before and after snapshots of the edited waypoint, also shared by all rows. Each handler
        /// sets both before raising need_to_send, and update_LostFocus copies them into the
        /// history.
        /// </summary>
        public static Line oldLine;
        public static Line newLine;

        public int Direction
        {
            get { return direction; }
            set { direction = value; OnPropertyChanged("Direction"); }
        }
        public int Altitude
        {
            get { return altitude; }
            set { altitude = value; OnPropertyChanged("Altitude"); }
        }
        public int Radius
        {
            get { return radius; }
            set { radius = value; OnPropertyChanged("Radius"); }
        }
        public double Lat
        {
            get { return lat; }
            set { lat = value; OnPropertyChanged("Lat"); }
        }
        public double Lng
        {
            get { return lng; }
            set { lng = value; OnPropertyChanged("Lng"); }
        }
        public int Id
        {
            get { return id; }
            set { id = value; OnPropertyChanged("Id"); }
        }
        public int Height
        {
            get { return height; }
            set { height = value; OnPropertyChanged("Height"); }
        }
        public int HeightType
        {
            get { return heightType; }
            set { heightType = value; OnPropertyChanged("HeightType"); }
        }
        public int Action
        {
            get { return action; }
            set
            {
                action = value;
                OnPropertyChanged("Action");
            }
        }

        public bool AutoNext
        {
            get { return autoNext; }
            set { autoNext = value; OnPropertyChanged("AutoNext"); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; OnPropertyChanged("IsSelected"); }
        }

        public int Task
        {
            get { return task; }
            set { task = value; OnPropertyChanged("Task"); }
        }

        public int AltControl
        {
            get { return altcontrol; }
            set { altcontrol = value; OnPropertyChanged("AltControl"); }
        }

        /// <summary>
        /// Setting PLine raises no change notification and does not refresh the other properties.
        /// </summary>
        public Line PLine
        {
            get { return pLine; }
            set { pLine = value; }
        }

        public int RadiusOriginValue
        {
            get { return radiusOriginValue; }
            set { radiusOriginValue = value; }
        }

        public float PhotoDist
        {
            get { return photoDist; }
            set { photoDist = value; OnPropertyChanged("PhotoDist"); }
        }

        public int MinAngular
        {
            get { return minAngular; }
            set { minAngular = value; OnPropertyChanged("MinAngular"); }
        }

        public int WaypointType
        {
            get { return waypointType; }
            set { waypointType = value; OnPropertyChanged("WaypointType"); }
        }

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
        private bool isSelected;
        private int task;
        private int altcontrol;
        private Line pLine;
        private int radiusOriginValue;

        private float photoDist;
        private int minAngular;
        private int waypointType;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }


        public LineGroupViewModule(Line l)
        {
            this.pLine = l;
            this.Height = l.hight;
            this.Radius = l.radius;
            this.Direction = l.direction;
            // Double.Parse uses the current culture and throws on a string that does not parse.
            this.Lat = Double.Parse(l.lat);
            this.Lng = Double.Parse(l.lng);
            this.Altitude = l.altitude;
            this.HeightType = l.hightType;
            // Only 1 maps to true; any other stored value shows as false.
            this.AutoNext = (l.autoNext == 1) ? true : false;
            this.Action = l.action;
            this.Id = l.id;
            this.PhotoDist = l.photoDist;
            this.MinAngular = l.minAngular;
            this.WaypointType = l.lineType;
            this.Task = l.task;
            this.AltControl = l.altcontrol;
        }

        /// <summary>
        /// Set by a handler once pLine holds a new value and both snapshots are taken;
        /// update_LostFocus acts only while it is true.
        /// </summary>
        private bool need_to_send = false;

        /// <summary>
        /// The history entry is added before the send, so Undo(false) on a failed send has an item
        /// to revert and restores the old values. The flag is cleared whether or not the send
        /// succeeded, so a second call does nothing.
        /// </summary>
        public void update_LostFocus(object sender, EventArgs e)
        {
            if (need_to_send)
            {
                CStaticApp.cdapp.History.addHistoryItem(OperationHistory.OperationObject.Waypoint,
                                        OperationHistory.OperationType.CHANGE, new Line(oldLine), new Line(newLine));
                bool state = CStaticApp.cdapp.updateWP(this.pLine.id);
                if (!state)
                {
                    CStaticApp.cdapp.Undo(false);
                }
                need_to_send = false;
            }
        }


        public void OnHeightTypeChanged(object sender, RoutedEventArgs e)
        {
            // Only a change from the control that has keyboard focus counts. Values set from code,
            // such as the resets in OnWaypointTypeChanged, reach unfocused controls and return
            // here without a history entry or a send. A source that is not a FrameworkElement
            // makes the cast throw.
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
            {
                return;
            }
            int ht = this.heightType;
            // The value matches the stored one, so there is nothing to record or send.
            if (this.pLine.hightType == ht)
            {
                return;
            }
            oldLine = new Line(pLine);
            this.pLine.hightType = ht;
            newLine = new Line(pLine);
            WpfMap.WayPoint wayp = CStaticApp.cdapp.Map.getWayPointById(this.pLine.id);
            if (wayp != null)
                wayp.HeightType = ht;
            need_to_send = true;
            update_LostFocus(null, null);
        }

        public void OnDirectionChanged(object sender, RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
            {
                return;
            }
            int direter = this.Direction;
            if (this.pLine.direction == direter)
            {
                return;
            }
            /// operation
            oldLine = new Line(pLine);

            this.pLine.direction = direter;

            /// operation
            newLine = new Line(pLine);

            WpfMap.WayPoint wayPoint = CStaticApp.cdapp.Map.getWayPointById(this.pLine.id);
            if (wayPoint != null)
            {
                // The marker takes a sign, not the stored value: direction 0 gives -1, and 1 or 2
                // give 1.
                wayPoint.Direction = (this.pLine.direction == 0) ? -1 : 1;
                CStaticApp.cdapp.Map.Mission.changeWayPoint(this.pLine.id);
            }

            need_to_send = true;
            update_LostFocus(null, null);
        }

        public void OnWaypointTypeChanged(object sender, RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
            {
                return;
            }
            int type = this.WaypointType;
            if (this.pLine.lineType == type)
            {
                return;
            }
            /// operation
            oldLine = new Line(pLine);

            // Only lineType is written to pLine here. The property resets below change the view
            // model and its bound controls, so the snapshot taken after them carries only the type
            // change.
            this.pLine.lineType = type;

            // Type 0 clears action, altitude and min angular. Any other type forces the radius to
            // the configured minimum and the direction to 0.
            if (type == 0)
            {
                this.Action = 0; //general waypoint behavior like regular CD app
                this.Altitude = 0;
                this.MinAngular = 0;
            }
            else
            {
                this.Radius = CStaticApp.cdapp.FlightSetOthers.MinWaypointRadius;
                this.Direction = 0;
            }

            /// operation
            newLine = new Line(pLine);

            WpfMap.WayPoint wayPoint = CStaticApp.cdapp.Map.getWayPointById(this.pLine.id);
            if (wayPoint != null)
            {
                wayPoint.WayPointType = this.pLine.lineType;
                CStaticApp.cdapp.Map.Mission.changeWayPoint(this.pLine.id);
            }

            need_to_send = true;
            update_LostFocus(null, null);
        }

        public void OnAltitudeChanged(object sender, RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
            {
                return;
            }
            int value = this.Altitude;
            if (this.pLine.altitude == value)
            {
                return;
            }
            /// operation
            oldLine = new Line(pLine);

            this.pLine.altitude = value;

            /// operation
            newLine = new Line(pLine);
            need_to_send = true;
            update_LostFocus(null, null);
        }

        public void OnLatValueChanged(object sender, RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
            {
                return;
            }
            // Reads the field; this local hides the field of the same name.
            double lat = this.lat;
            try
            {
                line.lat = lat.ToString("0.0000000");
                WpfMap.WayPoint waypoint = CStaticApp.cdapp.Map.getWayPointById(this.pLine.id);
                if (waypoint != null)
                {
                    // Combines the pending latitude with the stored longitude.
                    waypoint.WayPointPosition = new PointLatLng(Convert.ToDouble(line.lat), Convert.ToDouble(this.pLine.lng));
                    CStaticApp.cdapp.Map.Mission.changeWayPoint(this.pLine.id);
                }
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show(Properties.Resources.TextEnterCorrectData);
            }
        }

        public void OnLngValueChanged(object sender, RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
            {
                return;
            }
            double lng = this.lng;
            try
            {
                line.lng = lng.ToString("0.0000000");
                WpfMap.WayPoint waypoint = CStaticApp.cdapp.Map.getWayPointById(this.pLine.id);
                if (waypoint != null)
                {
                    waypoint.WayPointPosition = new PointLatLng(Convert.ToDouble(this.pLine.lat), Convert.ToDouble(line.lng));
                    CStaticApp.cdapp.Map.Mission.changeWayPoint(this.pLine.id);
                }
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show(Properties.Resources.TextEnterCorrectData);
            }
        }


        public void OnActionChanged(object sender, RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
            {
                return;
            }
            int action = this.action;
            if (this.pLine.action == action)
            {
                return;
            }
            /// operation
            oldLine = new Line(pLine);

            this.pLine.action = action;

            /// operation
            newLine = new Line(pLine);
            need_to_send = true;
            update_LostFocus(null, null);
        }

        public void OnHeaderClick(object sender, RoutedEventArgs e)
        {
            if (this.IsSelected == true)
            {
                // Clicking the header of the selected row only deselects it.
                this.IsSelected = !this.IsSelected;
                return;
            }
            CStaticApp.cdapp.setActiveLineGroup(this.Id);
            CStaticApp.cdapp.MapActiveLinePosition(this.Id);
        }

        public void OnHeightValueChanged(object sender, RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
            {
                return;
            }
            try
            {
                // Live preview: the pending height goes to the shared scratch line and the marker,
                // not to pLine.
                line.hight = this.Height;
                WpfMap.WayPoint waypoint = CStaticApp.cdapp.Map.getWayPointById(this.pLine.id);
                if (waypoint != null)
                    waypoint.Alt = line.hight;
                CStaticApp.cdapp.Map.Mission.redrawHeightMessage();
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show(UAV.Properties.Resources.TextEnterCorrectData);
            }
        }

        public void OnHeightValueLostFocus(object sender, EventArgs e)
        {
            WpfMap.WayPoint waypoint = CStaticApp.cdapp.Map.getWayPointById(this.pLine.id);
            // No change: the marker altitude and the height labels are set back to the stored
            // value, with no history entry.
            if (this.Height == this.pLine.hight)
            {
                if (this.Height != this.pLine.hight)
                {
                    this.pLine.hight = this.Height;
                }
                if (waypoint != null)
                    waypoint.Alt = this.pLine.hight;
                CStaticApp.cdapp.Map.Mission.redrawHeightMessage();
                return;
            }

            /// operation
            oldLine = new Line(pLine);

            // The committed value comes from Height, the value entered in the field.
            this.pLine.hight = this.Height;

            /// operation
            newLine = new Line(pLine);

            if (waypoint != null)
                waypoint.Alt = this.pLine.hight;
            CStaticApp.cdapp.Map.Mission.redrawHeightMessage();
            // Sends only when the stored height actually changed.
            if (oldLine.hight != newLine.hight)
            {
                need_to_send = true;
                update_LostFocus(null, null);
            }
        }

        public void OnRadiusValueChanged(object sender, RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
            {
                return;
            }

            try
            {
                // Live preview only; pLine keeps its radius until focus leaves.
                line.radius = this.Radius;
                WpfMap.WayPoint waypoint = CStaticApp.cdapp.Map.getWayPointById(this.pLine.id);
                if (waypoint != null)
                {
                    waypoint.WayPointRadius = line.radius;
                    CStaticApp.cdapp.Map.Mission.changeWayPoint(this.pLine.id);
                }

            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show(UAV.Properties.Resources.TextEnterCorrectData);
            }
        }

        /// <summary>
        /// Kept so that a declined small radius can be restored.
        /// </summary>
        public void OnRadiusValueGotFocus(object sender, EventArgs e)
        {
            /// record radius origin value
            RadiusOriginValue = this.Radius;
        }

        public void OnRadiusValueLostFocus(object sender, EventArgs e)
        {
            try
            {
                WpfMap.WayPoint waypoint = CStaticApp.cdapp.Map.getWayPointById(this.pLine.id);
                // No change: the marker radius is set back to the stored value, with no history
                // entry.
                if (this.Radius == this.pLine.radius)
                {
                    if (this.Radius != this.pLine.radius)
                    {
                        this.pLine.radius = this.Radius;
                    }
                    if (waypoint != null)
                    {
                        waypoint.WayPointRadius = this.pLine.radius;
                        CStaticApp.cdapp.Map.Mission.changeWayPoint(this.pLine.id);
                    }
                    return;
                }

                // Radii under 20 need confirmation: 15 asks, 20 does not. The default button is
                // No, so pressing Enter keeps the old value.
                if (this.Radius < 20)
                {
                    System.Windows.Forms.MessageBoxButtons messButton = System.Windows.Forms.MessageBoxButtons.YesNo;
                    System.Windows.Forms.MessageBoxIcon mesIcon = System.Windows.Forms.MessageBoxIcon.Exclamation;
                    System.Windows.Forms.MessageBoxDefaultButton defButton = System.Windows.Forms.MessageBoxDefaultButton.Button2;
                    System.Windows.Forms.DialogResult dr =
                    System.Windows.Forms.MessageBox.Show(UAV.Properties.Resources.TextAskRadius, UAV.Properties.Resources.TextWarning, messButton, mesIcon, defButton);

                    if (dr != System.Windows.Forms.DialogResult.Yes)
                    {
                        // The view goes back to the value it had on focus, and the marker goes
                        // back to pLine.radius, which is still unchanged.
                        this.Radius = RadiusOriginValue;
                        if (waypoint != null)
                        {
                            waypoint.WayPointRadius = this.pLine.radius;
                            CStaticApp.cdapp.Map.Mission.changeWayPoint(this.pLine.id);
                        }
                        return;
                    }
                }

                /// operation
                oldLine = new Line(pLine);
                this.pLine.radius = this.Radius;
                /// operation
                newLine = new Line(pLine);

                if (waypoint != null)
                {
                    waypoint.WayPointRadius = this.pLine.radius;
                    CStaticApp.cdapp.Map.Mission.changeWayPoint(this.pLine.id);
                }
                if (oldLine.radius != newLine.radius)
                {
                    need_to_send = true;
                    update_LostFocus(null, null);
                }
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show(UAV.Properties.Resources.TextEnterCorrectData);
            }
        }

        public void OnMinAngularValueChanged(object sender, RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
            {
                return;
            }
            try
            {
                // Live preview only; pLine keeps its value until focus leaves.
                line.minAngular = this.MinAngular;
                WpfMap.WayPoint waypoint = CStaticApp.cdapp.Map.getWayPointById(this.pLine.id);
                if (waypoint != null)
                {
                    waypoint.MinAngular = line.minAngular;
                    CStaticApp.cdapp.Map.Mission.changeWayPoint(this.pLine.id);
                }

            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show(UAV.Properties.Resources.TextEnterCorrectData);
            }
        }

        public void OnMinAngularValueGotFocus(object sender, EventArgs e)
        {
        }

        public void OnMinAngularValueLostFocus(object sender, EventArgs e)
        {
            try
            {
                WpfMap.WayPoint waypoint = CStaticApp.cdapp.Map.getWayPointById(this.pLine.id);
                // No change: the marker is set back to the stored value, with no history entry.
                if (this.MinAngular == this.pLine.minAngular)
                {
                    if (this.MinAngular != this.pLine.minAngular)
                    {
                        this.pLine.minAngular = this.MinAngular;
                    }

                    if (waypoint != null)
                    {
                        waypoint.MinAngular = this.pLine.minAngular;
                        CStaticApp.cdapp.Map.Mission.changeWayPoint(this.pLine.id);
                    }
                    return;
                }

                /// operation
                oldLine = new Line(pLine);
                this.pLine.minAngular = this.MinAngular;
                /// operation
                newLine = new Line(pLine);
                if (waypoint != null)
                {
                    waypoint.MinAngular = this.pLine.minAngular;
                    CStaticApp.cdapp.Map.Mission.changeWayPoint(this.pLine.id);
                }

                if (oldLine.minAngular != newLine.minAngular)
                {
                    need_to_send = true;
                    update_LostFocus(null, null);
                }
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show(UAV.Properties.Resources.TextEnterCorrectData);
            }
        }

        public void OnLatLostFocus(object sender, EventArgs e)
        {
            WpfMap.WayPoint waypoint = CStaticApp.cdapp.Map.getWayPointById(this.pLine.id);
            if (waypoint != null)
            {
                // This runs before the no-change check, so the marker ends on the typed position
                // either way. It uses both pending fields, lat and lng.
                waypoint.WayPointPosition = new PointLatLng(lat, lng);
                CStaticApp.cdapp.Map.Mission.changeWayPoint(this.pLine.id);
            }

            // The stored string is parsed in the current culture and compared exactly with the
            // property.
            if (double.Parse(this.pLine.lat) == this.Lat)
            {
                return;
            }

            /// operation
            oldLine = new Line(pLine);

            // Stored with seven decimals, so 22.12345678 is kept as "22.1234568".
            this.pLine.lat = Lat.ToString("0.0000000");

            /// operation
            newLine = new Line(pLine);
            need_to_send = true;
            update_LostFocus(null, null);
        }

        public void OnLngLostFocus(object sender, EventArgs e)
        {
            WpfMap.WayPoint waypoint = CStaticApp.cdapp.Map.getWayPointById(this.pLine.id);
            if (waypoint != null)
            {
                waypoint.WayPointPosition = new PointLatLng(lat, lng);
                CStaticApp.cdapp.Map.Mission.changeWayPoint(this.pLine.id);
            }

            if (double.Parse(this.pLine.lng) == this.Lng)
            {
                return;
            }

            /// operation
            oldLine = new Line(pLine);

            this.pLine.lng = Lng.ToString("0.0000000");

            /// operation
            newLine = new Line(pLine);

            need_to_send = true;
            update_LostFocus(null, null);
        }

        public void OnPhotoDistValueChanged(object sender, RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
            {
                return;
            }

            try
            {
                // Live preview only; pLine keeps its value until focus leaves.
                line.photoDist = this.PhotoDist;
                WpfMap.WayPoint waypoint = CStaticApp.cdapp.Map.getWayPointById(this.pLine.id);
                if (waypoint != null)
                {
                    waypoint.PhotoDist = line.photoDist;
                    CStaticApp.cdapp.Map.Mission.changeWayPoint(this.pLine.id);
                }
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show(UAV.Properties.Resources.TextEnterCorrectData);
            }
        }

        public void OnPhotoDistValueGotFocus(object sender, EventArgs e)
        {

        }


        public void OnPhotoDistValueLostFocus(object sender, EventArgs e)
        {
            try
            {
                WpfMap.WayPoint waypoint = CStaticApp.cdapp.Map.getWayPointById(this.pLine.id);
                // The float comparison is exact, so any difference in the typed value counts as a
                // change.
                if (this.PhotoDist == this.pLine.photoDist)
                {
                    if (this.PhotoDist != this.pLine.photoDist)
                    {
                        this.pLine.photoDist = this.PhotoDist;
                    }
                    if (waypoint != null)
                    {
                        waypoint.PhotoDist = this.pLine.photoDist;
                        CStaticApp.cdapp.Map.Mission.changeWayPoint(this.pLine.id);
                    }

                    return;
                }
                /// operation
                oldLine = new Line(pLine);
                this.pLine.photoDist = this.PhotoDist;
                /// operation
                newLine = new Line(pLine);
                if (waypoint != null)
                {
                    waypoint.PhotoDist = this.pLine.photoDist;
                    CStaticApp.cdapp.Map.Mission.changeWayPoint(this.pLine.id);
                }

                if (oldLine.photoDist != newLine.photoDist)
                {
                    need_to_send = true;
                    update_LostFocus(null, null);
                }
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show(UAV.Properties.Resources.TextEnterCorrectData);
            }
        }

        /// <summary>
        /// AutoNext is stored on Line as 1 or 0. Unlike the other handlers there is no focus check;
        /// the comparison with pLine is the only guard against a change made from code.
        /// </summary>
        public void OnAutoNextChanged(object sender, EventArgs e)
        {
            int anext = 0;
            if (autoNext == true)
            {
                anext = 1;
            }
            else
            {
                anext = 0;
            }

            if (this.pLine.autoNext == anext)
            {
                return;
            }
            /// operation
            oldLine = new Line(pLine);
            this.pLine.autoNext = anext;
            /// operation
            newLine = new Line(pLine);
            need_to_send = true;
            update_LostFocus(null, null);
        }

        public void OnWaypointTaskChanged(object sender, RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
            {
                return;
            }
            int task = this.Task;
            if (this.pLine.task == task)
            {
                return;
            }
            oldLine = new Line(pLine);

            this.pLine.task = task;

            newLine = new Line(pLine);

            need_to_send = true;
            update_LostFocus(null, null);
        }

        public void OnAltControlChanged(object sender, RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
            {
                return;
            }
            int control = this.AltControl;
            if (this.pLine.altcontrol == control)
            {
                return;
            }
            oldLine = new Line(pLine);

            this.pLine.altcontrol = control;

            newLine = new Line(pLine);

            need_to_send = true;
            update_LostFocus(null, null);
        }


        public void OnInsertItemClick()
        {
            Line curLine = this.pLine;
            CStaticApp.cdapp.Map.locate_point(-curLine.id);
        }

        /// <summary>
        /// The marker and the app waypoint are removed first. The deletion is then recorded so that
        /// Undo(false) can restore it if the send fails. tempLine refers to the same Line as pLine.
        /// </summary>
        public void OnDeleteItemClick()
        {
            Line tempLine = this.pLine;
            CStaticApp.cdapp.Map.Mission.removeWayPoint(pLine.id);
            CStaticApp.cdapp.DelPoint(pLine.id);

            CStaticApp.cdapp.History.addHistoryItem(OperationHistory.OperationObject.Waypoint,
                                                    OperationHistory.OperationType.DELETE, new Line(tempLine), null);
            if (!CStaticApp.cdapp.send_del_waypoint(this.pLine.id))
            {
                CStaticApp.cdapp.Undo(false);
            }
        }
    }
}
