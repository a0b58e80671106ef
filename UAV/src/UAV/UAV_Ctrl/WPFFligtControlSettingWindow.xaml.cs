/*
 * Builds a borderless settings window whose tabs come from a fixed set of flight control setting
 * panels, filtered by application switches. Reading gathers the parameter names every panel
 * declares, fetches each one over the shared communications port inside a progress dialog's
 * background work, then calls Init on every panel. Reading runs on window load, on the read
 * button, and whenever the configuration file panel raises its update event. Saving first checks
 * VerifyInput on all panels, then saves only the panel whose name matches the selected tab's
 * header. The window also draws its own title bar images, bottom button colours, dragging and
 * rounded clipping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using UAV.Controls;
using System.Windows.Forms;
using UAV.Properties;

namespace UAV.UAV_Ctrl
{
    public partial class WPFFligtControlSettingWindow : Window
    {
        /// <summary>
        /// The array order sets the tab order. InitTabControl, getConfiguration and
        /// saveConfiguration all walk this same array, so every panel is read, initialised and
        /// validated even when its tab is not shown.
        /// </summary>
        IFlightControlSetting[] tabitems =
        {
            new FlightControlInstallSettingControl(),
            new FlightControlRemoteControlSettingControl(),
            new FlightControlServoSettingControl(),
            new FlightControlPhotoControl(),
            new FlightControlBattrySettingControl(),
            new FlightControlGpsSettingControl(),
            new FlightControlCalibrationSettingControl(),
            new FlightControlESCCalibrationUserControl(),
            new FlightControlMountControl(),
            new FlightControlICEControl(),
            new FlightControlRpmControl(),
            new FlightControlPODControl(),
            new FlightControlConfigureFileControl()
        };
        #region 底部按钮颜色 常规/ 激活/ 悬停/
        /// <summary>
        /// These are the fill colours for the bottom buttons: normal on mouse leave, actived while
        /// the left button is down, and hover on enter and after release.
        /// </summary>
        private Color colorBottomNormal = Color.FromRgb(23, 49, 78);
        private Color colorBottomActived = Color.FromRgb(15, 34, 55);
        private Color colorBottomHover = Color.FromRgb(49, 88, 132);

        private Color colorFontNormal = Color.FromRgb(255, 255, 255);
        private Color colorFontActived = Color.FromRgb(171, 171, 171);
        #endregion

        public WPFFligtControlSettingWindow()
        {
            InitializeComponent();
         
            // Owned by the main window so it stays above it and closes with it, while still
            // getting its own taskbar entry.
            Owner = System.Windows.Application.Current.MainWindow ;
            ShowInTaskbar = true;

            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            ImgMin.Source = CStaticApp.WPFImageFromName("minimize_window", ".png");
            InitTabControl();
            // Only the configuration file panel is picked out, by its name, and then cast. Its
            // update event is wired here so that loading a file in that panel re-reads all
            // parameters into every panel.
            foreach (IFlightControlSetting item in tabitems)
            {
                if (item.Name.Contains("配置文件"))
                {
                    FlightControlConfigureFileControl _fltctrlconfigurefile = (FlightControlConfigureFileControl)item;
                    _fltctrlconfigurefile.updateMainwindowLabel += new FlightControlConfigureFileControl.UpdateMainwindow(SubWindow_updateMainwindowLabel);
                }
            }
        }

        void SubWindow_updateMainwindowLabel()
        {
            getConfiguration();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            getConfiguration();
        }
        /// <summary>
        /// Each panel becomes a tab with its Name as header. The checks run in order and the first
        /// name match wins. ESC calibration is always added, mount needs ShowMount, fuel engine and
        /// RPM detection both need ShowFuelEngine, pod needs ShowPodControl, and any other name is
        /// always added.
        /// </summary>
        private void InitTabControl()
        {
            foreach (IFlightControlSetting item in tabitems)
            {
                TabItem tabItem = new TabItem { Header = item.Name , Content = item };
                if (item.Name.Contains(Properties.Resources.TextESCCalibration))
                {
                    this.tabcontrol.Items.Add(tabItem);
                }
                else if (item.Name.Contains(Properties.Resources.TextMount))
                {
                    if (CStaticApp.cdapp.ShowMount)
                    {
                        this.tabcontrol.Items.Add(tabItem);
                    }
                }
                else if (item.Name.Contains(Properties.Resources.TextFuelEngine))
                {
                    if (CStaticApp.cdapp.ShowFuelEngine)
                    {
                        this.tabcontrol.Items.Add(tabItem);
                    }
                }
                else if (item.Name.Contains(Properties.Resources.TextEngineRPMDetection))
                {
                    if (CStaticApp.cdapp.ShowFuelEngine)
                    {
                        this.tabcontrol.Items.Add(tabItem);
                    }
                }
                else if (item.Name.Contains(Properties.Resources.TextPod))
                {
                    if (CStaticApp.cdapp.ShowPodControl)
                    {
                        this.tabcontrol.Items.Add(tabItem);
                    }
                }
                else
                {
                    this.tabcontrol.Items.Add(tabItem);
                }
            }
        }
        /// <summary>
        /// Every bottom button ends here, so any of them closes the window, whatever shape raised
        /// the event.
        /// </summary>
        private void HandleButtonEvent(Shape shape)
        {
            ToClose(false);
        }
        private void ImgMin_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        private void ImgMin_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        private void ImgMin_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void ImgMin_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void ImgClose_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }

        private void ImgClose_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }

        private void ImgClose_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived", ".png");
        }

        /// <summary>
        /// The normal image is restored before the window closes.
        /// </summary>
        private void ImgClose_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            ToClose(false);
        }

        private void ToClose(bool bDialogResult)
        {
            Close();
        }

        private void PartiallyRoundedRectangle_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomHover);
        }

        private void PartiallyRoundedRectangle_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomNormal);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomActived);
        }
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Releasing sets the fill back to hover, since the pointer is still over the button,
            // and then runs the button action.
            Shape shape = (Shape)sender;
            SetBottomColor(shape, colorBottomHover);
            HandleButtonEvent(shape);
        }

        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove is called only while the left button is pressed, because WPF's DragMove
            // throws when it is not.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Parameter names are collected from all panels, duplicates included, and fetched in one
        /// progress run. Afterwards every panel's Init is called. An exception anywhere in this
        /// path shows the get-parameter failure message instead of propagating.
        /// </summary>
        private void getConfiguration ()
        {
            try {
                List<string> requiredparams = new List<string>();
                foreach (IFlightControlSetting item in tabitems)
                {
                    requiredparams.AddRange(item.GetRequiredParams());
                }
                getRequiredParams(requiredparams);
              

                foreach (IFlightControlSetting item in tabitems)
                {
                    item.Init();
                }
            } catch (Exception)
            {
                CustomMessageBox.Show(Properties.Resources.TextGetParamFail, double.NaN, System.Windows.Forms.DialogResult.None);
            }
          
        }
        /// <summary>
        /// The name list reaches the worker through doWorkArgs.Message. The dialog starts with a
        /// progress value of -1 and the getting-parameters text before any parameter is read.
        /// </summary>
        private void getRequiredParams (List<string> requiredparams)
        {
            ProgressReporterDialogue pgsForm = new ProgressReporterDialogue
            {
                Title = "获取参数",
                StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen,
            };
            pgsForm.UpdateProgressAndStatus(-1, Properties.Resources.TextGettingParameters);
            pgsForm.DoWork += getRequiredParamsBg;
            pgsForm.doWorkArgs.Message = requiredparams;
            pgsForm.RunBackgroundOperationAsync();
        }

        private void getRequiredParamsBg(object sender, ProgressWorkerEventArgs e, object passdata = null)
        {
            try
            {
                // A Message that is not a List<string> yields null, so the loop is skipped,
                // nothing is fetched and no error is set.
                List<string> requiredparams = e.Message as List<string>;
                if (requiredparams != null)
                {
                    int i = 0;
                    foreach (string item in requiredparams)
                    {
                        CStaticApp.comPort.GetParam(item);
                        // Progress is i*100/Count in integer division. For example, the 3rd of 12
                        // parameters reports 25. The loop body only runs when Count is at least 1,
                        // so the division never sees zero.
                        i++;
                        ((ProgressReporterDialogue)sender).UpdateProgressAndStatus(i * 100 / requiredparams.Count, string.Format(Properties.Resources.TextGettingParamsFmt, i * 100 / requiredparams.Count));
                    }
                }
            }
            catch (Exception)
            {
                // A failure on any parameter stops the remaining fetches and is reported through
                // ErrorMessage rather than rethrown.
                e.ErrorMessage = Properties.Resources.TextGetParamFail;
            }
        }
        private void saveConfiguration()
        {
           
            // Validation covers all panels, including hidden ones. The first failing panel shows
            // the input-error message and nothing is saved.
            foreach (IFlightControlSetting item in tabitems)
            {
                if (!item.VerifyInput())
                {
                    CustomMessageBox.Show("输入有误", double.NaN, System.Windows.Forms.DialogResult.None);
                    return;
                }
            }

            try
            {
                foreach (IFlightControlSetting item in tabitems)
                {
                    // Only the panel whose Name equals the selected tab's header text is saved.
                    TabItem selectedItem = (TabItem)tabcontrol.SelectedItem;
                    if (item.Name.Equals(selectedItem.Header.ToString()))
                    {
                        item.Save();
                    }
                }
                // The success message appears once after the loop, whether or not any panel
                // matched the selected header.
                CustomMessageBox.Show(Properties.Resources.TextSaveConfigurationFileFinished, double.NaN, System.Windows.Forms.DialogResult.None);
            }
            catch (Exception)
            {
                CustomMessageBox.Show(Properties.Resources.TextSaveConfigurationFileFailed, double.NaN, System.Windows.Forms.DialogResult.None);
            }
            return;
        }
        private void btn_save_ClickEvent(object sender, RoutedEventArgs e)
        {
            saveConfiguration();
        }

        private void btn_read_ClickEvent(object sender, RoutedEventArgs e)
        {
            getConfiguration();
        }
        #region 标题栏事件
        private void btnMini_Click(object sender, RoutedEventArgs e)
        {

        }
        private void btnMax_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        /// <summary>
        /// Clips the window to a rectangle of its new size with a corner radius of 8. It is redone
        /// on every resize so the rounded outline follows the window.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            System.Windows.Rect rect = new System.Windows.Rect(e.NewSize);
            System.Windows.Media.RectangleGeometry rg = new System.Windows.Media.RectangleGeometry(rect, 8, 8);
            ((Window)sender).Clip = rg;
        }
    }
}
