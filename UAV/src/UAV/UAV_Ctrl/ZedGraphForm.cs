/*
 * Lists every readable numeric property of CurrentState in a checkable tree, found by reflection.
 * Checking a node adds a curve whose Tag holds that PropertyInfo. On each 200 ms tick the timer
 * reads every curve's property from the current state and appends it at the current clock time.
 * Unchecking removes the curve again, found by its label.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ZedGraph;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// Live telemetry graph: every CurrentState number is listed in the tree; a checked one is
    /// sampled from CStaticApp.comPort.MAV.cs on each timer tick while the window is visible and
    /// drawn against clock time. Closing only hides it.
    /// </summary>
    public partial class ZedGraphForm : HiddenForm
    {
        /// <summary>
        /// There are eight colours, so the ninth series checked reuses red.
        /// </summary>
        static readonly Color[] ColourValues = { Color.Red, Color.Blue, Color.Green, Color.Magenta, Color.DarkOrange, Color.Teal, Color.Brown, Color.Black };
        int colorStep = 0;

        public ZedGraphForm()
        {
            InitializeComponent();

            foreach (PropertyInfo prop in typeof(CurrentState).GetProperties()
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.PropertyType.IsPrimitive && p.PropertyType != typeof(char))
                .OrderBy(p => p.Name))
            {
                treeView1.Nodes.Add(new TreeNode(prop.Name) { Tag = prop });
            }

            zg1.GraphPane.Title.IsVisible = false;
            zg1.GraphPane.YAxis.Title.IsVisible = false;
            zg1.GraphPane.XAxis.Title.Text = "Time";
            zg1.GraphPane.XAxis.Type = AxisType.Date;
            zg1.GraphPane.XAxis.Scale.Format = "HH:mm:ss";
            zg1.GraphPane.XAxis.Scale.MajorUnit = DateUnit.Second;
            zg1.GraphPane.XAxis.Scale.MinorUnit = DateUnit.Second;
            zg1.PointDateFormat = "HH:mm:ss";
            zg1.AxisChange();
        }

        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Checked)
            {
                // The counter only rises: checking, unchecking and rechecking the same item gives
                // it the next colour.
                Color color = ColourValues[colorStep++ % ColourValues.Length];
                // 3000 points at 200 ms keep the last ten minutes.
                LineItem curve = zg1.GraphPane.AddCurve(e.Node.Text, new RollingPointPairList(3000), color, SymbolType.None);
                curve.Tag = e.Node.Tag;
                e.Node.ForeColor = color;
            }
            else
            {
                // Looked up by label, which is the property name, so it is unique among curves.
                CurveItem curve = zg1.GraphPane.CurveList[e.Node.Text];
                if (curve != null)
                {
                    zg1.GraphPane.CurveList.Remove(curve);
                }
                e.Node.ForeColor = Color.Black;
            }
            zg1.AxisChange();
            zg1.Invalidate();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // No samples are taken while hidden or with nothing checked.
            if (!Visible || zg1.GraphPane.CurveList.Count == 0)
            {
                return;
            }
            CurrentState cs = CStaticApp.comPort.MAV.cs;
            // XDate gives the OLE date number that the Date axis expects.
            double now = new XDate(DateTime.Now);
            foreach (CurveItem curve in zg1.GraphPane.CurveList)
            {
                object value = ((PropertyInfo)curve.Tag).GetValue(cs, null);
                ((RollingPointPairList)curve.Points).Add(now, Convert.ToDouble(value));
            }
            try
            {
                zg1.AxisChange();
                zg1.Invalidate();
            }
            catch { }
        }
    }
}
