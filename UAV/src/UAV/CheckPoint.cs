using UAV.Utilities;

namespace UAV
{
    /// <summary>
    /// Holds waypoint data. The setters do no validation, so ranges and consistency between Point,
    /// Alt and Radius are left to callers.
    /// </summary>
    public class CheckPoint
    {
        /// <summary>
        /// 获取或设置航点
        /// </summary>
        public PointLatLngAlt Point { get; set; }

        /// <summary>
        /// 航点是否重叠
        /// </summary>
        public bool Overlap { get; set; }

        /// <summary>
        /// 航点起点
        /// </summary>
        public GMap.NET.PointLatLng StartPoint { get; set; }

        /// <summary>
        /// 航点终点
        /// </summary>
        public GMap.NET.PointLatLng EndPoint { get; set; }

        /// <summary>
        /// 获取或设置航点圆半径
        /// </summary>
        public double Radius { get; set; }

        /// <summary>
        /// 航点高度
        /// </summary>
        public double Alt { get; set; }

        public int Direction { get; set; }

        public int ChangeAltitudeMode { get; set; }
    }
}
