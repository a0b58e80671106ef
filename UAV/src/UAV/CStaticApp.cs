/*
 * Holds process-wide static state for the ground station and a few helpers that use it. The state
 * covers product and title strings, the WinForms and WPF main windows, the data-service object,
 * connection flags, a config Hashtable, MAVLink interfaces, joysticks and the speech engine. The
 * config Hashtable backs both LogDir and getConfig. Setting Advanced pushes the flag to
 * BackstageView and then raises AdvancedChanged. The helpers load embedded images, apply one font
 * through a WinForms control tree, and invoke callbacks registered by name in two dictionaries
 * that stay null until other code assigns them.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;
using UAV.Joystick;
using System.Windows.Forms;
using UAV.Controls.BackstageView;
using System.Runtime.InteropServices;
using System.Configuration;
using UAV.Resources;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using UAV.Utilities;
using log4net;

namespace UAV
{
    public class CStaticApp
    {
        /// <summary>
        /// Logger named after the declaring type. ImageForm and FontSize use it to record load
        /// failures at Info level instead of letting exceptions escape.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #region 枚举值
        /// <summary>
        /// 用于定义固件的枚举类型
        /// </summary>
        public enum Firmwares
        {
            ArduPlane,
            ArduCopter2,
            ArduRover,
            Ateryx,
            ArduTracker
        }
        /// <summary>
        /// Windows virtual-key codes meant for GetKeyState below.
        /// </summary>
        public static readonly int VK_SHIFT = 0x10;
        public static readonly int VK_CONTROL = 0x11;
        public static readonly int VK_OEM_5 = 0xDC;
        public static readonly int VK_OEM_6 = 0xDD;

        public static readonly int VK_M = 0x4d;
        public static readonly int VK_A = 0x41;
        public static readonly int VK_E = 69;

        /// <summary>
        /// Win32 GetKeyState: the sign bit of the returned short is set while the key is held, so a
        /// negative result means "down".
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern short GetKeyState(int virtualKeyCode);

        /// <summary>
        /// Win32 show-window command values, visible only inside this assembly.
        /// </summary>
        internal static readonly int SW_HIDE = 0;
        internal static readonly int SW_SHOW = 5;
        #endregion

        //软件变量，定义了修改名称后的项目带来的其余影响
        /// <summary>
        /// 软件名称
        /// </summary>
        public static string ProductName = "UAV";
        /// <summary>
        /// 匹配固件的版本
        /// </summary>
        public static string MatchFirmwareVersion = "4.5.5.0";
        /// <summary>
        /// GCS的版本
        /// </summary>
        public static string UAVGCSVersion = "4.5.5.x";
        /// <summary>
        /// GCS的类型代号
        /// </summary>
        public static uint UAVGCSType = 4;
        /// <summary>
        /// GCS的标题
        /// </summary>
        public static string UAVGCSTitle = "  GCS  V";

        //类
        /// <summary>
        /// windows界面的实例
        /// </summary>
        public static Form instance = null;
        /// <summary>
        /// WPF main window, kept alongside the WinForms instance above.
        /// </summary>
        public static System.Windows.Window instanceWPF = null;
        /// <summary>
        /// 数据服务的实例
        /// </summary>
        public static CDynamicApp cdapp = null;

        //变量，表征GCS和无人机之间的连接状态
        /// <summary>
        /// 连接的字符串，通常为端口波特率的组合
        /// </summary>
        public static string connString = "";
        /// <summary>
        /// 连接状态的标志
        /// </summary>
        public static bool IsConnected = false;

        /// <summary>
        /// 连接配置 50 100 200 500 1200 2400 4800 9600 19200 38400 57600 111100 115200 
        /// </summary>
        public static string CMB_baudrate = "";

        public static int last_battery_remain = 0;

        public static int last_linkqualitygcs = 0;

        /// <summary>
        /// 连接的端口名
        /// </summary>
        public static string comPortName = "";

        /// <summary>
        /// 保存的跟着一起的配置信息
        /// </summary>
        public static Hashtable config = new Hashtable();

        /// <summary>
        /// 操作系统是否为Mac
        /// </summary>
        public static bool MONO = false;

        /// <summary>
        /// 语音识别使能
        /// </summary>
        public static bool speechEnable = false;
        /// <summary>
        /// 语音识别引擎
        /// </summary>
        public static UAV.Utilities.Speech speechEngine = null;

        /// <summary>
        /// 日志路径
        /// </summary>
        private static string _logdir = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + Path.DirectorySeparatorChar + "logs";
        /// <summary>
        /// 日志路径
        /// </summary>
        public static string LogDir
        {
            get
            {
                // Hashtable's indexer returns null for a missing key, so with no "logdirectory"
                // entry the default "logs" folder beside the executable is used.
                if (CStaticApp.config["logdirectory"] == null)
                {

                    return _logdir;
                }
                return CStaticApp.config["logdirectory"].ToString();
            }
            set
            {
                // Writes both the field and the config entry. The getter prefers the config entry,
                // so a later direct change to config["logdirectory"] still wins over this value.
                _logdir = value;
                CStaticApp.config["logdirectory"] = value;
            }
        }
        /// <summary>
        /// 高级用户
        /// </summary>
        private static bool _advanced = false;
        /// <summary>
        /// 高级用户
        /// </summary>
        public static bool Advanced
        {
            get
            {
                return _advanced;
            }
            set
            {
                _advanced = value;
                // Propagates the flag before raising the event, so handlers see BackstageView
                // already updated. The event fires with a null sender on every set, even when the
                // value does not change.
                BackstageView.Advanced = value;
                if (AdvancedChanged != null)
                    AdvancedChanged(null, new EventArgs());
            }
        }

        /// <summary>
        /// 高级用户变更事件
        /// </summary>
        public static event EventHandler AdvancedChanged;

        /// <summary>
        /// 通信连接对象的实例，用于连接传输的定义
        /// </summary>
        public static MAVLinkInterface comPort = new MAVLinkInterface();
        /// <summary>
        /// 多连接
        /// </summary>
        public static List<MAVLinkInterface> Comports = new List<MAVLinkInterface>();
        /// <summary>
        /// 手柄的实例
        /// </summary>
        public static JoystickBase joystick = null;
        /// <summary>
        /// 手柄的实例2
        /// </summary>
        public static JoystickBase joystick2 = null;

        public static UAV.Controls.MainSwitcher View;
        public static bool threadrun = false;
        /// <summary>
        /// Read from appSettings "ImagePath" when the type initializes; null if that key is absent.
        /// It is replaced only through SetImageFolder.
        /// </summary>
        private static string strImageFolder = ConfigurationManager.AppSettings["ImagePath"];
        #region 字体
        // 12px 微软雅黑
        private static System.Drawing.Font font_WeiRuanYaHei = new System.Drawing.Font("微软雅黑", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        #endregion

        /// <summary>
        /// Name-keyed callback registries used by CallFunc and CallFuncParams. While a registry is
        /// null, the matching Call method returns without doing anything.
        /// </summary>
        public static Dictionary<String, Action> DictCallFunc = null;
        public static Dictionary<String, Action<object[]>> DictFuncParams = null;
        /// <summary>
        /// Returns the entry's ToString(), or "" when the key is missing or maps to null. Callers
        /// cannot tell an absent key from a stored empty string.
        /// </summary>
        public static string getConfig(string paramname)
        {
            if (CStaticApp.config[paramname] != null)
            {
                return CStaticApp.config[paramname].ToString();
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// 设置图片路径
        /// </summary>
        public static string SetImageFolder
        {
            // Write-only property that replaces the folder read from configuration.
            set { strImageFolder = value; }
        }

        /// <summary>
        /// System.Drawing.Image 类型
        /// </summary>
        /// <param name="strImageName"></param>
        /// <param name="Extension"></param>
        /// <returns></returns>
        public static System.Drawing.Image ImageForm(string strImageName, string Extension = ".png")
        {
            // Delegates to the embedded-resource loader. Any exception is logged and the method
            // returns null, so callers must handle a null image.
            System.Drawing.Image img = null;
            try
            {
                // 从内嵌的资源中获取
                img = CStaticResources.ImageFormName(strImageName, Extension);
            }
            catch (Exception err)
            {
                log.Info("加载图片报错了:" + err.Message);
            }
            return img;
        }

        public static System.Windows.Media.ImageBrush WPFImageBrush(string strImageName, string Extension = ".png")
        {
            // A brush is always returned. If the image fails to load, its ImageSource is null
            // rather than an exception being raised.
            System.Windows.Media.ImageBrush ib = new ImageBrush();
            ib.ImageSource = WPFImageFromName(strImageName, Extension);
            return ib;
        }
        /// <summary>
        /// System.Windows.Media.Imaging.BitmapImage
        /// </summary>
        /// <param name="strImageName"></param>
        /// <param name="Extension"></param>
        /// <returns></returns>
        public static System.Windows.Media.Imaging.BitmapImage WPFImageFromName(string strImageName, string Extension = ".png")
        {
            System.Windows.Media.Imaging.BitmapImage bimg = null;
            // The BitmapImage created here is always replaced, either by the resource loader's
            // result or by null when that loader throws.
            bimg = new BitmapImage();
            try
            {
                bimg = CStaticResources.WPFImageFromName(strImageName, Extension);
            }
            catch (Exception)
            {
                bimg = null;
            }
            return bimg;
        }

        public static System.Drawing.Font FontSize(string fontName = "微软雅黑", float emSize = 12f)
        {
            // Starts from the shared cached 12 px font. Only a different font name causes a new
            // Font to be built, and that font is also 12 px Regular.
            System.Drawing.Font fontType = font_WeiRuanYaHei;
            try
            {
                // Passing the default name returns the one shared static instance, so disposing
                // the result would affect every control that received it.
                if (fontName != "微软雅黑")
                {
                    fontType = new System.Drawing.Font(fontName, 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
                }
            }
            catch (Exception err)
            {
                // A failure while building the named font falls back to the shared default font.
                log.Info("加载字体报错：" + err.Message);
                fontType = font_WeiRuanYaHei;
            }
            return fontType;
        }
        public static void SetFontDefault(System.Windows.Forms.Control ctlMain)
        {
            // Sets the root control and then each direct child. Every FontSize call here returns
            // the same shared Font object.
            ctlMain.Font = FontSize("微软雅黑", 12);
            foreach (System.Windows.Forms.Control _control in ctlMain.Controls)
            {
                SetFont(_control, FontSize("微软雅黑", 12));
            }
        }
        public static void SetFont(System.Windows.Forms.Control ctrl, System.Drawing.Font fontType)
        {
            // Recursion is depth-first. A child that has its own children gets its Font assigned
            // twice, once in the parent's loop and once on entry, which is harmless.
            ctrl.Font = fontType;
            foreach (System.Windows.Forms.Control _control in ctrl.Controls)
            {
                _control.Font = fontType;

                if (_control.Controls.Count > 0)
                    SetFont(_control, fontType);
                
            }
        }

        public static void CallFunc(string name)
        {
            // Scans for an exact, case-sensitive key match. Keys are unique, so at most one
            // callback runs, and an unknown name does nothing.
            if (DictCallFunc == null)
                return;
            // If the callback adds or removes dictionary entries while this foreach is running,
            // the enumerator throws InvalidOperationException on its next step.
            foreach (var item in DictCallFunc)
            {
                if (item.Key == name)
                {
                    DictCallFunc[name]();
                }
            }
        }
        public static void CallFuncParams(string name, params object[] args)
        {
            // Same lookup as CallFunc. The params array is passed through unchanged, and is empty
            // when no extra arguments are given.
            if (DictFuncParams == null)
                return;
            foreach (KeyValuePair<String, Action<object[]>> item in DictFuncParams)
            {
                if (item.Key == name)
                {
                    DictFuncParams[name](args);
                }
            }
        }
    }
}
