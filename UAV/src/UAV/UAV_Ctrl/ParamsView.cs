using System;
using System.Xml.Serialization;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// 参数绑定。
    /// </summary>
    public class ParamData 
    {
        /// <summary>
        /// 参数名字。
        /// </summary>
        public String ParamName { get; set; }
        /// <summary>
        /// 显示名字。
        /// </summary>
        public String ShowName { get; set; }
        /// <summary>
        /// 构造函数。
        /// </summary>
        public ParamData() { }
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="paramname"></param>
        /// <param name="showname"></param>
        public ParamData(string paramname, string showname)
        {
            // Both names are stored as given, null included.
            this.ParamName = paramname;
            this.ShowName = showname;
        }
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="paramname"></param>
        public ParamData(string paramname) : this(paramname, paramname) { }
    }
    /// <summary>
    /// 显示页面的类型。
    /// </summary>
    public class ParamsView
    {
        /// <summary>
        /// 页面。
        /// </summary>
        public String Page { get; set; }
        /// <summary>
        /// 标签。
        /// </summary>
        public String Tab { get; set; }
        /// <summary>
        /// 分组。
        /// </summary>
        public String Group { get; set; }
        /// <summary>
        /// 项目。
        /// </summary>
        public ParamData[] Item { get;set;}
    }
}
