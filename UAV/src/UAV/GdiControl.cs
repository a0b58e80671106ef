/*
 * Paints groups of image footprint lines onto a bitmap that covers the control, drawing with GDI+
 * directly into a WPF WriteableBitmap's back buffer, and shows it at half opacity. A redraw stores
 * the bounds and line groups and maps each line's latitude/longitude ends to pixels by linear
 * interpolation between the projected corners of those bounds. It skips lines outside the map's
 * view and strokes the rest with the pen for the group's palette colour. The parameterless redraw
 * reuses the stored data, and once started the timer calls it on the UI thread every 25 ms.
 * OnRender scales the latest bitmap to the render size.
 */
using GMap.NET;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace UAV
{
    public class GdiControl : FrameworkElement
    {
        /// <summary>
        /// Replaced by a new bitmap sized to the control on each redraw that gets past the size
        /// check.
        /// </summary>
        WriteableBitmap bitmap;

        List<List<ImageFootprintLine>> Lines;
        List<List<UAV.Utilities.PointLatLngAlt>> FootprintBounder;
        double MinLat;
        double MinLng;
        double MaxLat;
        double MaxLng;

        /// <summary>
        /// Static and built once from the color palette by the first constructor that finds them
        /// null, one entry per palette colour.
        /// </summary>
        private static System.Drawing.SolidBrush[] colorbrushs = null;
        private static System.Drawing.Pen[] colorpens = null;

        System.Timers.Timer timer=null;

        GMap.NET.GPoint LocalPosition;
        int count;
        BitmapImage image;
        DateTime update = DateTime.MinValue;

        public GdiControl()
        {
            timer = new System.Timers.Timer();
            // With AutoReset off the timer fires once; the elapsed handler restarts it after the
            // redraw, so ticks never overlap a redraw that is still running.
            timer.AutoReset = false;
            timer.Interval = 25;
            timer.Elapsed+=timer_Elapsed;
            this.Opacity = 0.5;

            if(colorbrushs==null)
            {
                colorbrushs = new System.Drawing.SolidBrush[color.Length];
                int index = 0;
                foreach (var color in color)
                {
                    colorbrushs[index] = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(140, color.R, color.G, color.B));
                    index++;
                }
            }
            if (colorpens == null)
            {
                colorpens = new System.Drawing.Pen[color.Length];
                int index = 0;
                foreach (var color in color)
                {
                    // Pens are nearly transparent (alpha 10 of 255) and 1 pixel wide, while
                    // brushes use alpha 140.
                    colorpens[index] = new System.Drawing.Pen(System.Drawing.Color.FromArgb(10, color.R, color.G, color.B),1);
                    index++;
                }
            }
        }

        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread, so the redraw and the restart are marshalled
            // to the control's dispatcher.
            this.Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(() => {
                redraw();
                timer.Start();
            }));
        }
        /// <summary>
        /// 重绘制
        /// </summary>
        public void redraw()
        {
            redraw(FootprintBounder, Lines, MinLat, MinLng, MaxLat, MaxLng);
        }
        /// <summary>
        /// 重绘制
        /// </summary>
        /// <param name="Lines"></param>
        public void redraw(List<List<ImageFootprintLine>> lines)
        {
            Lines = lines;
            redraw(FootprintBounder, Lines, MinLat, MinLng, MaxLat, MaxLng);
        }

        /// <summary>
        /// 重绘制
        /// </summary>
        /// <param name="footprintBounder"></param>
        /// <param name="lines"></param>
        /// <param name="minlat"></param>
        /// <param name="minlng"></param>
        /// <param name="maxlat"></param>
        /// <param name="maxlng"></param>
        public void redraw(List<List<UAV.Utilities.PointLatLngAlt>> footprintBounder, List<List<ImageFootprintLine>> lines, double minlat, double minlng, double maxlat, double maxlng)
        {
            // Counts redraws and logs the total each time the wall-clock second changes, then
            // restarts the count.
            count++;
            if (DateTime.Now.Second != update.Second)
            {
                Console.WriteLine("redraw:" + count.ToString());
                update = DateTime.Now;
                count = 0;
            }
            this.IsHitTestVisible = false;
            // With no size yet it returns before storing the arguments, so the stored data stays
            // as it was.
            if (ActualHeight <= 0 || ActualWidth <= 0)
                return;
            FootprintBounder = footprintBounder;
            Lines = lines;
            MinLat = minlat;
            MinLng = minlng;
            MaxLat = maxlat;
            MaxLng = maxlng;

            // Without lines, the previous bitmap is left in place.
            if (Lines == null || Lines.Count <= 0)
                return;
            //0.从数据填充过程形成一个WriteableBitmap。包含下列一些属性：
            //  Width – 位图的宽度，单位是document unit（总是96分之一英寸）；
            //  Height – 位图的高度；
            //  DpiX – X方向的分辨率（单位为DPI）
            //  DpiY – Y方向的分辨率
            //  Format – Pixel格式，如Bgra32。具体参看：System.Windows.Media.Imaging.PixelFormats；
            //  BackBuffer – 指向Buffer在内存的开始处；
            //  BackBufferStride – Buffer中的每行所占的存储空间（bytes）。

            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(255, 255, 0, 0));
            //1.锁定WriteableBitmap。
            bitmap = new WriteableBitmap((int)ActualWidth, (int)ActualHeight, 96, 96, PixelFormats.Pbgra32, null);
            // The bitmap stays locked while GDI+ writes into its back buffer; Pbgra32 and
            // Format32bppPArgb share one pixel layout, so both read the same bytes.
            bitmap.Lock();
            //2.创建Bitmap对象。BackBuffer属性中的指针现在向特定的内存区域，此内存区域中的地址作为System.Drawing.Bitmap重要的构造函数，用以参数化，这将使内存中的位图图片映射到System.Drawing.Bitmap类。
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap((int)ActualWidth, (int)ActualHeight,
                bitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, bitmap.BackBuffer))
              {
                //3.得到Graphics对象。如果你想在Bitmap内画图形，那么只要你想得到Graphics类的实例，由传统GDI+方式就可以。
                //5.解锁WriteableBitmap时有两件事必须发生：一个是需更新位图来刷新pixels。刷新可以通过AddDirtyRect方法来做到。它需要用Int32Rect结构作为更新它的区域的注释。另一件发生的事情是：使得Graphics类的任何实例无效，可通过dispose函数来做到。
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                    // SourceCopy writes the pen colour, alpha included, over the pixel rather than
                    // blending with it.
                    g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                    g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;

                    // 清除背景
                    g.Clear(System.Drawing.Color.Transparent);
                    GMap.NET.PointLatLng pmin = new GMap.NET.PointLatLng(MinLat, MinLng);
                    GMap.NET.PointLatLng pmax = new GMap.NET.PointLatLng(MaxLat, MaxLng);
                    GMap.NET.GPoint pix_pmin = CStaticApp.cdapp.Map.mapControlBase.FromLatLngToLocal(pmin);
                    GMap.NET.GPoint pix_pmax = CStaticApp.cdapp.Map.mapControlBase.FromLatLngToLocal(pmax);

                    double lng_Width = pmax.Lng - pmin.Lng;
                    double lat_Height = pmax.Lat - pmin.Lat;

                    // Pixel spans between the projected corners; y_Height is normally negative
                    // because higher latitudes have smaller y.
                    double x_Width = pix_pmax.X - pix_pmin.X;
                    double y_Height = pix_pmax.Y - pix_pmin.Y;
                    GMap.NET.RectLatLng bound = CStaticApp.cdapp.Map.mapControlBase.ViewArea;
                    int viewNumber = 0;
                    for (int index = 0; index < Lines.Count; index++)
                    {
                        foreach (var line in Lines[index])
                        {
                            // 判断在可视范围内,只画可视范围内
                            if(line.Start.Lat < bound.Bottom && line.End.Lat < bound.Bottom || line.Start.Lat > bound.Top && line.End.Lat > bound.Top || line.Start.Lng < bound.Left && line.End.Lng < bound.Left || line.Start.Lng > bound.Right && line.End.Lng > bound.Right)
                            {
                                viewNumber++;
                                continue;
                            }

                            // Linear interpolation: with pmin at (100,400), pmax at (300,200) and
                            // a span of 0.02 lng by 0.01 lat, a point 0.01 east and 0.005 north of
                            // pmin lands at x = 100 + 0.01*200/0.02 = 200 and y = 400 +
                            // 0.005*(-200)/0.01 = 300.
                            System.Drawing.Point start = new System.Drawing.Point((int)(pix_pmin.X + (line.Start.Lng - pmin.Lng) * x_Width / lng_Width),
                                    (int)(pix_pmin.Y + (line.Start.Lat - pmin.Lat) * y_Height / lat_Height));
                            System.Drawing.Point end = new System.Drawing.Point((int)(pix_pmin.X + (line.End.Lng - pmin.Lng) * x_Width / lng_Width),
                                            (int)(pix_pmin.Y + (line.End.Lat - pmin.Lat) * y_Height / lat_Height));

                            // The pen is chosen by group index, so Lines can hold at most seven
                            // groups, one per palette colour.
                            g.DrawLine(colorpens[index], start, end);
                        }
                    }
                    g.Flush();
                }
            }
            // Marks the whole bitmap as changed and unlocks it after the Graphics and Bitmap
            // wrappers have been disposed, so WPF picks up the new pixels.
            bitmap.AddDirtyRect(new Int32Rect(0, 0, (int)ActualWidth, (int)ActualHeight));
            bitmap.Unlock();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (bitmap != null)
            {
                // The bitmap is stretched to the current render size.
                drawingContext.DrawImage(bitmap, new Rect(0,0,RenderSize.Width,RenderSize.Height));
            }
        }

        /// <summary>
        /// Seven colours, one for each line group in order; the static brushes and pens are made
        /// from them.
        /// </summary>
        private static System.Drawing.Color[] color = new System.Drawing.Color[]{ //RGB格式
            System.Drawing.Color.Purple,//紫色
            System.Drawing.Color.Blue,
            System.Drawing.Color.Red,
            System.Drawing.Color.Aqua,
            System.Drawing.Color.Yellow,
            System.Drawing.Color.Orange,
            System.Drawing.Color.Green,
        };
    }
}
