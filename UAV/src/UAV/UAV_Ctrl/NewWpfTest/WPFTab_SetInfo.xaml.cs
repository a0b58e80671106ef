/*
 * Tab page that hosts a WPF_Setting panel and exposes it through GetFlightSetOthers.
 */
using System.Windows;
using System.Windows.Controls;

namespace UAV.UAV_Ctrl.NewWpfTest
{
    /// <summary>
    /// WPFTab_SetInfo.xaml 的交互逻辑
    /// </summary>
    public partial class WPFTab_SetInfo : UserControl
    {
        public WPF_Setting GetFlightSetOthers
        {
            get { return wpf_setting; }
        }
        public WPFTab_SetInfo()
        {
            InitializeComponent();
        }
    }
}
