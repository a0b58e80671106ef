/*
 * Hosts a start-point panel and a home-point panel and exposes both to outer code through getters.
 * A click on either panel's title toggles that panel. Each toggle also keeps a matching toggle
 * button's checked state in step with the panel's visibility.
 */
using System.Windows;
using System.Windows.Controls;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// FlyAndLandUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class FlyAndLandUserControl : UserControl
    {
        public FlyAndLandUserControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Returns the start-point panel declared in the XAML, so outer code can reach its contents
        /// without going through this control's event handlers.
        /// </summary>
        public StartPointUserControl GetStartPointUserControl
        {
            get { return this.startUserControl; }
        }
        public HomePointUserControl GetHomePointUserControl
        {
            get { return this.homeUserControl; }
        }
       
        private void start_title_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Any state other than Visible, Collapsed included, counts as hidden, so the first
            // click shows the panel. Hiding uses Hidden rather than Collapsed, which keeps the
            // panel's layout space reserved.
            if (this.startUserControl.Visibility != Visibility.Visible)
            {
                startUserControl.Visibility = Visibility.Visible;
                this.btnShowStart.IsChecked = true;
            }
            else
            {
                startUserControl.Visibility = Visibility.Hidden;
                this.btnShowStart.IsChecked = false;
            }
        }

        private void home_title_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // This is the same toggle as the start title, applied to the home panel and its
            // button.
            if (this.homeUserControl.Visibility != Visibility.Visible)
            {
                homeUserControl.Visibility = Visibility.Visible;
                this.btnShowHome.IsChecked = true;
            }
            else
            {
                homeUserControl.Visibility = Visibility.Hidden;
                this.btnShowHome.IsChecked = false;
            }
        }
        private void HomeUserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
