/*
 * A video window that can be moved, maximized and hidden. A single left click drags it and a
 * double click toggles it between maximized and normal. The close button shows only while the
 * pointer is inside; ismouseinwindow tracks this and ChangeVisibility applies it. Closing hides
 * the window, so the same instance can be shown again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;

using GMap.NET;
using GMap.NET.WindowsPresentation;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// Interaction logic for WPFPodVideoWindow.xaml
    /// </summary>
    public partial class WPFPodVideoWindow : Window
    {
        public WPFPodVideoWindow()
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;
            this.ShowInTaskbar = false;
        }

        /// <summary>
        /// Starts true so the close button stays visible until the pointer first leaves the window.
        /// </summary>
        private bool ismouseinwindow = true;
        private void ChangeVisibility()
        {
            if (!ismouseinwindow)
            {
                btn_close.Visibility = Visibility.Collapsed;
                return;
            }
            btn_close.Visibility = Visibility.Visible;
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                switch (e.ClickCount)
                {
                    case 1:
                        this.DragMove();
                        break;
                    case 2:
                        // The second press of a double click arrives with ClickCount 2 and flips
                        // the window state; counts above 2 do nothing.
                        this.WindowState = this.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
                        break;
                }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Hide rather than Close, so the window can be shown again later.
            this.Hide();
        }

        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            ismouseinwindow = true;
            ChangeVisibility();
        }

        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            ismouseinwindow = false;
            ChangeVisibility();
        }
        private void Rectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only drags, with no double-click maximize, unlike Window_MouseDown.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void btnSwitch_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
