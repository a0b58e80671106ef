/*
 * Lists the user's own cameras in the cb_cameras combo box and lets the user add, edit and remove
 * them. RefreshCameras parses camera entries from cameras.xml beside the executable
 * (readAllCameras) and from the built-in XmlContent.XmlCamera text (readDefaultCameras), then
 * shows only the entries whose name is not among the built-in ones. The three button handlers
 * change the set through AerialCameras, using CameraSettingUserControl as a modal dialog to
 * collect values, and then call RefreshCameras so the combo box is rebuilt from the file. Both
 * readers share the same element loop and key cameras by name.
 */
using System.Windows;
using System.Windows.Controls;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// CameraManageUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class CameraManageUserControl : UserControl
    {
        /// <summary>
        /// Both steps run in this order because cb_cameras is created by InitializeComponent; the
        /// list is filled as soon as the control is built.
        /// </summary>
        public CameraManageUserControl()
        {
            InitializeComponent();
            RefreshCameras();
        }

        /// <summary>
        /// Rebuilds the combo box from all file cameras minus any whose name key also appears in
        /// the built-in set. For example, with Alpha and Beta in cameras.xml and Alpha built in,
        /// only Beta is shown. Called after every add, edit and remove.
        /// </summary>
        public void RefreshCameras()
        {
            // Cleared first so that, when the file yields nothing and the method returns early,
            // the box shows no stale entries.
            cb_cameras.ItemsSource = null;
            var cameras_all = readAllCameras();
            // A missing or unreadable file gives an empty dictionary, so in that case the built-in
            // set is never parsed.
            if (cameras_all.Count == 0)
            {
                return;
            }
            var cameras_default = readDefaultCameras();
            var cameras = new System.Collections.Generic.Dictionary<string, camerainfo>();

            foreach (var cam in cameras_all)
            {
                // Matching is by dictionary key, i.e. the camera name as written in the XML, and
                // is case-sensitive with the default string comparer.
                if (!cameras_default.ContainsKey(cam.Key))
                {
                    cameras[cam.Key] = cam.Value;
                }
            }
            // Items are the camerainfo values themselves; the button handlers cast the selected
            // item back to camerainfo.
            cb_cameras.ItemsSource = cameras.Values;
            // Selects the first entry when there are items and none is selected; the button
            // handlers may set a different index right afterwards.
            if (cb_cameras.Items.Count > 0 && cb_cameras.SelectedIndex < 0)
            {
                cb_cameras.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 从文件读取所有摄像头
        /// </summary>
        System.Collections.Generic.Dictionary<string, camerainfo> readAllCameras()
        {
            // Result keyed by camera name; it stays empty when the file is absent, and otherwise
            // holds whatever entries were parsed before any failure.
            var cameras = new System.Collections.Generic.Dictionary<string, camerainfo>();

            try
            {
                System.Xml.XmlTextReader xmlreader = null;
                System.IO.MemoryStream xmlstream = null;

                // read existing config

                // 摄像头的内容放在相同目录的 cameras.xml
                string cfg = "cameras.xml";

                // read a file in the current path as default.
                if (System.IO.File.Exists(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + System.IO.Path.DirectorySeparatorChar + cfg))
                {
                    // The file is looked up in the executable's directory rather than the working
                    // directory; without it the method returns an empty dictionary.
                    xmlreader = new
                    System.Xml.XmlTextReader(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + System.IO.Path.DirectorySeparatorChar + cfg);
                    // A null resolver stops the reader from loading external DTDs or entities that
                    // the file might reference.
                    xmlreader.XmlResolver = null;


                    // Walks every node; start tags, end tags and the XML declaration all report
                    // their name through Name, so the switch below reacts to both <Camera> and
                    // </Camera>, and to the declaration as xml.
                    while (xmlreader.Read())
                    {
                        // MoveToElement only has an effect when the reader sits on an attribute;
                        // here it keeps Name pointing at the node itself.
                        xmlreader.MoveToElement();
                        // Errors from one node, such as a number that float.Parse rejects, are
                        // written to the console and the loop moves on; the camera being read at
                        // that moment is not stored by that inner loop.
                        try
                        {
                            switch (xmlreader.Name)
                            {
                                // A Camera start tag begins a new entry; the inner loop consumes
                                // its child elements until the next node named Camera, normally
                                // the closing tag.
                                case "Camera":
                                    {
                                        camerainfo cam = new camerainfo();
                                        bool exitWhile = false;
                                        // Each child value is read with ReadString, which returns
                                        // the element's text and moves the reader past it. Unknown
                                        // child names are ignored, and a child missing from the
                                        // XML leaves that field at its default.
                                        while (xmlreader.Read())
                                        {
                                            xmlreader.MoveToElement();
                                            switch (xmlreader.Name)
                                            {
                                                case "name":
                                                    {
                                                        cam.name = xmlreader.ReadString();
                                                    }
                                                    break;
                                                case "imgw":
                                                    {
                                                        // Numbers are parsed with the en-US culture so a dot
                                                        // is the decimal separator whatever the machine's
                                                        // locale; 35.5 reads as 35.5 even under a
                                                        // comma-decimal culture.
                                                        cam.imagewidth = float.Parse(xmlreader.ReadString(), new System.Globalization.CultureInfo("en-US"));
                                                    }
                                                    break;
                                                case "imgh":
                                                    {
                                                        cam.imageheight = float.Parse(xmlreader.ReadString(), new System.Globalization.CultureInfo("en-US"));
                                                    }
                                                    break;
                                                case "senw":
                                                    {
                                                        cam.sensorwidth = float.Parse(xmlreader.ReadString(), new System.Globalization.CultureInfo("en-US"));
                                                    }
                                                    break;
                                                case "senh":
                                                    {
                                                        cam.sensorheight = float.Parse(xmlreader.ReadString(), new System.Globalization.CultureInfo("en-US"));
                                                    }
                                                    break;
                                                case "flen":
                                                    {
                                                        cam.focallen = float.Parse(xmlreader.ReadString(), new System.Globalization.CultureInfo("en-US"));
                                                    }
                                                    break;
                                                // Reaching a node named Camera again stores the
                                                // entry; a name already present is overwritten, so
                                                // the last entry with a given name wins.
                                                case "Camera":
                                                    {
                                                        cameras[cam.name] = cam;
                                                        exitWhile = true;
                                                    }
                                                    break;
                                            }

                                            // Leaves the inner loop right after storing, so the
                                            // outer loop resumes after the camera's closing tag.
                                            if (exitWhile == true)
                                            {
                                                break;
                                            }
                                        }
                                        {
                                            string innerchar = xmlreader.ReadString();
                                        }
                                    }
                                    break;
                                case "Config":
                                case "xml":
                                    {
                                        {
                                            // Config and the XML declaration carry no camera
                                            // fields; any text read here is dropped.
                                            string innerchar = xmlreader.ReadString();
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        catch (System.Exception ee)
                        {
                            System.Console.WriteLine(ee.Message);
                        }
                    } // while

                    // Close releases the file once the whole document has been walked.
                    xmlreader.Close();
                }
            }
            catch (System.Exception ex)
            {
                // A failure outside the per-node handler, such as opening the file, is logged with
                // its stack trace, and the cameras parsed so far are still returned.
                System.Console.WriteLine("Bad Camera File: " + ex.ToString());
            }

            return cameras;
        }

        /// <summary>
        /// Parses the built-in camera list from XmlContent.XmlCamera with the same loop as
        /// readAllCameras; RefreshCameras uses only its keys, to hide built-in cameras from the
        /// editable list.
        /// </summary>
        System.Collections.Generic.Dictionary<string, camerainfo> readDefaultCameras()
        {
            var cameras = new System.Collections.Generic.Dictionary<string, camerainfo>();

            try
            {
                System.Xml.XmlTextReader xmlreader = null;
                System.IO.MemoryStream xmlstream = null;

                // read existing config
                // 摄像头的内容放原项目的字符串内容 XmlContent.XmlCamera
                xmlstream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(XmlContent.XmlCamera));
                // The string is encoded to UTF-8 bytes and read from memory, so no file is
                // involved.
                xmlreader = new System.Xml.XmlTextReader(xmlstream);

                while (xmlreader.Read())
                {
                    xmlreader.MoveToElement();
                    try
                    {
                        switch (xmlreader.Name)
                        {
                            case "Camera":
                                {
                                    camerainfo cam = new camerainfo();
                                    bool exitWhile = false;
                                    while (xmlreader.Read())
                                    {
                                        xmlreader.MoveToElement();
                                        switch (xmlreader.Name)
                                        {
                                            case "name":
                                                {
                                                    cam.name = xmlreader.ReadString();
                                                }
                                                break;
                                            case "imgw":
                                                {
                                                    cam.imagewidth = float.Parse(xmlreader.ReadString(), new System.Globalization.CultureInfo("en-US"));
                                                }
                                                break;
                                            case "imgh":
                                                {
                                                    cam.imageheight = float.Parse(xmlreader.ReadString(), new System.Globalization.CultureInfo("en-US"));
                                                }
                                                break;
                                            case "senw":
                                                {
                                                    cam.sensorwidth = float.Parse(xmlreader.ReadString(), new System.Globalization.CultureInfo("en-US"));
                                                }
                                                break;
                                            case "senh":
                                                {
                                                    cam.sensorheight = float.Parse(xmlreader.ReadString(), new System.Globalization.CultureInfo("en-US"));
                                                }
                                                break;
                                            case "flen":
                                                {
                                                    cam.focallen = float.Parse(xmlreader.ReadString(), new System.Globalization.CultureInfo("en-US"));
                                                }
                                                break;
                                            case "Camera":
                                                {
                                                    cameras[cam.name] = cam;
                                                    exitWhile = true;
                                                }
                                                break;
                                        }

                                        if (exitWhile == true)
                                        {
                                            break;
                                        }
                                    }
                                    {
                                        string innerchar = xmlreader.ReadString();
                                    }
                                }
                                break;
                            case "Config":
                            case "xml":
                                {
                                    {
                                        string innerchar = xmlreader.ReadString();
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    catch (System.Exception ee)
                    {
                        System.Console.WriteLine(ee.Message);
                    }
                } // while

                xmlreader.Close();
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Bad Camera File: " + ex.ToString());
            }

            return cameras;
        }


        /// <summary>
        /// Opens an empty settings dialog; on OK the new camera is stored through AerialCameras,
        /// the list is rebuilt from the file and its last item is selected.
        /// </summary>
        private void btn_addCamera_ClickEvent(object sender, RoutedEventArgs e)
        {
            var cameraUserControl = new CameraSettingUserControl();

            // ShowDialog returns a nullable bool; only an explicit true, which the dialog sets
            // after every value parsed, continues.
            if (true == cameraUserControl.ShowDialog())
            {
                AerialCameras.AddOrReplace(cameraUserControl.CameraName,
                    cameraUserControl.FocusLen, cameraUserControl.PixelWidth,
                    cameraUserControl.PixelHeight, cameraUserControl.SensorWidth,
                    cameraUserControl.SensorHeight);
                RefreshCameras();
                cb_cameras.SelectedIndex = cb_cameras.Items.Count - 1;
            }
        }

        /// <summary>
        /// Edits the selected camera: its current values are looked up by name through
        /// AerialCameras.Find, copied into the dialog's fields, and written back on OK.
        /// </summary>
        private void btn_modifyCamera_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (cb_cameras.SelectedItem == null)
                return;

            var cam = AerialCameras.Find(((camerainfo)cb_cameras.SelectedItem).name);

            // The double negation equals IsNullOrWhiteSpace(cam.name): the handler stops unless
            // Find returned a camera with a non-blank name.
            if (!string.IsNullOrWhiteSpace(cam.name) == false)
                return;

            var cameraUserControl = new CameraSettingUserControl();

            // The name box is disabled so the edited values are saved under the name the camera
            // already has.
            cameraUserControl.IsNameChangable = false;
            cameraUserControl.CameraName = cam.name;
            cameraUserControl.FocusLen = cam.focallen;
            cameraUserControl.PixelWidth = cam.imagewidth;
            cameraUserControl.PixelHeight = cam.imageheight;
            cameraUserControl.SensorWidth = cam.sensorwidth;
            cameraUserControl.SensorHeight = cam.sensorheight;

            if (true == cameraUserControl.ShowDialog())
            {
                AerialCameras.AddOrReplace(cameraUserControl.CameraName,
                    cameraUserControl.FocusLen, cameraUserControl.PixelWidth,
                    cameraUserControl.PixelHeight, cameraUserControl.SensorWidth,
                    cameraUserControl.SensorHeight);
                // The index is saved before RefreshCameras because rebuilding ItemsSource resets
                // the selection; restoring it reselects the same position afterwards.
                var index = cb_cameras.SelectedIndex;
                RefreshCameras();
                cb_cameras.SelectedIndex = index;
            }
        }

        /// <summary>
        /// Deletes the selected camera through AerialCameras by name, rebuilds the list and selects
        /// its first entry if any remains.
        /// </summary>
        private void btn_removeCamera_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (cb_cameras.SelectedItem == null)
                return;

            // Same double negation as in the edit handler: a blank name ends the handler before
            // anything is removed.
            if (!string.IsNullOrWhiteSpace(((camerainfo)cb_cameras.SelectedItem).name) == false)
                return;

            AerialCameras.Remove(((camerainfo)cb_cameras.SelectedItem).name);
            RefreshCameras();
            if (cb_cameras.Items.Count > 0)
            {
                cb_cameras.SelectedIndex = 0;
            }
        }

    }
}
