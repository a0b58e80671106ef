using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using ZedGraph;

namespace UAV.Log
{
    /// <summary>
    /// Browses a DataFlash text log (.log): "FMT, type, length, NAME, format, col1, col2, ..." lines
    /// name the columns of the "NAME, v1, v2, ..." lines. The tree lists every message type and
    /// its fields; a checked field is drawn against its TimeUS/TimeMS column in seconds, or against
    /// the record number when the message has no time column.
    /// </summary>
    public partial class LogBrowse : Form
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        static readonly Color[] ColourValues = { Color.Red, Color.Blue, Color.Green, Color.Magenta, Color.DarkOrange, Color.Teal, Color.Brown, Color.Black };
        int colorStep = 0;

        readonly Dictionary<string, string[]> columns = new Dictionary<string, string[]>();
        readonly Dictionary<string, List<string[]>> records = new Dictionary<string, List<string[]>>();

        public LogBrowse()
        {
            InitializeComponent();
            graphlog.Text = Properties.Resources.TextLoadFile;
            cleargraph.Text = Properties.Resources.TextClearGraph;
            zg1.GraphPane.Title.IsVisible = false;
            zg1.GraphPane.YAxis.Title.IsVisible = false;
            zg1.GraphPane.XAxis.Title.Text = "Time (sec)";
        }

        private void graphlog_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog { Filter = "DataFlash Log|*.log", RestoreDirectory = true })
            {
                if (ofd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                Text = "Name - " + Path.GetFileName(ofd.FileName);
                LoadLog(ofd.FileName);
                // Without FMT lines there are no column names, so no record in the file could be
                // kept.
                if (columns.Count == 0)
                {
                    CustomMessageBox.Show(Strings.WarningLogBrowseFMTMissing, Strings.ERROR);
                }
            }
        }

        /// <summary>
        /// Reads the whole file; a record whose FMT line has not been seen yet is dropped.
        /// </summary>
        internal void LoadLog(string path)
        {
            columns.Clear();
            records.Clear();
            // This unchecks the old nodes before the tree is rebuilt and restarts the colour
            // cycle, so a new log starts with an empty graph and the first colour.
            cleargraph_Click(null, null);
            foreach (string line in File.ReadLines(path))
            {
                string[] items = line.Split(',').Select(s => s.Trim()).ToArray();
                if (items[0] == "FMT" && items.Length > 5)
                {
                    // items[3] is the message name and the column names start at index 5. A
                    // repeated FMT for the same name replaces the column names but keeps the
                    // records already collected.
                    columns[items[3]] = items.Skip(5).ToArray();
                    if (!records.ContainsKey(items[3]))
                    {
                        records[items[3]] = new List<string[]>();
                    }
                }
                else if (records.ContainsKey(items[0]))
                {
                    records[items[0]].Add(items);
                }
            }
            log.Info("LogBrowse " + path + ": " + records.Sum(r => r.Value.Count) + " records");

            treeView1.Nodes.Clear();
            // Types that have an FMT line but no records get no tree node.
            foreach (string type in records.Keys.Where(k => records[k].Count > 0).OrderBy(k => k))
            {
                TreeNode parent = treeView1.Nodes.Add(type);
                foreach (string field in columns[type])
                {
                    parent.Nodes.Add(field);
                }
            }
        }

        /// <summary>
        /// The points of one field; values that are not numbers are skipped.
        /// </summary>
        internal PointPairList GetSeries(string type, string field)
        {
            string[] cols = columns[type];
            // Stored rows keep the message name at index 0, so a field's value sits one past its
            // position in the FMT column list.
            int col = Array.IndexOf(cols, field) + 1;
            int timecol = Array.FindIndex(cols, c => c == "TimeUS" || c == "TimeMS") + 1;
            // TimeUS counts microseconds and TimeMS milliseconds, so TimeUS 2500000 and TimeMS
            // 2500 both plot at 2.5 s. With no time column the scale is never used and x stays the
            // record number.
            double scale = timecol > 0 && cols[timecol - 1] == "TimeUS" ? 1e-6 : 1e-3;
            PointPairList list = new PointPairList();
            List<string[]> rows = records[type];
            for (int i = 0; i < rows.Count; i++)
            {
                double x = i;
                double y;
                // A row whose time is missing or not a number is left out entirely, because it has
                // no x to plot at.
                if (timecol > 0 && (timecol >= rows[i].Length || !double.TryParse(rows[i][timecol], NumberStyles.Float, CultureInfo.InvariantCulture, out x)))
                {
                    continue;
                }
                if (col < rows[i].Length && double.TryParse(rows[i][col], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                {
                    list.Add(timecol > 0 ? x * scale : x, y);
                }
            }
            return list;
        }

        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Parent == null)
            {
                // Message types carry no series.
                if (e.Node.Checked)
                {
                    // Unchecking here raises AfterCheck again, which takes this branch and
                    // returns.
                    e.Node.Checked = false;
                }
                return;
            }
            string name = e.Node.Parent.Text + "." + e.Node.Text;
            if (e.Node.Checked)
            {
                // Colours cycle through the eight entries, so the ninth field checked since the
                // last clear reuses red.
                Color color = ColourValues[colorStep++ % ColourValues.Length];
                zg1.GraphPane.AddCurve(name, GetSeries(e.Node.Parent.Text, e.Node.Text), color, SymbolType.None);
                e.Node.ForeColor = color;
            }
            else
            {
                // The curve is found by its "TYPE.field" label, the same name AddCurve was given.
                CurveItem curve = zg1.GraphPane.CurveList[name];
                if (curve != null)
                {
                    zg1.GraphPane.CurveList.Remove(curve);
                }
                e.Node.ForeColor = Color.Black;
            }
            zg1.AxisChange();
            zg1.Invalidate();
        }

        private void cleargraph_Click(object sender, EventArgs e)
        {
            // Curves are removed first, so the AfterCheck raised by each unchecked child finds no
            // curve and only resets the node colour.
            zg1.GraphPane.CurveList.Clear();
            colorStep = 0;
            foreach (TreeNode parent in treeView1.Nodes)
            {
                foreach (TreeNode child in parent.Nodes)
                {
                    child.Checked = false;
                }
            }
            zg1.Invalidate();
        }
    }
}
