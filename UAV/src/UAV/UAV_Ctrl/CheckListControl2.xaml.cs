/*
 * Second checklist page: it offers a connect button and enables the host window's next button only
 * while CStaticApp.IsConnected is true. A WinForms timer polls that flag every 100 ms between
 * Loaded and Unloaded, and the local IsConnected copy makes the buttons update only when the flag
 * changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// CheckListControl2.xaml 的交互逻辑
    /// </summary>
    public partial class CheckListControl2 : UserControl
    {
        private CheckListWindow checkListWindow;
        /// <summary>
        /// A System.Windows.Forms.Timer raises Tick on the thread that created it, here the UI
        /// thread, so the handler can touch btn directly.
        /// </summary>
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Starts false, so a link that is already up when the page opens is picked up on the first
        /// tick.
        /// </summary>
        bool IsConnected = false;
        string caption = Properties.Resources.TextConnectDrone;

        public CheckListControl2(CheckListWindow win)
        {
            InitializeComponent();
            checkListWindow = win;

            timer.Interval = 100;
            timer.Tick += timer_Tick;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (CStaticApp.IsConnected != IsConnected)
            {
                IsConnected = CStaticApp.IsConnected;
                checkListWindow.SetButton("right", IsConnected, Properties.Resources.TextNextStep);
                if (IsConnected)
                {
                    btn.Content = Properties.Resources.TextConnectDoneNext;
                    // Once connected the button is disabled, so ConnectUAV cannot be triggered
                    // again from this page until the link drops.
                    btn.IsEnabled = false;
                }
                else
                {
                    btn.Content = Properties.Resources.TextClickConnectDrone;
                    btn.IsEnabled = true;
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CStaticApp.cdapp.ConnectUAV();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (checkListWindow != null)
            {
                checkListWindow.SetButton("left", true, Properties.Resources.TextPreviousStep);
                checkListWindow.SetButton("right", IsConnected, Properties.Resources.TextNextStep);
                timer.Start();
                checkListWindow.caption.Text = caption;
            }
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stopping here keeps ticks from reaching the host window while another page is shown;
            // the next Loaded restarts the timer.
            timer.Stop();
        }
    }
}
