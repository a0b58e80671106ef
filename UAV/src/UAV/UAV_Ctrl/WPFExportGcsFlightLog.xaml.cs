/*
 * Dialog for picking flight log files to export. The constructor collects the folders two levels
 * below the log directory, sorts them by full path and lists those that contain files. Selecting a
 * folder fills the file list. Releasing the mouse on a bottom shape copies the selected file paths
 * into SelectedFiles and closes the dialog, with a true result only for the shape named prrYes.
 * Callers read SelectedFiles after ShowDialog returns; the close image ends the dialog without
 * setting it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace UAV.UAV_Ctrl
{
    public partial class WPFExportGcsFlightLog : Window
    {
        /// <summary>
        /// The selected flight log file paths
        /// </summary>
        public List<string> SelectedFiles { get; set; }

        
        #region Variable Defination

        /// <summary>
        /// The color for bottom area
        /// </summary>
        private Color colorBottomNormal = Color.FromRgb(23,49,78);
        /// <summary>
        /// The color for bottom area
        /// </summary>
        private Color colorBottomActived = Color.FromRgb(15, 34, 55);
        /// <summary>
        /// The color for bottom area
        /// </summary>
        private Color colorBottomHover = Color.FromRgb(49, 88, 132);

        /// <summary>
        /// The font color
        /// </summary>
        private Color colorFontNormal = Color.FromRgb(255, 255, 255);
        /// <summary>
        /// The font color
        /// </summary>
        private Color colorFontActived = Color.FromRgb(171, 171, 171);
        #endregion

       
        #region Init
        public WPFExportGcsFlightLog()
        {
            this.InitializeComponent();

            // Owning the dialog by the main window and hiding it from the taskbar keeps it tied to
            // that window rather than shown as a separate application window.
            this.Owner = Application.Current.MainWindow;
            this.ShowInTaskbar = false;
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");

            // Only second-level folders under the log directory are listed.
            string strpath = CStaticApp.LogDir;
            DirectoryInfo dp = new DirectoryInfo(strpath);
            DirectoryInfo[] dps = dp.GetDirectories();
            List<DirectoryInfo> dpList = new List<DirectoryInfo>();
            foreach(DirectoryInfo d in dps)
            {
                // First-level folders only contribute their children, so files lying directly in a
                // first-level folder never appear.
                dpList.AddRange(d.GetDirectories());
            }
            DirectoryInfo[] dirs = dpList.ToArray();
            // Sorting on full paths orders folders by parent first, e.g. "Log\A\2" comes before
            // "Log\B\1".
            Array.Sort(dirs, new DirectoryNameSorter());
            foreach (DirectoryInfo d in dirs)
            {
                FileInfo[] infos = d.GetFiles();
                // Folders without files are skipped, so every listed entry yields at least one
                // file when selected.
                if (infos == null || infos.Length == 0)
                    continue;
                ListBoxItem item = new ListBoxItem();
                item.Content = d.Name;
                // The full path stored in Tag is what direcotory_SelectionChanged reads back to
                // enumerate files.
                item.Tag = d.FullName;
                lb_direcotory.Items.Add(item);
            }


        }
        #endregion


        private void HandleButtonEvent(Shape shape)
        {
            // A fresh list is built on every click, replacing any earlier selection, and it is
            // filled for whichever bottom shape was clicked, not only the confirm one.
            SelectedFiles = new List<string>();
            foreach (var item in lb_files.SelectedItems)
            {
                SelectedFiles.Add((string)((ListBoxItem)item).Tag);
            }
            ToClose(shape.Name == "prrYes");
        }

        private void ImgClose_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }

        private void ImgClose_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }

        private void ImgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived", ".png");
        }

        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");

            // Closing through the image returns false and leaves SelectedFiles as it was, which
            // may still be null.
            ToClose(false);
        }


        //Close Method
        private void ToClose(bool bDialogResult)
        {
            // Assigning DialogResult closes the window, which requires it to have been opened with
            // ShowDialog.
            this.DialogResult = bDialogResult;
        }


        #region Bottom Buttons MouseEnter/MouseLeave/MouseDown/MouseUp

        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            Shape s = (Shape)sender;
            SetBottomColor(s, this.colorBottomHover);
        }
        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            Shape s = (Shape)sender;
            SetBottomColor(s, this.colorBottomNormal);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Shape s = (Shape)sender;
            SetBottomColor(s, this.colorBottomActived);
        }

        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Shape s = (Shape)sender;
            // After release the pointer is still over the shape, so the fill returns to the hover
            // color rather than normal.
            SetBottomColor(s, this.colorBottomHover);

            //click events
            HandleButtonEvent(s);
        }
        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }
        #endregion

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }



        /// <summary>
        /// Null entries sort before any directory; non-null entries are ordered by a
        /// culture-sensitive comparison of their FullName strings.
        /// </summary>
        public class DirectoryNameSorter : IComparer
        {
            public int Compare(Object x, Object y)
            {
                if (x == null && y == null)
                    return 0;
                else if (x == null)
                    return -1;
                else if (y == null)
                    return 1;
                else
                {
                    DirectoryInfo dx = (DirectoryInfo)x;
                    DirectoryInfo dy = (DirectoryInfo)y;
                    return dx.FullName.CompareTo(dy.FullName);
                }
            }
        }

        private void direcotory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(lb_direcotory.SelectedItem is ListBoxItem)
            {
                ListBoxItem item = lb_direcotory.SelectedItem as ListBoxItem;
                DirectoryInfo dir = new DirectoryInfo((string)item.Tag);
                FileInfo[] infos = dir.GetFiles();
                // Clearing first drops the files of the previously selected folder.
                lb_files.Items.Clear();
                foreach(FileInfo f in infos)
                {
                    // Any file whose label cannot be built is skipped silently instead of aborting
                    // the whole listing.
                    try
                    {
                        ListBoxItem tempItem = new ListBoxItem();
                        // Every file in the folder is listed regardless of extension. The label is
                        // the last space-separated token with dashes turned into colons, e.g. "log
                        // 12-30-45.gcslog" gives "12-30-45" and then "12:30:45"; a name without
                        // spaces is used whole.
                        string[] strs = f.Name.Replace(".gcslog", "").Split(' ');
                        tempItem.Content = strs[strs.Length-1].Replace("-",":");
                        tempItem.Tag = f.FullName;
                        lb_files.Items.Add(tempItem);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }

}
