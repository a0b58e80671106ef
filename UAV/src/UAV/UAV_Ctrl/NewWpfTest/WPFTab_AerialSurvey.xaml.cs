/*
 * Tab page that hosts the aerial-survey grid and exposes it through a read-only property.
 */
using System.Windows;
using System.Windows.Controls;

namespace UAV.UAV_Ctrl.NewWpfTest
{
    /// <summary>
    /// WPFTab_AerialSurvey.xaml 的交互逻辑
    /// </summary>
    public partial class WPFTab_AerialSurvey : UserControl
    {
        public WPFTab_AerialSurvey()
        {
            InitializeComponent();
        }

        public WPF_AerialSurvey GetWPFGridUI
        {
            get { return wpf_aerial_survey; }
        }
    }
}
