/*
 * A user control that shows a header background image, loaded by name through CStaticApp when the
 * control is built. It exposes its two inner tab controls through read-only properties so that
 * outside code can reach and fill their pages.
 */
using System.Windows.Controls;
using System.Windows;

namespace UAV.UAV_Ctrl {
    /// <summary>
    /// WPFTable.xaml 的交互逻辑
    /// </summary>
    public partial class WPFTable : UserControl {
        public WPFTable() {
            InitializeComponent();

            //设置界面Logo
            header_background.Source = CStaticApp.WPFImageFromName("UAV_panel2.BackgroundImage");
        }
        ///<summary>获取表控件类型</summary>
        public TabControl GetTabControl {
            get { return tabControl; }
        }
        ///<summary>获取标签控件类型</summary>
        public TabControl GetPlanningTabControl {
            get { return planning_tabControl; }
        }
    }
}
