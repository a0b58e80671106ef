namespace UAV.Controls
{
    /// <summary>
    /// 视图控件被移除时调用
    /// </summary>
    public interface IDeactivate
    {
        void Deactivate();
    }
}
