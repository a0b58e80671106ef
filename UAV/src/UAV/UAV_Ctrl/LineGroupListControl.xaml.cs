/*
 * Shows waypoint rows in a WPF ListBox and keeps each row's Id equal to its 1-based position:
 * inserting shifts later Ids up, removing shifts them down, and the change, select and scroll
 * methods find a row at index Id-1. Each batch-edit handler takes one value from the setting panel
 * and writes it into the shared app LineList, then into this control's rows, and in most handlers
 * into the map mission's waypoints, calling changeWayPoint for each one. After that it writes the
 * mission to the vehicle, but only while a connection is up. The add and delete-all buttons only
 * raise events for the host to handle. Reversing rebuilds the lines, rows and map waypoints in the
 * new order.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WpfMap;


namespace UAV.UAV_Ctrl
{
    /// <summary>
    ///直线组ListBox组控件    
    /// </summary>
    public partial class LineGroupListControl : UserControl
    {
        #region 属性 Property

        /// <summary>
        /// Backing collection for the rows; because it is observable, adding, inserting or removing
        /// items refreshes the bound ListBox without further calls.
        /// </summary>
        private ObservableCollection<LineGroupViewModule> sourceList = new ObservableCollection<LineGroupViewModule>();

        public ObservableCollection<LineGroupViewModule> SourceList
        {
            get { return sourceList; }
            // Assigning only swaps the field; the ListBox keeps its old ItemsSource until it is
            // rebound, as ClearItem does right after setting it.
            set { sourceList = value; }
        }
        #endregion

        #region 事件 Event
        /// <summary>
        /// 添加航点按钮按下
        /// </summary>
        public event System.EventHandler ClickAddWayPoint;

        /// <summary>
        /// 删除全部航点按钮按下
        /// </summary>
        public event System.EventHandler ClickRemvoeAllWaypPoint;
        #endregion

        #region 方法 Method
        public LineGroupListControl()
        {
            this.InitializeComponent();
            // Binds after InitializeComponent so that the named lineGroupList element exists.
            this.lineGroupList.ItemsSource = sourceList;
        }

        /// <summary>
        /// 更新视图方法
        /// </summary>
        internal void UpdateView()
        {

        }

        /// <summary>
        /// 添加一个单元
        /// </summary>
        /// <param name="lgvm">直线数据class</param>
        public void AddItem(LineGroupViewModule lgvm)
        {
            // Appends at the end and leaves lgvm.Id as the caller set it; the Id-equals-position
            // rule holds only if that Id is Count+1.
            SourceList.Add(lgvm);
        }
        /// <summary>
        /// 在index处插入
        /// </summary>
        /// <param name="id">航点号</param>
        /// <param name="lgvm">内容</param>
        public void InsertItem(int id, LineGroupViewModule lgvm)
        {
            // Ids below 1 are ignored silently.
            if (id < 1)
                return;
            // An id past the end appends instead, e.g. with 3 rows and id 7 the item lands at
            // position 4 with its own Id unchanged.
            if (id > sourceList.Count)
            {
                AddItem(lgvm);
                return;
            }
            // Renumbers before inserting so that the new item is not itself bumped, e.g. rows
            // 1,2,3 with id 2: the old 2 and 3 become 3 and 4, and the new row goes to index 1.
            foreach (LineGroupViewModule lgvmItem in sourceList)
            {
                if (lgvmItem.Id >= id)
                {
                    lgvmItem.Id++;
                }
            }
            sourceList.Insert(id - 1, lgvm);
        }
        /// <summary>
        /// 删除序列数据单元
        /// </summary>
        public void RemoveItem()
        {
            // Removes the last row, whose Id is the count.
            RemoveItem(sourceList.Count);
        }
        
        /// <summary>
        /// 删除序列数据单元
        /// </summary>
        /// <param name="id">航点id</param>
        public void RemoveItem(int id)
        {
            // Out-of-range ids do nothing; id is treated as a position, not searched for.
            if (id >= 1 && id <= sourceList.Count)
            {
                sourceList.RemoveAt(id - 1);
                // Closes the gap left by the removal, e.g. removing 2 from 1,2,3,4 turns the old 3
                // and 4 into 2 and 3.
                foreach (LineGroupViewModule lgvms in sourceList)
                {
                    if (lgvms.Id > id)
                    {
                        lgvms.Id--;
                    }
                }
            }
        }

        /// <summary>
        /// 清除所有列表
        /// </summary>
        public void ClearItem()
        {
            // Builds a new collection rather than clearing the old one, so ItemsSource must be
            // rebound on the next line.
            this.SourceList = new ObservableCollection<LineGroupViewModule>();
            this.lineGroupList.ItemsSource = SourceList;
        }
        /// <summary>
        ///使list中选中项为指定id的图元
        /// </summary>
        /// <param name="id">编号</param>
        public void SetSelected(int id)
        {
            // Flags the matching row first, then moves the ListBox's own selection and scrolls to
            // that row.
            ShowSelected(id);
            ScrollToSelected(id);
        }
        private void ShowSelected(int id)
        {
            // Matches by Id, not by position; every other row is unflagged, so an id with no match
            // clears all flags.
            foreach (LineGroupViewModule lgvms in sourceList)
            {
                if (lgvms.Id == id)
                {
                    lgvms.IsSelected = true;
                }
                else
                {
                    lgvms.IsSelected = false;
                }
            }
        }
        private void ScrollToSelected(int id)
        {
            // Only valid positions scroll; an out-of-range id still went through ShowSelected and
            // cleared the flags.
            if (id <= 0 || id > sourceList.Count)
            {
                return;
            }
            this.lineGroupList.SelectedIndex = id - 1;
            this.lineGroupList.ScrollIntoView(this.SourceList[id - 1]);
        }
        /// <summary>
        /// 改变某航点参数
        /// </summary>
        /// <param name="id">编号</param>
        /// <param name="lat">纬度</param>
        /// <param name="lng">经度</param>
        /// <param name="alt">高度</param>
        /// <param name="commandID">动作类型</param>
        /// <param name="radius">半径</param>
        /// <param name="direction">方向</param>
        /// <param name="hightType">相对high海拔</param>
        /// <param name="altitude">保持高度</param>
        /// <param name="autoNext">1自动飞下一个点0飞原来方向的下一个点</param>
        /// <param name="action">拍照功能</param>
        /// <param name="photoDist">拍照距离</param>
        /// <param name="minAngular">最小角度</param>
        /// <param name="type">航点列表规划中的航点类型</param>
        public void ChangeItem(int id, string lat, string lng, int alt, int commandID, int radius = 110, int direction = 1, int hightType = 0, int altitude = 0, int autoNext = 1, int action = 0, float photoDist = 0, int minAngular = 0, int type=1,int taskVar=0,int altcontrolVar=0)
        {
            // Out-of-range ids return before anything is parsed or written.
            if (id <= 0 || id > sourceList.Count)
                return;
            LineGroupViewModule item2change = SourceList[id - 1];
            // Double.Parse follows the current culture and throws on text it cannot read; if lng
            // fails, Lat has already been written.
            item2change.Lat = Double.Parse(lat);
            item2change.Lng = Double.Parse(lng);
            item2change.Height = alt;
            item2change.Radius = radius;
            item2change.Direction = direction;
            item2change.HeightType = hightType;
            item2change.Altitude = altitude;
            // Only 1 maps to true; any other value gives false.
            item2change.AutoNext = autoNext == 1;
            item2change.Action = action;
            item2change.PhotoDist = photoDist;
            item2change.MinAngular = minAngular;
            item2change.WaypointType = type;
            item2change.Task = taskVar;
            item2change.AltControl = altcontrolVar;
        }
        /// <summary>
        /// Lighter overload that updates only the position and radius of the row at index id-1,
        /// ignoring ids that are out of range.
        /// </summary>
        public void ChangeItem(int id, double lat, double lng, int rdius)
        {
            LineGroupViewModule item2change = null;
            if (id > 0 && id <= sourceList.Count)
            {
                item2change = SourceList[id - 1];
                item2change.Lat = lat;
                item2change.Lng = lng;
                item2change.Radius = rdius;
            }
        }
        /// <summary>
        /// 改变某航点某参数，备用。
        /// </summary>
        /// <param name="id">编号</param>
        /// <param name="alt">高度</param>
        public void ChangeItemAlt(int id, int alt)
        {
            // Sets only Height; out-of-range ids do nothing.
            LineGroupViewModule item2change = null;
            if (id > 0 && id <= sourceList.Count)
            {
                item2change = SourceList[id - 1];
                item2change.Height = alt;
            }

        }
        /// <summary>
        /// 改变某航点某参数，备用。
        /// </summary>
        /// <param name="id">编号</param>
        /// <param name="direction">方向</param>
        public void ChangeItemDirection(int id, int direction)
        {
            // Sets only Direction; out-of-range ids do nothing.
            LineGroupViewModule item2change = null;
            if (id > 0 && id <= sourceList.Count)
            {
                item2change = SourceList[id - 1];
                item2change.Direction = direction;
            }
        }
        /// <summary>
        /// An empty LineList stops the handler even when rows or mission waypoints exist; otherwise
        /// the altitude goes to the lines, the rows and each mission waypoint in turn.
        /// </summary>
        private void btn_altitude_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (CStaticApp.cdapp.LineList.Count == 0)
            {
                return;
            }
            foreach (ModelsM.Line LineTemp in CStaticApp.cdapp.LineList)
            {
                LineTemp.hight = (int)NUM_altitude.Value;
            }
            foreach (LineGroupViewModule LineGroupTemp in this.SourceList)
            {
                LineGroupTemp.Height = (int)NUM_altitude.Value;
            }
            foreach (WayPoint Waytp in CStaticApp.cdapp.Map.Mission.wayPointList)
            {
                Waytp.Alt = (int)this.NUM_altitude.Value;
                // Each waypoint is changed first and then passed by Id to changeWayPoint.
                CStaticApp.cdapp.Map.Mission.changeWayPoint(Waytp.Id);
            }
            // Sends the edited mission only while connected; offline, the edits stay local.
            this.uploadWaypoint();
        }
        /// <summary>
        /// Same pattern for the minimum angle, written to all three stores.
        /// </summary>
        private void btn_minimunangle_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (CStaticApp.cdapp.LineList.Count == 0)
            {
                return;
            }
            foreach (ModelsM.Line LineTemp in CStaticApp.cdapp.LineList)
            {
                LineTemp.minAngular = (int)NUM_minimunangle.Value;
            }
            foreach (LineGroupViewModule LineGroupTemp in this.SourceList)
            {
                LineGroupTemp.MinAngular = (int)NUM_minimunangle.Value;
            }
            foreach (WayPoint Waytp in CStaticApp.cdapp.Map.Mission.wayPointList)
            {
                Waytp.MinAngular = (int)this.NUM_minimunangle.Value;
                CStaticApp.cdapp.Map.Mission.changeWayPoint(Waytp.Id);
            }
            this.uploadWaypoint();
        }
        /// <summary>
        /// Stores the combo box's selected index directly as the waypoint type.
        /// </summary>
        private void btn_waypointtype_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (CStaticApp.cdapp.LineList.Count == 0)
            {
                return;
            }
            foreach (ModelsM.Line LineTemp in CStaticApp.cdapp.LineList)
            {
                LineTemp.lineType = cbb_waypointType.SelectedIndex;
            }
            foreach (LineGroupViewModule LineGroupTemp in this.SourceList)
            {
                LineGroupTemp.WaypointType = cbb_waypointType.SelectedIndex;
            }
            foreach (WayPoint Waytp in CStaticApp.cdapp.Map.Mission.wayPointList)
            {
                Waytp.WayPointType = this.cbb_waypointType.SelectedIndex;
                CStaticApp.cdapp.Map.Mission.changeWayPoint(Waytp.Id);
            }
            this.uploadWaypoint();
        }
        /// <summary>
        /// Photo distance is cast to float in all three stores.
        /// </summary>
        private void btn_photodist_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (CStaticApp.cdapp.LineList.Count == 0)
            {
                return;
            }
            foreach (ModelsM.Line LineTemp in CStaticApp.cdapp.LineList)
            {
                LineTemp.photoDist = (float)NUM_photodist.Value;
            }
            foreach (LineGroupViewModule LineGroupTemp in this.SourceList)
            {
                LineGroupTemp.PhotoDist = (float)NUM_photodist.Value;
            }
            foreach (WayPoint Waytp in CStaticApp.cdapp.Map.Mission.wayPointList)
            {
                Waytp.PhotoDist = (float)NUM_photodist.Value;
                CStaticApp.cdapp.Map.Mission.changeWayPoint(Waytp.Id);
            }
            this.uploadWaypoint();
        }
        /// <summary>
        /// Updates only the lines and the rows; mission waypoints are not touched before the
        /// upload.
        /// </summary>
        private void btn_takepic_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (CStaticApp.cdapp.LineList.Count == 0)
            {
                return;
            }
            foreach (ModelsM.Line LineTemp in CStaticApp.cdapp.LineList)
            {
                LineTemp.action = cbb_takepic.SelectedIndex;
            }
            foreach (LineGroupViewModule LineGroupTemp in this.SourceList)
            {
                LineGroupTemp.Action = cbb_takepic.SelectedIndex;
            }
            this.uploadWaypoint();
        }
        /// <summary>
        /// As with the photo action, only the lines and the rows receive the selected index.
        /// </summary>
        private void btn_altitude_change_mode_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (CStaticApp.cdapp.LineList.Count == 0)
            {
                return;
            }
            foreach (ModelsM.Line LineTemp in CStaticApp.cdapp.LineList)
            {
                LineTemp.altitude = cbb_altitude_change_mode.SelectedIndex;
            }
            foreach (LineGroupViewModule LineGroupTemp in this.SourceList)
            {
                LineGroupTemp.Altitude = cbb_altitude_change_mode.SelectedIndex;
            }
            this.uploadWaypoint();
        }
        /// <summary>
        /// Lines and rows get an int cast, while the mission waypoint radius takes the raw control
        /// value.
        /// </summary>
        private void btn_radius_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (CStaticApp.cdapp.LineList.Count == 0)
            {
                return;
            }
            foreach (ModelsM.Line LineTemp in CStaticApp.cdapp.LineList)
            {
                LineTemp.radius = (int)NUM_radius.Value;
            }
            foreach (LineGroupViewModule LineGroupTemp in this.SourceList)
            {
                LineGroupTemp.Radius = (int)NUM_radius.Value;
            }
            foreach (WayPoint Waytp in CStaticApp.cdapp.Map.Mission.wayPointList)
            {
                Waytp.WayPointRadius = this.NUM_radius.Value;
                CStaticApp.cdapp.Map.Mission.changeWayPoint(Waytp.Id);
            }
            this.uploadWaypoint();
        }
        private void btn_dir_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (CStaticApp.cdapp.LineList.Count == 0)
            {
                return;
            }
            foreach (ModelsM.Line LineTemp in CStaticApp.cdapp.LineList)
            {
                LineTemp.direction = cbb_dir.SelectedIndex;
            }
            foreach (LineGroupViewModule LineGroupTemp in this.SourceList)
            {
                LineGroupTemp.Direction = cbb_dir.SelectedIndex;
            }
            foreach (WayPoint Waytp in CStaticApp.cdapp.Map.Mission.wayPointList)
            {
                // Lines and rows keep the raw index, but waypoints map index 0 to -1 and index 1
                // to 1; any other index leaves Direction as it was and still calls changeWayPoint.
                if (cbb_dir.SelectedIndex == 0)
                {
                    Waytp.Direction = -1;
                }
                else if(cbb_dir.SelectedIndex == 1)
                {
                    Waytp.Direction = cbb_dir.SelectedIndex;
                }
                CStaticApp.cdapp.Map.Mission.changeWayPoint(Waytp.Id);
            }
            this.uploadWaypoint();
        }
        /// <summary>
        /// Adds the delta to every height and altitude, with no limit checked.
        /// </summary>
        private void btn_delta_alt_add_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (CStaticApp.cdapp.LineList.Count == 0)
            {
                return;
            }
            foreach (ModelsM.Line LineTemp in CStaticApp.cdapp.LineList)
            {
                LineTemp.hight += (int)NUM_delta_altitude.Value;
            }
            foreach (LineGroupViewModule LineGroupTemp in this.SourceList)
            {
                LineGroupTemp.Height += (int)NUM_delta_altitude.Value;
            }

            foreach (WayPoint Waytp in CStaticApp.cdapp.Map.Mission.wayPointList)
            {
                Waytp.Alt += (int)this.NUM_delta_altitude.Value;
                CStaticApp.cdapp.Map.Mission.changeWayPoint(Waytp.Id);
            }
            this.uploadWaypoint();
        }
        /// <summary>
        /// Subtracts the delta with no lower limit, unlike the radius decrease below.
        /// </summary>
        private void btn_delta_alt_decrease_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (CStaticApp.cdapp.LineList.Count == 0)
            {
                return;
            }
            foreach (ModelsM.Line LineTemp in CStaticApp.cdapp.LineList)
            {
                LineTemp.hight -= (int)NUM_delta_altitude.Value;
            }
            foreach (LineGroupViewModule LineGroupTemp in this.SourceList)
            {
                LineGroupTemp.Height -= (int)NUM_delta_altitude.Value;
            }
            foreach (WayPoint Waytp in CStaticApp.cdapp.Map.Mission.wayPointList)
            {
                Waytp.Alt -= (int)this.NUM_delta_altitude.Value;
                CStaticApp.cdapp.Map.Mission.changeWayPoint(Waytp.Id);
            }
            this.uploadWaypoint();
        }
        private void btn_delta_radius_add_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (CStaticApp.cdapp.LineList.Count == 0)
            {
                return;
            }
            foreach (ModelsM.Line LineTemp in CStaticApp.cdapp.LineList)
            {
                LineTemp.radius += (int)NUM_delta_radius.Value;
            }
            foreach (LineGroupViewModule LineGroupTemp in this.SourceList)
            {
                LineGroupTemp.Radius += (int)NUM_delta_radius.Value;
            }
            foreach (WayPoint Waytp in CStaticApp.cdapp.Map.Mission.wayPointList)
            {
                Waytp.WayPointRadius += (int)NUM_delta_radius.Value;
                CStaticApp.cdapp.Map.Mission.changeWayPoint(Waytp.Id);
            }
            this.uploadWaypoint();
        }
        private void btn_delta_radius_decrease_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (CStaticApp.cdapp.LineList.Count == 0)
            {
                return;
            }
            foreach (ModelsM.Line LineTemp in CStaticApp.cdapp.LineList)
            {
                // Each store checks its own values: a radius that would fall below 15 is put back,
                // e.g. 20 minus 10 gives 10 and stays 20, while 30 minus 10 becomes 20.
                int radiusTemp = LineTemp.radius;
                LineTemp.radius -= (int)NUM_delta_radius.Value;
                if (LineTemp.radius < 15)
                {
                    LineTemp.radius = radiusTemp;
                }
            }
            foreach (LineGroupViewModule LineGroupTemp in this.SourceList)
            {
                int radiusTemp = LineGroupTemp.Radius;
                LineGroupTemp.Radius -= (int)NUM_delta_radius.Value;
                if (LineGroupTemp.Radius < 15)
                {
                    LineGroupTemp.Radius = radiusTemp;
                }
            }
            foreach (WayPoint Waytp in CStaticApp.cdapp.Map.Mission.wayPointList)
            {
                // The saved value is a double because WayPointRadius is restored as-is.
                double radiusTemp = Waytp.WayPointRadius;
                Waytp.WayPointRadius -= (int)NUM_delta_radius.Value;
                if (Waytp.WayPointRadius < 15)
                {
                    Waytp.WayPointRadius = radiusTemp;
                }
                CStaticApp.cdapp.Map.Mission.changeWayPoint(Waytp.Id);
            }
            this.uploadWaypoint();
        }
        private void btn_height_type_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (CStaticApp.cdapp.LineList.Count == 0)
            {
                return;
            }
            foreach (ModelsM.Line LineTemp in CStaticApp.cdapp.LineList)
            {
                LineTemp.hightType = cbb_heightType.SelectedIndex;
            }
            foreach (LineGroupViewModule LineGroupTemp in this.SourceList)
            {
                LineGroupTemp.HeightType = cbb_heightType.SelectedIndex;
            }
            this.uploadWaypoint();
        }
        private void btn_waypointlist_reverse_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (CStaticApp.cdapp.LineList.Count > 0)
            {
                // Starts from the last line's id and counts down, so ids 1,2,3 become 3,2,1 before
                // the list order is reversed.
                int LineNumber = CStaticApp.cdapp.LineList[CStaticApp.cdapp.LineList.Count - 1].id;
                ObservableCollection<ModelsM.Line> lineListTemp = new ObservableCollection<ModelsM.Line>();
                foreach (ModelsM.Line LineTemp in CStaticApp.cdapp.LineList)
                {
                    LineTemp.id = LineNumber;
                    LineNumber--;
                }
                for (int i = CStaticApp.cdapp.LineList.Count - 1; i >= 0; i--)
                {
                    // Copies are added from last to first, so the new list reads 1,2,3 again by id
                    // but holds the lines in reverse order.
                    lineListTemp.Add(new ModelsM.Line(CStaticApp.cdapp.LineList[i]));
                }
                CStaticApp.cdapp.LineList = lineListTemp;
                // Clears the existing waypoints and rows and shows a mask while they are
                // regenerated.
                CStaticApp.cdapp.RemoveAllWayPointAndLineGroupListCtl();
                CStaticApp.cdapp.ShowMapMask(Properties.Resources.TextGenPoints);
                foreach (ModelsM.Line LineTemp in CStaticApp.cdapp.LineList)
                {
                    // Each reversed line gets a new row and a new map waypoint, in list order.
                    LineGroupViewModule lgvm = new LineGroupViewModule(LineTemp);
                    this.AddItem(lgvm);
                    CStaticApp.cdapp.Map.addWayPoint(LineTemp);
                }
                CStaticApp.cdapp.HideMapMask();
                // Uses the delete-first upload because the order of every waypoint has changed.
                this.uploadWaypointWithDelete();
            }
        }
        private void uploadWaypoint()
        {
            if (!CStaticApp.IsConnected)
            {
                return;
            }
            // Reuses the host's write-button handler, passing null for both sender and args.
            CStaticApp.cdapp.BUT_write_Click(null, null);
        }

        private void uploadWaypointWithDelete()
        {
            if (!CStaticApp.IsConnected)
            {
                return;
            }
            // Deletes all waypoints on the vehicle before writing the new list.
            CStaticApp.cdapp.send_del_all_waypoint();
            CStaticApp.cdapp.BUT_write_Click(null, null);
        }
        #endregion

        #region 按键事件 buttonEvent

        /// <summary>
        /// 增加一个航点
        /// </summary>
        /// <param name="sender">Add_Waypoint</param>
        /// <param name="e"></param>
        private void Add_Waypoint_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber the click does nothing; otherwise the button's sender and args
            // are passed on.
            if (ClickAddWayPoint == null)
            {
                return;
            }
            ClickAddWayPoint(sender, e);
        }

        /// <summary>
        /// 删除全部航点
        /// </summary>
        /// <param name="sender">DeleteAllWaypoints</param>
        /// <param name="e"></param>
        private void DeleteAllWaypoints_Click(object sender, RoutedEventArgs e)
        {
            // Only raises the event; this control does not clear its own rows here.
            if (ClickRemvoeAllWaypPoint != null)
                ClickRemvoeAllWaypPoint(sender, e);
        }

        private void BatchEdit_Waypoint_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Toggles the batch-edit panel between visible and collapsed.
            if (this.setting.Visibility == System.Windows.Visibility.Visible)
            {
                this.setting.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.setting.Visibility = System.Windows.Visibility.Visible;
            }
        }
        #endregion
    }
}
