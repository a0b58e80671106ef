namespace UAV.Controls
{
    /// <summary>
    /// 视图控件被显示时调用
    /// </summary>
    public interface IActivate
    {
        void Activate();
    }
}
