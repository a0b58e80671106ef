/*
 * Builds a developer status panel of read-only label pairs, each showing a display caption beside
 * a value bound to a named property on the binding source, which the designer types as
 * CurrentState. The constructor describes the panel as a list of DataGroup entries, and each entry
 * becomes a GroupBox holding its own TableLayoutPanel, placed in a cell of the root table. Values
 * reach the labels only through data binding, so UpdateView, which resets the bindings, is what
 * makes the labels show the source's current values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;


namespace UAV.UAV_Ctrl
{
    public partial class DeveloperFormStatus : UserControl
    {
        /// <summary>
        /// Exposes the binding source every value label is bound to, so code outside this control
        /// can reach it and pass it to UpdateView.
        /// </summary>
        public BindingSource BindingSourceStatusTab
        {
            get { return bindingSourceStatusTab; }
        }
        /// <summary>
        /// InitializeComponent must run first, because the loop below uses roottablepanel and
        /// bindingSourceStatusTab, which it creates.
        /// </summary>
        public DeveloperFormStatus()
        {
            InitializeComponent();

            // Each field string is "property|caption": the text before the bar must match a
            // property name on the bound type, and the text after it is the caption shown.
            List<DataGroup> dataGroups = new List<DataGroup>();
            // InnerColumn 3 with 20 fields gives 20 / 3 + 1 = 7 inner rows, filled as three column
            // pairs of 7, 7 and 6, and this group spans all three root columns.
            dataGroups.Add(new DataGroup
            {
                GrounpName = "飞机状态",
                InnerColumn =3,
                OuterColumn = 0,
                OuterRow =0,
                Fields = new string[]
                  {
                    "roll|横滚角" ,  "pitch|俯仰角",
                    "yaw|航向角" ,   "airspeed|空速",
                    "climbrate|爬升率",  "mode|模式",
                    "press_abs|绝对气压"  ,  "wind_vel|风速",
                    "wind_dir|风向"  ,  "altasl|绝对高度",
                    "arsp_press|动压" ,  "arsp_offset|零偏",
                    "arsp_temp|温度"  ,  "img_idx|拍照总数",
                    "firmware_info|固件版本"  ,  "total_wps|航点总数",
                    "photo_distance|拍照间距"  ,  "flight_distance|飞行里程",
                    "backup_batt_volt|电源电压"  ,  "backup_batt_temp|电源温度"
                    }
             });

            dataGroups.Add(new DataGroup
            {
                GrounpName = "舵机输出",
                InnerColumn = 1,
                OuterColumn = 0,
                OuterRow = 1,
                Fields = new string[]
                  {
                   "radio2_raw|左副翼" ,  "radio1_raw|右副翼",
                    "radio3_raw|油门"
                    }
            });

            dataGroups.Add(new DataGroup
            {
                GrounpName = "控制器状态",
                InnerColumn = 1,
                OuterColumn = 1,
                OuterRow = 1,
                Fields = new string[]
                  {
                    "targetalt|期望高度" , "nav_roll|期望横滚",
                    "nav_pitch|期望俯仰",  "target_bearing|期望航向"
                    }
            });

            dataGroups.Add(new DataGroup
            {
                GrounpName = "遥控器输入",
                InnerColumn = 1,
                OuterColumn = 2,
                OuterRow = 1,
                Fields = new string[]
                  {
                    "ch1in|副翼",
                    "ch2in|升降",
                    "ch3in|油门"  ,
                    "ch8in|模式"
                    }
            });

            dataGroups.Add(new DataGroup
            {
                GrounpName = "全部遥控器输入",
                InnerColumn = 1,
                OuterColumn = 0,
                OuterRow = 2,
                Fields = new string[]
                  {
                    "ch1in|ch1in"  ,  "ch2in|ch2in",
                    "ch3in|ch3in"  ,  "ch4in|ch4in",
                    "ch5in|ch5in"  ,  "ch6in|ch6in",
                    "ch7in|ch7in"  ,  "ch8in|ch8in"
                    }
            });

            dataGroups.Add(new DataGroup
            {
                GrounpName = "全部舵机输出",
                InnerColumn =2,
                OuterColumn = 1,
                OuterRow = 2,
                Fields = new string[]
                  {
                    "radio1_raw|radio1"  ,  "radio2_raw|radio2",
                    "radio3_raw|radio3"  ,  "radio4_raw|radio4",
                    "radio5_raw|radio5"  ,  "radio6_raw|radio6",
                    "radio7_raw|radio7"  ,  "radio8_raw|radio8",
                    "radio9_raw|radio9"  ,  "radio10_raw|radio10",
                    "radio11_raw|radio11",  "radio12_raw|radio12",
                    "radio13_raw|radio13",  "radio14_raw|radio14"
                    }
            });

            // Drops the designer's three auto-sized rows, so the loop below can add
            // absolute-height rows on demand for each OuterRow used.
            this.roottablepanel.RowStyles.Clear();
            this.roottablepanel.RowCount = 0;
            foreach (var grp in dataGroups)
            {
                GroupBox groupBox = new GroupBox();
                groupBox.Dock = DockStyle.Fill;
                groupBox.Font = new Font("微软雅黑", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
                groupBox.ForeColor = Color.White;
                groupBox.Text = grp.GrounpName;
                // Integer division plus one yields enough rows even when the count does not divide
                // evenly. For example, 3 fields with one column give 4 rows, which leaves one row
                // empty.
                int maxRow = grp.Fields.Length / grp.InnerColumn + 1;
                int maxColumn = grp.InnerColumn;
                TableLayoutPanel tablePanel = new TableLayoutPanel();
                tablePanel.AutoSize = true;
                tablePanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                tablePanel.Dock = DockStyle.Fill;
                tablePanel.Location = new Point(6, 20);

                // Each inner column is a caption and value pair, so the table has two real columns
                // per inner column.
                tablePanel.ColumnCount = 2 * maxColumn;
                tablePanel.ColumnStyles.Clear();
                for (int i = 0; i < maxColumn; i++)
                {
                    // Percent widths are relative, so only the 80:120 ratio between caption and
                    // value matters; the added (maxColumn - 1) * 5 changes that ratio slightly for
                    // wider groups.
                    tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 80.0F + (maxColumn > 1 ? (maxColumn - 1) * 5 : 0)));
                    tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 120.0F + (maxColumn > 1 ? (maxColumn - 1) * 5 : 0)));
                }

                tablePanel.RowCount = maxRow;
                tablePanel.RowStyles.Clear();
                for (int i = 0; i < maxRow; i++)
                {
                    tablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20.0F));
                }


                for (int i = 0; i < grp.Fields.Length; i++)
                {
                    string str = grp.Fields[i];
                    // A field that does not split into exactly two parts stops the loop, so it and
                    // every field after it in the group get no labels.
                    string[] splitStr = str.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    if (splitStr.Length != 2)
                        break;

                    string name = splitStr[0];
                    string display = splitStr[1];

                    //每行早20像素
                    var lbl = new Label();
                    lbl.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
                    lbl.ForeColor = Color.White;
                    lbl.Text = display;
                    lbl.AutoSize = false;
                    lbl.TextAlign = ContentAlignment.MiddleLeft;
                    lbl.Dock = DockStyle.Left;

                    var lbl2 = new Label();
                    lbl2.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
                    lbl.ForeColor = Color.White;
                    lbl2.Text = "";
                    lbl2.AutoSize = false;
                    lbl2.TextAlign = ContentAlignment.MiddleLeft;
                    lbl2.Dock = DockStyle.Left;
                    lbl2.DataBindings.Clear();
                    // DataSourceUpdateMode.Never keeps the binding one-way from the source to the
                    // label, and "0" is passed as the binding's null value.
                    lbl2.DataBindings.Add(new Binding("Text", bindingSourceStatusTab, name, false, DataSourceUpdateMode.Never, "0"));

                    // Fields fill column-major: with maxRow 7, i = 9 lands in pair column (9 / 7)
                    // * 2 = 2 and row 9 % 7 = 2, and its value label goes one column to the right.
                    tablePanel.Controls.Add(lbl, (i / maxRow) * 2, i % maxRow);
                    tablePanel.Controls.Add(lbl2, (i / maxRow) * 2 + 1, i % maxRow);
                }


                groupBox.Controls.Add(tablePanel);
                // Pads the root table with zero-height rows until the group's OuterRow exists, so
                // a later group may target any row.
                while (roottablepanel.RowStyles.Count <= grp.OuterRow)
                    roottablepanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 0));


                // Each root row takes the height of its tallest group: the 7-row group needs (7 +
                // 1) * 20 + 10 = 170 pixels, allowing one extra row for the caption and a margin.
                if ((maxRow + 1) * 20 + 10 > roottablepanel.RowStyles[grp.OuterRow].Height)
                    roottablepanel.RowStyles[grp.OuterRow].Height = ((maxRow + 1) * 20 + 10);
               
                roottablepanel.Controls.Add(groupBox, grp.OuterColumn, grp.OuterRow);
                // The group's span in the root table equals its InnerColumn, so a group with 2
                // inner columns covers two of the designer's 168-pixel root columns.
                roottablepanel.SetColumnSpan(groupBox, grp.InnerColumn);
            }
     

        }

        /// <summary>
        /// ResetBindings(false) makes every bound label reread its value from the source while
        /// keeping the same property set.
        /// </summary>
        public void UpdateView(PropertyInfo[]props, BindingSource source)
        {
            source.ResetBindings(false);
        }
    }

    /// <summary>
    /// Describes one group box: its caption, its field strings, how many caption and value pairs
    /// sit side by side inside it, and the root table cell it occupies.
    /// </summary>
    class DataGroup
    {
        public string GrounpName { get; set; }
        public string[] Fields { get; set; }

        /// <summary>
        /// Also used as the group's column span in the root table, and divides the field count, so
        /// it must be at least 1.
        /// </summary>
        public int InnerColumn { get; set; }

        public int OuterRow { get; set; }

        public int OuterColumn { get; set; }
    }
}
