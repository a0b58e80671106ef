/*
 * Exports the flight controller's parameter table to an encrypted file and imports such a file
 * back into the connected vehicle. Export fetches the parameter list, writes sorted "name,value"
 * lines into memory, encrypts them and saves the bytes. Import decrypts the file and parses its
 * lines into a dictionary. ImportParams then checks the frame type and Q_ENABLE compatibility and
 * hands the dictionary to a progress dialog whose background handler writes each parameter that
 * ParamsFilter admits. The fields ctrl, already_writed and require_reboot carry state from the
 * click handler into these steps, so they are reset at the start of each import.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;
using UAV.Controls;
using UAV.MD5;
using UAVMessageBox;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// FlightControlConfigureFileControl.xaml 的交互逻辑
    /// </summary>
    public partial class FlightControlConfigureFileControl : System.Windows.Controls.UserControl, IFlightControlSetting
    {
        /// <summary>
        /// Set on each import from the Ctrl key state and read by ImportParamsBg, which passes it
        /// to ParamsFilter; when true, sensor parameters and the listed key names are also written.
        /// </summary>
        private bool ctrl = false;
        private bool already_writed = false;  //写入了至少一条参数
        private bool require_reboot = false;  //本次设置需要重启

        public string Name { get { return UAV.Properties.Resources.TextConfigurationFile; } }

        public delegate void UpdateMainwindow();
        /// <summary>
        /// Raised only after an import that wrote parameters and did not start a reboot.
        /// </summary>
        public event UpdateMainwindow updateMainwindowLabel;

        public FlightControlConfigureFileControl()
        {
            InitializeComponent();
        }

        public void Init()
        {
        }

        public bool VerifyInput()
        {
            return true;
        }

        public void Save()
        {
        }

        /// <summary>
        /// No parameters are listed; import and export work on whatever the controller holds at the
        /// time.
        /// </summary>
        public List<string> GetRequiredParams()
        {
            return new List<string>();
        }

        /// <summary>
        /// 此用户控件可见性改变时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
        }

        /// <summary>
        /// 响应激活
        /// </summary>
        private void Activate()
        {
        }

        /// <summary>
        /// 响应休眠
        /// </summary>
        private void Deactivate()
        {
        }

        /// <summary>
        /// 获取嵌套的控件
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public List<T> GetChildObjects<T>(FrameworkElement obj, Type typename) where T : FrameworkElement
        {
            // Walks the element tree recursively. An element is collected only when its runtime
            // type equals typename exactly, so subclasses of that type are not returned even
            // though they pass the is T test.
            List<T> children = new List<T>();

            if (obj is T && ((T)obj).GetType() == typename)
            {
                children.Add(obj as T);
            }

            // Panels recurse into every child, content controls into their content if it is a
            // FrameworkElement, and items controls into those items that are FrameworkElements;
            // the branches are exclusive, so an element follows only the first kind it matches.
            if (obj is System.Windows.Controls.Panel)
            {
                System.Windows.Controls.Panel container = (obj as System.Windows.Controls.Panel);
                foreach (FrameworkElement child in container.Children)
                {
                    children.AddRange(GetChildObjects<T>(child, typename));
                }
            }
            else if (obj is ContentControl)
            {
                ContentControl container = (obj as ContentControl);
                if (container.Content is FrameworkElement)
                {
                    children.AddRange(GetChildObjects<T>(container.Content as FrameworkElement, typename));
                }
            }
            else if (obj is ItemsControl)
            {
                ItemsControl container = (obj as ItemsControl);
                foreach (object item in container.Items)
                {
                    if (item is FrameworkElement)
                    {
                        children.AddRange(GetChildObjects<T>(item as FrameworkElement, typename));
                    }
                }
            }
            return children;
        }

        private void btn_import_configure_ClickEvent(object sender, RoutedEventArgs e)
        {
            // Reset on every click so a Ctrl state from a previous import does not carry over into
            // this one.
            ctrl = false;

            //未连接飞控
            if (CStaticApp.IsConnected == false)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextPleaseConnectFirst, double.NaN, DialogResult.None);
                return;
            }

            //和飞控失去信号
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextProphetSignalLost, double.NaN, DialogResult.None);
                return;
            }

            //按住Ctrl时导入全部参数
            if (CStaticApp.GetKeyState(CStaticApp.VK_CONTROL) < 0)
            {
                ctrl = true;
            }


            OpenFileDialog readconfiguration = new OpenFileDialog();
            if (System.Windows.Forms.DialogResult.OK == readconfiguration.ShowDialog())
            {
                //读取二进制配置文件
                byte[] en_byte;
                // The whole file is read into one buffer sized from the stream length, and that
                // length is cast to int.
                using (BinaryReader read = new BinaryReader(new FileStream(readconfiguration.FileName, System.IO.FileMode.Open, FileAccess.Read)))
                {
                    en_byte = new byte[read.BaseStream.Length];
                    read.Read(en_byte, 0, (int)read.BaseStream.Length);
                }
                //解密
                string en_str = UAV.MD5.MD5.DecryptStringToString(en_byte, "<CONFIG_FILE_KEY>");
                // Splitting on CR and LF with empty entries removed makes CRLF and LF files give
                // the same lines and drops blank lines.
                string[] en_lines = en_str.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                Dictionary<string, float> writeparams = new Dictionary<string, float>();
                foreach (string line in en_lines)
                {
                    // A line must split into exactly two tokens on comma or space: "RTL_ALT,1500"
                    // gives key RTL_ALT and value 1500, while "A,1,2" is skipped. Values that do
                    // not parse as invariant-culture floats are skipped too, so one bad line never
                    // stops the import.
                    string[] temp = line.Split(new char[] { ',', '\r', '\n', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (temp.Length == 2)
                    {
                        string key = temp[0];
                        float value;
                        if (!float.TryParse(temp[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                        {
                            continue;
                        }
                        // If a key appears twice in the file, the later value is kept.
                        writeparams[key] = value;
                    }
                }


                //重置参数
                already_writed = false;
                require_reboot = false;
                //导入参数
                ImportParams(writeparams);


                // The main window label is refreshed only when parameters were written and no
                // reboot was requested.
                if (already_writed && !require_reboot)
                {
                    updateMainwindowLabel();
                }
            }
        }

        private void btn_export_configure_ClickEvent(object sender, RoutedEventArgs e)
        {
            //未连接飞控
            if (CStaticApp.IsConnected == false)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextPleaseConnectFirst, double.NaN, DialogResult.None);
                return;
            }

            //和飞控失去信号
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextProphetSignalLost, double.NaN, DialogResult.None);
                return;
            }

            SaveFileDialog configurationsavepath = new SaveFileDialog();
            configurationsavepath.Filter = "UAV配置文件|*.acp";
            if (System.Windows.Forms.DialogResult.OK == configurationsavepath.ShowDialog())
            {
                // The output file is created, truncating any existing one, before the parameter
                // list is fetched; if the fetch fails, the method returns inside the using block,
                // which still closes the file.
                using (BinaryWriter write = new BinaryWriter(new FileStream(configurationsavepath.FileName, System.IO.FileMode.Create, FileAccess.Write)))
                {
                    try
                    {
                        // Any exception from fetching the list aborts the export with an error
                        // box.
                        CStaticApp.comPort.getParamList();
                    }
                    catch (Exception)
                    {
                        CustomMessageBox.ShowError(UAV.Properties.Resources.TextGetParamFail, null);
                        return;
                    }

                    MemoryStream ms = new MemoryStream();
                    List<string> paramlist = new List<string>();
                    using (StreamWriter sw = new StreamWriter(ms))
                    {
                        foreach (string key in CStaticApp.comPort.MAV.param.Keys)
                        {
                            // Null or empty names are skipped so that every output line has a key.
                            if (key == null || key == "")
                            {
                                continue;
                            }

                            // Invariant culture keeps the decimal separator a dot, so 1.5 is
                            // written as "RTL_ALT,1.5" on any locale and parses back with the
                            // invariant TryParse used on import.
                            paramlist.Add(string.Format(CultureInfo.InvariantCulture, "{0},{1}", key, (float)CStaticApp.comPort.MAV.param[key]));
                        }

                        // Lines are sorted as whole strings, which puts the file in parameter-name
                        // order.
                        paramlist.Sort();

                        foreach (string res in paramlist.ToArray())
                        {
                            sw.WriteLine(res);
                        }
                    }

                    //保存为二进制文件
                    byte[] en_byte = UAV.MD5.MD5.EncryptString(ms.ToArray(), "<CONFIG_FILE_KEY>");
                    // The encrypted bytes are the entire file content; import reads them back with
                    // the matching decrypt call and the same key string.
                    write.Write(en_byte, 0, en_byte.Length);
                    CustomMessageBox.Show(UAV.Properties.Resources.TextExportSuccess, double.NaN, DialogResult.None);
                }
            }


        }

        /// <summary>
        /// 写入参数
        /// </summary>
        /// <param name="updateParams"></param>
        private void ImportParams(Dictionary<string, float> updateParams)
        {
            try
            {
                // An empty dictionary means the file had no usable lines, so nothing is written.
                if (updateParams.Count <= 0)
                {
                    CustomMessageBox.Show(UAV.Properties.Resources.TextNoConfigurationParams, double.NaN, DialogResult.None);
                    return;
                }

                //获取机架类型
                char frametype = GetFrameTypeChar();
                // '\0' is the value GetFrameTypeChar returns for a missing or malformed FMU ID.
                if (frametype == '\0')
                {
                    CustomMessageBox.Show(UAV.Properties.Resources.TextFmuIdError, double.NaN, DialogResult.None);
                    return;
                }

                //获取待导入参数中的机种类型
                bool? type = CheckVtolType(updateParams, frametype);
                if (type == null)
                {
                    CustomMessageBox.Show(UAV.Properties.Resources.TextGetParamFail, double.NaN, DialogResult.None);
                    return;
                }
                // For frame types other than 'A' and 'P', a false result means the file's Q_ENABLE
                // does not suit the vehicle, and the import is refused; 'A' and 'P' go on with
                // either result.
                switch (frametype)
                {
                    case 'A':
                    case 'P':
                        break;
                    default:
                        if (false == type)
                        {
                            CustomMessageBox.Show(UAV.Properties.Resources.TextConfigurationfileNotCompatible, double.NaN, DialogResult.None); //配置文件与飞机类型不符
                            return;
                        }
                        break;
                }

                //对变形飞机单独处理，根据所写飞机是旋翼模式还是固定翼模式决定是否是第一次写参数
                if (frametype == 'A' || frametype == 'P')
                {
                    // For 'A' and 'P', false means the file's Q_ENABLE differs from the
                    // controller's current value. It is written on its own first, and
                    // require_reboot makes the controller reboot after the remaining parameters
                    // are written.
                    if (false == type)
                    {
                        //拿一个变形飞机的参数刷新映射表
                        CStaticApp.comPort.GetParam("Q_ENABLE");

                        //获取本次参数列表中与Q_ENABLE值并写入
                        CStaticApp.comPort.setParam("Q_ENABLE", updateParams["Q_ENABLE"], false, true);

                        //写入参数需要重启飞控
                        require_reboot = true;
                    }
                }

                //创建新窗口启动参数写入任务
                ProgressReporterDialogue prd = new ProgressReporterDialogue();
                ((WPFUploading)prd).Text = "写入参数";
                ((WPFUploading)prd).CancelEnabled = false;
                // The dictionary reaches ImportParamsBg through doWorkArgs.Message, and the
                // dialog's cancel button is disabled.
                prd.StartPosition = FormStartPosition.CenterScreen;
                ((WPFUploading)prd).DoWork += new WPFUploading.DoWorkEventHandler(ImportParamsBg);
                ((WPFUploading)prd).doWorkArgs.Message = updateParams;
                ((WPFUploading)prd).RunBackgroundOperationAsync();

                //若存在任务错误信息，代表当次任务发生异常
                if (!string.IsNullOrEmpty(((WPFUploading)prd).doWorkArgs.ErrorMessage))
                {
                    return;
                }

                //已经至少更新了一个参数
                already_writed = true;

                string message = "写入参数成功!";
                if (require_reboot)
                {
                    // A reboot is requested only when Q_ENABLE was changed above, and the reboot
                    // tip is appended to the success message.
                    CStaticApp.comPort.doReboot(false);
                    message += UAV.Properties.Resources.TextFMURebootTip;
                }
                CustomMessageBox.Show(message, double.NaN, DialogResult.None);
            }
            catch (Exception)
            {
                // Any exception in the checks or dialog setup lands here; already_writed stays
                // false, so the caller skips the label update.
                CustomMessageBox.Show("写入参数失败", double.NaN, DialogResult.None);
            }
        }


        /// <summary>
        /// 写入参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="passdata"></param>
        private void ImportParamsBg(object sender, ProgressWorkerEventArgs e, object passdata = null)
        {
            try
            {
                // The cast expects the dictionary that ImportParams stored as Message; anything
                // else throws and is turned into ErrorMessage by the catch.
                Dictionary<string, float> updateParams = (Dictionary<string, float>)e.Message;

                //控件刷新
                ((WPFUploading)(ProgressReporterDialogue)sender).UpdateProgressAndStatus(0, UAV.Properties.Resources.TextSavingParams);

                int current = 0;
                // Parameters are written in dictionary enumeration order, and cancellation is
                // checked before each one.
                foreach (var p in updateParams)
                {
                    //任务停止
                    if (e.CancelRequested)
                    {
                        e.CancelAcknowledged = true;
                        return;
                    }

                    // Filtered-out parameters are not written but still advance the progress
                    // counter.
                    if (ParamsFilter(p.Key, ctrl))
                    {
                        //本地没有该参数时先从飞控获取
                        if (!CStaticApp.comPort.MAV.param.ContainsKey(p.Key))
                        {
                            // Keys absent from the local table are requested from the controller
                            // before setParam is called for them.
                            CStaticApp.comPort.GetParam(p.Key);
                        }

                        //写入参数
                        if (!CStaticApp.comPort.setParam(p.Key, p.Value, true, true))
                        {
                            // A failed write shows the zero-based position of the entry in the
                            // dictionary and moves on to the next parameter.
                            CustomMessageBox.Show("设置索引" + current.ToString() + "参数失败!", double.NaN, DialogResult.None);
                        }
                    }

                    // Progress is the integer percentage of entries processed: after 3 of 12
                    // entries it is 3*100/12 = 25, and it reaches 100 on the last entry.
                    current++;//参数条数
                    ((WPFUploading)(ProgressReporterDialogue)sender).UpdateProgressAndStatus(current * 100 / updateParams.Count, UAV.Properties.Resources.TextWritingParameters);
                }
            }
            catch (Exception)
            {
                e.ErrorMessage = "写入参数失败";
            }
        }

        private char GetFrameTypeChar()
        {
            // The encoded FMU ID must be exactly 12 characters long; its character at index 2 is
            // the frame type compared against 'A', 'P', 'F' and 'Q' elsewhere.
            string fmu = CStaticApp.cdapp.getFumIdEncoded();
            //Fmu有问题
            if (fmu == null || fmu.Length != 12)
            {
                return '\0';
            }

            return fmu[2];
        }

        /// <summary>
        /// 检查配置文件类型是否与目标机种类型匹配
        /// </summary>
        /// <param name="updateParams"></param>
        /// <param name="frametype"></param>
        /// <returns>不能取得目标参数返回null,检查通过返回true，不通过false</returns>
        private bool? CheckVtolType(Dictionary<string, float> updateParams, char frametype)
        {
            try
            {
                if (frametype == '\0')
                {
                    return null;
                }

                if (!updateParams.ContainsKey("Q_ENABLE"))
                {
                    return null;
                }

                // Q_ENABLE is requested from the controller before the local table is checked, and
                // the method returns null if the key is still absent.
                CStaticApp.comPort.GetParam("Q_ENABLE");
                if (!CStaticApp.comPort.MAV.param.ContainsKey("Q_ENABLE"))
                {
                    return null;
                }

                string frame_type_str = CStaticApp.cdapp.getFumIdEncoded();
                //飞控当前模式检查通过
                if (frame_type_str[2] == 'F' && updateParams["Q_ENABLE"] == 0)
                {
                    return true;
                }
                if (frame_type_str[2] == 'Q' && updateParams["Q_ENABLE"] == 1)
                {
                    return true;
                }
                //变形飞机与飞控当前Q_ENABLE比较
                if (frame_type_str[2] == 'A')
                {
                    return (updateParams["Q_ENABLE"] == (float)CStaticApp.comPort.MAV.param["Q_ENABLE"]);
                }
                if (frame_type_str[2] == 'P')
                {
                    return (updateParams["Q_ENABLE"] == (float)CStaticApp.comPort.MAV.param["Q_ENABLE"]);
                }
                return false;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 参数过滤：返回true不过滤，返回false表示过滤
        /// </summary>
        /// <param name="key"></param>
        /// <param name="all"></param>
        /// <returns></returns>
        private bool ParamsFilter(string key, bool all = false)
        {
            //用户需求更新
            if (key.Contains("ACE_LAND_ARSPD") || key.Contains("EK2_GPSHEADING") || key.Contains("BRD_HOTSHOE_PIN") ||
                key.Contains("ARSPD_ENABLE") || key.Contains("ARSPD_PRESS_THR") || key.Contains("ARSPD_TYPE") ||
                key.Contains("GND_ALT_THRELD") || key.Contains("GND_PB_CUTFEQ"))
            {
                return false;
            }

            //ctrl
            if (all)
            {
                return true;
            }

            //机载传感器
            if (key.StartsWith("GPS_") || key.StartsWith("COMPASS_") || key.StartsWith("INS_") || key.StartsWith("GND_"))
            {
                return false;
            }

            //飞控秘钥
            if (key == "LAND_NUM" || key == "TAKE_OFF_NUM" ||
                key == "SECRET_BL_VER" || key == "SECRET_MONTHS" || key == "SECRET_PART_CODE" || key == "SECRET_PART_VER" ||
                key == "SECRET_PROPHET" || key == "SECRET_YEARS" ||
                key == "SECRET_PRO_VERN" || key == "SECRET_S_NUM" ||
                key == "ARSPD_OFFSET" || key == "FLY_DISTANCE" || key == "BATT_VOLT_MULT" || key == "BATT2_VOLT_MULT" || key == "POD_TYPE")
            {
                return false;
            }

            return true;
        }

        private void btn_resume_param_ClickEvent(object sender, RoutedEventArgs e)
        {
            // Unlike import and export, this handler checks only that the port is open, and it
            // returns silently otherwise.
            if (!CStaticApp.comPort.BaseStream.IsOpen)
            {
                return;
            }

            //和飞控失去信号
            if (CStaticApp.comPort.MAV.cs.linkqualitygcs == 0)
            {
                CustomMessageBox.Show(UAV.Properties.Resources.TextProphetSignalLost, double.NaN, DialogResult.None);
                return;
            }

            global::MAVLink.mavlink_data32_t temp = new global::MAVLink.mavlink_data32_t();
            temp.type = 10;//恢复出厂设置（机载传感器除外）

            // The message is sent once without retry, and no confirmation is shown to the user.
            bool ans = CStaticApp.comPort.send_data32_report_without_retry(temp);
        }
    }
}
