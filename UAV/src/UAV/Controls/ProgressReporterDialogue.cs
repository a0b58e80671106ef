/*
 * Adapts the WPF uploading window to a WinForms-style surface, so code written against a Form can
 * set StartPosition, call BeginInvoke and Dispose on it. The static starters build a dialog,
 * attach the caller's DoWork handler, set initial progress and status, then call
 * RunBackgroundOperationAsync. The new dialog is handed back through a ref parameter so the caller
 * keeps it for later use.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using UAVMessageBox;

namespace UAV.Controls
{
    public class ProgressReporterDialogue : WPFUploading
    {
        #region Constructor	

        public ProgressReporterDialogue() : base()
        {
        }

        #endregion Constructor	
        #region Properties

        /// <summary>
        /// Write-only; WindowsDefaultLocation and WindowsDefaultBounds hit the default branch and
        /// leave the base position as it was.
        /// </summary>
        new public FormStartPosition StartPosition
        {
            set
            {
                switch (value)
                {
                    case FormStartPosition.CenterParent:
                        // WPF has no parent concept here, so CenterParent maps to centring on the
                        // owner window.
                        base.StartPosition = WindowStartupLocation.CenterOwner;
                        break;
                    case FormStartPosition.CenterScreen:
                        base.StartPosition = WindowStartupLocation.CenterScreen;
                        break;
                    case FormStartPosition.Manual:
                        base.StartPosition = WindowStartupLocation.Manual;
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion Properties

        #region AsynchronousMethods

        #region BeginInvoke
        /// <summary>
        /// Queues the delegate on the WPF Dispatcher instead of a WinForms control, and returns
        /// null, so callers get no handle to wait on or pass to EndInvoke.
        /// </summary>
        new public IAsyncResult BeginInvoke(Delegate method)
        {
            Dispatcher.BeginInvoke(method);
            return null;
        }
        #endregion BeginInvoke

        #region Dispose
        /// <summary>
        /// Hides the base Dispose; disposing the dialog simply closes the window.
        /// </summary>
        new public void Dispose()
        {
            Close();
        }
        #endregion Dispose

        #region StartProgressReporterDialogue
        public static ProgressWorkerEventArgs StartProgressReporterDialogue(
            ref ProgressReporterDialogue       frmProgressReporter,
                                               DoWorkEventHandler dowork, 
                                               int progress = 0, 
                                               string status = "", 
                                               FormStartPosition position = FormStartPosition.CenterScreen)
        {
            // The initializer runs the StartPosition setter above, so the WinForms position is
            // translated here.
            frmProgressReporter = new ProgressReporterDialogue
            {
                StartPosition = position,
                Text = status
            };
            // Subscribed before the operation starts so the handler is attached when the work
            // runs.
            frmProgressReporter.DoWork += dowork;
            frmProgressReporter.UpdateProgressAndStatus(progress, status);
            frmProgressReporter.RunBackgroundOperationAsync();
            // Returned once RunBackgroundOperationAsync has been called.
            return frmProgressReporter.doWorkArgs;
        }
        #endregion

        #region Asynchronous Methods

        #region StartBg
        public delegate void DelegateStartProgressReporterDialogueBg(
            ProgressWorkerEventArgs res,
            ref ProgressReporterDialogue       frmProgressReporter, 
            DoWorkEventHandler dowork, 
            int progress  = 0, 
            string status = "", 
            FormStartPosition position = FormStartPosition.CenterScreen);

        /// <summary>
        /// Static delegate bound to StartProgressReporterDialogueBg.
        /// </summary>
        private static DelegateStartProgressReporterDialogueBg StartBg =
            new DelegateStartProgressReporterDialogueBg(StartProgressReporterDialogueBg);

        private static void StartProgressReporterDialogueBg(
            ProgressWorkerEventArgs res,
            ref ProgressReporterDialogue frmProgressReporter, DoWorkEventHandler dowork, int progress = 0, string status = "",
                                FormStartPosition position = FormStartPosition.CenterScreen)
        {
            // Uses fixed values rather than the parameters: centre screen, a fixed caption as
            // title and status, and progress -1.
            frmProgressReporter = new ProgressReporterDialogue
            {
                StartPosition = FormStartPosition.CenterScreen,
                Text = "开始上传"
            };

            frmProgressReporter.DoWork += dowork;

            frmProgressReporter.UpdateProgressAndStatus(-1, "开始上传");
            frmProgressReporter.RunBackgroundOperationAsync();
            res = frmProgressReporter.doWorkArgs;
        }
        #endregion

        #endregion Asynchronous Methods

        #endregion AsynchronousMethods
    }
}
