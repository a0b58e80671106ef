using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using log4net;

namespace System
{
    /// <summary>
    /// Message boxes for WPF, WinForms and worker-thread callers. While the WPF application runs
    /// the box is WPFMessageComThreeBtn on the WPF UI thread; otherwise a WinForms MessageBox.
    /// </summary>
    public static class CustomMessageBox
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The exception behind the next message; it is only logged.
        /// </summary>
        public static Exception DebugException
        {
            set
            {
                if (value != null)
                {
                    log.Error("CustomMessageBox.DebugException", value);
                }
            }
        }

        public static DialogResult Show(string text)
        {
            return Show(text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(string text, string caption)
        {
            return Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return Show(text, caption, buttons, MessageBoxIcon.None);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ShowBox(text, caption, buttons, icon, double.NaN, DialogResult.None);
        }

        /// <param name="timeout">秒数，NaN 表示不自动关闭</param>
        /// <param name="defaultResult">自动关闭时的返回值</param>
        public static DialogResult Show(string text, double timeout, DialogResult defaultResult)
        {
            return Show(text, string.Empty, timeout, defaultResult);
        }

        public static DialogResult Show(string text, string caption, double timeout, DialogResult defaultResult)
        {
            return ShowBox(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, timeout, defaultResult);
        }

        public static DialogResult ShowError(string text, string caption = null)
        {
            return ShowBox(text, caption ?? string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error, double.NaN, DialogResult.None);
        }

        public static void ShowWarning(string text)
        {
            ShowBox(text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning, double.NaN, DialogResult.None);
        }

        private static DialogResult ShowBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, double timeout, DialogResult defaultResult)
        {
            log.Info(caption + " " + text);
            DialogResult[] results = ButtonResults(buttons);
            bool wpf;
            // Without PresentationFramework (e.g. under Mono) the WPF path cannot even be compiled,
            // so the probe failing counts as no WPF application.
            try
            {
                wpf = WpfApplicationRunning();
            }
            catch
            {
                wpf = false;
            }
            if (!wpf)
            {
                return MessageBox.Show(text, caption, buttons, icon);
            }
            DialogResult dr = ShowWpf(text, caption, icon, results, timeout, defaultResult);
            // Closed by its X button: answer as a WinForms box does.
            if (dr == DialogResult.None && double.IsNaN(timeout))
            {
                dr = results.Length == 1 ? results[0] : Array.IndexOf(results, DialogResult.Cancel) >= 0 ? DialogResult.Cancel : DialogResult.None;
            }
            return dr;
        }

        /// <summary>
        /// Results in WPFMessageComThreeBtn order: left, right, middle.
        /// </summary>
        private static DialogResult[] ButtonResults(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.YesNo:
                    return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.YesNoCancel:
                    return new[] { DialogResult.Yes, DialogResult.Cancel, DialogResult.No };
                case MessageBoxButtons.RetryCancel:
                    return new[] { DialogResult.Retry, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore:
                    return new[] { DialogResult.Abort, DialogResult.Ignore, DialogResult.Retry };
                default:
                    return new[] { DialogResult.OK };
            }
        }

        private static string ButtonText(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.OK:
                    return UAV.Properties.Resources.TextCustomMessageBoxConfirm;
                case DialogResult.Cancel:
                    return UAV.Properties.Resources.TextCancel;
                case DialogResult.Yes:
                    return UAV.Properties.Resources.TextYes;
                case DialogResult.No:
                    return UAV.Properties.Resources.TextNo;
                default:
                    return result.ToString();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool WpfApplicationRunning()
        {
            return System.Windows.Application.Current != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DialogResult ShowWpf(string text, string caption, MessageBoxIcon icon, DialogResult[] results, double timeout, DialogResult defaultResult)
        {
            string[] texts = Array.ConvertAll(results, ButtonText);
            return UAVMessageBox.CBoxs.ShowMessageCom(text, caption, icon, texts, results, timeout, defaultResult);
        }
    }
}
