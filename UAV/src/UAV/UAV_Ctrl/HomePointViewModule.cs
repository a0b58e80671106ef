/*
 * Holds the editable values of a home/landing LandLine for a bound view and turns the view's edits
 * into recorded, sent changes. Each notifying property raises PropertyChanged on set. The
 * ValueChanged handlers act only while their control has focus: they stage the number in the
 * static line and push it into Mission.homeInfo so the map redraws at once. The LostFocus and
 * type-change handlers compare against pLine, snapshot it into oldLine, write the value into pLine
 * and snapshot newLine. They then set need_to_send and call an update*_LostFocus method, which
 * adds a history item, sends through cdapp and calls Undo(false) on failure.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace UAV.UAV_Ctrl{
    /// <summary>
    /// PropertyChanged is raised by hand from each setter; PLine and RadiusOriginValue are the only
    /// public properties whose setters raise no notification.
    /// </summary>
    public class HomePointViewModule : INotifyPropertyChanged{
        /// <summary>
        /// Static, so one value is shared by every instance: the state of pLine just before the
        /// latest committed edit. Each committing handler overwrites it, and the update*_LostFocus
        /// methods build new LandLine objects from it for the history item.
        /// </summary>
        public static UAV.valrelio.LandLine oldLine;
        /// <summary>
        /// Static partner of oldLine: the state of pLine right after the edit, captured before the
        /// send is attempted.
        /// </summary>
        public static UAV.valrelio.LandLine newLine;
        
        /// <summary>
        /// Gate for the update*_LostFocus methods: they do nothing unless it is true, and each
        /// resets it to false after an attempt, whether the send succeeded or Undo(false) was
        /// called. Committing handlers set it right before calling them.
        /// </summary>
        public bool need_to_send = false;
        /// <summary>
        /// 私有变量
        /// </summary>
        private bool viewAdvance;
        private int direction;
        private int altitude;
        private int radius;
        private double lat;
        private double lng;
        private double landingLoiterPointLat;
        private double landingLoiterPointLng;
        private int landingLoiterPointHeight;
        private int id;
        private int height;
        private int heightType;
        private int landingLoiterPointRadius;
        private int landingLoiterPointDistance;
        private int parachuteeHeight;
        private int parachuteeheightType;
        private int landingLoiterPointHeightType;
        private float landApprochSpeed;
        private double landingLoiterPointBearing;
        int action;
        bool autoNext;
        /// <summary>
        /// The three section flags start true and are flipped only by the header click handlers
        /// below.
        /// </summary>
        bool isLandingPointSelected = true;
        bool isLandingLoiterSelected = true;
        bool isLandingSettingSelected = true;
        /// <summary>
        /// The LandLine being edited in place. Every handler below dereferences it, so PLine must
        /// be assigned before the view raises any event.
        /// </summary>
        UAV.valrelio.LandLine pLine = null; 
        /// <summary>
        /// Static staging LandLine shared by all instances. ValueChanged handlers write the typed
        /// value here for the map preview. The loiter height, loiter distance and parachute height
        /// commit handlers read the value to commit from here rather than from their property.
        /// </summary>
        public static UAV.valrelio.LandLine line = new UAV.valrelio.LandLine();
        /// <summary>
        /// Radius captured when a radius field gains focus, used to restore the field if a small
        /// radius is declined. Both got-focus handlers write it, so it holds the value of whichever
        /// radius field was focused last.
        /// </summary>
        private int radiusOriginValue;
        /// <summary>
        /// 公开属性
        /// </summary>
        /// 
        public bool isSendChange = true;//限制match_status函数内触发更改事件

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// ONPROPERTYCHANGED
        /// </summary>
        /// <param name="propertyName"></param>
        protected internal virtual void OnPropertyChanged(string propertyName){
            if (PropertyChanged != null){
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public bool ViewAdvance{
            get{
                return viewAdvance;
            }
            set{
                this.viewAdvance = value;
                OnPropertyChanged("ViewAdvance");
            }
        }

        public int Direction{
            get{
                return direction;
            }
            set{
                this.direction = value;
                OnPropertyChanged("Direction");
            }
        }

        public int Altitude{
            get{
                return altitude;
            }
            set{
                this.altitude = value;
                OnPropertyChanged("Altitude");
            }
        }

        public int Radius{
            get{
                return radius;
            }
            set{
                this.radius = value;
                OnPropertyChanged("Radius");
            }
        }

        public double Lat{
            get{
                return lat;
            }
            set{
                this.lat = value;
                OnPropertyChanged("Lat");
            }
        }

        public double Lng{
            get{
                return lng;
            }
            set{
                this.lng = value;
                OnPropertyChanged("Lng");
            }    
        }
        
        public double LandingLoiterPointLat{
            get{
                return landingLoiterPointLat;
            }
            set{
                landingLoiterPointLat = value;
                OnPropertyChanged("LandingLoiterPointLat");
            }
        }

        public double LandingLoiterPointLng{
            get{
                return landingLoiterPointLng;
            }
            set{
                landingLoiterPointLng = value;
                OnPropertyChanged("LandingLoiterPointLng");
            }
        }

        public int LandingLoiterPointHeight{
            get{
                return landingLoiterPointHeight;
            }
            set{
                landingLoiterPointHeight = value;
                OnPropertyChanged("LandingLoiterPointHeight");
            }
        }

        public int Id{
            get{
                return id;
            }
            set{
                this.id = value;
                OnPropertyChanged("Id");
            }
        }

        public int Height{
            get{
                return height;
            }
            set{
                this.height = value;
                OnPropertyChanged("Height");
            }
        }

        /// <summary>
        /// HeightType, LandingLoiterPointHeightType and ParachuteeHeightType are the values the
        /// matching type-change handlers compare with pLine.
        /// </summary>
        public int HeightType{
            get{
                return heightType;
            }
            set{
                heightType = value;
                OnPropertyChanged("HeightType");
            }
        }

        public int LandingLoiterPointRadius{
            get{
                return landingLoiterPointRadius;
            }
            set{
                landingLoiterPointRadius = value;
                OnPropertyChanged("LandingLoiterPointRadius");
            }
        }

        public int LandingLoiterPointDistance{
            get{
                return landingLoiterPointDistance;
            }
            set{
                landingLoiterPointDistance = value;
                OnPropertyChanged("LandingLoiterPointDistance");
            }
        }

        public int ParachuteeHeight{
            get{
                return parachuteeHeight;
            }
            set{
                parachuteeHeight = value;
                OnPropertyChanged("ParachuteeHeight");
            }
        }

        /// <summary>
        /// Backed by parachuteeheightType (lower-case h), the field that
        /// OnParachuteeHeightTypeChanged reads directly.
        /// </summary>
        public int ParachuteeHeightType{
            get{
                return parachuteeheightType;
            }
            set{
                parachuteeheightType = value;
                OnPropertyChanged("ParachuteeHeightType");
            }
        }

        public int LandingLoiterPointHeightType{
            get{
                return landingLoiterPointHeightType;
            }
            set{
                landingLoiterPointHeightType = value;
                OnPropertyChanged("LandingLoiterPointHeightType");
            }
        }

        public float LandApprochSpeed{
            get{
                return landApprochSpeed;
            }
            set{
                landApprochSpeed = value;
                OnPropertyChanged("LandApprochSpeed");
            }
        }

        public double LandingLoiterPointBearing
        {
            get { 
                return landingLoiterPointBearing; 
            }
            set {
                this.landingLoiterPointBearing = value;
                OnPropertyChanged("LandingLoiterPointBearing");
            }
        }

        public int Action{
            get {
                return action;
            }
            set {
                action = value;
                OnPropertyChanged("Action");
            }
        }

        public bool AutoNext
        {
            get{
                return autoNext;
            }
            set{
                autoNext = value;
                OnPropertyChanged("AutoNext");
            }
        }

        public bool IsLandingPointSelected
        {
            get{
                return isLandingPointSelected;
            }
            set{
                isLandingPointSelected = value;
                OnPropertyChanged("IsLandingPointSelected");
            }
        }

        public bool IsLandingLoiterPointSelected
        {
            get{
                return isLandingLoiterSelected;
            }
            set{
                isLandingLoiterSelected = value;
                OnPropertyChanged("IsLandingLoiterPointSelected");
            }
        }

        public bool IsLandingSettingSelected
        {
            get{
                return isLandingSettingSelected;
            }
            set{
                isLandingSettingSelected = value;
                OnPropertyChanged("IsLandingSettingSelected");
            }
        }

        /// <summary>
        /// Plain accessor: assigning a new LandLine here raises no notification and does not by
        /// itself change any of the notifying properties above.
        /// </summary>
        public UAV.valrelio.LandLine PLine {
            get { return pLine; }
            set { pLine = value; }
        }

        public int RadiusOriginValue {
            get { return radiusOriginValue; }
            set { radiusOriginValue = value; }
        }
        
        public HomePointViewModule(){
            
        }
        
        /// <summary>
        /// Commits a staged change. It records a HomePoint CHANGE history item from oldLine to
        /// newLine and then calls cdapp.updateHome(); a false result calls Undo(false). The item is
        /// added before sending, so it already exists when Undo(false) runs. Handlers call this
        /// directly with null arguments, and neither argument is read.
        /// </summary>
        public void updateHome_LostFocus(object sender,EventArgs e)
        {
            if (need_to_send)
            {
                CStaticApp.cdapp.History.addHistoryItem(OperationHistory.OperationObject.HomePoint,
                    OperationHistory.OperationType.CHANGE, new UAV.valrelio.LandLine(oldLine), new UAV.valrelio.LandLine(newLine));

                bool flag = CStaticApp.cdapp.updateHome();
                if (!flag)
                    CStaticApp.cdapp.Undo(false);
                need_to_send = false;
            }
        }

        /// <summary>
        /// Same sequence as updateHome_LostFocus, but the send goes through
        /// updateParachuteeHeight() alone; only the parachute height commit calls it.
        /// </summary>
        public void updateParachuteHeight_LostFocus(object sender, EventArgs e)
        {
            if (need_to_send)
            {
                CStaticApp.cdapp.History.addHistoryItem(OperationHistory.OperationObject.HomePoint,
                    OperationHistory.OperationType.CHANGE, new UAV.valrelio.LandLine(oldLine), new UAV.valrelio.LandLine(newLine));
                bool flag = CStaticApp.cdapp.updateParachuteeHeight();
                if (!flag)
                    CStaticApp.cdapp.Undo(false);
                need_to_send = false;
            }
        }

        /// <summary>
        /// Two-step send: updateLandingLoiterPointDistance() first, and updateHome() only if that
        /// returned true. flag_sec starts false, so a skipped second step also counts as failure:
        /// true then false, or false with the second step skipped, both end in a single
        /// Undo(false).
        /// </summary>
        public void updateLandingLoiterPointDistance_LostFocus(object sender, EventArgs e)
        {
            if (need_to_send)
            {
                CStaticApp.cdapp.History.addHistoryItem(OperationHistory.OperationObject.HomePoint,
                    OperationHistory.OperationType.CHANGE, new UAV.valrelio.LandLine(oldLine), new UAV.valrelio.LandLine(newLine));
                bool flag = CStaticApp.cdapp.updateLandingLoiterPointDistance();
                bool flag_sec = false;
                if (flag)
                    flag_sec = CStaticApp.cdapp.updateHome();
                if(!flag || !flag_sec)
                    CStaticApp.cdapp.Undo(false);
                need_to_send = false;
            }
        }

        /// <summary>
        /// Same two-step send as the distance version, with updateLandApprochSpeed() as the first
        /// step and updateHome() as the second.
        /// </summary>
        public void updateLandApprochSpeed_LostFocus(object sender, EventArgs e)
        {
            if (need_to_send)
            {
                CStaticApp.cdapp.History.addHistoryItem(OperationHistory.OperationObject.HomePoint,
                    OperationHistory.OperationType.CHANGE, new UAV.valrelio.LandLine(oldLine), new UAV.valrelio.LandLine(newLine));
                bool flag = CStaticApp.cdapp.updateLandApprochSpeed();
                bool flag_sec = false;
                if (flag)
                    flag_sec = CStaticApp.cdapp.updateHome();
                if (!flag || !flag_sec)
                    CStaticApp.cdapp.Undo(false);
                need_to_send = false;
            }
        }

        /// <summary>
        /// Handles the home height-type selector. The focus check ignores changes raised while the
        /// control is unfocused, such as values pushed in through binding. Re-selecting the type
        /// pLine already has returns early, so no history item or send happens.
        /// </summary>
        public void OnHeightTypeChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
                return;
            int v = HeightType;
            if (pLine.hightType == v) 
                return;
            // Snapshot, mutate, snapshot: oldLine must be taken before pLine changes and newLine
            // after, or the two history entries would hold the same value.
            oldLine = new UAV.valrelio.LandLine(pLine);
            pLine.hightType = v;
            newLine = new UAV.valrelio.LandLine(pLine);

            need_to_send = true;
            updateHome_LostFocus(null, null);
        }

        /// <summary>
        /// Same pattern as OnHeightTypeChanged for the loiter point height type; it reads the
        /// backing field, which always holds the property's value.
        /// </summary>
        public void OnLandingLoiterPointHeightTypeChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
                return;
            int v = landingLoiterPointHeightType;
            if (pLine.landingLoiterPointHeightType == v) 
                return;
            oldLine = new UAV.valrelio.LandLine(pLine);
            pLine.landingLoiterPointHeightType = v;
            newLine = new UAV.valrelio.LandLine(pLine);

            need_to_send = true;
            updateHome_LostFocus(null, null);
        }

        /// <summary>
        /// Same pattern for the parachute height type, again reading the backing field.
        /// </summary>
        public void OnParachuteeHeightTypeChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
                return;
            int v = parachuteeheightType;
            if (pLine.parachuteeheightType == v) 
                return;
            oldLine = new UAV.valrelio.LandLine(pLine);
            pLine.parachuteeheightType = v;
            newLine = new UAV.valrelio.LandLine(pLine);

            need_to_send = true;
            updateHome_LostFocus(null, null);
        }

        /// <summary>
        /// Commits a direction change and, unlike the other type handlers, also updates the map
        /// before sending.
        /// </summary>
        public void OnDirectionChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
                return;
            int v = Direction;
            if (pLine.direction == v) 
                return;
            oldLine = new UAV.valrelio.LandLine(pLine);
            pLine.direction = v;
            newLine = new UAV.valrelio.LandLine(pLine);
            
            // Maps the stored direction for homeInfo: 0 becomes -1 and any other value becomes 1,
            // so for example 1 and 2 both give 1.
            CStaticApp.cdapp.Map.Mission.homeInfo.Direction = (pLine.direction == 0) ? -1 : 1;
            // With waypoints present the path is redrawn through homeInfo, otherwise through
            // startPointInfo; the landing path is redrawn in both cases.
            if (CStaticApp.cdapp.Map.Mission.wayPointList.Count > 0)
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
            else
                CStaticApp.cdapp.Map.Mission.startPointInfo.reDrawPath();
            CStaticApp.cdapp.Map.Mission.homeInfo.reDrawLandingPath(false);

            need_to_send = true;
            updateHome_LostFocus(null, null);
        }

        /// <summary>
        /// Commits an altitude change with the same focus check, early return on equal value and
        /// snapshot sequence as the type handlers.
        /// </summary>
        public void OnAltitudeChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
                return;
            int v = Altitude;
            if (pLine.altitude == v) 
                return;
            oldLine = new UAV.valrelio.LandLine(pLine);
            pLine.altitude = v;
            newLine = new UAV.valrelio.LandLine(pLine);

            need_to_send = true;
            updateHome_LostFocus(null, null);
        }

        public void OnActionChanged(object sender, System.Windows.RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Toggles the flag; the setter raises the notification the view binds to.
        /// </summary>
        public void OnLandingPointHeaderClick(object sender, System.Windows.RoutedEventArgs e)
        {
            IsLandingPointSelected = !IsLandingPointSelected;
        }

        public void OnLandingLoiterPointHeaderClick(object sender, System.Windows.RoutedEventArgs e)
        {
            IsLandingLoiterPointSelected = !IsLandingLoiterPointSelected;
        }

        public void OnLandingSettingHeaderClick(object sender, System.Windows.RoutedEventArgs e)
        {
            IsLandingSettingSelected = !IsLandingSettingSelected;
        }


        /// <summary>
        /// Preview only: stages the height in the static line and sets homeInfo.Alt, without
        /// touching pLine or sending. Committing happens in OnHeightValueLostFocus. Height is
        /// widened to double and cast back, so the int value is unchanged.
        /// </summary>
        public void OnHeightValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
                return;
            double h = Height;
            try
            {
                line.hight = (int)h;
                CStaticApp.cdapp.Map.Mission.homeInfo.Alt = line.hight;
            }
            catch (Exception) {
                MessageBox.Show(Properties.Resources.TextEnterCorrectData);
            }
        }

        /// <summary>
        /// Commits the home height when the field loses focus; no focus check is needed here. When
        /// the field equals pLine.hight nothing is sent, but homeInfo.Alt is set again from pLine
        /// and the path redrawn, so the map matches the committed value.
        /// </summary>
        public void OnHeightValueLostFocus(object sender, EventArgs e)
        {
            if(Height == pLine.hight){
                if(Height != pLine.hight)
                    pLine.hight = Height;
                CStaticApp.cdapp.Map.Mission.homeInfo.Alt = pLine.hight;
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
                return;
            }
            oldLine = new UAV.valrelio.LandLine(pLine);
            // Takes the value from Height, the value entered in the field.
            pLine.hight = Height;
            newLine = new UAV.valrelio.LandLine(pLine);
            CStaticApp.cdapp.Map.Mission.homeInfo.Alt = pLine.hight;
            CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
            
            if (oldLine.hight != newLine.hight)
            {
                need_to_send = true;
                updateHome_LostFocus(null, null);
            }
        }

        /// <summary>
        /// Preview for the loiter point height: stages it in the static line and pushes it to
        /// homeInfo, with no redraw here.
        /// </summary>
        public void OnLandingLoiterPointHeightValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
                return;
            double h = LandingLoiterPointHeight;
            try
            {
                line.landingLoiterPointHeight = (int)h;
                CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointHeight = line.landingLoiterPointHeight;
            }
            catch (Exception) {
                MessageBox.Show(Properties.Resources.TextEnterCorrectData);
            }
        }

        /// <summary>
        /// Commits the loiter point height. When the field equals pLine, homeInfo is set from pLine
        /// and redrawn, and nothing is sent.
        /// </summary>
        public void OnLandingLoiterPointHeightValueLostFocus(object sender, EventArgs e)
        {
            if(LandingLoiterPointHeight == pLine.landingLoiterPointHeight){
                if(LandingLoiterPointHeight != pLine.landingLoiterPointHeight)
                    pLine.landingLoiterPointHeight = LandingLoiterPointHeight;
                CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointHeight = pLine.landingLoiterPointHeight;
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
                return;
            }
            oldLine = new UAV.valrelio.LandLine(pLine);
            // The committed value is copied from the static line, which
            // OnLandingLoiterPointHeightValueChanged fills while the field is focused.
            pLine.landingLoiterPointHeight = line.landingLoiterPointHeight;
            newLine = new UAV.valrelio.LandLine(pLine);
            CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointHeight = pLine.landingLoiterPointHeight;
            CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
            
            if (oldLine.landingLoiterPointHeight != newLine.landingLoiterPointHeight)
            {
                need_to_send = true;
                updateHome_LostFocus(null, null);
            }
        }

        /// <summary>
        /// Preview for the home radius: stages it, pushes it to homeInfo.HomeRadius and redraws.
        /// Any exception is caught and dropped without a message.
        /// </summary>
        public void OnRadiusValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
                return;
            try
            {
                int r = Radius;
                line.radius = r;
                CStaticApp.cdapp.Map.Mission.homeInfo.HomeRadius = line.radius;
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
            }
            catch (Exception){}
        }

        /// <summary>
        /// Remembers the radius before editing so a declined warning can put it back.
        /// </summary>
        public void OnRadiusValueGotFocus(object sender, EventArgs e)
        {
            RadiusOriginValue = Radius;
        }

        /// <summary>
        /// Commits the home radius. An unchanged value only re-applies pLine.radius to the map and
        /// returns.
        /// </summary>
        public void OnRadiusValueLostFocus(object sender, EventArgs e)
        {
            //半径值改变
            if(Radius == pLine.radius){         //若改后的半径值等于原始缓存半径值，则不执行改变
                if(Radius != pLine.radius)
                    pLine.radius = Radius;
                CStaticApp.cdapp.Map.Mission.homeInfo.HomeRadius = pLine.radius;
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
                return;
            }
            try
            {
                // Values under 20 ask for confirmation, with No as the default button. For
                // example, focus at 50 and type 10: any answer but Yes sets Radius back to 50,
                // redraws from the unchanged pLine.radius and sends nothing; Yes stores 10 and
                // sends. A value of exactly 20 passes without a prompt.
                if(Radius < 20){
                    MessageBoxButtons messButton = MessageBoxButtons.YesNo;
                    MessageBoxIcon messIcon = MessageBoxIcon.Warning;
                    MessageBoxDefaultButton messDB = MessageBoxDefaultButton.Button2;
                    DialogResult dr = MessageBox.Show(Properties.Resources.TextAskRadius, Properties.Resources.TextWarning,
                        messButton, messIcon, messDB);
                    if(dr != DialogResult.Yes){     //若选择否则取消改变
                        Radius = RadiusOriginValue;
                        CStaticApp.cdapp.Map.Mission.homeInfo.HomeRadius = pLine.radius;
                        CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
                        return;
                    }
                }
                // Reached for a value of 20 or more, or for a smaller value the user accepted.
                oldLine = new UAV.valrelio.LandLine(pLine);
                pLine.radius = Radius;
                newLine = new UAV.valrelio.LandLine(pLine);
                CStaticApp.cdapp.Map.Mission.homeInfo.HomeRadius = pLine.radius;
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
                
                if (oldLine.radius != newLine.radius)
                {
                    need_to_send = true;
                    updateHome_LostFocus(null, null);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Preview for the loiter point radius; when the mission has no waypoints the start point
        /// path is redrawn as well as the home path.
        /// </summary>
        public void OnLandingLoiterPointRadiusValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
                return;
            try
            {
                int r = LandingLoiterPointRadius;
                line.landingLoiterPointRadius = r;
                CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointRadius = line.landingLoiterPointRadius;
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
                if (CStaticApp.cdapp.Map.Mission.wayPointList.Count == 0)
                    CStaticApp.cdapp.Map.Mission.startPointInfo.reDrawPath();
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Shares RadiusOriginValue with the home radius field; only the field currently focused
        /// writes it.
        /// </summary>
        public void OnLandingLoiterPointRadiusValueGotFocus(object sender, EventArgs e)
        {
            RadiusOriginValue = LandingLoiterPointRadius;
        }

        /// <summary>
        /// Same confirm-under-20 flow as OnRadiusValueLostFocus, applied to the loiter point
        /// radius: a declined prompt restores RadiusOriginValue and redraws from pLine.
        /// </summary>
        public void OnLandingLoiterPointRadiusValueLostFocus(object sender, EventArgs e)
        {
            if (LandingLoiterPointRadius == pLine.landingLoiterPointRadius)
            {         //若改后的半径值等于原始缓存半径值，则不执行改变
                if (LandingLoiterPointRadius != pLine.landingLoiterPointRadius)
                    pLine.landingLoiterPointRadius = LandingLoiterPointRadius;
                CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointRadius = pLine.landingLoiterPointRadius;
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
                return;
            }
            try
            {
                if (LandingLoiterPointRadius < 20)
                {
                    MessageBoxButtons messButton = MessageBoxButtons.YesNo;
                    MessageBoxIcon messIcon = MessageBoxIcon.Warning;
                    MessageBoxDefaultButton messDB = MessageBoxDefaultButton.Button2;
                    DialogResult dr = MessageBox.Show(Properties.Resources.TextAskRadius, Properties.Resources.TextWarning,
                        messButton, messIcon, messDB);
                    if (dr != DialogResult.Yes){        //若选择否则取消改变
                        LandingLoiterPointRadius = RadiusOriginValue;
                        CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointRadius = pLine.landingLoiterPointRadius;
                        CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
                        return;
                    }
                }
                oldLine = new UAV.valrelio.LandLine(pLine);
                pLine.landingLoiterPointRadius = LandingLoiterPointRadius;
                newLine = new UAV.valrelio.LandLine(pLine);
                CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointRadius = pLine.landingLoiterPointRadius;
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();

                
                if (oldLine.landingLoiterPointRadius != newLine.landingLoiterPointRadius)
                {
                    need_to_send = true;
                    updateHome_LostFocus(null, null);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Preview for the loiter point distance: stages it, pushes it to homeInfo, and redraws the
        /// landing path, the home path and the start point path.
        /// </summary>
        public void OnLandingLoiterPointDistanceValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
                return;
            double d = LandingLoiterPointDistance;
            try
            {
                line.landingLoiterPointDistance = (int)d;
                CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointDistance = line.landingLoiterPointDistance;//同时刷新迫降航线的显示
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawLandingPath(false);
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
                CStaticApp.cdapp.Map.Mission.startPointInfo.reDrawPath();
            }
            catch (Exception) {
                MessageBox.Show(Properties.Resources.TextEnterCorrectData);
            }
        }

        /// <summary>
        /// Commits the loiter point distance. The unchanged case redraws all three paths; the
        /// changed case redraws only the home path before sending.
        /// </summary>
        public void OnLandingLoiterPointDistanceValueLostFocus(object sender, EventArgs e)
        {
            if (LandingLoiterPointDistance == pLine.landingLoiterPointDistance){
                if (LandingLoiterPointDistance != pLine.landingLoiterPointDistance)
                    pLine.landingLoiterPointDistance = LandingLoiterPointDistance;
                CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointDistance = pLine.landingLoiterPointDistance;
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawLandingPath(false);
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
                CStaticApp.cdapp.Map.Mission.startPointInfo.reDrawPath();
                return;
            }
            oldLine = new UAV.valrelio.LandLine(pLine);
            // The committed value comes from the static line filled by the distance ValueChanged
            // handler.
            pLine.landingLoiterPointDistance = line.landingLoiterPointDistance;
            newLine = new UAV.valrelio.LandLine(pLine);
            CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointDistance = pLine.landingLoiterPointDistance;
            CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
            if (oldLine.landingLoiterPointDistance != newLine.landingLoiterPointDistance)
            {
                need_to_send = true;
                // Sends through the two-step distance method, so updateHome() follows only if the
                // distance update succeeds.
                updateLandingLoiterPointDistance_LostFocus(null, null);
            }
        }

        /// <summary>
        /// Preview for the parachute height: stages it and pushes it to homeInfo; no path is
        /// redrawn for this value.
        /// </summary>
        public void OnParachuteeHeightValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
                return;
            double h = ParachuteeHeight;
            try
            {
                line.parachuteeHeight = (int)h;
                CStaticApp.cdapp.Map.Mission.homeInfo.ParachuteeHeight = line.parachuteeHeight;
            }
            catch (Exception) {
                MessageBox.Show(Properties.Resources.TextEnterCorrectData);
            }

        }

        /// <summary>
        /// Commits the parachute height from the static line and sends through
        /// updateParachuteHeight_LostFocus alone; no redraw happens on either branch.
        /// </summary>
        public void OnParachuteeHeightValueLostFocus(object sender, EventArgs e)
        {
            if (ParachuteeHeight == pLine.parachuteeHeight){
                if(ParachuteeHeight != pLine.parachuteeHeight)
                    pLine.parachuteeHeight = ParachuteeHeight;
                CStaticApp.cdapp.Map.Mission.homeInfo.ParachuteeHeight = pLine.parachuteeHeight;
                return;
            }
            oldLine = new UAV.valrelio.LandLine(pLine);
            pLine.parachuteeHeight = line.parachuteeHeight;
            newLine = new UAV.valrelio.LandLine(pLine);
            CStaticApp.cdapp.Map.Mission.homeInfo.ParachuteeHeight = pLine.parachuteeHeight;
            
            if (oldLine.parachuteeHeight != newLine.parachuteeHeight)
            {
                need_to_send = true;
                updateParachuteHeight_LostFocus(null, null);
            }
        }

        /// <summary>
        /// Preview for the approach speed only stages the value in the static line; nothing on the
        /// map changes.
        /// </summary>
        public void OnLandApprochSpeedValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
                return;
            try
            {
                double alpha = LandApprochSpeed;
                line.landApprochSpeed = (float)alpha;
            }
            catch (Exception)
            {
                MessageBox.Show(Properties.Resources.TextEnterCorrectData);
            }
        }

        /// <summary>
        /// Commits the approach speed. The early return compares the two floats exactly. pLine is
        /// handed to homePointUserControlRef.changeLandLine before the two-step send through
        /// updateLandApprochSpeed_LostFocus.
        /// </summary>
        public void OnLandApprochSpeedValueLostFocus(object sender, EventArgs e)
        {
            if (pLine.landApprochSpeed == LandApprochSpeed)
                return;
            oldLine = new UAV.valrelio.LandLine(pLine);
            pLine.landApprochSpeed = LandApprochSpeed;
            newLine = new UAV.valrelio.LandLine(pLine);
            CStaticApp.cdapp.homePointUserControlRef.changeLandLine(pLine);
            need_to_send = true;
            updateLandApprochSpeed_LostFocus(null, null);
        }

        /// <summary>
        /// Commits the home latitude. pLine keeps it as text, so it is parsed for the comparison
        /// and written back with seven decimals; for example 30.12345678 is stored as "30.1234568".
        /// changeLandLine receives pLine before the send.
        /// </summary>
        public void OnLatLostFocus(object sender, EventArgs e)
        {
            if (double.Parse(pLine.lat) == Lat)
                return;
            oldLine = new UAV.valrelio.LandLine(pLine);
            pLine.lat = Lat.ToString("0.0000000");
            newLine = new UAV.valrelio.LandLine(pLine);
            CStaticApp.cdapp.homePointUserControlRef.changeLandLine(pLine);
            need_to_send = true;
            updateHome_LostFocus(null, null);
        }

        /// <summary>
        /// Same as OnLatLostFocus for the longitude, stored in pLine.lng with seven decimals.
        /// </summary>
        public void OnLngLostFocus(object sender, EventArgs e)
        {
            if (double.Parse(pLine.lng) == Lng)
                return;
            oldLine = new UAV.valrelio.LandLine(pLine);
            pLine.lng = Lng.ToString("0.0000000");
            newLine = new UAV.valrelio.LandLine(pLine);
            CStaticApp.cdapp.homePointUserControlRef.changeLandLine(pLine);
            need_to_send = true;
            updateHome_LostFocus(null, null);
        }

        /// <summary>
        /// Preview for the home latitude: the marker position pairs the typed latitude with pLine's
        /// committed longitude, then the home, landing and start point paths are redrawn. A parse
        /// failure shows the enter-correct-data message.
        /// </summary>
        public void OnLatValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
                return;
            try
            {
                double lat = Lat;
                line.lat = Lat.ToString("0.0000000");
                CStaticApp.cdapp.Map.Mission.homeInfo.Position = new GMap.NET.PointLatLng(double.Parse(line.lat), double.Parse(pLine.lng));
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawLandingPath(false);
                CStaticApp.cdapp.Map.Mission.startPointInfo.reDrawPath();
            }
            catch (Exception) {
                MessageBox.Show(Properties.Resources.TextEnterCorrectData);
            }
        }

        /// <summary>
        /// Mirror of OnLatValueChanged: the typed longitude is paired with pLine's committed
        /// latitude.
        /// </summary>
        public void OnLngValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
                return;
            try
            {
                double lng = Lng;
                line.lng = Lng.ToString("0.0000000");
                CStaticApp.cdapp.Map.Mission.homeInfo.Position = new GMap.NET.PointLatLng(double.Parse(pLine.lat), double.Parse(line.lng));
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawLandingPath(false);
                CStaticApp.cdapp.Map.Mission.startPointInfo.reDrawPath();
            }
            catch (Exception) {
                MessageBox.Show(Properties.Resources.TextEnterCorrectData);
            }
        }

        /// <summary>
        /// Commits the loiter point latitude as seven-decimal text and sends through
        /// updateHome_LostFocus; unlike the home latitude it makes no changeLandLine call and no
        /// redraw.
        /// </summary>
        public void OnLandingLoiterPointLatLostFocus(object sender, EventArgs e)
        {
            if (double.Parse(pLine.landingLoiterPointLat) == LandingLoiterPointLat)
                return;
            oldLine = new UAV.valrelio.LandLine(pLine);
            pLine.landingLoiterPointLat = LandingLoiterPointLat.ToString("0.0000000");
            newLine = new UAV.valrelio.LandLine(pLine);
            need_to_send = true;
            updateHome_LostFocus(null, null);
        }

        /// <summary>
        /// Same as OnLandingLoiterPointLatLostFocus for the loiter point longitude.
        /// </summary>
        public void OnLandingLoiterPointLngLostFocus(object sender, EventArgs e)
        {
            if (double.Parse(pLine.landingLoiterPointLng) == LandingLoiterPointLng)
                return;
            oldLine = new UAV.valrelio.LandLine(pLine);
            pLine.landingLoiterPointLng = LandingLoiterPointLng.ToString("0.0000000");
            newLine = new UAV.valrelio.LandLine(pLine);
            need_to_send = true;
            updateHome_LostFocus(null, null);
        }

        /// <summary>
        /// Preview for the loiter point latitude: pairs the typed value with pLine's committed
        /// loiter longitude for homeInfo.LandingLoiterPointPosition and redraws the home path.
        /// </summary>
        public void OnLandingLoiterPointLatValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
                return;
            try
            {
                double lat = LandingLoiterPointLat;
                line.landingLoiterPointLat = LandingLoiterPointLat.ToString("0.0000000");
                CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointPosition = new GMap.NET.PointLatLng(double.Parse(line.landingLoiterPointLat), double.Parse(pLine.landingLoiterPointLng));
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
            }
            catch (Exception) {
                MessageBox.Show(Properties.Resources.TextEnterCorrectData);
            }
        }

        /// <summary>
        /// Mirror of the latitude preview, pairing the typed loiter longitude with pLine's
        /// committed loiter latitude.
        /// </summary>
        public void OnLandingLoiterPointLngValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!((System.Windows.FrameworkElement)e.Source).IsFocused)
                return;
            try
            {
                double lng = LandingLoiterPointLng;
                line.landingLoiterPointLng = LandingLoiterPointLng.ToString("0.0000000");
                CStaticApp.cdapp.Map.Mission.homeInfo.LandingLoiterPointPosition = new GMap.NET.PointLatLng(double.Parse(pLine.landingLoiterPointLat), double.Parse(line.landingLoiterPointLng));
                CStaticApp.cdapp.Map.Mission.homeInfo.reDrawPath();
            }
            catch (Exception) {
                MessageBox.Show(Properties.Resources.TextEnterCorrectData);
            }
        }

        /// <summary>
        /// Asks the map to locate point 0. When called with routed event arguments it marks them
        /// handled, so the event goes no further along its route.
        /// </summary>
        public void OnIconLocateClick(object sender, EventArgs e)
        {
            CStaticApp.cdapp.Map.locate_point(0);
            if (e is System.Windows.RoutedEventArgs)
                ((System.Windows.RoutedEventArgs)e).Handled = true;
        }
    }
}
