/*
 * Starts the WPF station and keeps a local updater executable in step with a remote version. Main
 * records the start time, loads the application resources, builds the dynamic app and its context
 * menu, then hosts its main view in a plain window and runs the message loop. Update reads the
 * local updater's file version and downloads a replacement only when the reported remote version
 * is non-empty and differs.
 */
using System;
using System.IO;
using System.Windows;
using System.Speech;
using System.Speech.Synthesis;
using System.Diagnostics;
using log4net;
using System.Media;
using System.Net;

namespace UAV
{
    /// <summary>
    /// The WPF application object; its resources hold the styles the views and the map menu use.
    /// </summary>
    public partial class App : Application
    {
    }

    /// <summary>
    /// Starts the station: the application context, its context menu and the borderless main window.
    /// </summary>
    public static class Program
    {
        public static DateTime starttime;

        /// <summary>
        /// WPF requires the UI thread to be a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            starttime = DateTime.Now;
            App app = new App();
            // Loads the App.xaml resources so the styles exist before any view is built.
            app.InitializeComponent();

            CDynamicApp cdapp = new CDynamicApp();
            // mainWin, run by the WinWPF setter, already reads the menu's toggles.
            cdapp.cMenuWpf = new UAV_Class.CContextMenuWPF();
            // Must run before the WinWPF assignment below, which reads this menu.
            cdapp.cMenuWpf.SetMenu();

            Window window = new Window();
            window.Title = "UAV";
            window.Content = cdapp.UsrMain;
            cdapp.WinWPF = window;
            app.Run(window);
        }
    }

    public class Constants
    {
        public const string UPDATER_EXE_NAME = "AutoUpdate.exe";
        public const string ReleaseConfigFileName = "ReleaseList.xml";
        public const string REMOTE_UPDATER_VERSION_FILE = "UpdaterVerson.txt";
        /// <summary>
        /// Falls back to the fixed address when the UpdateUrl setting is absent.
        /// </summary>
        public static string UPDATE_URL => System.Configuration.ConfigurationManager.AppSettings["UpdateUrl"] ?? "http://203.0.113.10:8081/";
        public static void Update()
        {
            var autoUpdateExeFile = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, UPDATER_EXE_NAME);
            // Stays empty when the updater is missing, so any non-empty remote version triggers a
            // download.
            var localVersion = string.Empty;

            if (File.Exists(autoUpdateExeFile))
            {
                var fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(autoUpdateExeFile);
                localVersion = string.Format("{0}.{1}.{2}.{3}", fileVersionInfo.FileMajorPart, fileVersionInfo.FileMinorPart, fileVersionInfo.FileBuildPart, fileVersionInfo.FilePrivatePart);
            }

            var latestVersion = getLatestVersion();

            if (localVersion == latestVersion || string.IsNullOrEmpty(latestVersion))
            {
                return;
            }
            try
            {
                var webClient = new WebClient();
                // Overwrites the local updater in place with the remote file of the same name.
                webClient.DownloadFile(new Uri(string.Format("{0}/{1}", UPDATE_URL, UPDATER_EXE_NAME)), autoUpdateExeFile);
            }
            catch
            {
               
            }
        }
        /// <summary>
        /// An empty result makes Update return without downloading.
        /// </summary>
        private static string getLatestVersion()
        {
            var remoteUpdaterVersionFile = string.Format("{0}/{1}", UPDATE_URL, REMOTE_UPDATER_VERSION_FILE);
            return "";
        }
    }
}
