/*
 * Shows a borderless, draggable message dialog with up to three clickable rectangle buttons, an
 * optional icon and an optional auto-close countdown. Callers fill in the text, the icon and the
 * WinForms DialogResult each rectangle returns through the public setters, then show the window as
 * a dialog. Hover and press handlers on both the rectangles and their labels recolor a rectangle
 * and its label together. A click stores that rectangle's Tag in CustomDialogResult before closing
 * through ToClose. A one-shot timer, restarted on each tick, counts the caption down and closes
 * with AutoCloseResult when the count reaches zero.
 */
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using UAVMessageBox.Properties;
using UAV;

namespace UAVMessageBox
{
    /// <summary>
    /// Interaction logic for WPFMessageComThreeBtn.xaml
    /// </summary>
    public partial class WPFMessageComThreeBtn : Window
    {
        /// <summary>
        /// Fill colors for a button's normal, pressed and hover states. The mouse handlers pass
        /// equal RGB values, and SetBottomColor compares against colorBottomActived to choose the
        /// label color.
        /// </summary>
        Color colorBottomNormal = Color.FromRgb(23, 49, 78);

        Color colorBottomActived = Color.FromRgb(15, 34, 55);

        Color colorBottomHover = Color.FromRgb(49, 88, 132);

        /// <summary>
        /// Label colors: white for the normal and hover states, grey only while the button is
        /// pressed.
        /// </summary>
        Color colorFontNormal = Color.FromRgb(255, 255, 255);

        Color colorFontActived = Color.FromRgb(171, 171, 171);

        /// <summary>
        /// Created only when an auto-close countdown runs and null otherwise, which is why ToClose
        /// and Window_Closed check it.
        /// </summary>
        private System.Timers.Timer timer;


        /// <summary>
        /// Records which button answered, because the WPF DialogResult can only carry true or
        /// false. The close-icon path never sets it and closes with false instead.
        /// </summary>
        public System.Windows.Forms.DialogResult CustomDialogResult;

        public WPFMessageComThreeBtn()
        {
            InitializeComponent();
            // Owning the main window keeps the dialog above it, and ToClose reactivates this owner
            // when the dialog closes.
            if (System.Windows.Application.Current.MainWindow != null)
            {
                this.Owner = System.Windows.Application.Current.MainWindow;
            }
            this.ShowInTaskbar = false;
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // SetIcon gives both Warning and Information the TextWarning label, so either one
            // beeps along with Error. SetIcon must therefore run before the window loads.
            if (this.icon_text.Text == Properties.Resources.TextError || this.icon_text.Text == Properties.Resources.TextWarning)
            {
                //蜂鸣器声音
                SystemSounds.Exclamation.Play();
            }
            // AutoClose defaults to 0, so no timer is made unless a caller sets it before the
            // window loads.
            if (!double.IsNaN(autoClose) && autoClose != 0)
            {
                timer = new System.Timers.Timer(1000);
                // One-shot: timer_Elapsed restarts it after each tick, so ticks never overlap.
                timer.AutoReset = false;
                timer.Elapsed += timer_Elapsed;
                timer.Start();
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread, so every UI change goes through the Dispatcher. With
        /// AutoClose 3, successive ticks show 3, 2 and 1 in the caption and decrement autoClose
        /// each time. The next tick sees 0 and closes with AutoCloseResult. Because the check is
        /// for exactly 0, only a positive whole number ends the countdown.
        /// </summary>
        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (autoClose == 0)
            {
                this.Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    CustomDialogResult = autoCloseResult;
                    this.ToClose(true);

                }));
                return;
            }
            this.Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                // Formats from caption_text rather than caption.Text, so each tick's suffix
                // replaces the previous one instead of piling up.
                caption.Text = string.Format("{0}(此窗口将在{1}秒后自动关闭)", this.caption_text, autoClose--);
            }));

            timer.Start();
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            // Releases the timer however the window was closed.
            if (timer != null)
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// The close icon swaps between its normal, hover and pressed images, and releasing it
        /// closes the window with DialogResult false.
        /// </summary>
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
            ToClose(false);
        }

        /// <summary>
        /// Stops any countdown, returns focus to the owner, then sets DialogResult, which closes a
        /// window shown with ShowDialog. True means a button answered and false means the close
        /// icon was used.
        /// </summary>
        private void ToClose(bool bDialogResult)
        {
            if (timer != null)
            {
                timer.Stop();
            }
            if (this.Owner != null)
            {
                this.Owner.Activate();
            }
            this.DialogResult = bDialogResult;
        }

        /// <summary>
        /// Hover and release use the hover color, leave uses the normal color and press uses the
        /// pressed color. Release also returns that rectangle's result.
        /// </summary>
        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            Shape prr1 = (Shape)sender;
            SetBottomColor(prr1, System.Windows.Media.Color.FromRgb(49, 88, 132));
        }

        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            Shape prr1 = (Shape)sender;
            SetBottomColor(prr1, System.Windows.Media.Color.FromRgb(23, 49, 78));
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Shape prr1 = (Shape)sender;
            SetBottomColor(prr1, System.Windows.Media.Color.FromRgb(15, 34, 55));
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Shape prr1 = (Shape)sender;
            SetBottomColor(prr1, System.Windows.Media.Color.FromRgb(49, 88, 132));
            ReturnResult(prr1);
        }

        /// <summary>
        /// Labels sit over their rectangles, so each label event is forwarded by name to the
        /// matching rectangle.
        /// </summary>
        private void TextBlock_MouseEnter(object sender, MouseEventArgs e)
        {
            TextBlock textblock = (TextBlock)sender;
            SetBottomColor(textblock.Name, System.Windows.Media.Color.FromRgb(49, 88, 132));
        }

        /// <summary>
        /// Fills the rectangle and colors its label: grey text only for the pressed color, white
        /// for any other color.
        /// </summary>
        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
            if (color == colorBottomActived)
            {
                SetTextBlockColor(shape, colorFontActived);
            }
            else
            {
                SetTextBlockColor(shape, colorFontNormal);
            }
        }

        /// <summary>
        /// Maps a rectangle name to its label; an unknown name changes nothing.
        /// </summary>
        private void SetTextBlockColor(Shape shape, Color color)
        {
            TextBlock textBlock = null;

            switch (shape.Name)
            {
                case "prrCancel":
                    textBlock = txtCancel;
                    break;
                case "prrYes":
                    textBlock = txtYes;
                    break;
                case "prrSkip":
                    textBlock = txtSkip;
                    break;
            }
            if (textBlock != null)
            {
                textBlock.Foreground = new SolidColorBrush(color);
            }
        }

        /// <summary>
        /// Reverse map from a label name to its rectangle, for example txtSkip to prrSkip; an
        /// unknown name does nothing.
        /// </summary>
        private void SetBottomColor(string name, Color color)
        {
            Shape shape = null;

            switch (name)
            {
                case "txtCancel":
                    shape = prrCancel;
                    break;
                case "txtYes":
                    shape = prrYes;
                    break;
                case "txtSkip":
                    shape = prrSkip;
                    break;
            }
            if (shape != null)
            {
                SetBottomColor(shape, color);
            }
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetBottomColor(((TextBlock)sender).Name, colorBottomActived);
        }

        private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click on a label answers as its rectangle does.
            ReturnResult((Shape)FindName(((TextBlock)sender).Name.Replace("txt", "prr")));
        }

        public string Caption
        {
            set
            {
                this.caption.Text = value;
                this.caption_text = value;
            }
        }
        private string caption_text;

        /// <summary>
        /// Sets both text blocks so the message appears in whichever layout SetIcon makes visible.
        /// </summary>
        public string Content
        {
            set
            {
                this.txtContent.Text = value;
                this.txtContentWithIcon.Text = value;
            }
        }
        /// <summary>
        /// Seconds for the countdown; timer_Elapsed shows which values end it.
        /// </summary>
        public double AutoClose { get { return autoClose; } set { autoClose = value; } }
        private double autoClose;

        /// <summary>
        /// The result stored in CustomDialogResult when the countdown closes the window.
        /// </summary>
        public System.Windows.Forms.DialogResult AutoCloseResult { get { return autoCloseResult; } set { autoCloseResult = value; } }
        private System.Windows.Forms.DialogResult autoCloseResult;

        /// <summary>
        /// Unboxes the rectangle's Tag, as set by SetButtonResult, while an unrecognized shape
        /// answers None. Every path closes with DialogResult true.
        /// </summary>
        public void ReturnResult(Shape shape)
        {
            if (shape.Name == "prrYes")
            {
                this.CustomDialogResult = (System.Windows.Forms.DialogResult)prrYes.Tag;
            }
            else if (shape.Name == "prrCancel")
            {
                this.CustomDialogResult = (System.Windows.Forms.DialogResult)prrCancel.Tag;
            }
            else if (shape.Name == "prrSkip")
            {
                this.CustomDialogResult = (System.Windows.Forms.DialogResult)prrSkip.Tag;
            }
            else
            {
                this.CustomDialogResult = System.Windows.Forms.DialogResult.None;
            }
            this.ToClose(true);
        }

        public string ButtonCancelText { set { this.txtCancel.Text = value; } }
        public string ButtonSkipText { set { this.txtSkip.Text = value; } }
        public string ButtonYesText { set { this.txtYes.Text = value; } }
        /// <summary>
        /// Each result is kept in its rectangle's Tag and read back by ReturnResult.
        /// </summary>
        public System.Windows.Forms.DialogResult ButtonCancelResult { set { SetButtonResult(prrCancel, value); } }
        public System.Windows.Forms.DialogResult ButtonYesResult { set { SetButtonResult(prrYes, value); } }
        public System.Windows.Forms.DialogResult ButtonSkipResult { set { SetButtonResult(prrSkip, value); } }
        private void SetButtonResult(Shape shape, System.Windows.Forms.DialogResult result)
        {
            shape.Tag = result;
        }

        /// <summary>
        /// Warning, Error and Information switch to the icon layout and hide the plain text, while
        /// any other value shows plain text only. Information uses the red warning image and the
        /// warning text.
        /// </summary>
        public void SetIcon(System.Windows.Forms.MessageBoxIcon icon)
        {
            switch (icon)
            {
                case System.Windows.Forms.MessageBoxIcon.Warning:
                    this.gridWithIcon.Visibility = System.Windows.Visibility.Visible;
                    this.txtContent.Visibility = System.Windows.Visibility.Hidden;
                    this.imageIcon.Source = CStaticApp.WPFImageFromName("Message_icon_warning",".png");
                    this.icon_text.Text = Properties.Resources.TextWarning;
                    this.icon_text.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 222, 0));
                    break;
                case System.Windows.Forms.MessageBoxIcon.Error:
                    this.gridWithIcon.Visibility = System.Windows.Visibility.Visible;
                    this.txtContent.Visibility = System.Windows.Visibility.Hidden;
                    this.imageIcon.Source = CStaticApp.WPFImageFromName("Message_icon_error", ".png");
                    this.icon_text.Text = Properties.Resources.TextError;
                    this.icon_text.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
                    break;
                case System.Windows.Forms.MessageBoxIcon.Information:
                    this.gridWithIcon.Visibility = System.Windows.Visibility.Visible;
                    this.txtContent.Visibility = System.Windows.Visibility.Hidden;
                    this.imageIcon.Source = CStaticApp.WPFImageFromName("Message_icon_warning_red", ".png");
                    this.icon_text.Text = Properties.Resources.TextWarning;
                    this.icon_text.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                default:
                    this.gridWithIcon.Visibility = System.Windows.Visibility.Hidden;
                    this.txtContent.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// The order is Yes, Cancel, Skip. For example, {"OK","Back"} labels Yes as OK and Cancel
        /// as Back and leaves the Skip label unchanged. Null or fewer than two entries fall back to
        /// the resource Yes and No texts.
        /// </summary>
        public void SetButtonsText(string[] buttonText)
        {
            if (buttonText != null && buttonText.Length >= 2)
            {
                if (buttonText.Length > 2)
                {
                    this.ButtonSkipText = buttonText[2];
                }
                this.ButtonCancelText = buttonText[1];
                this.ButtonYesText = buttonText[0];
            }
            else
            {
                this.ButtonCancelText = Properties.Resources.TextNo;
                this.ButtonYesText = Properties.Resources.TextYes;
            }
        }

        /// <summary>
        /// Same order as SetButtonsText. Null or fewer than two entries give Yes and No and leave
        /// Skip without a result.
        /// </summary>
        public void SetButtonsResult(System.Windows.Forms.DialogResult[] buttonResult)
        {
            // Without a third result the middle rectangle has no Tag and must not be clicked.
            this.prrSkip.IsHitTestVisible = buttonResult != null && buttonResult.Length > 2;
            if (buttonResult != null && buttonResult.Length >= 2)
            {
                if (buttonResult.Length > 2)
                {
                    this.ButtonSkipResult = buttonResult[2];
                }
                this.ButtonCancelResult = buttonResult[1];
                this.ButtonYesResult = buttonResult[0];
            }
            else
            {
                this.ButtonCancelResult = System.Windows.Forms.DialogResult.No;
                this.ButtonYesResult = System.Windows.Forms.DialogResult.Yes;
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is still down; the check lets the borderless
            // window be dragged by pressing on it.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }

        }

        private void gridMessage_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Clips the window to a rectangle with 5-unit rounded corners, rebuilt at each new size so
        /// the clip always matches the window.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RectangleGeometry rectangleGeometry = new RectangleGeometry(new Rect(e.NewSize), 5d, 5d);
            ((Window)sender).Clip = rectangleGeometry;
        }
    }
}
