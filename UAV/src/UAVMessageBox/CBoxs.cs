using System;
using System.Windows.Forms;

namespace UAVMessageBox
{
    /// <summary>
    /// Shows WPFMessageComThreeBtn modally on the WPF UI thread, from any thread.
    /// </summary>
    public static class CBoxs
    {
        /// <summary>
        /// Two buttons: buttonTexts[0]/results[0] on the left, [1] on the right. Closing the box by
        /// its X returns DialogResult.None.
        /// </summary>
        public static DialogResult ShowMessageComWithTwoButtons(string text, string caption, MessageBoxIcon icon, string[] buttonTexts, DialogResult[] results)
        {
            return ShowMessageCom(text, caption, icon, buttonTexts, results, double.NaN, DialogResult.None);
        }

        /// <summary>
        /// One button sits in the middle; two or three follow WPFMessageComThreeBtn (left, right,
        /// middle). A timeout in seconds (NaN = none) closes the box with defaultResult.
        /// </summary>
        internal static DialogResult ShowMessageCom(string text, string caption, MessageBoxIcon icon, string[] buttonTexts, DialogResult[] results, double timeout, DialogResult defaultResult)
        {
            System.Windows.Threading.Dispatcher dispatcher = System.Windows.Application.Current.Dispatcher;
            if (!dispatcher.CheckAccess())
            {
                return (DialogResult)dispatcher.Invoke(new Func<DialogResult>(() => ShowMessageCom(text, caption, icon, buttonTexts, results, timeout, defaultResult)));
            }
            WPFMessageComThreeBtn box = new WPFMessageComThreeBtn();
            box.Caption = caption;
            box.Content = text;
            box.SetIcon(icon);
            if (results.Length == 1)
            {
                box.ButtonSkipText = buttonTexts[0];
                box.ButtonSkipResult = results[0];
                box.prrYes.IsHitTestVisible = false;
                box.prrCancel.IsHitTestVisible = false;
            }
            else
            {
                box.SetButtonsText(buttonTexts);
                box.SetButtonsResult(results);
            }
            box.AutoClose = Math.Ceiling(timeout);
            box.AutoCloseResult = defaultResult;
            box.ShowDialog();
            return box.CustomDialogResult;
        }
    }
}
