/*
 * Canvas whose drawing can be supplied from outside: the delegate stored in orh receives the
 * DrawingContext during each render pass, and then the base Canvas renders.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// 自定义的渲染基类型。
    /// </summary>
    public class MyCanvas : Canvas
    {
        public delegate void OnRenderingHandler(DrawingContext dc);
        /// <summary>
        /// 渲染事件。
        /// </summary>
        public OnRenderingHandler orh;

        protected override void OnRender(DrawingContext dc)
        {
            if (orh != null)
            {
                orh(dc);
            }
            base.OnRender(dc);
        }
    }
}
