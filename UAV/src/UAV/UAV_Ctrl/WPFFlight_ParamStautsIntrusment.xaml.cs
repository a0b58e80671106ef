/*
 * Hosts the status message, flight parameter, HUD, aircraft state and mission preview panels.
 * Outside code refreshes them through updateDataView and UpdateMissionPreviewView, and clicking a
 * section title shows or hides that section. The getters hand out four of the child panels. The
 * HUD has no getter, so updateDataView is its only refresh path here.
 */
using System.Windows.Controls;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFFlight_ParamStautsIntrusment.xaml 的交互逻辑
    /// </summary>
    public partial class WPFFlight_ParamStautsIntrusment : UserControl
    {
        public WPFFlight_ParamStautsIntrusment()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each getter returns the XAML-named child itself, so callers can refresh or change that
        /// panel directly without going through this control.
        /// </summary>
        public WPFStatusMessage GetWPFStatusMessage
        {
            get
            {
                return wpf_status_message;
            }
        }

        public WPFFlight_MissionPreview GetWPFMissionPreview
        {
            get
            {
                return wpf_flight_preview;
            }
        }

        public WPFFlight_Params GetWPFFlight_Params
        {
            get
            {
                return wpf_flight_params;
            }
        }

        public WPFUAVAllStates GetWPFUAVAllStates
        {
            get
            {
                return wpf_uav_state;
            }
        }

        /// <summary>
        /// Status messages refresh on every call. Parameters, HUD and aircraft states refresh only
        /// while the first tab of WPFTableTab is selected, even if their sections are collapsed.
        /// </summary>
        public void updateDataView()
        {
            this.wpf_status_message.updateDataView();
            // The selected tab is read through CStaticApp.cdapp on every call. That object and its
            // tab control must therefore exist before the first refresh.
            if (CStaticApp.cdapp.WPFTableTab.GetTabControl.SelectedIndex == 0)
            {
                this.wpf_flight_params.UpdateDataView();
                this.wpf_hud.updateView();
                this.wpf_uav_state.UpdateDataView();
            }
                
        }

        /// <summary>
        /// The mission preview is refreshed separately, never by updateDataView.
        /// </summary>
        public void UpdateMissionPreviewView()
        {
            this.wpf_flight_preview.UpdateView();
        }

        /// <summary>
        /// The toggle buttons are not hit-testable and only mirror the section state. Clicking the
        /// title bar flips visibility and keeps IsChecked in step with it.
        /// </summary>
        private void param_title_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The toggle tests only for Visible. A section set to Hidden counts as not visible, so
            // a click makes it Visible and checks the button.
            if (wpf_flight_params.Visibility == System.Windows.Visibility.Visible)
            {
                wpf_flight_params.Visibility = System.Windows.Visibility.Collapsed;
                btnShowParam.IsChecked = false;
            }
            else
            {
                wpf_flight_params.Visibility = System.Windows.Visibility.Visible;
                btnShowParam.IsChecked = true;
            }
        }

        private void intrusment_title_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // This toggles panel_intrusment, a container, rather than a single child panel.
            // Everything inside it collapses together.
            if (panel_intrusment.Visibility == System.Windows.Visibility.Visible)
            {
                panel_intrusment.Visibility = System.Windows.Visibility.Collapsed;
                btnShowIntrusment.IsChecked = false;
            }
            else
            {
                panel_intrusment.Visibility = System.Windows.Visibility.Visible;
                btnShowIntrusment.IsChecked = true;
            }
        }

        private void preview_title_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Collapsing the preview does not stop UpdateMissionPreviewView from refreshing it,
            // because that method ignores visibility.
            if (wpf_flight_preview.Visibility == System.Windows.Visibility.Visible)
            {
                wpf_flight_preview.Visibility = System.Windows.Visibility.Collapsed;
                btnShowMissionPreview.IsChecked = false;
            }
            else
            {
                wpf_flight_preview.Visibility = System.Windows.Visibility.Visible;
                btnShowMissionPreview.IsChecked = true;
            }
        }

        private void BtnShowMissionPreview_Checked(object sender, System.Windows.RoutedEventArgs e)
        {

        }

        private void uavstate_title_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }
    }
}
