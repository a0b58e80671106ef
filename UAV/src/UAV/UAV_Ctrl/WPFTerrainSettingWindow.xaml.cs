/*
 * A dialog for editing the shared GMap.NET TerrainMapProvider singleton's minimum altitude,
 * maximum altitude and opacity. The constructor copies the three current values into text boxes.
 * The custom shape buttons change fill colour on hover and press. Releasing the left button over
 * one of them parses all three boxes, writes them back to the provider and closes with a true
 * DialogResult. Releasing it over the close image closes with false, and a parse error keeps the
 * dialog open. The window must be opened with ShowDialog, because ToClose sets DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFTerrainSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WPFTerrainSettingWindow : Window
    {
        /// <summary>
        /// 底部背景颜色
        /// </summary>
        private System.Windows.Media.Color colorBottomNormal = System.Windows.Media.Color.FromRgb(23, 49, 78);
        /// <summary>
        /// The pressed fill is darker than the normal fill, and the hover fill is lighter.
        /// </summary>
        private System.Windows.Media.Color colorBottomActived = System.Windows.Media.Color.FromRgb(15, 34, 55);
        private System.Windows.Media.Color colorBottomHover = System.Windows.Media.Color.FromRgb(49, 88, 132);

        /// <summary>
        /// 字体颜色
        /// </summary>
        private System.Windows.Media.Color colorFontNormal = System.Windows.Media.Color.FromRgb(255, 255, 255);
        private System.Windows.Media.Color colorFontActived = System.Windows.Media.Color.FromRgb(171, 171, 171);

        /// <summary>
        /// 窗口类
        /// </summary>
        public WPFTerrainSettingWindow()
        {
            InitializeComponent();

            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor");
            // Owned by the main window, the dialog stays above it, and with ShowInTaskbar off it
            // gets no separate taskbar entry.
            this.Owner = Application.Current.MainWindow;
            ShowInTaskbar = false;
            // ToString uses the current culture, as double.Parse does in HandleButtonEvent, so an
            // unedited value parses back unchanged.
            tb_min.Text = GMap.NET.MapProviders.TerrainMapProvider.Instance.MinAlt.ToString();
            tb_max.Text = GMap.NET.MapProviders.TerrainMapProvider.Instance.MaxAlt.ToString();
            tb_opacity.Text = GMap.NET.MapProviders.TerrainMapProvider.Instance.Opacity.ToString();
        }

        /// <summary>
        /// 当鼠标进入关闭时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover");
        }

        /// <summary>
        /// 当鼠标离开关闭时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor");
        }

        /// <summary>
        /// 当鼠标左键按下关闭时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived");
        }

        /// <summary>
        /// 当鼠标左键松手关闭时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor");
            // Closing is done here on release rather than on press, so the pressed image can be
            // seen first.
            ToClose(false);
        }


        /// <summary>
        /// 关闭对话框
        /// </summary>
        /// <param name="bDialogResult">用户点击的状态</param>
        private void ToClose(bool bDialogResult)
        {
            // In WPF, setting DialogResult on a window shown with ShowDialog closes it, and
            // ShowDialog returns this value to the caller.
            DialogResult = bDialogResult;
        }

        /// <summary>
        /// 当鼠标进入按键时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PartiallyRoundedRectangle_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The sender must be a Shape, so these handlers can only be attached to shapes, or the
            // cast throws.
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomHover);
        }

        /// <summary>
        /// 当鼠标离开按键时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PartiallyRoundedRectangle_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomNormal);
        }


        /// <summary>
        /// 当鼠标左键按下时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomActived);
        }


        /// <summary>
        /// 当鼠标左键松手时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            // The fill goes back to the hover colour, not the normal one, because the pointer is
            // still over the shape when the button is released.
            SetBottomColor(shape, colorBottomHover);
            // The released shape does not change what happens, so any shape wired to this handler
            // acts as the confirm button.
            HandleButtonEvent(shape);
        }


        /// <summary>
        /// 设置底部颜色
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="color"></param>
        private void SetBottomColor(Shape shape, System.Windows.Media.Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }


        /// <summary>
        /// 处理按键事件
        /// </summary>
        /// <param name="shape"></param>
        private void HandleButtonEvent(Shape shape)
        {
            try
            {
                // All three values are parsed before any is assigned, so text that will not parse
                // leaves the provider unchanged.
                double minAlt = double.Parse(tb_min.Text);
                double maxAlt = double.Parse(tb_max.Text);
                // The opacity is parsed as a double and truncated toward zero, so "127.9" becomes
                // 127 and "-0.5" becomes 0.
                int opacity = (int)double.Parse(tb_opacity.Text);
                GMap.NET.MapProviders.TerrainMapProvider.Instance.MinAlt = minAlt;
                GMap.NET.MapProviders.TerrainMapProvider.Instance.MaxAlt = maxAlt;
                GMap.NET.MapProviders.TerrainMapProvider.Instance.Opacity = opacity;
            }
            catch (Exception)
            {
                // On failure the dialog stays open, with no message, so the user can correct the
                // entry.
                return;
            }

            ToClose(true);
        }

        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove may only be called while the primary button is down, and this check keeps
            // it from being called otherwise.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
    }
}
