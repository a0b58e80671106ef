using UAV.Utilities;

namespace UAV {
    /// <summary>
    /// 圆心目标物
    /// </summary>
    public class KmlCirclePoint {
        /// <summary>
        /// 点坐标
        /// </summary>
        public PointLatLngAlt Point { get; set; } 
        /// <summary>
        /// 是否过圆心
        /// </summary>
        public bool Overlap { get; set; }
        /// <summary>
        /// 起始方位角
        /// </summary>
        public double StartBearing { get; set; }
        /// <summary>
        /// 结束方位角
        /// </summary>
        public double EndBearing { get; set; }
        /// <summary>
        /// 缓冲带 航程（绕圆心）
        /// </summary>
        public double Radius { get; set; } 
        /// <summary>
        /// 目标物高度 可手动输入或通过q矢量计算
        /// </summary>
        public double Alt { get; set; }
        /// <summary>
        /// 绕圆方向
        /// </summary>
        public int Direction { get; set; }
        /// <summary>
        /// 高度变更类型
        /// </summary>
        public int ChangeAltitudeMode { get; set; }
        /// <summary>
        /// 设置的最小角度分辨率（航向角）
        /// </summary>
        public int MinAngular { get; set; }
        /// <summary>
        /// 任务类型
        /// </summary>
        public int WaypointType { get; set; }

        /// <summary>
        /// Id is not read by any shown code.
        /// </summary>
        public int Id { get; set; } 
    }
}
