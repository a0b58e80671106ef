/*
 * A WPF panel that raises mask overlay events, adds a waypoint by relative coordinates when Return
 * is pressed, and collapses or restores a side column on splitter double-click. The constructor
 * attaches handlers that fill tb_mask and show or collapse grid_mask; ShowMask and HideMask raise
 * those events. The Return handler reads bearing, distance, waypoint type, index and append mode
 * from the relative-coordinate window and passes them to the map.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// Interaction logic for WPF_Main.xaml
    /// </summary>
    public partial class WPF_Main : UserControl
    {
        // ***************************************************************** //
        #region 事件定义
        public delegate void ShowMaskHandler(string text);
        public event ShowMaskHandler EventShowMask;

        public delegate void HideMaskHandler();
        public event HideMaskHandler EventHideMask;
        #endregion

        // ***************************************************************** //
        #region 构造函数
        public WPF_Main()
        {
            InitializeComponent();
            // Attached after InitializeComponent so tb_mask and grid_mask already exist; any
            // handlers added elsewhere also run on each raise.
            EventShowMask += text => { tb_mask.Text = text; grid_mask.Visibility = System.Windows.Visibility.Visible; };
            EventHideMask += () => grid_mask.Visibility = System.Windows.Visibility.Collapsed;
        }
        #endregion
        // ***************************************************************** //
        #region 公共方法 - 遮罩
        public void ShowMask(string text)
        {
            // Skips raising when no handler is attached, avoiding a null invocation.
            if (EventShowMask != null)
            {
                EventShowMask(text);
            }
        }

        /// <summary>
        /// 隐藏遮罩
        /// </summary>
        public void HideMask()
        {
            if (EventHideMask != null)
            {
                EventHideMask();
            }
        }
        #endregion

        /// <summary>
        /// 键盘按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown tunnels, so Return is caught even while focus sits in a child
            // control; it acts only while the relative-coordinate window exists and is visible.
            if (e.Key == Key.Return && CStaticApp.cdapp.relCoordWpWin != null
                && CStaticApp.cdapp.relCoordWpWin.Visibility == System.Windows.Visibility.Visible)
            {
                WpfMap.MapControl map = CStaticApp.cdapp.Map;
                double bearing = CStaticApp.cdapp.relCoordWpWin.tb_bearing.Value;
                double distance = CStaticApp.cdapp.relCoordWpWin.tb_distance.Value;
                int waypointType = CStaticApp.cdapp.relCoordWpWin.cbb_waypointType.SelectedIndex;
                int waypointIndex = CStaticApp.cdapp.relCoordWpWin.cbb_waypointIndex.SelectedIndex;
                // IsChecked is nullable; comparing with true treats null as false.
                bool append = CStaticApp.cdapp.relCoordWpWin.rbn_append.IsChecked == true;

                map.addWaypointByRelCoords(bearing, distance, waypointType, waypointIndex, append);
            }
        }

        private void GridSplitter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Any nonzero width, including one left by dragging the splitter, collapses to 0; a
            // zero width restores 340 pixels.
            if (col_tab.Width.Value == 0)
            {
                col_tab.Width = new System.Windows.GridLength(340, System.Windows.GridUnitType.Pixel);
            }
            else
            {
                col_tab.Width = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
            }
        }
    }
}
