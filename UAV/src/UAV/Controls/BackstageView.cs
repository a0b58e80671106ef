using System.Windows.Forms;

namespace UAV.Controls.BackstageView
{
    /// <summary>
    /// 后台视图；Advanced 表示是否显示高级选项
    /// </summary>
    public class BackstageView : UserControl
    {
        public static bool Advanced { get; set; }
    }
}
