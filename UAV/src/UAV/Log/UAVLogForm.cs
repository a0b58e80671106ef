/*
 * Plots logged telemetry series as time charts in a ZedGraph control, picked from a checkbox tree.
 * Series live in datappl, a Hashtable whose keys are strings of the form "field mavlink_message_t"
 * and whose values are PointPairList objects. addSpecialField adds "mavlink_log_t" alias keys that
 * point at existing series and returns "log.field" names, which ResetTreeView turns into parent
 * and child nodes. Clicking a child node goes through GraphItem, which rebuilds the key from the
 * node texts and passes it to chk_box_CheckedChanged to draw a coloured curve; unchecking a node
 * removes its curves. colorStep and rightclick are state shared across these calls: colorStep
 * picks the next colour and the clear menu resets it, and rightclick carries the clicked button
 * into the curve setup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZedGraph; // Graphs

namespace UAV.Log
{
    public partial class UAVLogForm : Form
    {        
        /// <summary>
        /// Index of the next colour to take from ColourValues. It rises by one for each curve added
        /// and goes back to 0 when the graph is cleared.
        /// </summary>
        int colorStep = 0;
        /// <summary>
        /// Table of 24-bit RGB values that curves take in turn. chk_box_CheckedChanged indexes it
        /// with colorStep modulo its 47 entries, so the 48th curve reuses the first colour.
        /// </summary>
        static Int32[] ColourValues = new int[]
            {
            0xff0000,
            0x0000ff,
            0xffff00,
            0xff00ff,
            0x00ffff,
            0x800000,
            0x008000,
            0x000080,
            0x808000,
            0x800080,
            0x008080,
            0xc00000,
            0x00c000,
            0x0000c0,
            0xc0c000,
            0xc000c0,
            0x00c0c0,
            0x400000,
            0x004000,
            0x000040,
            0x404000,
            0x400040,
            0x004040,
            0x200000,
            0x002000,
            0x000020,
            0x202000,
            0x200020,
            0x002020,
            0x600000,
            0x006000,
            0x000060,
            0x606000,
            0x600060,
            0x006060,
            0xa00000,
            0x00a000,
            0x0000a0,
            0xa0a000,
            0xa000a0,
            0x00a0a0,
            0xe00000,
            0x00e000,
            0x0000e0,
            0xe0e000,
            0xe000e0,
            0x00e0e0
            };
        /// <summary>
        /// Set by GraphItem just before each curve is added. When true, the new curve is forced
        /// onto the right-hand Y2 axis.
        /// </summary>
        private bool rightclick = false;

        private System.ComponentModel.IContainer components;
        private BSE.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem graphmavlog;
        private System.Windows.Forms.ToolStripMenuItem cleargraph;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private ZedGraph.ZedGraphControl zg1;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.ProgressBar progressBar1;

        /// <summary>
        /// Keys of the series currently plotted: added when a curve is drawn and removed when it is
        /// unchecked through chk_box_CheckedChanged.
        /// </summary>
        private List<string> selection = new List<string>();
        private List<string> options = new List<string>();

        /// <summary>
        /// Maps series keys such as "roll mavlink_log_t" to PointPairList data. Alias keys share
        /// the same list object as their source key, and a missing key yields null from the
        /// Hashtable indexer.
        /// </summary>
        private Hashtable datappl = new Hashtable();

        /// <summary>
        /// Resource strings replace the designer's "load"/"clear" menu texts. The X axis is a date
        /// axis, so point X values are read as ZedGraph dates and shown as HH:mm:ss.
        /// </summary>
        public UAVLogForm()
        {
            InitializeComponent();

            graphmavlog.Text = Properties.Resources.TextLoadFile;
            cleargraph.Text = Properties.Resources.TextClearGraph;

            zg1.GraphPane.YAxis.Title.IsVisible = true; // Y axis label
            zg1.GraphPane.Title.IsVisible = false;      // title
            zg1.GraphPane.XAxis.Title.Text = "Time (sec)";
            
            zg1.GraphPane.XAxis.Type = AxisType.Date;
            zg1.GraphPane.XAxis.Scale.Format = "HH:mm:ss";
            zg1.GraphPane.XAxis.Scale.MajorUnit = DateUnit.Minute;
            zg1.GraphPane.XAxis.Scale.MinorUnit = DateUnit.Second;
            zg1.PointDateFormat = "HH:mm:ss";

            zg1.GraphPane.Chart.Fill = new Fill(Color.LightGray);
            zg1.GraphPane.Fill = new Fill(Color.LightGray);
            splitContainer2.Panel2.BackColor = Color.LightGray;
            treeView1.BackColor = Color.LightGray;

            // Hooks the context menu so every right-click menu that ZedGraph builds is relabelled
            // and trimmed before it is shown.
            zg1.ContextMenuBuilder += MyContextMenuBuilder;            
            zg1.Invalidate();
            zg1.AxisChange();
        }        

        //! ZedGraph context menu overriding to translate it
        private static void MyContextMenuBuilder(ZedGraphControl control, ContextMenuStrip menuStrip, Point mousePt,
                                    ZedGraphControl.ContextMenuObjectState objState)
        {
            foreach (ToolStripMenuItem item in menuStrip.Items)
            {
                switch (item.Name)
                {
                    case "copy":
                        item.Text = "复制";
                        item.Visible = false;
                        break;
                    case "save_as":
                        item.Text = "另存...";
                        item.Visible = false;
                        break;
                    case "page_setup":
                        item.Text = "页面设置...";
                        item.Visible = false;
                        break;
                    case "print":
                        item.Text = "打印...";
                        item.Visible = false;
                        break;
                    case "show_val":
                        item.Text = "显示节点数值";
                        break;
                    case "unzoom":
                        item.Text = "还原缩放";
                        item.Visible = false;
                        break;
                    case "undo_all":
                        item.Text = "还原所有缩放";
                        item.Visible = false;
                        break;
                    case "set_default":
                        item.Text = "恢复默认大小";
                        break;
                }
            }
        }

        /// <summary>
        /// Lets the user pick one .gcslog file, starting in a "logs" folder beside the executable.
        /// It puts the file name in the title, hands the path to GetLogFileValidFields, and clears
        /// any curves already drawn.
        /// </summary>
        private void graphmavlog_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            try
            {
                // Building the path is wrapped in an empty catch, so a failure here only leaves
                // the dialog at its default folder.
                ofd.InitialDirectory = Path.GetDirectoryName(Application.ExecutablePath)
                              + Path.DirectorySeparatorChar.ToString() + "logs" + Path.DirectorySeparatorChar.ToString();
            }
            catch { }
            ofd.Filter = "GCS Log|*.gcslog";
            ofd.FilterIndex = 2;
            ofd.RestoreDirectory = true;
            ofd.Multiselect = false;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                this.Text = "Name - " + System.IO.Path.GetFileName(ofd.FileName);
                GetLogFileValidFields(ofd.FileName);
                // Curves from a previous file are dropped after the new file is processed, but
                // colorStep is not reset here.
                zg1.GraphPane.CurveList.Clear();

                try
                {
                    zg1.Invalidate();
                    zg1.AxisChange();
                }
                catch { }
            }
        }

        /// <summary>
        /// Adds "x mavlink_log_t" alias keys to datappl that point at series from other message
        /// types, builds a magnitude series from the x/y/z mag data, and returns the "log.field"
        /// names for the tree. It must run after datappl holds the source series; a source key that
        /// is absent leaves its alias set to null.
        /// </summary>
        List<string> addSpecialField()
        {
            var seenmessagetypes = new List<string>();

            const string mag = "mag mavlink_log_t";
            const string xmag = "xmag mavlink_log_t";
            const string ymag = "ymag mavlink_log_t";
            const string zmag = "zmag mavlink_log_t";
            const string xacc = "xacc mavlink_log_t";
            const string yacc = "yacc mavlink_log_t";
            const string zacc = "zacc mavlink_log_t";
            const string xgyro = "xgyro mavlink_log_t";
            const string ygyro = "ygyro mavlink_log_t";
            const string zgyro = "zgyro mavlink_log_t";
            const string airspeed_pressure = "airspeed_pressure mavlink_log_t";
            const string baro_pressure = "baro_pressure mavlink_log_t";
            const string baro_pressure_diff = "baro_pressure_diff mavlink_log_t";
            const string mode = "mode mavlink_log_t";
            const string roll = "roll mavlink_log_t";
            const string pitch = "pitch mavlink_log_t";
            const string yaw = "yaw mavlink_log_t";
            const string airspeed = "airspeed mavlink_log_t";
            const string rel_alt = "rel_alt mavlink_log_t";
            const string target_alt = "target_alt mavlink_log_t";
            const string target_airspeed = "target_airspeed mavlink_log_t";
            const string throttle = "throttle mavlink_log_t";
            const string target_roll = "target_roll mavlink_log_t";
            const string target_pitch = "target_pitch mavlink_log_t";
            const string ch1 = "ch1 mavlink_log_t";
            const string ch2 = "ch2 mavlink_log_t";
            const string ch3 = "ch3 mavlink_log_t";
            const string ch4 = "ch4 mavlink_log_t";
            const string ch5 = "ch5 mavlink_log_t";
            const string ch6 = "ch6 mavlink_log_t";
            const string ch7 = "ch7 mavlink_log_t";
            const string ch8 = "ch8 mavlink_log_t";
            const string ch9 = "ch9 mavlink_log_t";
            const string ch10 = "ch10 mavlink_log_t";
            const string ch11 = "ch11 mavlink_log_t";
            const string ch12 = "ch12 mavlink_log_t";
            const string ch13 = "ch13 mavlink_log_t";
            const string ch14 = "ch14 mavlink_log_t";
            const string rc1 = "rc1 mavlink_log_t";
            const string rc2 = "rc2 mavlink_log_t";
            const string rc3 = "rc3 mavlink_log_t";
            const string rc4 = "rc4 mavlink_log_t";
            const string rc5 = "rc5 mavlink_log_t";
            const string rc6 = "rc6 mavlink_log_t";
            const string rc7 = "rc7 mavlink_log_t";
            const string rc8 = "rc8 mavlink_log_t";
            const string gps_alt = "gps_alt mavlink_log_t";
            const string gps_eph = "gps_eph mavlink_log_t";
            const string gps_epv = "gps_epv mavlink_log_t";
            const string gps_vel = "gps_vel mavlink_log_t";
            const string gps_course = "gps_course mavlink_log_t";
            const string gps_fix_type = "gps_fix_type mavlink_log_t";
            const string gps_sats = "gps_sats mavlink_log_t";
            const string battery1_voltage = "battery1_voltage mavlink_log_t";
            const string battery2_voltage = "battery2_voltage mavlink_log_t";

            seenmessagetypes.Add("log.roll");
            seenmessagetypes.Add("log.pitch");
            seenmessagetypes.Add("log.yaw");
            seenmessagetypes.Add("log.airspeed");
            seenmessagetypes.Add("log.rel_alt");
            seenmessagetypes.Add("log.target_alt");
            seenmessagetypes.Add("log.target_airspeed");
            seenmessagetypes.Add("log.throttle");
            seenmessagetypes.Add("log.target_roll");
            seenmessagetypes.Add("log.target_pitch");
            seenmessagetypes.Add("log.mag");
            seenmessagetypes.Add("log.xmag");
            seenmessagetypes.Add("log.ymag");
            seenmessagetypes.Add("log.zmag");
            seenmessagetypes.Add("log.xacc");
            seenmessagetypes.Add("log.yacc");
            seenmessagetypes.Add("log.zacc");
            seenmessagetypes.Add("log.xgyro");
            seenmessagetypes.Add("log.ygyro");
            seenmessagetypes.Add("log.zgyro");
            seenmessagetypes.Add("log.airspeed_pressure");
            seenmessagetypes.Add("log.baro_pressure");
            seenmessagetypes.Add("log.baro_pressure_diff");
            seenmessagetypes.Add("log.mode");
            seenmessagetypes.Add("log.gps_alt");
            seenmessagetypes.Add("log.gps_eph");
            seenmessagetypes.Add("log.gps_epv");
            seenmessagetypes.Add("log.gps_vel");
            seenmessagetypes.Add("log.gps_course");
            seenmessagetypes.Add("log.gps_fix_type");
            seenmessagetypes.Add("log.gps_sats");
            seenmessagetypes.Add("log.rc1");
            seenmessagetypes.Add("log.rc2");
            seenmessagetypes.Add("log.rc3");
            seenmessagetypes.Add("log.rc4");
            seenmessagetypes.Add("log.rc5");
            seenmessagetypes.Add("log.rc6");
            seenmessagetypes.Add("log.rc7");
            seenmessagetypes.Add("log.rc8");
            seenmessagetypes.Add("log.ch1");
            seenmessagetypes.Add("log.ch2");
            seenmessagetypes.Add("log.ch3");
            seenmessagetypes.Add("log.ch4");
            seenmessagetypes.Add("log.ch5");
            seenmessagetypes.Add("log.ch6");
            seenmessagetypes.Add("log.ch7");
            seenmessagetypes.Add("log.ch8");
            seenmessagetypes.Add("log.ch9");
            seenmessagetypes.Add("log.ch10");
            seenmessagetypes.Add("log.ch11");
            seenmessagetypes.Add("log.ch12");
            seenmessagetypes.Add("log.ch13");
            seenmessagetypes.Add("log.ch14");
            seenmessagetypes.Add("log.battery1_voltage");
            seenmessagetypes.Add("log.battery2_voltage");

            // create graph series for HUD info            
            datappl[mag] = new PointPairList();
            // mag_src is always a new, non-null list, so the magnitude check below depends only on
            // the three axis series being present.
            PointPairList mag_src = (PointPairList)datappl[mag];
            datappl[xmag] = datappl["xmag mavlink_raw_imu_t"];
            PointPairList xmag_src = (PointPairList)datappl[xmag];
            datappl[ymag] = datappl["ymag mavlink_raw_imu_t"];
            PointPairList ymag_src = (PointPairList)datappl[ymag];
            datappl[zmag] = datappl["zmag mavlink_raw_imu_t"];
            PointPairList zmag_src = (PointPairList)datappl[zmag];
            datappl[xacc] = datappl["xacc mavlink_raw_imu_t"];
            datappl[yacc] = datappl["yacc mavlink_raw_imu_t"];
            datappl[zacc] = datappl["zacc mavlink_raw_imu_t"];
            datappl[xgyro] = datappl["xgyro mavlink_raw_imu_t"];
            datappl[ygyro] = datappl["ygyro mavlink_raw_imu_t"];
            datappl[zgyro] = datappl["zgyro mavlink_raw_imu_t"];
            datappl[airspeed_pressure] = datappl["raw_pressure mavlink_raw_airspeed_t"];
            datappl[baro_pressure] = datappl["press_abs mavlink_raw_baro_t"];
            datappl[baro_pressure_diff] = datappl["press_diff mavlink_raw_baro_t"];
            datappl[mode] = datappl["custom_mode mavlink_heartbeat_t"];
            datappl[ch1] = datappl["radio1_raw mavlink_servo_output_raw_t"];
            datappl[ch2] = datappl["radio2_raw mavlink_servo_output_raw_t"];
            datappl[ch3] = datappl["radio3_raw mavlink_servo_output_raw_t"];
            datappl[ch4] = datappl["radio4_raw mavlink_servo_output_raw_t"];
            datappl[ch5] = datappl["radio5_raw mavlink_servo_output_raw_t"];
            datappl[ch6] = datappl["radio6_raw mavlink_servo_output_raw_t"];
            datappl[ch7] = datappl["radio7_raw mavlink_servo_output_raw_t"];
            datappl[ch8] = datappl["radio8_raw mavlink_servo_output_raw_t"];
            datappl[ch9] = datappl["radio9_raw mavlink_servo_output_raw_t"];
            datappl[ch10] = datappl["radio10_raw mavlink_servo_output_raw_t"];
            datappl[ch11] = datappl["radio11_raw mavlink_servo_output_raw_t"];
            datappl[ch12] = datappl["radio12_raw mavlink_servo_output_raw_t"];
            datappl[ch13] = datappl["radio13_raw mavlink_servo_output_raw_t"];
            datappl[ch14] = datappl["radio14_raw mavlink_servo_output_raw_t"];
            datappl[rc1] = datappl["chan1_raw mavlink_rc_channels_raw_t"];
            datappl[rc2] = datappl["chan2_raw mavlink_rc_channels_raw_t"];
            datappl[rc3] = datappl["chan3_raw mavlink_rc_channels_raw_t"];
            datappl[rc4] = datappl["chan4_raw mavlink_rc_channels_raw_t"];
            datappl[rc5] = datappl["chan5_raw mavlink_rc_channels_raw_t"];
            datappl[rc6] = datappl["chan6_raw mavlink_rc_channels_raw_t"];
            datappl[rc7] = datappl["chan7_raw mavlink_rc_channels_raw_t"];
            datappl[rc8] = datappl["chan8_raw mavlink_rc_channels_raw_t"];
            datappl[gps_alt] = datappl["alt mavlink_gps_raw_int_t"];
            datappl[gps_eph] = datappl["eph mavlink_gps_raw_int_t"];
            datappl[gps_epv] = datappl["epv mavlink_gps_raw_int_t"];
            datappl[gps_vel] = datappl["vel mavlink_gps_raw_int_t"];
            datappl[gps_course] = datappl["cog mavlink_gps_raw_int_t"];
            datappl[gps_fix_type] = datappl["fix_type mavlink_gps_raw_int_t"];
            datappl[gps_sats] = datappl["satellites_visible mavlink_gps_raw_int_t"];
            datappl[roll] = datappl["roll mavlink_vfr_hud_t"];
            datappl[pitch] = datappl["pitch mavlink_vfr_hud_t"];
            datappl[yaw] = datappl["yaw mavlink_vfr_hud_t"];
            datappl[airspeed] = datappl["airspeed mavlink_vfr_hud_t"];
            datappl[rel_alt] = datappl["relative_alt mavlink_vfr_hud_t"];
            datappl[target_alt] = datappl["target_alt mavlink_vfr_hud_t"];
            datappl[target_airspeed] = datappl["target_aspd mavlink_vfr_hud_t"];
            datappl[throttle] = datappl["throttle mavlink_vfr_hud_t"];
            datappl[battery1_voltage] = datappl["voltage_battery mavlink_sys_status_t"];
            datappl[battery2_voltage] = datappl["voltage_battery2 mavlink_sys_status_t"];
            datappl[target_roll] = datappl["nav_roll mavlink_nav_controller_output_t"];
            datappl[target_pitch] = datappl["nav_pitch mavlink_nav_controller_output_t"];

            // calc mag
            if (mag_src != null && xmag_src != null && ymag_src != null && zmag_src != null)
            {
                // Each point's magnitude is sqrt(x²+y²+z²) at xmag's timestamp; for example, 3, 4
                // and 12 give 13. The loop runs over xmag's count, so ymag and zmag must hold at
                // least as many points.
                for (int a = 0; a < xmag_src.Count; a++)
                {
                    double dist = Math.Sqrt(Math.Pow(xmag_src[a].Y, 2) + Math.Pow(ymag_src[a].Y, 2) +
                                                Math.Pow(zmag_src[a].Y, 2));
                    mag_src.Add(xmag_src[a].X, dist);
                }
            }

            return seenmessagetypes;
        }

        /// <summary>
        /// Rebuilds the tree from "parent.child" names. For example, "log.roll" gives parent "LOG"
        /// with child "roll", and "mavlink_raw_imu_t.xmag" would give "RAW_IMU". GraphItem relies
        /// on this naming to rebuild the datappl key.
        /// </summary>
        void ResetTreeView(List<String> seenmessagetypes)
        {
            // reset view
            treeView1.Nodes.Clear();

            var doneParent = new Hashtable();
            var parent = treeView1.TopNode;

            foreach (var _item in seenmessagetypes)
            {
                // Each name must contain a dot, or item[1] throws.
                string[] item = _item.Split('.');
                string parentitem = item[0].Replace("mavlink_","").Replace("_t","").ToUpper();
                string subitem = item[1];

                // A child is attached to the most recently created parent, so names that share a
                // parent need to be contiguous in the list.
                if (!doneParent.ContainsKey(parentitem))
                {
                    parent = new TreeNode(parentitem);
                    treeView1.Nodes.Add(parent);
                    doneParent[parentitem] = 1;
                }

                TreeNode current = new TreeNode(subitem);

                parent.Nodes.Add(current);
            }

            treeView1.ExpandAll();
        }

        /// <summary>
        /// Removes all curves and graph objects and restarts the colour sequence at the first table
        /// entry. It then unchecks the tree and resets its node colours to black.
        /// </summary>
        private void cleargraph_Click(object sender, EventArgs e)
        {
            zg1.GraphPane.CurveList.Clear();
            zg1.GraphPane.GraphObjList.Clear();
            zg1.Invalidate();

            colorStep = 0;           

            UntickTreeView();
        }

        /// <summary>
        /// Walks exactly three levels of the tree (parents, children, grandchildren). Nodes deeper
        /// than that keep their checked state and colour.
        /// </summary>
        void UntickTreeView()
        {
            foreach (TreeNode parent in treeView1.Nodes)
            {
                parent.Checked = false;
                parent.ForeColor = Color.Black;
                foreach (TreeNode child in parent.Nodes)
                {
                    child.Checked = false;
                    child.ForeColor = Color.Black;
                    foreach (TreeNode subchild in child.Nodes)
                    {
                        subchild.Checked = false;
                        subchild.ForeColor = Color.Black;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on child nodes. A right-click toggles the checkbox in code and plots on the
        /// right axis; a checked node from a left-click plots on the left axis. An unchecked node
        /// removes its curves, and a top-level node is never left checked.
        /// </summary>
        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node != null && e.Node.Parent != null)
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    e.Node.Checked = !e.Node.Checked;
                }

                if (e.Node.Checked)
                {
                    if (e.Button == System.Windows.Forms.MouseButtons.Right)
                    {
                        GraphItem(e.Node, e.Node.Parent.Text, e.Node.Text, false);
                    }
                    else 
                    {
                        GraphItem(e.Node, e.Node.Parent.Text, e.Node.Text, true);
                    }
                }
                else
                {
                    List<CurveItem> curvesToRemove = new List<CurveItem>();
                    foreach (CurveItem item in this.zg1.GraphPane.CurveList)
                    {
                        // Labels look like "roll log_t" (the key without "mavlink_"), so this
                        // matches every curve for that field name under any parent, including ones
                        // tagged "-R".
                        if (item.Label.Text.StartsWith(e.Node.Text + " "))
                        {
                            curvesToRemove.Add(item);
                            e.Node.ForeColor = Color.Black;
                            e.Node.Checked = false;
                        }
                    }

                    // Removal is done after the loop because a CurveList cannot be changed while
                    // it is being enumerated.
                    foreach (CurveItem ci in curvesToRemove)
                    {
                        this.zg1.GraphPane.CurveList.Remove(ci);
                    }
                }

                this.zg1.Invalidate();
            }
            else
            {
                if (e.Node != null && e.Node.Parent == null && e.Node.Checked == true)
                {
                    e.Node.Checked = false;
                }
            }
        }

        /// <summary>
        /// Rebuilds the datappl key from the node texts. For example, parent "LOG" and child "roll"
        /// give "roll mavlink_log_t". It wraps the key in a checked CheckBox so the shared
        /// add/remove routine takes its add path.
        /// </summary>
        void GraphItem(TreeNode node, string parenttext, string text, bool leftaxis)
        {
            rightclick = !leftaxis;
            var chk = new CheckBox() { Name = text + " mavlink_" + parenttext.ToLower() + "_t", Checked = true };
            chk_box_CheckedChanged(node, chk, null);
        }

        /// <summary>
        /// With a checked box, this adds a curve for the key in the box's Name, colours the tree
        /// node to match, and picks the Y axis. With an unchecked box, it removes the first curve
        /// whose Tag equals the key. Both paths then rescale the axes.
        /// </summary>
        void chk_box_CheckedChanged(TreeNode node, object sender, EventArgs e)
        {
            if (((CheckBox)sender).Checked == true)
            {
                selection.Add(((CheckBox)sender).Name);

                LineItem temp;
                // Adding 0xff000000 sets the alpha byte to fully opaque, because every table value
                // is below 0x1000000. For example, 0x800000 becomes 0xff800000.
                int curvecolor = ColourValues[colorStep++ % (ColourValues.Length)];
                Console.WriteLine("Color " + curvecolor);
                node.ForeColor = Color.FromArgb(curvecolor + unchecked((int)0xff000000));
                temp = zg1.GraphPane.AddCurve(((CheckBox)sender).Name.Replace("mavlink_",""), (IPointList)((PointPairList)datappl[((CheckBox)sender).Name]), Color.FromArgb(curvecolor + unchecked((int)0xff000000)), SymbolType.None);
                temp.Tag = ((CheckBox)sender).Name;


                // rad2deg holder
                if (temp.Tag.ToString() == "roll mavlink_log_t" || temp.Tag.ToString() == "pitch mavlink_log_t" || temp.Tag.ToString() == "yaw mavlink_log_t")
                {
                    // The log roll, pitch and yaw series are shown in degrees. Their Y values are
                    // converted in a new list that replaces the curve's points; for example, 0.5
                    // rad becomes about 28.65°.
                    PointPairList newpp = new PointPairList((PointPairList)datappl[((CheckBox)sender).Name]);
                    for (int a = 0; a < newpp.Count; a++)
                    {
                        newpp[a].Y = newpp[a].Y * (180 / Math.PI);
                    }
                    temp.Points = newpp;
                }

                double xmin;
                double xmax;
                double ymin;
                double ymax;
                // Gets the curve's data range, ignoring its initial zero values, so the axis
                // choice below can look at ymin and ymax.
                temp.GetRange(out xmin, out xmax, out ymin, out ymax, true, false, zg1.GraphPane);
                // && binds before ||, so a curve goes on the Y2 axis either when it was
                // right-clicked or when its data lies between 850 and 2100. For example, ymin 1000
                // and ymax 1900 goes right, while ymin 0 stays left. "-R" marks such curves in
                // their label.
                if (rightclick || ymin > 850 && ymax < 2100 && ymin < 2100)
                {
                    temp.IsY2Axis = true;
                    temp.YAxisIndex = 0;
                    zg1.GraphPane.Y2Axis.IsVisible = true;
                    temp.Label.Text += "-R";
                }
                temp.Label.IsVisible = false;
            }
            else
            {
                selection.Remove(((CheckBox)sender).Name);

                // find graph
                foreach (CurveItem curve in zg1.GraphPane.CurveList)
                {
                    // Curves are matched by Tag, which holds the full key, rather than by the
                    // label, which may carry "-R".
                    if (curve.Tag != null && curve.Tag.ToString() == ((CheckBox)sender).Name)
                    {
                        zg1.GraphPane.CurveList.Remove(curve);
                        break;
                    }
                }
            }

            try
            {
                // AxisChange rescales the axes to the current curves. Any exception it throws is
                // swallowed, so a failed rescale leaves the previous scale in place.
                zg1.GraphPane.XAxis.AxisGap = 0;
                zg1.Invalidate();
                zg1.AxisChange();
            }
            catch { }
        }

        /// <summary>
        /// Disposes the designer's component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the menu, with its load and clear items, above a horizontal split. The top part
        /// holds the graph on the left and the checkbox tree on the right, and the fixed-height
        /// bottom panel holds the progress bar. It also wires the menu and tree click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UAVLogForm));
            this.splitter1 = new BSE.Windows.Forms.Splitter();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.graphmavlog = new System.Windows.Forms.ToolStripMenuItem();
            this.cleargraph = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.zg1 = new ZedGraph.ZedGraphControl();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.Color.Transparent;
            this.splitter1.Location = new System.Drawing.Point(0, 28);
            this.splitter1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(4, 556);
            this.splitter1.TabIndex = 0;
            this.splitter1.TabStop = false;
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.graphmavlog,
            this.cleargraph});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(8, 2, 0, 2);
            this.menuStrip1.Size = new System.Drawing.Size(1261, 28);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // graphmavlog
            // 
            this.graphmavlog.Name = "graphmavlog";
            this.graphmavlog.Size = new System.Drawing.Size(53, 24);
            this.graphmavlog.Text = "load";
            this.graphmavlog.Click += new System.EventHandler(this.graphmavlog_Click);
            // 
            // cleargraph
            // 
            this.cleargraph.Name = "cleargraph";
            this.cleargraph.Size = new System.Drawing.Size(56, 24);
            this.cleargraph.Text = "clear";
            this.cleargraph.Click += new System.EventHandler(this.cleargraph_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(4, 28);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.progressBar1);
            this.splitContainer1.Panel2MinSize = 15;
            this.splitContainer1.Size = new System.Drawing.Size(1257, 556);
            this.splitContainer1.SplitterDistance = 526;
            this.splitContainer1.SplitterWidth = 5;
            this.splitContainer1.TabIndex = 2;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.zg1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.treeView1);
            this.splitContainer2.Size = new System.Drawing.Size(1257, 526);
            this.splitContainer2.SplitterDistance = 1059;
            this.splitContainer2.SplitterWidth = 5;
            this.splitContainer2.TabIndex = 0;
            // 
            // zg1
            // 
            this.zg1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zg1.Location = new System.Drawing.Point(0, 0);
            this.zg1.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.zg1.Name = "zg1";
            this.zg1.ScrollGrace = 0D;
            this.zg1.ScrollMaxX = 0D;
            this.zg1.ScrollMaxY = 0D;
            this.zg1.ScrollMaxY2 = 0D;
            this.zg1.ScrollMinX = 0D;
            this.zg1.ScrollMinY = 0D;
            this.zg1.ScrollMinY2 = 0D;
            this.zg1.Size = new System.Drawing.Size(1059, 526);
            this.zg1.TabIndex = 0;
            // 
            // treeView1
            // 
            this.treeView1.CheckBoxes = true;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Indent = 20;
            this.treeView1.ItemHeight = 21;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(193, 526);
            this.treeView1.TabIndex = 0;
            this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressBar1.Location = new System.Drawing.Point(0, 0);
            this.progressBar1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(1257, 25);
            this.progressBar1.TabIndex = 0;
            // 
            // UAVLogForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1261, 584);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "UAVLogForm";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
