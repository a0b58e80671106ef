using System.Windows.Forms;

namespace UAV.Controls
{
    /// <summary>
    /// 主视图切换容器（CStaticApp.View）
    /// </summary>
    public class MainSwitcher : UserControl
    {
    }
}
