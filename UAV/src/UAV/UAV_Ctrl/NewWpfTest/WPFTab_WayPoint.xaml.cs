/*
 * Tab page that hosts the line-group list and exposes it through a read-only property.
 */
using System.Windows;
using System.Windows.Controls;

namespace UAV.UAV_Ctrl.NewWpfTest
{
    /// <summary>
    /// WPFTab_WayPoint.xaml 的交互逻辑
    /// </summary>
    public partial class WPFTab_WayPoint : UserControl
    {
        public LineGroupListControl GetLineGroupListControl { get { return line_group_list_control; } }

        public WPFTab_WayPoint()
        {
            InitializeComponent();
        }
    }
}
