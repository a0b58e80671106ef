/*
 * Dialog for setting a flight controller ID, either typed in or imported from a parameter file.
 * When typed in, the Yes rectangle parses the text box into seven public fields with a regex,
 * closes the window with DialogResult true, and then passes the fields to
 * CStaticApp.cdapp.setFmuId, storing its result in success. When imported, btn_import_params_Click
 * reads and decrypts a chosen file into a name-to-value dictionary. ImportParams then writes the
 * seven SECRET_ code parameters, checks frame compatibility with CheckVtolType, and hands the
 * dictionary to ImportParamsBg on a progress dialog, which writes every parameter ParamsFilter
 * allows. The reboot flag is set only when Q_ENABLE is changed, and the reboot happens only after
 * the worker reports no error.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Shapes;
using UAV;
using UAV.Controls;
using MessageBox = System.CustomMessageBox;
using DialogResult = System.Windows.Forms.DialogResult;
using UAV.MD5;
using System.Collections.Generic;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFSetFmuIdWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WPFSetFmuIdWindow : Window
    {
        // 飞控编码 --> Prophet编码
        public char prophet;
        // 飞控编码 --> 整机类型
        public sbyte product_version;
        // 飞控编码 --> 部件类型
        public char part_code;
        // 飞控编码 --> 部件版本
        public char part_version;
        // 飞控编码 --> 年份
        public sbyte year;
        // 飞控编码 --> 月份
        public sbyte month;
        // 飞控编码 --> 流水号
        public short serial_number;
        // 结果
        public bool success;
        // 是否重启
        public bool reboot;

        /// <summary>
        /// Fill colors for the rounded-rectangle buttons in their normal, pressed and hover states;
        /// the PartiallyRoundedRectangle mouse handlers swap between them.
        /// </summary>
        private Color colorBottomNormal = Color.FromRgb(23, 49, 78);
        private Color colorBottomActived = Color.FromRgb(15, 34, 55);
        private Color colorBottomHover = Color.FromRgb(49, 88, 132);
        private Color colorFontNormal = Color.FromRgb(255, 255, 255);
        private Color colorFontActived = Color.FromRgb(171, 171, 171);

        /// <summary>
        /// fmuid pre-fills the ID box only when it contains a non-whitespace character; otherwise
        /// the box is left as it is.
        /// </summary>
        public WPFSetFmuIdWindow(string fmuid = "")
        {
            this.InitializeComponent();
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            // The window is owned by the main window and kept out of the taskbar, so it stays with
            // the main window instead of showing as a separate task.
            this.Owner = Application.Current.MainWindow;
            this.ShowInTaskbar = false;
            // Both result flags start false, so closing without confirming or importing reports no
            // change.
            success = false;
            reboot = false;

            if (!string.IsNullOrWhiteSpace(fmuid))
            {
                this.tb_id.Text = fmuid;
            }
        }
        private void ImgClose_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }
        private void ImgClose_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }
        private void ImgClose_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived", ".png");
        }
        /// <summary>
        /// Releasing the close image restores its normal picture and closes with DialogResult
        /// false, the same outcome as Cancel.
        /// </summary>
        private void ImgClose_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            this.ToClose(false);
        }

        /// <summary>
        /// Setting DialogResult on a window opened with ShowDialog closes it and makes ShowDialog
        /// return this value.
        /// </summary>
        private void ToClose(bool bDialogResult)
        {
            this.DialogResult = bDialogResult;
        }
        private void PartiallyRoundedRectangle_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Shape shape = (Shape)sender;
            this.SetBottomColor(shape, this.colorBottomHover);
        }

        private void PartiallyRoundedRectangle_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Shape shape = (Shape)sender;
            this.SetBottomColor(shape, this.colorBottomNormal);
        }
        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            this.SetBottomColor(shape, this.colorBottomActived);
        }
        /// <summary>
        /// The pointer is still over the shape on release, so the hover color is restored before
        /// the click is dispatched by the shape's name.
        /// </summary>
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Shape shape = (Shape)sender;
            this.SetBottomColor(shape, this.colorBottomHover);
            HandleButtonEvent(shape);
        }
        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }
        /// <summary>
        /// Puts the caret in the ID box so the user can type at once.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.tb_id.Focus();
        }
        /// <summary>
        /// Only shapes named prrYes and prrCancel act; any other sender only changes color through
        /// the mouse handlers.
        /// </summary>
        private void HandleButtonEvent(Shape shape)
        {
            if (shape.Name == "prrYes")
            {
                try
                {
                    // Expects exactly 12 characters: letter, digit, letter, letter, two-digit
                    // year, two-digit month and four-digit serial. The lookaheads reject only 00
                    // for year and month. Example: A1BC23050042 yields A, 1, B, C, 23, 05 and
                    // 0042.
                    System.Text.RegularExpressions.Regex my_regex = new System.Text.RegularExpressions.Regex(@"^([a-zA-Z])([0-9])([a-zA-Z])([a-zA-Z])(?!00)(\d{2})(?!00)(\d{2})(\d{4})$");
                    System.Text.RegularExpressions.Match my_matchs = my_regex.Match(this.tb_id.Text);

                    // On a failed match, Match.Result throws NotSupportedException, which lands in
                    // the catch below before any field is assigned.
                    string s_prophet = my_matchs.Result("$1");
                    string s_product_version = my_matchs.Result("$2");
                    string s_part_code = my_matchs.Result("$3");
                    string s_part_version = my_matchs.Result("$4");
                    string s_year = my_matchs.Result("$5");
                    string s_month = my_matchs.Result("$6");
                    string s_serial_number = my_matchs.Result("$7");

                    this.prophet = s_prophet[0];
                    // Each group is no wider than the regex allows, so the narrow types cannot
                    // overflow: one digit for product_version, 0 to 99 for year and month, and 0
                    // to 9999 for the serial number (0042 parses to 42).
                    this.product_version = (sbyte)Int32.Parse(s_product_version);
                    this.part_code = s_part_code[0];
                    this.part_version = s_part_version[0];
                    this.year = sbyte.Parse(s_year);
                    this.month = sbyte.Parse(s_month);
                    this.serial_number = Int16.Parse(s_serial_number);

                    // The window is closed before setFmuId runs, so the dialog's result is already
                    // true even if that write later fails; success carries the outcome of the
                    // write itself.
                    ToClose(true);
                    tb_error.Visibility = Visibility.Collapsed;
                }
                catch (Exception)
                {
                    // Any parse failure keeps the window open with the error text visible and
                    // skips setFmuId.
                    tb_error.Visibility = Visibility.Visible;
                    return;
                }

                this.success = CStaticApp.cdapp.setFmuId(this.prophet, this.product_version, this.part_code, this.part_version,
                    this.year, this.month, this.serial_number);
            }
            else if (shape.Name == "prrCancel")
            {
                ToClose(false);
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is held down, so it is called only in that
            // state.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }
        private void Window_Closed(object sender, EventArgs e)
        {
        }

        private void btn_import_params_Click(object sender, RoutedEventArgs e)
        {
            // Importing needs a live link: first a connection, then a non-zero link quality, each
            // with its own message.
            if (!CStaticApp.IsConnected)
            {
                MessageBox.Show(Properties.Resources.TextPleaseConnectFirst);
                return;
            }

            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                MessageBox.Show(Properties.Resources.TextProphetSignalLost);
                return;
            }

            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            // The file picker starts in a UAV folder under the system temp path.
            dialog.InitialDirectory = System.IO.Path.GetTempPath() + "UAV" + System.IO.Path.DirectorySeparatorChar;
            if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog())
            {
                byte[] filecontent;
                // The whole file is read into memory before decrypting, so its length must fit in
                // an int.
                using (BinaryReader binaryReader = new BinaryReader(new FileStream(dialog.FileName, FileMode.Open, FileAccess.Read)))
                {
                    filecontent = new byte[binaryReader.BaseStream.Length];
                    binaryReader.Read(filecontent, 0, (int)binaryReader.BaseStream.Length);
                }
                // The bytes are decrypted to text with a fixed key. Lines are split on both CR and
                // LF and empty entries are dropped, so Windows and Unix line endings both work.
                string decodeString = MD5.MD5.DecryptStringToString(filecontent, "PLACEHOLDER_KEY");
                string[] linestr = decodeString.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                Dictionary<string, float> updateParams = new Dictionary<string, float>();
                
                foreach (var line in linestr)
                {
                    // Each line must give exactly two tokens, a name and a value, split on commas
                    // or spaces. Lines with more or fewer tokens, or with a non-numeric value, are
                    // skipped without a message. For example, "Q_ENABLE, 1" gives Q_ENABLE = 1.
                    var split = line.Split(new char[] { ',', '\r', '\n', ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    if (split.Length == 2)
                    {
                        string paramName = split[0];
                        float paramValue;
                        if (!float.TryParse(split[1], out paramValue))
                        {
                            continue;
                        }
                        // If the same parameter name appears twice in the file, the later value
                        // is kept.
                        updateParams[paramName] = paramValue;
                    }
                }

                // An empty dictionary means no line was usable, so nothing is written to the
                // vehicle.
                if (updateParams.Count <= 0)
                {
                    MessageBox.Show("无配置参数，请检查配置文件是否有效!");
                    return;
                }

                ImportParams(updateParams);
            }
        }

        /// <summary>
        /// 导入参数
        /// </summary>
        /// <param name="updateParams"></param>
        private void ImportParams(Dictionary<string, float> updateParams)
        {
            try
            {
                // 配置文件中没有飞控编码
                if (!updateParams.ContainsKey("SECRET_MONTHS") ||
                   !updateParams.ContainsKey("SECRET_PART_CODE") ||
                   !updateParams.ContainsKey("SECRET_PART_VER") ||
                   !updateParams.ContainsKey("SECRET_PRO_VERN") ||
                   !updateParams.ContainsKey("SECRET_PROPHET") ||
                   !updateParams.ContainsKey("SECRET_S_NUM") ||
                   !updateParams.ContainsKey("SECRET_YEARS"))
                {
                    // All seven code parameters must be in the file; if any is missing, nothing at
                    // all is written.
                    MessageBox.Show("无法从参数配置文件中识别飞控编码,请检查配置文件是否正确!");
                    return;
                }

                // 拉取飞控编码
                try
                {
                    // Each code parameter is fetched from the vehicle and then overwritten with
                    // the file's value. A failure stops the import with a retry message, and any
                    // writes made before it remain.
                    CStaticApp.comPort.GetParam("SECRET_MONTHS");
                    CStaticApp.comPort.GetParam("SECRET_PART_CODE");
                    CStaticApp.comPort.GetParam("SECRET_PART_VER");
                    CStaticApp.comPort.GetParam("SECRET_PRO_VERN");
                    CStaticApp.comPort.GetParam("SECRET_PROPHET");
                    CStaticApp.comPort.GetParam("SECRET_S_NUM");
                    CStaticApp.comPort.GetParam("SECRET_YEARS");
                    CStaticApp.comPort.setParam("SECRET_MONTHS", updateParams["SECRET_MONTHS"], false, true);
                    CStaticApp.comPort.setParam("SECRET_PART_CODE", updateParams["SECRET_PART_CODE"], false, true);
                    CStaticApp.comPort.setParam("SECRET_PART_VER", updateParams["SECRET_PART_VER"], false, true);
                    CStaticApp.comPort.setParam("SECRET_PRO_VERN", updateParams["SECRET_PRO_VERN"], false, true);
                    CStaticApp.comPort.setParam("SECRET_PROPHET", updateParams["SECRET_PROPHET"], false, true);
                    CStaticApp.comPort.setParam("SECRET_S_NUM", updateParams["SECRET_S_NUM"], false, true);
                    CStaticApp.comPort.setParam("SECRET_YEARS", updateParams["SECRET_YEARS"], false, true);
                }
                catch (Exception)
                {
                    MessageBox.Show("设置飞控编码失败，请重试!");
                    return;
                }

                // 查看设置是否成功
                char vehicle_type;
                string id;
                // The compatibility check runs after the code parameters are written. A null
                // result means the ID or Q_ENABLE could not be read.
                var vtolCompatible = CheckVtolType(updateParams, out vehicle_type, out id);
                if (!vtolCompatible.HasValue)
                {
                    MessageBox.Show(Properties.Resources.TextGetFmuIdFailReconnect);
                    return;
                }
                else if (vehicle_type != 'A' && vtolCompatible == false)
                {
                    MessageBox.Show("配置文件与飞控不兼容，无法导入!");
                    return;
                }
                else if (vehicle_type == 'A' && vtolCompatible == false)
                {
                    // For frame letter A with a differing Q_ENABLE, the file's value is written
                    // and a reboot is scheduled. Any other frame letter with a mismatch is refused
                    // above.
                    try
                    {
                        CStaticApp.comPort.GetParam("Q_ENABLE");
                        CStaticApp.comPort.setParam("Q_ENABLE", updateParams["Q_ENABLE"], false, true);

                        reboot = true;
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("配置机型参数出错，请检查通讯链路!");
                        return;
                    }
                }

                // The ID box is refreshed with the ID returned by CheckVtolType.
                tb_id.Text = id;

                // 参数设置
                ProgressReporterDialogue progressReporterDialog2 = new ProgressReporterDialogue
                {
                    Text = "写入参数",
                    CancelEnabled = false,
                    StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen
                };

                // The whole dictionary is passed to the worker, including the code parameters and
                // Q_ENABLE already written above. The worker writes them again unless ParamsFilter
                // excludes them.
                progressReporterDialog2.DoWork += new ProgressReporterDialogue.DoWorkEventHandler(this.ImportParamsBg);
                progressReporterDialog2.doWorkArgs.Message = updateParams;

                progressReporterDialog2.RunBackgroundOperationAsync();

                // success and the reboot happen only when the worker left ErrorMessage empty. A
                // single failed setParam inside the worker shows a message but does not set
                // ErrorMessage.
                if (String.IsNullOrEmpty(progressReporterDialog2.doWorkArgs.ErrorMessage))
                {
                    this.success = true;
                    string text = "写入参数成功!";
                    if (reboot)
                    {
                        CStaticApp.comPort.doReboot(false);
                        text += Properties.Resources.TextFMURebootTip;
                    }
                    MessageBox.Show(text);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("导入操作失败!");
            }
        }

        /// <summary>
        /// 转载机型参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="passdata"></param>
        private void ImportParamsBg(object sender, ProgressWorkerEventArgs e, object passdata = null)
        {
            try
            {
                // The dictionary arrives through doWorkArgs.Message, which ImportParams sets.
                Dictionary<String, float> updateParams = (Dictionary<String, float>)e.Message;
                ((ProgressReporterDialogue)sender).UpdateProgressAndStatus(0, Properties.Resources.TextSavingParams);

                int i = 0;
                foreach (var para in updateParams)
                {
                    // Cancellation is checked before each parameter and stops the loop
                    // immediately.
                    if (e.CancelRequested)
                    {
                        e.CancelAcknowledged = true;
                        return;
                    }

                    if (this.ParamsFilter(para.Key))
                    {
                        // A parameter not yet in the local parameter table is fetched first and
                        // then written.
                        if (!CStaticApp.comPort.MAV.param.ContainsKey(para.Key))
                        {
                            CStaticApp.comPort.GetParam(para.Key);
                        }
                        if (!CStaticApp.comPort.setParam(para.Key, para.Value, true, true))
                        {
                            // i is the entry's position in dictionary enumeration order, counted
                            // from 0 and including filtered entries.
                            MessageBox.Show("设置索引" + i.ToString() + "参数失败!");
                        }
                    }
                    // Progress counts every entry, whether written or skipped. With 3 entries,
                    // integer division reports 33, 66 and 100.
                    i++;
                    ((ProgressReporterDialogue)sender).UpdateProgressAndStatus((i) * 100 / updateParams.Count, Properties.Resources.TextWritingParameters);
                }
            }
            catch (Exception)
            {
                // Any exception stops the remaining writes and sets ErrorMessage, which
                // ImportParams reads to decide success.
                e.ErrorMessage = "写入参数失败";
            }
        }

        private bool ParamsFilter(string key)
        {
            // Matching uses Contains, so any key that contains one of these eight names as a
            // substring is left out of the bulk write and is not changed by this import.
            if (key.Contains("ACE_LAND_ARSPD") ||
                key.Contains("EK2_GPSHEADING") ||
                key.Contains("BRD_HOTSHOE_PIN") ||
                key.Contains("ARSPD_ENABLE") ||
                key.Contains("ARSPD_PRESS_THR") ||
                key.Contains("ARSPD_TYPE") ||
                key.Contains("GND_ALT_THRELD") ||
                key.Contains("GND_PB_CUTFEQ"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检查机型是否兼容
        /// </summary>
        /// <param name="frametype"></param>
        private bool? CheckVtolType(Dictionary<string, float> updateParams, out char frametype, out string id)
        {
            try
            {
                // Returns true when the file's Q_ENABLE suits the frame letter and false when it
                // does not. Returns null when the ID, the file's Q_ENABLE or the vehicle's
                // Q_ENABLE is unavailable, or when any call throws.
                id = CStaticApp.cdapp.getFumIdEncoded(null, false);
                if (id == null || id.Length != 12)
                {
                    frametype = '\0';
                    return null;
                }

                char[] chars = id.ToCharArray();
                // The frame letter is the third character of the 12-character ID. It is assigned
                // before the Q_ENABLE checks, so ImportParams receives it even when null is
                // returned later.
                frametype = chars[2];

                if (!updateParams.ContainsKey("Q_ENABLE"))
                {
                    return null;
                }

                // 重新拉取飞控机型参数
                CStaticApp.comPort.GetParam("Q_ENABLE");

                // The vehicle's Q_ENABLE is used only after a fresh fetch; if it is still not in
                // the table, null is returned.
                if (!CStaticApp.comPort.MAV.param.ContainsKey("Q_ENABLE"))
                {
                    return null;
                }

                // F requires 0 in the file, Q requires 1, and A accepts only the vehicle's current
                // value; any other letter gives false. Example: frame A, vehicle Q_ENABLE 1 and
                // file 0 gives false.
                if (chars[2] == 'F' && updateParams["Q_ENABLE"] == 0)
                {
                    return true;
                }
                else if (chars[2] == 'Q' && updateParams["Q_ENABLE"] == 1)
                {
                    return true;
                }
                else if (chars[2] == 'A')
                {
                    return updateParams["Q_ENABLE"] == (float)CStaticApp.comPort.MAV.param["Q_ENABLE"];
                }

                return false;
            }
            catch (Exception)
            {
            }
            // On an exception both out parameters are reset, so id is null even if it had already
            // been read.
            frametype = '\0';
            id = null;
            return null;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Clipping to a rectangle with 8-pixel corner radii, rebuilt on every resize, gives
            // the window rounded corners at any size.
            Rect rect = new Rect(e.NewSize);
            RectangleGeometry rectGeo = new RectangleGeometry(rect, 8, 8);
            ((Window)sender).Clip = rectGeo;
        }
    }
}
