/*
 * A parameter settings window for the connected vehicle. Init asks the vehicle for Q_ENABLE,
 * builds the ParamsView list through ParamsViews.Plane, and lays it out as pages, sub-tabs and
 * optional group boxes of labelled ParamTextBox controls. ReadParams then fetches every listed
 * parameter on a progress dialog, and RefreshView copies the values from comPort.MAV.param into
 * the boxes. Edits land in the changes list through the Validated event, and SaveParams writes
 * only those back, again on a progress dialog. The remaining handlers draw the borderless window's
 * close, minimise and drag behaviour and its rounded clip.
 */
namespace UAV.UAV_Ctrl
{
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using UAV.Controls;
    using UAV.Properties;

    public partial class WPFParamsSettingWindow : Window
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Boxes the user has validated since the last successful save. They are highlighted until
        /// ResetChanges runs. A box validated twice is added twice, which SaveParams tolerates
        /// because it keys its writes by parameter name.
        /// </summary>
        private List<ParamTextBox> changes = new List<ParamTextBox>();
        /// <summary>
        /// Fills for the custom rectangle buttons: normal on leave, hover on enter and after
        /// release, actived while the left button is held.
        /// </summary>
        private Color colorBottomActived = Color.FromRgb(15, 0x22, 0x37);
        private Color colorBottomHover = Color.FromRgb(0x31, 0x58, 0x84);
        private Color colorBottomNormal = Color.FromRgb(0x17, 0x31, 0x4e);
        private Color colorFontActived = Color.FromRgb(0xab, 0xab, 0xab);
        private Color colorFontNormal = Color.FromRgb(0xff, 0xff, 0xff);

        /// <summary>
        /// The order of calls matters. Init must set paramsview and create the boxes before
        /// ReadParams iterates paramsview, and RefreshView must come last so the fetched values
        /// reach the boxes it finds in the tree.
        /// </summary>
        public WPFParamsSettingWindow()
        {
            this.InitializeComponent();
            this.Owner = Application.Current.MainWindow;
            this.ShowInTaskbar = true;
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor");
            this.ImgMin.Source = CStaticApp.WPFImageFromName("minimize_window");
            this.Init();
            this.ReadParams();
            this.RefreshView();
        }

        /// <summary>
        /// Adds each view's parameters to sp. A view without a Group goes straight into sp. A
        /// grouped view gets its own GroupBox, which is only attached when it holds at least one
        /// named parameter, so a group whose entries all have empty names leaves no empty frame.
        /// </summary>
        private void AddControlToPanel(List<ParamsView> list, StackPanel sp)
        {
            foreach (ParamsView view in list)
            {
                if (string.IsNullOrEmpty(view.Group))
                {
                    foreach (ParamData data in view.Item)
                    {
                        if (!string.IsNullOrEmpty(data.ParamName))
                        {
                            sp.Children.Add(this.BuildParamControl(data));
                        }
                    }
                    continue;
                }
                GroupBox box = new GroupBox {
                    Header = view.Group
                };
                StackPanel panel = new StackPanel();
                box.Content = panel;
                int paramCount = 0;
                foreach (ParamData data2 in view.Item)
                {
                    if (!string.IsNullOrEmpty(data2.ParamName))
                    {
                        panel.Children.Add(this.BuildParamControl(data2));
                        paramCount++;
                    }
                }
                if (paramCount > 0)
                {
                    sp.Children.Add(box);
                }
            }
        }

        private void btn_read_ClickEvent(object sender, RoutedEventArgs e)
        {
            this.ReadParams();
            this.RefreshView();
        }

        private void btn_save_ClickEvent(object sender, RoutedEventArgs e)
        {
            this.SaveParams();
        }

        /// <summary>
        /// Builds one row: a label holding ShowName, or ParamName when ShowName is empty, and an
        /// edit box. With 0.8* and 0.2* columns the label takes four fifths of the width, so a 500
        /// px wide row gives 400 px to the label and 100 px to the box.
        /// </summary>
        private UIElement BuildParamControl(ParamData item)
        {
            Grid grid = new Grid();
            RowDefinition definition = new RowDefinition();
            definition.Height = new GridLength(0.0, GridUnitType.Auto);
            grid.RowDefinitions.Add(definition);
            ColumnDefinition definition2 = new ColumnDefinition();
            definition2.Width = new GridLength(0.8, GridUnitType.Star);
            grid.ColumnDefinitions.Add(definition2);
            ColumnDefinition definition3 = new ColumnDefinition();
            definition3.Width = new GridLength(0.2, GridUnitType.Star);
            grid.ColumnDefinitions.Add(definition3);
            TextBlock element = new TextBlock {
                Text = string.IsNullOrEmpty(item.ShowName) ? item.ParamName : item.ShowName
            };
            grid.Children.Add(element);
            Grid.SetColumn(element, 0);
            ParamTextBox control = new ParamTextBox();
            // The parameter name in Tag is the key that RefreshView uses to find the value and
            // SaveParams uses to write it back.
            control.Tag = item.ParamName;
            // The box stays disabled until RefreshView finds its parameter in comPort.MAV.param.
            // SaveParams skips disabled boxes.
            control.IsEnabled = false;
            control.Validated += new EventHandler(this.ptb_Validated);
            grid.Children.Add(control);
            Grid.SetColumn(control, 1);
            return grid;
        }

        private void CommandBinding_Display_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Toggles the page whose header matches the literal that Init hides by default. When that
        /// page is the selected one while it is being hidden, selection moves to index 0 first so a
        /// collapsed tab does not stay selected.
        /// </summary>
        private void CommandBinding_Display_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (TabItem item in this.tabcontrol.Items)
            {
                if (item.Header.ToString() == "高级参数")
                {
                    if (item.Visibility == Visibility.Visible)
                    {
                        if (this.tabcontrol.Items.IndexOf(item) == this.tabcontrol.SelectedIndex)
                        {
                            this.tabcontrol.SelectedIndex = 0;
                        }
                        item.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        item.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Walks the logical content rather than the visual tree. It follows Panel children, then
        /// ContentControl content, then ItemsControl items, checking those three in that order. A
        /// TabItem or ScrollViewer is therefore entered through its Content, and a TabControl
        /// through its Items.
        /// </summary>
        public List<T> GetChildObjects<T>(FrameworkElement obj, Type typename) where T: FrameworkElement
        {
            List<T> list = new List<T>();
            // Needs an exact runtime type match, so subclasses of typename are not collected even
            // when they are a T.
            if ((obj is T) && (((T) obj).GetType() == typename))
            {
                list.Add(obj as T);
            }
            if (obj is Panel)
            {
                foreach (FrameworkElement element in (obj as Panel).Children)
                {
                    list.AddRange(this.GetChildObjects<T>(element, typename));
                }
            }
            else if (obj is ContentControl)
            {
                ContentControl control = obj as ContentControl;
                if (control.Content is FrameworkElement)
                {
                    list.AddRange(this.GetChildObjects<T>(control.Content as FrameworkElement, typename));
                }
            }
            else if (obj is ItemsControl)
            {
                foreach (FrameworkElement element2 in (obj as ItemsControl).Items)
                {
                    list.AddRange(this.GetChildObjects<T>(element2, typename));
                }
            }
            return list;
        }

        /// <summary>
        /// Every rectangle button closes the window. The shape is not inspected.
        /// </summary>
        private void HandleButtonEvent(Shape shape)
        {
            this.ToClose(false);
        }

        private void ImgClose_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover");
        }

        private void ImgClose_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor");
        }

        private void ImgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived");
        }

        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor");
            this.ToClose(false);
        }

        private void ImgMin_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            base.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Reading Q_ENABLE needs a working link. If it throws, paramsview becomes an empty array
        /// and no tabs are built, so ReadParamsBg and RefreshView later find nothing to do.
        /// </summary>
        private void Init()
        {
            bool flag = false;
            try
            {
                // Any value above zero selects the alternative set of views from
                // ParamsViews.Plane.
                flag = ((float) CStaticApp.comPort.GetParam("Q_ENABLE")) > 0f;
            }
            catch (Exception)
            {
                System.CustomMessageBox.Show(UAV.Properties.Resources.TextGetParamFail, double.NaN, System.Windows.Forms.DialogResult.None);
                this.paramsview = new ParamsView[0];
                return;
            }
            int groundAttack = 0;
            try
            {
                // A missing key gives Convert.ToInt32(null), which is 0. A value that does not
                // parse throws and is ignored, so groundAttack also stays 0 and the ground attack tab is
                // hidden.
                groundAttack = Convert.ToInt32(ConfigurationManager.AppSettings["GroundAttact"]);
            }
            catch (Exception)
            {
            }
            this.paramsview = ParamsViews.Plane(flag);
            // Groups the views by Page and then by Tab. Each page becomes a top-level tab and each
            // distinct Tab within it a sub-tab. Pages and sub-tabs are added in the dictionaries'
            // enumeration order.
            Dictionary<string, Dictionary<string, List<ParamsView>>> dictionary = new Dictionary<string, Dictionary<string, List<ParamsView>>>();
            foreach (ParamsView view in this.paramsview)
            {
                if (!dictionary.ContainsKey(view.Page))
                {
                    dictionary[view.Page] = new Dictionary<string, List<ParamsView>>();
                }
                if (!dictionary[view.Page].ContainsKey(view.Tab))
                {
                    dictionary[view.Page][view.Tab] = new List<ParamsView>();
                }
                dictionary[view.Page][view.Tab].Add(view);
            }
            foreach (KeyValuePair<string, Dictionary<string, List<ParamsView>>> pair in dictionary)
            {
                TabItem newChild;
                // This page starts collapsed and is only shown through the Display command
                // handler.
                if (pair.Key == "高级参数")
                {
                    newChild = new TabItem {
                        Header = pair.Key,
                        Focusable = true,
                        Visibility = Visibility.Collapsed
                    };
                }
                else
                {
                    newChild = new TabItem {
                        Header = pair.Key,
                        Focusable = true
                    };
                }
                this.tabcontrol.Items.Add(newChild);
                // A nested TabControl is used only when the page has two or more distinct Tab
                // values. For example, Page A with tabs X and Y gets two sub-tabs, while Page B
                // with only tab Z puts Z's controls directly under B's header.
                if (pair.Value.Count > 1)
                {
                    TabControl control = new TabControl();
                    newChild.Content = control;
                    foreach (KeyValuePair<string, List<ParamsView>> pair2 in pair.Value)
                    {
                        TabItem item2;
                        // The ground attack sub-tab is still built and filled, just collapsed, so
                        // its boxes are refreshed like the others even while hidden.
                        if ((pair2.Key == UAV.Properties.Resources.TextGroundAttack) && (groundAttack == 0))
                        {
                            item2 = new TabItem {
                                Header = pair2.Key,
                                Focusable = true,
                                Visibility = Visibility.Collapsed
                            };
                        }
                        else
                        {
                            item2 = new TabItem {
                                Header = pair2.Key,
                                Focusable = true
                            };
                        }
                        control.Items.Add(item2);
                        StackPanel panel = new StackPanel();
                        panel.Focusable = true;
                        ScrollViewer viewer = new ScrollViewer();
                        viewer.Content = panel;
                        item2.Content = viewer;
                        this.AddControlToPanel(pair2.Value, panel);
                    }
                }
                else
                {
                    List<ParamsView> list = pair.Value.First<KeyValuePair<string, List<ParamsView>>>().Value;
                    StackPanel panel2 = new StackPanel();
                    panel2.Focusable = true;
                    ScrollViewer viewer2 = new ScrollViewer();
                    viewer2.Content = panel2;
                    newChild.Content = viewer2;
                    this.AddControlToPanel(list, panel2);
                }
            }
        }

        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            Shape shape = (Shape) sender;
            this.SetBottomColor(shape, this.colorBottomHover);
        }

        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            Shape shape = (Shape) sender;
            this.SetBottomColor(shape, this.colorBottomNormal);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Shape shape = (Shape) sender;
            this.SetBottomColor(shape, this.colorBottomActived);
        }

        /// <summary>
        /// Restores the hover colour, because the pointer is still over the shape, and then closes
        /// the window through HandleButtonEvent.
        /// </summary>
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Shape shape = (Shape) sender;
            this.SetBottomColor(shape, this.colorBottomHover);
            this.HandleButtonEvent(shape);
        }

        /// <summary>
        /// Marks an edited box with a light cyan background and queues it for SaveParams.
        /// ResetChanges turns it white again after a successful save.
        /// </summary>
        private void ptb_Validated(object sender, EventArgs e)
        {
            if (sender is ParamTextBox)
            {
                ParamTextBox item = sender as ParamTextBox;
                item.Background = Brushes.LightCyan;
                this.changes.Add(item);
            }
        }

        /// <summary>
        /// Does nothing when no vehicle is connected, so RefreshView then disables every box whose
        /// parameter is not already in comPort.MAV.param.
        /// </summary>
        private void ReadParams()
        {
            if (CStaticApp.IsConnected)
            {
                UAV.Controls.ProgressReporterDialogue progressDialog = new UAV.Controls.ProgressReporterDialogue {
                    Title = "获取参数",
                    Text = UAV.Properties.Resources.TextGettingParameters
                };
                progressDialog.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                progressDialog.UpdateProgressAndStatus(-1, UAV.Properties.Resources.TextGettingParameters);
                progressDialog.DoWork += new UAV.Controls.ProgressReporterDialogue.DoWorkEventHandler(this.ReadParamsBg);
                // The result is read from doWorkArgs after this call returns, so the worker can
                // report failure only by setting ErrorMessage.
                progressDialog.RunBackgroundOperationAsync();
                if (!string.IsNullOrEmpty(progressDialog.doWorkArgs.ErrorMessage))
                {
                    System.CustomMessageBox.Show(UAV.Properties.Resources.TextGetParamFail, double.NaN, System.Windows.Forms.DialogResult.None);
                }
            }
        }

        /// <summary>
        /// Counts all ParamData entries first so that progress is a percentage. With 40 entries,
        /// the 10th read reports 10*100/40 = 25. An empty paramsview skips both loops, so the
        /// division never runs.
        /// </summary>
        private void ReadParamsBg(object sender, UAV.Controls.ProgressWorkerEventArgs e, object passdata = null)
        {
            try
            {
                int paramCount = 0;
                foreach (ParamsView view in this.paramsview)
                {
                    foreach (ParamData data in view.Item)
                    {
                        paramCount++;
                    }
                }
                int readCount = 0;
                foreach (ParamsView view2 in this.paramsview)
                {
                    foreach (ParamData data2 in view2.Item)
                    {
                        // Entries with an empty ParamName are requested here too, although
                        // AddControlToPanel builds no box for them. The return value is discarded,
                        // and RefreshView reads values from comPort.MAV.param instead.
                        CStaticApp.comPort.GetParam(data2.ParamName);
                        readCount++;
                        (sender as UAV.Controls.ProgressReporterDialogue).UpdateProgressAndStatus((readCount * 100) / paramCount, UAV.Properties.Resources.TextGettingParameters);
                    }
                }
            }
            catch (Exception exception)
            {
                log.Error(exception.Message + "\n" + exception.StackTrace);
                // The first failing read stops the whole loop. The exception is logged and the
                // caller only sees that ErrorMessage is not empty.
                e.ErrorMessage = "获取参数失败!";
            }
        }

        /// <summary>
        /// Re-scans the whole window for ParamTextBox controls on each call, including those on
        /// collapsed tabs. Reading does not clear the changes list, so boxes edited before a
        /// re-read are still written on the next save.
        /// </summary>
        private void RefreshView()
        {
            List<ParamTextBox> childObjects = this.GetChildObjects<ParamTextBox>(this, typeof(ParamTextBox));
            foreach (ParamTextBox item in childObjects)
            {
                if (CStaticApp.comPort.MAV.param.ContainsKey(item.Tag))
                {
                    item.Value = (float) CStaticApp.comPort.MAV.param[item.Tag];
                    item.IsEnabled = true;
                }
                else
                {
                    item.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Called only after a save that reported no error. After a failed save the highlights stay
        /// and the same edits are retried next time.
        /// </summary>
        private void ResetChanges()
        {
            foreach (ParamTextBox box in this.changes)
            {
                box.Background = Brushes.White;
            }
            this.changes.Clear();
        }

        /// <summary>
        /// Collects the current value of each changed box that is still enabled. If the same box
        /// appears several times, the dictionary keeps one entry per parameter name. With nothing
        /// to write, no dialog or message is shown.
        /// </summary>
        private void SaveParams()
        {
            try
            {
                Dictionary<string, float> message = new Dictionary<string, float>();
                foreach (ParamTextBox box in this.changes)
                {
                    if (box.IsEnabled)
                    {
                        message[(string) box.Tag] = box.Value;
                    }
                }
                if (message.Count != 0)
                {
                    UAV.Controls.ProgressReporterDialogue progressDialog = new UAV.Controls.ProgressReporterDialogue {
                        Text = "保存参数",
                        CancelEnabled = false
                    };
                    progressDialog.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                    progressDialog.DoWork += new UAV.Controls.ProgressReporterDialogue.DoWorkEventHandler(this.SaveParamsBg);
                    progressDialog.doWorkArgs.Message = message;
                    progressDialog.RunBackgroundOperationAsync();
                    if (!string.IsNullOrEmpty(progressDialog.doWorkArgs.ErrorMessage))
                    {
                        System.CustomMessageBox.Show(UAV.Properties.Resources.TextSaveConfigurationFileFailed, double.NaN, System.Windows.Forms.DialogResult.None);
                    }
                    else
                    {
                        System.CustomMessageBox.Show(UAV.Properties.Resources.TextSaveConfigurationFileFinished, double.NaN, System.Windows.Forms.DialogResult.None);
                        // Clearing the changes happens only on success, after the confirmation
                        // message.
                        this.ResetChanges();
                    }
                }
            }
            catch (Exception)
            {
                System.CustomMessageBox.Show(UAV.Properties.Resources.TextSaveConfigurationFileFailed, double.NaN, System.Windows.Forms.DialogResult.None);
            }
        }

        /// <summary>
        /// Writes the parameters one at a time in dictionary order. With 3 changes, progress goes
        /// 33, 66 and 100 through integer division. An exception stops the loop, keeps the writes
        /// already made, and passes its message back through ErrorMessage.
        /// </summary>
        private void SaveParamsBg(object sender, UAV.Controls.ProgressWorkerEventArgs e, object passdata = null)
        {
            try
            {
                Dictionary<string, float> message = (Dictionary<string, float>) e.Message;
                (sender as UAV.Controls.ProgressReporterDialogue).UpdateProgressAndStatus(0, UAV.Properties.Resources.TextSavingParams);
                int writtenCount = 0;
                foreach (KeyValuePair<string, float> pair in message)
                {
                    // CancelEnabled is false in SaveParams, but a cancel request is still honoured
                    // between writes. Parameters written before the request are not rolled back.
                    if (e.CancelRequested)
                    {
                        e.CancelAcknowledged = true;
                        break;
                    }
                    CStaticApp.comPort.setParam(pair.Key, pair.Value, false, true);
                    writtenCount++;
                    (sender as UAV.Controls.ProgressReporterDialogue).UpdateProgressAndStatus((writtenCount * 100) / message.Count, UAV.Properties.Resources.TextSavingParams);
                }
            }
            catch (Exception ex)
            {
                e.ErrorMessage = ex.Message;
            }
        }

        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }

        /// <summary>
        /// Closes the window no matter which argument is passed.
        /// </summary>
        private void ToClose(bool bDialogResult)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is down, hence the check before the
            // call.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                base.DragMove();
            }
        }

        /// <summary>
        /// Clips the window to a rounded rectangle with 8 px corner radii that tracks every resize,
        /// so the corners stay rounded at any size.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Rect rect = new Rect(e.NewSize);
            RectangleGeometry geometry = new RectangleGeometry(rect, 8.0, 8.0);
            ((UIElement) sender).Clip = geometry;
        }

        /// <summary>
        /// Set by Init, either to the Plane views or to an empty array, and enumerated by
        /// ReadParamsBg. It must be assigned before ReadParams runs.
        /// </summary>
        public ParamsView[] paramsview { get; set; }
    }
}
