/*
 * Asks the user for a waypoint number, showing next to it the total count passed to the
 * constructor. WaypointNumber reads and writes the numeric input. A rectangle button sets
 * DialogResult to true and the close image sets it to false; setting DialogResult ends a window
 * opened with ShowDialog. The caller should read WaypointNumber only after ShowDialog returns
 * true.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFGotoWPWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WPFGotoWPWindow : Window
    {
        /// <summary>
        /// 常规状态下面板颜色
        /// </summary>
        System.Windows.Media.Color colorBottomNormal =System.Windows.Media.Color.FromRgb(23,49,78);
        /// <summary>
        /// 鼠标激活状态下面板颜色
        /// </summary>
        System.Windows.Media.Color colorBottomActived =System.Windows.Media.Color.FromRgb(15,34,55);
        ///<summary>
        /// 鼠标悬停状态下面板颜色
        ///</summary>
        System.Windows.Media.Color colorBottomHover =System.Windows.Media.Color.FromRgb(49,88,132);
        System.Windows.Media.Color colorFontNormal =System.Windows.Media.Color.FromRgb(255,255,255);
        System.Windows.Media.Color colorFontActived =System.Windows.Media.Color.FromRgb(171,171,171);

        public int WaypointNumber 
        {
            get 
            {
                // The cast drops any fractional part; for example 3.7 gives 3.
                return (int)wpNumber.Value;
            }
            set 
            {
                wpNumber.Value=value;
            }
        }

        public WPFGotoWPWindow(int totalWPsVar)
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;


            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");

            ShowInTaskbar = false;

            // The total is shown for reference only; nothing here limits wpNumber to it.
            tb_totalWPs.Text = totalWPsVar.ToString();
        }

        /// <summary>
        /// 根据窗口上不同控件的相应处理
        /// </summary>
        /// <param name="shape"></param>
        private void HandleButtonEvent(Shape shape)
        {
            // Every rectangle button confirms in the same way, whichever shape raised the event.
            ToClose(true);
        }

        #region ImgClose事件处理
        private void ImgClose_MouseEnter(object sender, MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }

        private void ImgClose_MouseLeave(object sender, MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");

        }

        private void ImgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived", ".png");
        }

        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");

            // The close image cancels and returns false to the caller.
            ToClose(false);
        }

        #endregion 


        /// <summary>
        /// 关闭窗口 参数为窗口的返回结果。 true 为主要结果，false 为反面结果。
        /// </summary>
        private void ToClose(bool bDialogResult)
        {
            // Setting DialogResult closes the window, but WPF throws InvalidOperationException if
            // the window was not opened with ShowDialog.
            DialogResult = bDialogResult;
        }

        #region 按钮事件处理
        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            Shape sp = (Shape)sender;
            SetBottomColor(sp, colorBottomHover);
        }

        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            Shape sp = (Shape)sender;
            SetBottomColor(sp, colorBottomNormal);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Shape sp = (Shape)sender;
            SetBottomColor(sp, colorBottomActived);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Shape sp = (Shape)sender;
            // The hover color is restored first because the pointer is still over the button; the
            // dialog then closes.
            SetBottomColor(sp, colorBottomHover);
            HandleButtonEvent(sp);
        }

        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }
        #endregion

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove throws unless the left button is down, which is why the state is
                // checked.
                this.DragMove();
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The rounded clip of radius 8 is rebuilt at each new size so the corners follow the
            // window edge.
            System.Windows.Rect newRect = new System.Windows.Rect(e.NewSize);
            RectangleGeometry myRectangleGeometry = new RectangleGeometry(newRect, 8, 8);
            ((System.Windows.Window)sender).Clip = myRectangleGeometry;
        }
    }
}
