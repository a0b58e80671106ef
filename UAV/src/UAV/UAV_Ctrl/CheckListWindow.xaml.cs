/*
 * A modal wizard window that shows a fixed sequence of check-list pages one at a time inside
 * grid_container. The field step is the index of the visible page: the left button (prrYes) moves
 * back, and the right button (prrCancel) moves forward or, on the last page, closes the window
 * with DialogResult true. The skip link also moves forward, but it never closes the window.
 * Whenever CStaticApp.IsConnected is true, every navigation path passes over index 1. Pages
 * receive this window so they can relabel the buttons through SetButton and change the caption, as
 * CheckListControl7 does. The close image resets CommsSerialScan.SearchPortName and closes the
 * window with false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using UAV.Comms;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// CheckListWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CheckListWindow : Window
    {
        /// <summary>
        /// The index into ControlList of the page on screen; it starts at the default 0, so the
        /// constructor shows the first page.
        /// </summary>
        private int step;
        /// <summary>
        /// The order of this array is the step order: index 1 is the page that is passed over when
        /// connected, and the last index is where the right button completes.
        /// </summary>
        private UserControl[] ControlList;

        #region 颜色设置
        /// <summary>
        /// Fills applied to the two shaped buttons by the mouse handlers below, one for each
        /// pointer state.
        /// </summary>
        Color colorBottomNormal = Color.FromRgb(23, 49, 78);            //按钮背景默认色
        Color colorBottomActived = Color.FromRgb(15, 34, 55);           //按钮背景按下颜色
        Color colorBottomHover = Color.FromRgb(49, 88, 132);            //按钮背景悬浮颜色
        Color colorFontNormal = Color.FromRgb(255, 255, 255);           //按键字体默认颜色
        Color colorFontActived = Color.FromRgb(171, 171, 171);          //按键字体按下颜色
        #endregion

        public CheckListWindow()
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;
            this.ShowInTaskbar = false;
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");

            // Every page is built once here and reused, so any state it holds is kept when the
            // user steps back and forth.
            this.ControlList = new UserControl[] {
                new CheckListControl1(this),        // 操作说明
                new CheckListControl2(this),        // 链接遥控器（使用遥控器时）
                new CheckListControl8(this),        // 无人机开机检查
                new CheckListCompassControl(this), // 校准指南针
                new CheckListControl4(this),        // 准备执行
                new CheckListControl6(this),        // 选择测线
                new CheckListControl7(this)         // 检查表
            };

            this.grid_container.Children.Add(this.ControlList[this.step]);
            // UpdateStep(0) clears the container and re-adds the same page, and it also sets the
            // initial visibility of the skip link.
            UpdateStep(this.step);
        }

        #region private method

        /// <summary>
        /// 左右按钮点击事件处理
        /// </summary>
        /// <param name="shape"></param>
        private void HandleButtonEvent(Shape shape)
        {
            // step记录当前步骤
            if(shape.Name == "prrYes")
            {
                // When connected, going back from step 2 lands on 1, which is then passed over to
                // 0.
                this.step--;

                if (this.step == 1 && CStaticApp.IsConnected)
                {
                    this.step--;
                }
                UpdateStep(this.step);
            }
            else if(shape.Name == "prrCancel")
            {
                // With seven pages, the last index is 6; the right button there ends the wizard
                // instead of advancing.
                if(this.step == this.ControlList.Length - 1)
                {
                    ToClose(true);
                }
                else
                {
                    this.step++;

                    // Example: from step 0 while connected, the index becomes 1, then 2.
                    if (this.step == 1  && CStaticApp.IsConnected)
                    {
                        this.step++;
                    }
                    UpdateStep(this.step);
                }
            }
        }

        /// <summary>
        /// 鼠标悬浮，改变icon图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }

        /// <summary>
        /// 鼠标离开，改变icon图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }

        /// <summary>
        /// 左键按下，改变icon图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived", ".png");
        }

        /// <summary>
        /// 左键弹起，改变icon图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            // Clears the stored port name before cancelling, so only the completion path leaves it
            // untouched.
            CommsSerialScan.SearchPortName = "";
            this.ToClose(false);
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        private void ToClose(bool bDialogResult)
        {
            // For a window opened with ShowDialog, setting DialogResult closes it and becomes the
            // value ShowDialog returns; WPF throws if the window was not shown modally.
            this.DialogResult = bDialogResult;
        }

        /// <summary>
        /// 鼠标悬浮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            // These handlers are shared by both bottom buttons; HandleButtonEvent later tells them
            // apart by Name.
            Shape shape = (Shape)sender;
            SetBottomColor(shape, this.colorBottomHover);
        }

        /// <summary>
        /// 鼠标离开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, this.colorBottomNormal);
        }

        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, this.colorBottomActived);
        }

        /// <summary>
        /// 鼠标左键弹起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            // The pointer is still over the button on release, so its fill goes back to the hover
            // colour before navigation runs.
            SetBottomColor(shape, this.colorBottomHover);
            HandleButtonEvent(shape);
        }

        /// <summary>
        /// 设置button背景色
        /// </summary>
        /// <param name="shape">shape</param>
        /// <param name="color">背景色</param>
        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }        

        /// <summary>
        /// 更新欢迎界面显示
        /// </summary>
        private void UpdateStep(int step)
        {
            // Storing the argument keeps the field in step when a caller passes a different value.
            this.step = step;
           
            // Clearing first keeps exactly one page in the container.
            this.grid_container.Children.Clear();
            this.grid_container.Children.Add(ControlList[step]);

            // The skip link is hidden on the last page and on page 1 when not connected.
            // Navigation passes over page 1 when connected, so the link is hidden whenever page 1
            // is reached this way.
            if (step == ControlList.Length - 1 || (step == 1 && !CStaticApp.IsConnected))
            {
                this.tb_skip.Visibility = Visibility.Hidden;
            }
            else
            {
                this.tb_skip.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 跳过当前步骤
        /// </summary>
        private void SkipStep()
        {
            // Nothing happens on the last page. Otherwise it advances like the right button,
            // including the pass over index 1.
            if (step < (ControlList.Length - 1))
            {
                step++;

                if (step == 1 && CStaticApp.IsConnected)
                {
                    step++;
                }
                UpdateStep(step);
            }
        }

        #endregion


        #region window EventHandler

        /// <summary>
        /// 窗口单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // WPF's DragMove throws unless the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// 设置按钮
        /// </summary>
        /// <param name="pos">位置</param>
        /// <param name="enabled">是否可用</param>
        /// <param name="text">文字</param>
        public void SetButton(string pos, bool enabled, string text)
        {
            // 左侧按钮
            if (pos == "left")
            {
                // With hit testing off, the shape gets no mouse events, so it neither changes
                // colour nor navigates; the light gray text marks it as disabled. Any pos other
                // than "left" or "right" changes nothing.
                this.prrYes.IsHitTestVisible = enabled;
                this.txtYes.Foreground = enabled ? Brushes.White : Brushes.LightGray;
                this.txtYes.Text = text;
            }

            // 右侧按钮
            else if (pos == "right")
            {
                this.prrCancel.IsHitTestVisible = enabled;
                this.txtCancel.Foreground = enabled ? Brushes.White : Brushes.LightGray;
                this.txtCancel.Text = text;
            }
        }
        #endregion

        private void tb_skip_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SkipStep();
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Rebuilds the clip from the new size so the window keeps 8-pixel rounded corners
            // after every resize.
            Rect rect = new Rect(e.NewSize);
            RectangleGeometry rectangleGeometry = new RectangleGeometry(rect, 8, 8);
            ((Window)sender).Clip = rectangleGeometry;
        }
    }
}
