/*
 * Dialog that edits the voice prompt settings kept as strings in CStaticApp.config, together with
 * the CStaticApp.speechEnable flag. On load it sets the master checkbox from the flag, sets each
 * warning checkbox from its config entry, and fills the custom broadcast text box. The master
 * checkbox shows or hides the whole prompt group, and internalWarning shows or hides the custom
 * text and its tip. The bottom shape named prrYes writes everything back and closes with a true
 * result, while prrCancel and the close image close with false. The rest is chrome: image and
 * colour swaps on mouse state, dragging, and a rounded clip.
 */
using System;
using System.Media;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFVoicePromptsSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WPFVoicePromptsSettingWindow : Window
    {
        /// <summary>
        /// Logger named after this class; only Window_Loaded writes to it.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public WPFVoicePromptsSettingWindow()
        {
            InitializeComponent();
            ImgClose.Source = (ImageSource)CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            // Owned by the main window so it stays above it, and kept out of the taskbar.
            this.Owner = System.Windows.Application.Current.MainWindow;
            ShowInTaskbar = false;
        }
        #region WindowButton

        private void ImgClose_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImgClose.Source = (ImageSource)CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }

        private void ImgClose_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImgClose.Source = (ImageSource)CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }

        private void ImgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ImgClose.Source = (ImageSource)CStaticApp.WPFImageFromName("Message_close_actived", ".png");
        }

        /// <summary>
        /// Releasing the close image cancels just as prrCancel does, giving a false dialog result.
        /// </summary>
        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ImgClose.Source = (ImageSource)CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            ToClose(false);
        }
        /// <summary>
        /// Setting DialogResult closes the window and hands the value to the ShowDialog caller; it
        /// throws if the window was not opened with ShowDialog, so this dialog must be shown
        /// modally.
        /// </summary>
        private void ToClose(bool bDialogResult)
        {
            DialogResult = bDialogResult;
           
        }
        #endregion


        #region ButtonsEvent



        /// <summary>
        /// Shared by the bottom shapes, which must be Shape elements; the colour is normal at rest,
        /// hover on enter, pressed on button down, and hover again on release before the action
        /// runs.
        /// </summary>
        private void PartiallyRoundedRectangle_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Shape ptrRect = (Shape)sender;
            SetBottomColor(ptrRect, colorBottomHover);
        }
        private void PartiallyRoundedRectangle_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Shape ptrRect = (Shape)sender;
            SetBottomColor(ptrRect, colorBottomNormal);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Shape ptrRect = (Shape)sender;
            SetBottomColor(ptrRect, colorBottomActived);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Shape ptrRect = (Shape)sender;

            SetBottomColor(ptrRect, colorBottomHover);
            HandleButtonEvent(ptrRect);
        }

        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }

        #endregion

        /// <summary>
        /// Pressed (15,34,55) is darker and hover (49,88,132) lighter than the normal bottom colour
        /// (23,49,78).
        /// </summary>
        private Color colorBottomNormal = Color.FromRgb(23, 49, 78);//底边按钮
        private Color colorBottomActived = Color.FromRgb(15, 34, 55);//底边按钮
        private Color colorBottomHover = Color.FromRgb(49, 88, 132);//底边按钮
        private Color colorFontNormal = Color.FromRgb(255, 255, 255);//字体
        private Color colorFontActived = Color.FromRgb(171, 171, 171);//字体

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The handler is called directly because assigning IsChecked raises Checked or
                // Unchecked only when the value changes, so without the call the group could keep
                // its initial visibility.
                speechenable.IsChecked = CStaticApp.speechEnable;
                speechenable_Checked_UnChecked(null, null);


                // Only the exact text "True" checks a box; any other stored text, including
                // "False" or an empty string, leaves it unchecked.
                internalWarning.IsChecked = CStaticApp.getConfig("speechinternal") == "True";
                VTOLHeadingWarning.IsChecked = CStaticApp.getConfig("speechheadingwaring") == "True";
                GPSlostWarning.IsChecked = CStaticApp.getConfig("speechgpslost") == "True";
                VTOLTransTimeoutWarning.IsChecked = CStaticApp.getConfig("vtoltranstimeout") == "True";
                AltWarning.IsChecked = CStaticApp.getConfig("altexception") == "True";
                vibrationWarning.IsChecked = CStaticApp.getConfig("vibrationWarning") == "True";
                insHoriErrorWarning.IsChecked = CStaticApp.getConfig("ekfposhorizerr") == "True";
                insVertErrorWarning.IsChecked = CStaticApp.getConfig("ekfposverterr") == "True";

                // The resource default is shown unless a non-empty custom text has been stored.
                this.tb_speechCustom.Text = UAV.Properties.Resources.TextTimingBroadcastDefault;
                if (CStaticApp.getConfig("speechcustom") != "")
                {
                    this.tb_speechCustom.Text =CStaticApp.getConfig("speechcustom");
                }
            }
            catch (Exception ex)
            {
                log.Error("catch vocie prompt exception\n" + ex.Message + "\n" + ex.StackTrace);
            }
        }

        


        private void save()
        {
            // Each checkbox's bool? is stored with ToString, which gives "True", "False", or an
            // empty string for an indeterminate box; Window_Loaded reads the empty string back as
            // unchecked.
            CStaticApp.config["speechinternal"] = internalWarning.IsChecked.ToString();
            // The static flag changes at once, not only its stored entry.
            CStaticApp.speechEnable = speechenable.IsChecked == true;
            CStaticApp.config["speechenable"] = CStaticApp.speechEnable.ToString();
            CStaticApp.config["speechheadingwaring"] = VTOLHeadingWarning.IsChecked.ToString();
            CStaticApp.config["speechgpslost"] = GPSlostWarning.IsChecked.ToString();
            CStaticApp.config["vtoltranstimeout"] = VTOLTransTimeoutWarning.IsChecked.ToString();
            CStaticApp.config["altexception"] = AltWarning.IsChecked.ToString();
            CStaticApp.config["vibrationWarning"] = vibrationWarning.IsChecked.ToString();
            CStaticApp.config["ekfposhorizerr"] = this.insHoriErrorWarning.IsChecked.ToString();
            CStaticApp.config["ekfposverterr"] = this.insVertErrorWarning.IsChecked.ToString();

            // The custom text is stored only while internalWarning is checked; otherwise the text
            // stored earlier is kept.
            if (internalWarning.IsChecked == true)
            {
                CStaticApp.config["speechcustom"] = tb_speechCustom.Text;
            }
        }



        private void HandleButtonEvent(Shape shape)
        {
            // Shapes are told apart by name: prrYes saves and closes with true, prrCancel closes
            // with false, and any other shape does nothing.
            if (shape.Name == "prrYes")
            {
                try
                {
                    // An exception from save is caught and the window still closes with true, so
                    // entries written before the failure keep their new values.
                    save();
                }
                catch (Exception)
                {

                }
                ToClose(true);
            }
            else if (shape.Name == "prrCancel")
            {
                ToClose(false);
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is pressed, so the check guards the call.
            if (e.LeftButton == MouseButtonState.Pressed) { DragMove(); }
        }

        private void Window_Closed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Shared by Checked and Unchecked and also called from Window_Loaded with null arguments,
        /// so it must not use sender or e.
        /// </summary>
        private void speechenable_Checked_UnChecked(object sender, RoutedEventArgs e)
        {
            if (speechenable.IsChecked == true)
            {
                grid_voice_content.Visibility = Visibility.Visible;
            }
            else
            {
                grid_voice_content.Visibility = Visibility.Collapsed;
            }
        }

        private void internalWarning_Checked_UnChecked(object sender, RoutedEventArgs e)
        {
            if (this.internalWarning.IsChecked == true)
            {
                tb_speechCustom.Visibility = Visibility.Visible;
                tb_speechCustomTip.Visibility = Visibility.Visible;
                // Re-checking the box reloads the stored custom text when there is one, replacing
                // anything typed since the window loaded.
                if(CStaticApp.getConfig("speechcustom") != "")
                {
                    this.tb_speechCustom.Text = CStaticApp.getConfig("speechcustom");
                }
            }
            else
            {
                tb_speechCustomTip.Visibility = Visibility.Collapsed;
                tb_speechCustom.Visibility = Visibility.Collapsed;
            }


        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Rebuilt on every resize, so the clip always matches the new size with corner radii
            // of 8.
            Rect newRect = new Rect(e.NewSize);
            RectangleGeometry newRectangleGeometry = new RectangleGeometry(newRect,8,8);
            ((Window)sender).Clip = newRectangleGeometry;
        }
    }
}
