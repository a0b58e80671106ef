namespace UAV
{
    /// <summary>
    /// 多边形KML
    /// </summary>
    public enum KmlType
    {
        /// <summary>
        /// The values are sequential, not flags, so closing and filling together need
        /// CloseRouteAndFill.
        /// </summary>
        OpenRoute,//打开效果
        CloseRoute,//闭合效果
        Fill,//填充效果
        CloseRouteAndFill//闭合+填充
    }

    #region delegate
    /// <summary>
    /// 进度条委托
    /// </summary>
    /// <param name="progress"></param>
    /// <param name="status"></param>
    public delegate void ProgressEventHandler(int progress, string status);
    #endregion delegate



    public enum LogListType
    {
        NONE,
        POS,
        BIN
    }

    public enum altitudeMode
    {
        clampedToGround,
        relativeToGround,
        absolute
    }

}
