/*
 * Edits a single loiter point: the control binds its fields to a LoiterPointViewModule and
 * forwards each field's events to it. While a field is being edited, handlers move the map's
 * loiterPointInfo marker as a preview. When a field loses focus or a combo box changes, the Line
 * held in pLine is updated, and before and after copies are kept in the static oldLine and
 * newLine. Sending happens in update_LostFocus, which acts only when need_to_send is true, and
 * OnLoiterDo is the handler that sets it. init must run before editing, since it loads pLine and
 * seeds both copies.
 */
using GMap.NET;
using log4net;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ModelsM;

using System.ComponentModel;
using UAV.Comms;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// LoiterPointUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class LoiterPointUserControl : UserControl
    {
        public LoiterPointViewModule SourceData
        {
            get { return this.sourceData; }
            set { this.sourceData = value; }
        }
        /// <summary>
        /// Created with the control so that the constructor can set DataContext and subscribe
        /// handlers to this instance straight after InitializeComponent.
        /// </summary>
        private LoiterPointViewModule sourceData = new LoiterPointViewModule();
        public LoiterPointUserControl()
        {
            InitializeComponent();

            this.DataContext = this.SourceData;

            // The view model's handlers take RoutedEventArgs while the input controls raise
            // EventHandler events, so they are forwarded here.
            header.MouseLeftButtonUp += sourceData.OnHeaderClick;
            btn_locate.Click += sourceData.OnIconLocateClick;
            btn_loiter_do.ClickEvent += sourceData.OnLoiterDo;
            cbb_heightType.SelectionChanged += sourceData.OnHeightTypeChanged;
            cbb_direction.SelectionChanged += sourceData.OnDirectionChanged;
            cbb_altitude.SelectionChanged += sourceData.OnAltitudeChanged;
            tb_lat.ValueChanged += (s, e) => sourceData.OnLatValueChanged(s, (RoutedEventArgs)e);
            tb_lat.ValueLostFocus += sourceData.OnLatLostFocus;
            tb_lng.ValueChanged += (s, e) => sourceData.OnLngValueChanged(s, (RoutedEventArgs)e);
            tb_lng.ValueLostFocus += sourceData.OnLngLostFocus;
            udb_height.ValueChanged += (s, e) => sourceData.OnHeightValueChanged(s, (RoutedEventArgs)e);
            udb_height.ValueLostFocus += sourceData.OnHeightValueLostFocus;
            udb_radius.ValueChanged += (s, e) => sourceData.OnRadiusValueChanged(s, (RoutedEventArgs)e);
            // Gaining focus stores the radius in RadiusOriginValue. The lost-focus handler uses
            // that value both to restore a refused radius and as the old radius in the history
            // pair.
            udb_radius.ValueGotFocus += sourceData.OnRadiusValueGotFocus;
            udb_radius.ValueLostFocus += sourceData.OnRadiusValueLostFocus;
        }
        /// <summary>
        /// Loads a Line into the view model. Call this before the user edits, because the handlers
        /// compare against, and write into, the Line it stores.
        /// </summary>
        public void init(Line l)
        {
            sourceData.init(l);
        }

        /// <summary>
        /// Sets only the bound properties, so the fields refresh through PropertyChanged while
        /// pLine and the oldLine/newLine pair are left as they were. The radius is stored without
        /// the under-20 check used on lost focus.
        /// </summary>
        public void changeLoiterPoint(double lat, double lng, int radius)
        {
            sourceData.Lat = lat;
            sourceData.Lng = lng;
            sourceData.Radius = radius;
        }
        public void changeLoiterPointLatLng(double lat, double lng)
        {
            sourceData.Lat = lat;
            sourceData.Lng = lng; 
        }
        #region console处理逻辑

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focus();
        }
        private void UserControl_GotFocus(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("UserControl_GotFocus");
          
        }
        #endregion
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Clips the control to a rectangle of its new size with corners rounded by 8 units.
            // Rebuilding the clip on every size change keeps the rounded edge matching the current
            // bounds.
            Rect rect = new Rect(e.NewSize);
            RectangleGeometry rg = new RectangleGeometry(rect, 8, 8);
            ((UIElement)sender).Clip = rg;
        }
    }
    #region RowItems

    /// <summary>
    /// 单个航点等出作为一行的数据子项
    /// </summary>
    public class LoiterPointViewModule : INotifyPropertyChanged
    {
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for bindings; with no subscribers it does nothing.
        /// </summary>
        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Static scratch Line shared by every view model. The latitude, longitude and height
        /// previews write rounded values here, never into pLine.
        /// </summary>
        private static Line line = new Line();
        /// <summary>
        /// Starts true; OnHeaderClick toggles it.
        /// </summary>
        private bool isSelected = true;
        /// <summary>
        /// The stored loiter point. Lost-focus and selection handlers write into it and copy it
        /// before and after each change.
        /// </summary>
        private Line pLine = new Line();

        /// <summary>
        /// 存放之前的航点信息
        /// </summary>
        public static Line oldLine;
        /// <summary>
        /// Copy of pLine taken after a change; together with oldLine it forms the pair that
        /// update_LostFocus stores in history. Both fields are static, so all instances share one
        /// pair.
        /// </summary>
        public static Line newLine;
        /// <summary>
        /// 是否需要向飞控发送航点数据
        /// </summary>
        public bool need_to_send = false;
       

        #region 航点属性
        private int direction;
        public int Direction
        {
            get { return this.direction; }
            set { this.direction = value; OnPropertyChanged("Direction"); }
        }
        /// <summary>
        /// 航点高度
        /// </summary>
        private int altitude;
        public int Altitude
        {
            get { return this.altitude; }
            set { this.altitude = value; OnPropertyChanged("Altitude"); }
        }

        private int radius;
        public int Radius
        {
            get { return this.radius; }
            set { this.radius = value; OnPropertyChanged("Radius"); }
        }
        /// <summary>
        /// 纬度
        /// </summary>
        private double lat;
        public double Lat
        {
            get { return this.lat; }
            set { this.lat = value; OnPropertyChanged("Lat");}
        }
        /// <summary>
        /// 经度
        /// </summary>
        private double lng;
        public double Lng
        {
            get { return this.lng; }
            set { this.lng = value; OnPropertyChanged("Lng"); }
        }
        /// <summary>
        /// 航点类型
        /// </summary>
        private int id;
        public int Id
        {
            get { return this.id; }
            set { this.id = value; OnPropertyChanged("Id"); }
        }
        private int height;
        public int Height
        {
            get { return this.height; }
            set { this.height = value; OnPropertyChanged("Height"); }
        }
        private int heightType;
        public int HeightType
        {
            get { return this.heightType; }
            set { this.heightType = value; OnPropertyChanged("HeightType"); }
        }
        private int action;
        public int Action
        {
            get { return this.action; }
            set { this.action = value; OnPropertyChanged("Action"); }
        }
        private bool autoNext;
        public bool AutoNext
        {
            get { return this.autoNext; }
            set { this.autoNext = value; OnPropertyChanged("AutoNext"); }
        }
        public bool IsSelected
        {
            get { return this.isSelected; }
            set { this.isSelected = value; OnPropertyChanged("IsSelected"); }
        }
        #endregion
        public Line PLine
        {
            get { return this.pLine; }
            set { this.pLine = value; }
        }
        /// <summary>
        /// Radius as it was when the radius field gained focus.
        /// </summary>
        private int radiusOriginValue;
        public int RadiusOriginValue
        {
            get { return this.radiusOriginValue; }
            set { this.radiusOriginValue = value; }
        }
        #region for command operation
        public LoiterPointViewModule() { }
        #endregion

        #region Method
       /// <summary>
       /// 初始化航点信息
       /// </summary>
       /// <param name="l"></param>
        public void init(Line l)
        {
            // pLine keeps the given Line, while oldLine and newLine start as separate copies of
            // it, so the first edit is compared against the loaded values.
            this.pLine = l;
            LoiterPointViewModule.oldLine = new Line(this.pLine);
            LoiterPointViewModule.newLine = new Line(this.pLine);
            
            this.Height = l.hight;

            this.Radius = l.radius;
            this.Direction = l.direction;
            // Coordinates are stored as strings on Line; double.Parse throws a FormatException if
            // they are not numeric in the current culture.
            this.Lat = double.Parse(l.lat);
            this.Lng = double.Parse(l.lng);
            this.Altitude = l.altitude;
            this.HeightType = l.hightType;
            this.Id = l.id;
        }

        /// <summary>
        /// 更新航点信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void update_LostFocus(object sender, EventArgs e)
        {
            // Runs only after OnLoiterDo has set the flag. Every other handler clears the flag
            // before calling, so their calls return here without sending. The history item is
            // added before updateLoiterPoint runs, a false result leads to Undo(false), and the
            // flag is cleared in either case.
            if (this.need_to_send == true)
            {
                CStaticApp.cdapp.History.addHistoryItem(OperationHistory.OperationObject.LoiterPoint, OperationHistory.OperationType.CHANGE, new Line(LoiterPointViewModule.oldLine),new Line(LoiterPointViewModule.newLine));
                bool b = CStaticApp.cdapp.updateLoiterPoint(false);
                if (!b) CStaticApp.cdapp.Undo(false);
                this.need_to_send = false;
            }
        }
        /// <summary>
        /// 高度类型改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnHeightTypeChanged(object sender, RoutedEventArgs e)
        {
            // Only a change made while the combo box has focus counts, so selection changes made
            // from code, such as those init causes, are ignored.
            if (!((FrameworkElement)e.Source).IsFocused) return;

            int newHeightType = this.HeightType;
            // An unchanged value returns before the snapshots are touched.
            if (this.pLine.hightType == newHeightType) return;

            LoiterPointViewModule.oldLine = new Line(this.pLine);
            this.pLine.hightType = newHeightType;
            LoiterPointViewModule.newLine = new Line(this.pLine);

            this.need_to_send = false;
            update_LostFocus(null, null);
        }
        /// <summary>
        /// 旋转方向
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnDirectionChanged(object sender, RoutedEventArgs e)
        {
            if (!((FrameworkElement)e.Source).IsFocused) return;
           
            int newDirection = this.Direction;
            if (this.pLine.direction == newDirection) return;

            LoiterPointViewModule.oldLine = new Line(this.pLine);
            this.pLine.direction = newDirection;
            LoiterPointViewModule.newLine = new Line(this.pLine);
            // Maps the stored direction to the marker's turning sign: 0 becomes -1 and any other
            // value becomes 1.
            CStaticApp.cdapp.Map.Mission.loiterPointInfo.Direction = this.pLine.direction == 0 ? -1 : 1;
            this.need_to_send = false;
            update_LostFocus(null, null);
        }
        /// <summary>
        /// 高度改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnAltitudeChanged(object sender, RoutedEventArgs e)
        {
            if (!((FrameworkElement)e.Source).IsFocused) return;

            int newAltitude = this.Altitude;
            if (this.pLine.altitude == newAltitude) return;

            LoiterPointViewModule.oldLine = new Line(this.pLine);
            this.pLine.altitude = newAltitude;
            LoiterPointViewModule.newLine = new Line(this.pLine);

            this.need_to_send = false;
            update_LostFocus(null, null);
        }
        /// <summary>
        /// 纬度改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnLatValueChanged(object sender, RoutedEventArgs e)
        {
            if (!((FrameworkElement)e.Source).IsFocused) return;

            double lat = this.Lat;
            // Rounds to seven decimals through the string format, and the result is parsed back
            // for the marker. For example, 30.12345678 becomes "30.1234568".
            line.lat = lat.ToString("0.0000000");

            // The preview pairs the live latitude with the longitude already stored in pLine;
            // pLine.lat itself changes only in OnLatLostFocus.
            CStaticApp.cdapp.Map.Mission.loiterPointInfo.Position = new PointLatLng(double.Parse(line.lat), double.Parse(this.pLine.lng));
        }
        /// <summary>
        /// 经度改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnLngValueChanged(object sender, RoutedEventArgs e)
        {
            if (!((FrameworkElement)e.Source).IsFocused) return;

            double lng = this.Lng;
            line.lng = lng.ToString("0.0000000");


            // Mirrors the latitude preview: the live longitude is paired with the stored latitude
            // from pLine.
            CStaticApp.cdapp.Map.Mission.loiterPointInfo.Position = new PointLatLng(double.Parse(this.pLine.lat), double.Parse(line.lng));
        }
        /// <summary>
        /// 执行动作改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnActionChanged(object sender, RoutedEventArgs e)
        {
        }

        public void OnHeaderClick(object sender, RoutedEventArgs e)
        {
            this.IsSelected = !this.IsSelected;
        }
        /// <summary>
        /// 高度改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnHeightValueChanged(object sender, RoutedEventArgs e)
        {
            if (!((FrameworkElement)e.Source).IsFocused) return;

            double mine_height = this.Height;

            try
            {
                // The marker's altitude follows each focused edit; pLine.hight is written only in
                // OnHeightValueLostFocus.
                line.hight = (int)mine_height;
                CStaticApp.cdapp.Map.Mission.loiterPointInfo.Alt = line.hight;
                this.need_to_send = false;
                update_LostFocus(null, null);
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show(Properties.Resources.TextEnterCorrectData);
            }
        }
        public void OnHeightValueLostFocus(object sender, EventArgs e)
        {
            // If the field still matches the stored height, only the marker's altitude is
            // re-synced and no snapshot pair is made.
            if (Height == this.pLine.hight)
            {
                if (Height != pLine.hight) pLine.hight = Height;

                CStaticApp.cdapp.Map.Mission.loiterPointInfo.Alt = this.pLine.hight;
                return;
            }

            LoiterPointViewModule.oldLine = new Line(this.pLine);
            // Takes the height from Height, the value entered in the field.
            pLine.hight = this.Height;
            LoiterPointViewModule.newLine = new Line(this.pLine);
           

            CStaticApp.cdapp.Map.Mission.loiterPointInfo.Alt = this.pLine.hight;

            // The snapshots are compared so that only a real height change is recorded.
            if (LoiterPointViewModule.oldLine.hight != LoiterPointViewModule.newLine.hight)
            {
                this.need_to_send = false;
                update_LostFocus(null, null);
            }

        }
        /// <summary>
        /// 半径改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnRadiusValueChanged(object sender, RoutedEventArgs e)
        {
            if (!((FrameworkElement)e.Source).IsFocused) return;

            try
            {
                // Only the marker previews the radius; pLine.radius is written when the field
                // loses focus.
                CStaticApp.cdapp.Map.Mission.loiterPointInfo.Radius = Radius; 
            }
            catch (Exception)
            {
            }
        }
        public void OnRadiusValueGotFocus(object sender, EventArgs e)
        {
            this.RadiusOriginValue = this.Radius;
        }
        public void OnRadiusValueLostFocus(object sender, EventArgs e)
        {
            try
            {
                // Radii below 20 need confirmation. The dialog's default button is the second one,
                // No.
                if (this.Radius < 20)
                {
                    System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.YesNo;
                    System.Windows.Forms.MessageBoxIcon icon = System.Windows.Forms.MessageBoxIcon.Exclamation;
                    System.Windows.Forms.MessageBoxDefaultButton defaultButton = System.Windows.Forms.MessageBoxDefaultButton.Button2;
                    System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(Properties.Resources.TextAskRadius, Properties.Resources.TextWarning, buttons, icon, defaultButton);

                    // Any answer other than Yes restores the radius captured on focus, in both the
                    // field and the marker, and records nothing.
                    if (result != System.Windows.Forms.DialogResult.Yes)
                    {
                        this.Radius = this.RadiusOriginValue;
                        CStaticApp.cdapp.Map.Mission.loiterPointInfo.Radius = Radius;
                        return;
                    }
                }

               
                LoiterPointViewModule.oldLine = new Line(this.pLine);
                // pLine.radius is not touched while the user types, but oldLine takes the
                // focus-time value explicitly. Example: focus at 50, typed 15, answered Yes gives
                // oldLine.radius 50 and newLine.radius 15, so the pair differs and is passed on.
                oldLine.radius = RadiusOriginValue;

                pLine.radius = this.Radius;
                LoiterPointViewModule.newLine = new Line(this.pLine);

                // Leaving the field without changing the value gives equal radii, and the call is
                // skipped.
                if (LoiterPointViewModule.oldLine.radius != LoiterPointViewModule.newLine.radius)
                {
                    this.need_to_send = false;
                    update_LostFocus(null, null);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 纬度改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnLatLostFocus(object sender, EventArgs e)
        {
           
            // Unlike the height and radius handlers, this one makes no equality check, so each
            // loss of focus builds a fresh pair even when the latitude is unchanged.
            LoiterPointViewModule.oldLine = new Line(this.pLine);
            this.pLine.lat = this.Lat.ToString("0.0000000");
            LoiterPointViewModule.newLine = new Line(this.pLine);
            this.need_to_send = false;
            update_LostFocus(null, null);
        }
        /// <summary>
        /// 经度改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnLngLostFocus(object sender, EventArgs e)
        {
            LoiterPointViewModule.oldLine = new Line(this.pLine);
            // Stores the longitude rounded to seven decimals, in the same format the preview uses.
            this.pLine.lng = this.Lng.ToString("0.0000000");
            LoiterPointViewModule.newLine = new Line(this.pLine);

            this.need_to_send = false;
            update_LostFocus(null, null);
        }

        public void OnLoiterDo(object sender, RoutedEventArgs e)
        {
            // The only place that sets the flag, so the pair last stored in oldLine and newLine is
            // recorded and sent.
            this.need_to_send = true;
            update_LostFocus(null, null);
        }

        public void OnLocate(object sender, RoutedEventArgs e)
        {
            CStaticApp.cdapp.Map.locate_point(65532);
            // The event is marked handled after the map locates the point, so routing stops here.
            // A null argument is accepted for calls made from code.
            if (e != null) e.Handled = true;
        }


        #endregion


        public void OnIconLocateClick(object sender, EventArgs e)
        {
            CStaticApp.cdapp.Map.locate_point(65532);
            // This handler is subscribed to a Click that supplies EventArgs, so Handled is set
            // only after checking that the args are routed.
            if (e is RoutedEventArgs) ((RoutedEventArgs)e).Handled = true;
        }
    }
    #endregion
}
