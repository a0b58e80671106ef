/*
 * Modal dialog that shows a placed map marker's name, latitude and longitude in text boxes and
 * closes with a dialog result. The bottom shapes act as buttons: their fill changes on hover,
 * press and release, and on release the shape named prrCancel closes with false while any other
 * shape closes with true. The close image swaps its picture on hover and press and closes with
 * true on release. Pressing the left button on the window lets the user drag it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using log4net;

namespace UAV.UAV_Ctrl
{
    public partial class WPFPlaceMarkerMessageWindow : Window
    {
        /// <summary>
        /// Fill colours for the button shapes in their normal, pressed and hover states.
        /// </summary>
        private Color colorBottomNormal = Color.FromRgb(23, 49, 78);
        private Color colorBottomActived = Color.FromRgb(15, 34, 55);
        private Color colorBottomHover = Color.FromRgb(49, 88, 132);
        private Color colorFontNormal = Color.FromRgb(255, 255, 255);
        private Color colorFontActived = Color.FromRgb(171, 171, 171);

        public WPFPlaceMarkerMessageWindow(WpfMap.PlaceMarkerInfo info)
        {
            InitializeComponent();

            //中间给文本框赋值
            tb_name.Text = info.Name;
            // The coordinates are formatted with ToString under the current culture, so the
            // decimal separator follows the user's settings.
            tb_lat.Text = info.Location.Lat.ToString();
            tb_lng.Text = info.Location.Lng.ToString();

            //窗体初始化化(设置窗体所有者为主窗体，使窗体不显示任务栏)
            this.Owner = Application.Current.MainWindow;
            this.ShowInTaskbar = false;

            //各种控件赋值
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }


        //判断哪个按钮被点击
        private void HandleButtonEvent(Shape shape)
        {
            // Only prrCancel gives false; any other shape routed here confirms with true.
            if (shape.Name == "prrCancel")
            {
                this.ToClose(false);
            }
            else
            {
                this.ToClose(true);
            }

        }

        #region 导出关闭按钮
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
            // Closing through the image returns true, the same result as the confirm shape.
            ToClose(true);
        }
        #endregion

        //关闭自身
        private void ToClose(bool bDialogResult)
        {
            // Setting DialogResult closes the window and hands the value to the caller of
            // ShowDialog.
            DialogResult = bDialogResult;
        }


        //EVENT Start
        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomHover);

        }

        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomNormal);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomActived);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            // On release the hover colour comes back, since the pointer is still over the shape,
            // and then the click is acted on.
            SetBottomColor(shape, colorBottomHover);

            HandleButtonEvent(shape);
        }
        //EVENT End


        //设置底部圆角矩型
        private void SetBottomColor(Shape shape, Color color)
        {
            //取出底部圆角矩型
            shape.Fill = new SolidColorBrush(color);
        }

        #region 窗体移动
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        #endregion

    }
}
