using System;
using System.Drawing;
using System.Windows.Forms;

namespace UAV.Controls
{
    /// <summary>
    /// 标签：文本中的 "&lt;br&gt;" 换行；resize 为 true 时高度随文本
    /// </summary>
    public class MyLabel : Label
    {
        public bool resize { get; set; }

        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value == null ? null : value.Replace("<br>", Environment.NewLine); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (resize)
            {
                Height = TextRenderer.MeasureText(Text, Font, new Size(Width, 0), TextFormatFlags.WordBreak).Height + Padding.Vertical;
            }
        }
    }
}
