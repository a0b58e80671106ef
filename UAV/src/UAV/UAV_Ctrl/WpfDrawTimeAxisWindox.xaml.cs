/*
 * Shows several time sequences as rows of dots so the user can line them up and choose which
 * points count. Each list in Inputs holds millisecond gaps. Init, run on Loaded, turns these into
 * cumulative timestamps that start at 0, then hooks the canvas mouse events and the render
 * callback. The wheel zooms around the cursor and a left drag on empty space pans. A left drag on
 * a row shifts that row so the point nearest the drag distance moves to time 0, and a right drag
 * box-selects points for the valid and invalid buttons. Red lines join paired points whose offsets
 * from their rows' zero points differ by more than a tolerance. OK refuses while such pairs
 * remain; otherwise it fills ListValid and ListRemoves with per-row point indices and sets
 * DialogResult to true.
 */
namespace UAV.UAV_Ctrl
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Markup;
    using System.Windows.Automation;
    using System.Windows.Automation.Peers;

    /// <summary>
    /// WpfDrawTimeAxisWindox.xaml 的交互逻辑
    /// </summary>
    public partial class WpfDrawTimeAxisWindox : Window
    {
        /// <summary>
        /// The Down flags are set on press and the Drag flags once the mouse moves while pressed; a
        /// right release without a drag clears the selection.
        /// </summary>
        private bool mouseRightDown = false;
        private Point mouseRightDownPosition;
        private bool mouseRightDrag = false;
        private Point mouseRightDragPosition;
        private bool mouseLeftDown = false;
        private Point mouseLeftDownPosition;
        /// <summary>
        /// Holds pixel_origin as it was at the left press; panning adds the mouse's total
        /// horizontal travel to this value.
        /// </summary>
        private double mousLeftDownPixelOrigin;
        private bool mouseLeftDrag = false;
        /// <summary>
        /// The milliseconds the hovered row is being dragged by. It is added to that row's times
        /// only when drawing, and written into the data on release.
        /// </summary>
        private double timeoffset;
        /// <summary>
        /// One list per sequence, each entry the gap in ms from the previous point; Init reads it
        /// on Loaded, so it must be filled before then.
        /// </summary>
        public List<List<long>> Inputs = new List<List<long>>();

        /// <summary>
        /// Time t is drawn at x = pixel_origin + (t - time_origin) / time_resolution, and hit tests
        /// use the inverse; e.g. resolution 2, time_origin 0 and pixel_origin 10 put a point at 100
        /// ms at x 60.
        /// </summary>
        double time_resolution; //时间分辨率(每个像素点应该占的毫秒数)
        double time_origin;//坐标0毫秒是x轴上的哪个点
        double pixel_origin;//画图开始时，确定0毫秒的像素点
        /// <summary>
        /// Holds the cumulative points Init builds for each sequence; row i is drawn at y =
        /// start_pos_vert + i * pos_vert_interval.
        /// </summary>
        List<List<TimeLinePoint>> listtimes = new List<List<TimeLinePoint>>();
        /// <summary>
        /// btn_ok_Click fills this with the indices of points each row drops; ListValid holds the
        /// indices each row keeps.
        /// </summary>
        public List<List<int>> ListRemoves = new List<List<int>>();

        public List<List<int>> ListValid = new List<List<int>>();
        private int start_pos_vert = 100;
        private int pos_vert_interval = 50;
        /// <summary>
        /// The row under the mouse, or -1. It only updates while no button is held, so a drag keeps
        /// acting on the row it started on.
        /// </summary>
        private int timelinehoverindex = -1;

        public WpfDrawTimeAxisWindox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With two sequences this returns the first row's drop list, with three the second row's;
        /// any other count, including the empty list before OK, gives null.
        /// </summary>
        public List<int> RemovePosList
        {
            get
            {
                if (ListRemoves != null && ListRemoves.Count == 2)
                {
                    return ListRemoves[0];
                }
                else if (ListRemoves != null && ListRemoves.Count == 3)
                {
                    return ListRemoves[1];
                }
                return null;

            }
        }
        /// <summary>
        /// Defined only for three sequences, where it returns the first row's drop list.
        /// </summary>
        public List<int> RemoveMarkList
        {
            get
            {
                if (ListRemoves != null && ListRemoves.Count == 3)
                {
                    return ListRemoves[0];
                }
                return null;

            }
        }

        /// <summary>
        /// Points are built before any event is hooked, because every handler reads listtimes.
        /// Example: gaps 100 and 250 give points 0, 100 and 350.
        /// </summary>
        void Init()
        {
            double max_value = double.MinValue;
            foreach (List<long> input in Inputs)
            {
                List<TimeLinePoint> templist = new List<TimeLinePoint>();
                templist.Add(new TimeLinePoint(0));
                long totaltime = 0;
                foreach (long timesub in input)
                {
                    totaltime += timesub;
                    templist.Add(new TimeLinePoint(totaltime));

                }
                listtimes.Add(templist);
                if (totaltime > max_value)
                {
                    max_value = totaltime;
                }
            }
            // The longest total is spread over the window width. With no sequences max_value stays
            // double.MinValue, and with all totals 0 it gives 0; either way OnCanvasRender draws
            // nothing because the resolution is not positive.
            time_resolution = max_value / this.ActualWidth;
            pixel_origin = 10;
            time_origin = 0;



            // OnCanvasRender is attached to canvas.orh, and each handler below ends with
            // canvas.InvalidateVisual to request a redraw.
            canvas.orh += OnCanvasRender;

            canvas.MouseLeftButtonDown += canvas_MouseLeftButtonDown;
            canvas.MouseLeftButtonUp += canvas_MouseLeftButtonUp;
            canvas.MouseMove += canvas_MouseMove;
            canvas.MouseWheel += canvas_MouseWheel;
            canvas.MouseRightButtonDown += canvas_MouseRightButtonDown;
            canvas.MouseRightButtonUp += canvas_MouseRightButtonUp;
            canvas.InvalidateVisual();
        }

        private void canvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Capturing the mouse keeps move and up events coming even if the pointer leaves the
            // canvas during the drag.
            canvas.CaptureMouse();
            mouseRightDown = true;
            mouseRightDownPosition = e.GetPosition(canvas);
        }

        private void canvas_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            canvas.ReleaseMouseCapture();
            // A right click without movement clears the selection; after a drag, the box selection
            // stays.
            if (!mouseRightDrag)
            {
                ClearSelected();
            }
            mouseRightDown = false;
            mouseRightDrag = false;
        }

        /// <summary>
        /// 时间轴的缩放，以鼠标所在时间为原点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canvas_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            Point mousepos = e.GetPosition(canvas);
            if (e.Delta > 0)//放大
            {
                // The time under the cursor becomes time_origin and the cursor x becomes
                // pixel_origin, so that time stays put while the scale changes. Example: 10 ms/px,
                // time 0 at x 10, cursor at x 110: time_origin becomes 1000, pixel_origin 110, and
                // the resolution becomes 8.
                time_origin += (mousepos.X - pixel_origin) * time_resolution;
                pixel_origin = mousepos.X;
                time_resolution = (time_resolution * 4) / 5;

            }
            else if (e.Delta < 0)//缩小
            {
                time_origin += (mousepos.X - pixel_origin) * time_resolution;
                pixel_origin = mousepos.X;
                // Zooming out scales by 5/4, the inverse of 4/5, so one notch in and one notch out
                // give back the same scale apart from rounding.
                time_resolution = (time_resolution * 5) / 4;
            }
            canvas.InvalidateVisual();
        }
        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            Point mousepos = e.GetPosition(canvas);
            if (!mouseLeftDown && !mouseRightDown)
            {
                timelinehoverindex = getTimeLineHoverIndex(mousepos);
            }

            if (mouseLeftDown)
            {
                mouseLeftDrag = true;
            }
            // With no row under the press, a left drag pans from the press-time origin plus the
            // travel. Over a row, the travel is instead recorded as a time offset for that row.
            if (mouseLeftDown && timelinehoverindex < 0)//拖动坐标
            {
                pixel_origin = mousLeftDownPixelOrigin + (mousepos.X - mouseLeftDownPosition.X);
            }
            else if (mouseLeftDown && timelinehoverindex >= 0)
            {
                timeoffset = (mousepos.X - mouseLeftDownPosition.X) * time_resolution;
            }
            if (mouseRightDown)//右键进行框框选择
            {
                mouseRightDrag = true;
                // The box runs from the press point to the current point on each move, so the
                // selection always matches the rectangle drawn.
                mouseRightDragPosition = mousepos;
                CheckSelectedPoint(new Rect(mouseRightDownPosition, mousepos));
            }
            canvas.InvalidateVisual();
        }

        private void CheckSelectedPoint(Rect rect)
        {
            // The box edges become times through the inverse of the pixel mapping, and a row is
            // included when its y lies inside the box. Points at time 0 or earlier are never
            // selected.
            double ms_left = time_origin + (rect.Left - pixel_origin) * time_resolution;
            double ms_right = time_origin + (rect.Right - pixel_origin) * time_resolution;
            ClearSelected();
            for (int i = 0; i < listtimes.Count; i++)
            {
                double y = start_pos_vert + i * pos_vert_interval;
                if (y >= rect.Top && y <= rect.Bottom)
                {
                    for (int j = 0; j < listtimes[i].Count; j++)
                    {
                        TimeLinePoint temp = listtimes[i][j];
                        if (temp.TimeMs > 0 && temp.TimeMs >= ms_left && temp.TimeMs <= ms_right)
                        {
                            temp.IsSelected = true;
                            // The changed point is stored back into the list so the list holds the
                            // new flag.
                            listtimes[i][j] = temp;
                        }
                    }
                }
            }
        }
        private void ClearSelected()
        {
            foreach (List<TimeLinePoint> templist in listtimes)
            {
                for (int i = 0; i < templist.Count; i++)
                {
                    TimeLinePoint temp = templist[i];
                    temp.IsSelected = false;
                    templist[i] = temp;
                }
            }
        }

        /// <summary>
        /// 返回当前鼠标停留的时间轴行数
        /// </summary>
        /// <param name="mousepos"></param>
        /// <returns></returns>
        private int getTimeLineHoverIndex(Point mousepos)
        {
            int tempindex = -1;
            for (int i = 0; i < listtimes.Count; i++)
            {
                // A row counts as hovered within 5 pixels of its y. With the 50-pixel spacing, at
                // most one row can match.
                double y = start_pos_vert + i * pos_vert_interval;
                if (mousepos.Y > y - 5 && mousepos.Y < y + 5)
                {
                    tempindex = i;
                }

            }
            return tempindex;
        }

        private void canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            canvas.ReleaseMouseCapture();
            mouseLeftDown = false;
            mouseLeftDrag = false;
            // Only a drag over a row sets timeoffset, so panning skips this block.
            if (timeoffset != 0) //以当前拖动轴为基准，进行对齐 
            {
                if (timelinehoverindex >= 0 && timelinehoverindex < listtimes.Count)
                {
                    List<TimeLinePoint> timelist = listtimes[timelinehoverindex];
                    // A drag of d ms shows the row moved by d, so the point to bring to zero sits
                    // at -d. Past the last point this clamps to the last point, and before the
                    // first it clamps to the first.
                    long offsetvalue = (long)-timeoffset;
                    if (offsetvalue >= timelist[timelist.Count - 1].TimeMs)
                    {
                        offsetvalue = timelist[timelist.Count - 1].TimeMs;
                    }
                    else if (offsetvalue <= timelist[0].TimeMs)
                    {
                        offsetvalue = timelist[0].TimeMs;
                    }
                    else
                    {
                        // Between points, the offset snaps to the nearer neighbour, and a tie goes
                        // to the earlier one. Example: points 0, 100, 350 and a drag of -230: 230
                        // first fits under 350, which is 120 away against 130 for 100, so it snaps
                        // to 350.
                        for (int i = 1; i < timelist.Count; i++)
                        {

                            if (offsetvalue <= timelist[i].TimeMs)
                            {
                                if (Math.Abs(offsetvalue - timelist[i].TimeMs) < Math.Abs(offsetvalue - timelist[i - 1].TimeMs))
                                {
                                    offsetvalue = timelist[i].TimeMs;
                                }
                                else
                                {
                                    offsetvalue = timelist[i - 1].TimeMs;
                                }
                                break;
                            }
                        }
                    }
                    // Subtracting the snapped time moves that point to 0 and shifts the rest with
                    // it. A point landing on 0 is made valid again, because getUnmatchPoint only
                    // searches valid points for a row's zero anchor.
                    if (offsetvalue != 0)
                    {
                        for (int i = 0; i < timelist.Count; i++)
                        {
                            TimeLinePoint temp = new TimeLinePoint(timelist[i]);
                            temp.TimeMs = timelist[i].TimeMs - offsetvalue;
                            if (temp.TimeMs == 0)
                            {
                                temp.IsInvaid = false;
                            }
                            timelist[i] = temp;
                        }

                    }

                }
                else
                {
                    return;
                }
                // Resetting matters because rendering keeps adding timeoffset to the hovered row.
                timeoffset = 0;


            }

            canvas.InvalidateVisual();
        }

        private void canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            canvas.CaptureMouse();
            mouseLeftDown = true;
            mouseLeftDownPosition = e.GetPosition(canvas);
            // Saving pixel_origin lets MouseMove compute the pan from the press point instead of
            // adding up small steps.
            mousLeftDownPixelOrigin = pixel_origin;
        }



        private void OnCanvasRender(DrawingContext drawingContext)
        {
            // Zero or negative resolution would give infinite or flipped positions, so nothing is
            // drawn until Init sets a positive value.
            if (time_resolution <= 0)
            {
                return;
            }
            drawingContext.DrawRectangle(Brushes.White, null, new Rect(0, 0, ActualWidth, ActualHeight));

            // The highlight includes timeoffset, so it follows the row while it is dragged, and it
            // reaches 5 px past the row's first and last points.
            if (timelinehoverindex >= 0 && timelinehoverindex < listtimes.Count)//画一个黄色长条样式
            {
                List<TimeLinePoint> templist = listtimes[timelinehoverindex];
                double ypos = start_pos_vert + (timelinehoverindex) * pos_vert_interval;
                double xbeginpos = pixel_origin + ((templist[0].TimeMs + timeoffset - time_origin) / time_resolution);
                double xendpos = pixel_origin + ((templist[templist.Count - 1].TimeMs + timeoffset - time_origin) / time_resolution);
                drawingContext.DrawRectangle(Brushes.Yellow, null, new Rect(xbeginpos - 5, ypos - 5, xendpos - xbeginpos + 10, 10));
            }

            //将符合验证条件的点画出来（可以参与对齐验证的点）
            int validcount = getMinValidCount();
            // In each row, only the first points that are not before 0 and not invalid, up to the
            // smallest per-row count from getMinValidCount, are orange; all others are gray.
            // Example: if rows have 4 and 6 such points, each row shows 4 in orange.
            int listvalidcount = 0;

            for (int i = 0; i < listtimes.Count; i++)
            {
                double ypos = start_pos_vert + (i) * pos_vert_interval;
                List<TimeLinePoint> templist = listtimes[i];
                listvalidcount = 0;
                foreach (TimeLinePoint time in templist)
                {
                    double xpos = 0;

                    // Only the hovered row gets timeoffset added, so it alone moves during a left
                    // drag.
                    if (timelinehoverindex == i)
                    {
                        xpos = pixel_origin + ((time.TimeMs + timeoffset - time_origin) / time_resolution);
                    }
                    else
                    {
                        xpos = pixel_origin + ((time.TimeMs - time_origin) / time_resolution);
                    }
                    if (time.TimeMs >= 0 && !time.IsInvaid && listvalidcount < validcount)
                    {
                        listvalidcount++;
                        // Selected points get a blue outline whatever their fill color.
                        if (time.IsSelected)
                        {
                            drawingContext.DrawEllipse(Brushes.Orange, new Pen(Brushes.Blue, 2), new Point(xpos, ypos), 3, 3);
                        }
                        else
                        {
                            drawingContext.DrawEllipse(Brushes.Orange, null, new Point(xpos, ypos), 3, 3);
                        }
                    }
                    else
                    {
                        if (time.IsSelected)
                        {
                            drawingContext.DrawEllipse(Brushes.Gray, new Pen(Brushes.Blue, 2), new Point(xpos, ypos), 3, 3);
                        }
                        else
                        {
                            drawingContext.DrawEllipse(Brushes.Gray, null, new Point(xpos, ypos), 3, 3);
                        }
                    }

                }
            }

            if (mouseRightDrag)//右键拖动
            {
                drawingContext.DrawRectangle(null, new Pen(Brushes.Blue, 1), new Rect(mouseRightDownPosition, mouseRightDragPosition));
            }
            // Mismatch lines are skipped during any drag. With two rows, row 0 is checked against
            // row 1 at 2600 ms; with three, row 1 is checked against row 0 at 500 ms and against
            // row 2 at 2600 ms; other row counts get no lines.
            if (!mouseLeftDrag && !mouseRightDrag)
            {
                if (listtimes.Count == 2)
                {
                    drawUnmatch(drawingContext, 0, 1, 2600);
                }
                else if (listtimes.Count == 3)
                {
                    drawUnmatch(drawingContext, 1, 0, 500);
                    drawUnmatch(drawingContext, 1, 2, 2600);
                }
            }
            // The red vertical line marks time 0 under the current pan and zoom.
            double xpos0 = pixel_origin + ((0 - time_origin) / time_resolution);
            drawingContext.DrawLine(new Pen(Brushes.Red, 1), new Point(xpos0, 0), new Point(xpos0, ActualHeight));
            base.OnRender(drawingContext);
        }

        private int getMinValidCount()
        {
            // Starts at int.MaxValue, so with no rows it returns int.MaxValue. A point counts when
            // it sits exactly at 0, or is positive and valid.
            int count = int.MaxValue;
            foreach (List<TimeLinePoint> timelist in listtimes)
            {
                int validcount = 0;
                foreach (TimeLinePoint time in timelist)
                {
                    if (time.TimeMs == 0 || (time.TimeMs > 0 && !time.IsInvaid))
                    {
                        validcount++;
                    }
                }
                if (validcount < count)
                {
                    count = validcount;
                }
            }

            return count;
        }
        //limit_ms 允许双方的误差
        private void drawUnmatch(DrawingContext drawingContext, int listindex1, int listindex2, int limit_ms)
        {
            List<TimeLinePoint[]> unmatchlist = getUnmatchPoint(listindex1, listindex2, limit_ms);
            if (unmatchlist.Count > 0)
            {
                foreach (TimeLinePoint[] unmatch in unmatchlist)
                {
                    TimeLinePoint p1 = unmatch[0];
                    TimeLinePoint p2 = unmatch[1];
                    // Each pair is joined by a red line from its point on the first row to its
                    // partner on the second.
                    double xbeginpos = pixel_origin + ((p1.TimeMs - time_origin) / time_resolution);
                    double xendpos = pixel_origin + ((p2.TimeMs - time_origin) / time_resolution);
                    double y1pos = start_pos_vert + (listindex1) * pos_vert_interval;
                    double y2pos = start_pos_vert + (listindex2) * pos_vert_interval;
                    drawingContext.DrawLine(new Pen(Brushes.Red, 1), new Point(xbeginpos, y1pos), new Point(xendpos, y2pos));
                }
            }

        }

        private List<TimeLinePoint[]> getFirstUnmatchPoint(int listindex1, int listindex2, int limit_ms)
        {
            return getUnmatchPoint(listindex1, listindex2, limit_ms);
        }

        private List<TimeLinePoint[]> getUnmatchPoint(int listindex1, int listindex2, int limit_ms)
        {
            List<TimeLinePoint[]> unmacths = new List<TimeLinePoint[]>();
            List<TimeLinePoint> timelist1 = listtimes[listindex1];
            List<TimeLinePoint> timelist2 = listtimes[listindex2];
            // Invalid points are dropped first, so the indices below refer to the filtered lists.
            List<TimeLinePoint> timelist1valid = new List<TimeLinePoint>();//有效点
            List<TimeLinePoint> timelist2valid = new List<TimeLinePoint>();//有效点
            foreach (TimeLinePoint timetemp in timelist1)
            {
                if (!timetemp.IsInvaid)
                {
                    timelist1valid.Add(timetemp);
                }
            }

            foreach (TimeLinePoint timetemp in timelist2)
            {
                if (!timetemp.IsInvaid)
                {
                    timelist2valid.Add(timetemp);
                }
            }
            int kaishiindex1 = 0;
            int kaishiindex2 = 0;
            // The first valid point at 0 in each row is that row's anchor; if a row has none,
            // index 0 is used.
            for (int i = 0; i < timelist1valid.Count; i++)//找到起点为0的点
            {
                if (timelist1valid[i].TimeMs == 0)
                {
                    kaishiindex1 = i;
                    break;
                }
            }
            for (int i = 0; i < timelist2valid.Count; i++)//找到起点为0的点
            {
                if (timelist2valid[i].TimeMs == 0)
                {
                    kaishiindex2 = i;
                    break;
                }
            }
            // Points after the anchors are paired by position, and each pair compares their
            // distances from their own anchors. Pairing stops at the shorter list. Example: rows
            // 0, 1000, 4000 and 0, 1000, 1200 differ by 0, 0 and 2800, so at 2600 only the last
            // pair is returned.
            for (int i = kaishiindex1, j = kaishiindex2; i < timelist1valid.Count && j < timelist2valid.Count; i++, j++)
            {
                //结果 时间补偿
                long temptime = (timelist1valid[i].TimeMs - timelist1valid[kaishiindex1].TimeMs) - (timelist2valid[j].TimeMs - timelist2valid[kaishiindex2].TimeMs);
                if (Math.Abs(temptime) > limit_ms)
                {
                    unmacths.Add(new TimeLinePoint[] { timelist1valid[i], timelist2valid[j] });
                }
            }
            return unmacths;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Init();
        }
        /// <summary>
        /// 设置有效
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_valid_Click(object sender, RoutedEventArgs e)
        {
            foreach (List<TimeLinePoint> templist in listtimes)
            {
                for (int i = 0; i < templist.Count; i++)
                {
                    TimeLinePoint temp = templist[i];
                    // Any selected point becomes valid, including one at 0; the selection itself
                    // is kept.
                    if (temp.IsSelected)
                    {
                        temp.IsInvaid = false;
                        templist[i] = temp;
                    }
                }
            }
            canvas.InvalidateVisual();
        }

        /// <summary>
        /// 设置无效
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_invalid_Click(object sender, RoutedEventArgs e)
        {
            foreach (List<TimeLinePoint> templist in listtimes)
            {
                for (int i = 0; i < templist.Count; i++)
                {
                    TimeLinePoint temp = templist[i];
                    // Points at exactly 0 stay valid, because they serve as the rows' anchors.
                    if (temp.IsSelected && temp.TimeMs != 0)
                    {
                        temp.IsInvaid = true;
                        templist[i] = temp;
                    }
                }
            }
            canvas.InvalidateVisual();
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            //首先验证是否已经匹配
            bool bunmatch = true;//双方未匹配

            // The same row pairs and tolerances as the red lines are checked, so OK passes only
            // when no red line would be drawn; with any other row count, bunmatch stays true and
            // OK refuses.
            if (listtimes.Count == 2)
            {
                List<TimeLinePoint[]> list = getUnmatchPoint(0, 1, 2600);
                bunmatch = list.Count > 0;
            }
            else if (listtimes.Count == 3)
            {
                List<TimeLinePoint[]> list = getUnmatchPoint(1, 2, 2600);
                bunmatch = list.Count > 0;
                if (!bunmatch)
                {
                    list = getUnmatchPoint(1, 0, 500);
                    bunmatch = list.Count > 0;
                }
            }
            if (bunmatch)
            {

                MessageBox.Show("序列仍然不能匹配，请检查红线连接部分的匹配情况");
                return;
            }
            // New lists are made each time, so a repeated OK does not add to earlier results;
            // entry k of each list belongs to row k.
            ListRemoves = new List<List<int>>();
            ListValid = new List<List<int>>();
            int validcount = getMinValidCount();
            int listvalidcount = 0;

            for (int listindex = 0; listindex < listtimes.Count; listindex++)
            {
                List<TimeLinePoint> onelist = listtimes[listindex];
                listvalidcount = 0;
                List<int> removelist = new List<int>();
                List<int> validposlist = new List<int>();
                ListRemoves.Add(removelist);
                ListValid.Add(validposlist);
                for (int posindex = 0; posindex < onelist.Count; posindex++)
                {
                    TimeLinePoint time = onelist[posindex];

                    // Uses the same rule as the orange points. Indices include the leading 0 point
                    // Init added, so index k+1 is the point after the input's k-th gap;
                    // negative-time points go to the remove list.
                    if (time.TimeMs >= 0 && !time.IsInvaid && listvalidcount < validcount)
                    {
                        listvalidcount++;
                        validposlist.Add(posindex);

                    }
                    else
                    {
                        removelist.Add(posindex);

                    }
                }
            }
            // Setting DialogResult closes a window opened with ShowDialog; the results stay in the
            // public lists.
            DialogResult = true;
        }
    }
}
