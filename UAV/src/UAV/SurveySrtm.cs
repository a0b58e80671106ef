/*
 * Samples terrain elevation along survey lines on a background STA thread and turns it into
 * per-line peak terrain and flight-height statistics. StartThread launches a loop that polls every
 * 500 ms, and StartUseSrtm hands it a list of lines and a base altitude; a different list object
 * makes the loop rebuild its sample points about every 45 m along each line. Each pass asks
 * srtm.getAltitude for points not yet filled, retries invalid tiles on later passes and reports
 * percentage progress through SurveySrtmProgress. When every point has an altitude, it computes
 * each line's highest terrain, the minimum, maximum and average height above terrain and the
 * average terrain altitude, then raises SurveySrtmComplete and sets Complete. Progress, start and
 * completion events are raised on the worker thread, so handlers that touch the UI must marshal to
 * it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GMap.NET;
using UAV.Utilities;
using UAV.Properties;
using UAV.UAV_Ctrl;

namespace UAV
{
    /// <summary>
    /// Background worker that samples terrain heights along survey lines and reports progress and
    /// flight-height statistics through events.
    /// </summary>
    public class SurveySrtm : IDisposable
    {
        /// <summary>
        /// 通知调查任务，SRTM服务发生了更改
        /// </summary>
        public event EventHandler SurveySrtmProgress;

        /// <summary>
        /// 通知调查任务，SRTM服务发生了更改
        /// </summary>
        public event EventHandler SurveySrtmStart;

        /// <summary>
        /// 通知调查任务，SRTM服务发生了更改
        /// </summary>
        public event WPF_AerialSurvey.SurveyCompleteEventHandler SurveySrtmComplete;

        public event EventHandler SurveyHomeChanged;

        /// <summary>
        /// 取消SRTM服务器也获取
        /// </summary>
        public event EventHandler DisConnect;

        /// <summary>
        /// 是否使用Srtm服务
        /// </summary>
        public bool UseSrtm = false;

        /// <summary>
        /// One list of sample points per survey line, in the same order as list_origin_point; the
        /// worker builds a new one whenever a different line list arrives.
        /// </summary>
        private List<List<RequestPoint>> list_request_point = new List<List<RequestPoint>>();

        /// <summary>
        /// The line list last handed over by StartUseSrtm; the worker compares it by reference with
        /// its own copy to detect a change.
        /// </summary>
        private List<SurveyLine> list_origin_point = new List<SurveyLine>();

        private DateTime lastUpdate = DateTime.MinValue;

        /// <summary>
        /// 平均距离
        /// </summary>
        public double Average_Dist;
        /// <summary>
        /// Base altitude added to every height-above-terrain value in the statistics.
        /// </summary>
        private double originAlt;
        private Thread requestThread;

        /// <summary>
        /// Starts the worker only if none is running; requestThread is reset to null when the loop
        /// ends.
        /// </summary>
        public void StartThread()
        {
            if (requestThread == null)
            {
                requestThread = new Thread(threadRunner);
                requestThread.SetApartmentState(ApartmentState.STA);
                requestThread.Start();
            }
        }
        /// <summary>
        /// 停止线程
        /// </summary>
        public void StopThread()
        {
            // Only clears the flag; the worker leaves within about one 500 ms poll.
            threadrun = false;
        }

        /// <summary>
        /// 开始使用SRTM服务
        /// </summary>
        /// <param name="list"></param>
        /// <param name="basealt"></param>
        public void StartUseSrtm(List<SurveyLine> list, double basealt)
        {
            lock (list_origin_point)
            {
                // Only replacing the reference makes the worker rebuild; passing the same list
                // object again, even with changed contents, keeps the old samples and results.
                list_origin_point = list;
                originAlt = basealt;
                UseSrtm = true;
            }
        }
        /// <summary>
        /// 停止StRM服务
        /// </summary>
        public void StopUseSrtm()
        {
            // Pauses the loop without clearing samples or Complete, so a later StartUseSrtm with
            // the same list object resumes where it stopped.
            UseSrtm = false;
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        public bool Complete
        {
            get
            {
                return complete;
            }
            set
            {
                // Setting false makes the next poll rescan: points already fetched are counted
                // without being fetched again, the statistics are recomputed and
                // SurveySrtmComplete fires again.
                complete = value;
            }
        }

        bool threadrun = false;
        private bool complete = false;

        private void threadRunner()
        {
            // The worker's record of which line list the samples belong to; starting at null makes
            // the first active poll rebuild.
            List<SurveyLine> _list = null;

            threadrun = true;

            // Total number of sample points across all lines; it changes only on a rebuild and is
            // the divisor of every percentage.
            int sum = 0;
            int countProgress = 0;
            double avg_dist;
            double min_dist;
            double max_dist;
            double average_terrain_alt;
            int countNoAlt = 0;
            bool non90percent = false;

            while (threadrun)
            {
                // Polls twice a second; nothing is done while UseSrtm is false.
                System.Threading.Thread.Sleep(500);

                if (!UseSrtm)
                    continue;

                try
                {
                    lock (list_request_point)
                    {
                        // New line set: rebuilds all sample points and resets counters.
                        if (_list != list_origin_point)
                        {
                            UpdateStatus(String.Format("{0}({1}%)", Properties.Resources.TextGettingElevationData, 0));
                            // Both the 0 % status and the start event are raised while the lock is
                            // held, on this worker thread.
                            OnsurveySrtmStart();
                            //全部的数据
                            sum = 0;
                            max_dist = int.MinValue;
                            min_dist = int.MaxValue;
                            complete = false;

                            _list = list_origin_point;
                            list_request_point = new List<List<RequestPoint>>();

                            countNoAlt = 0;
                            non90percent = false;

                            //生成测量坐标点
                            for (int i = 0; i < list_origin_point.Count; i++)
                            {
                                List<RequestPoint> ll = new List<RequestPoint>();

                                var distance = PointLatLngAlt.GetDistance(list_origin_point[i].Start, list_origin_point[i].End);
                                // About one sample every 45 m, both ends included; a 90 m line
                                // gives count 3 and samples at j = 0..3, four points.
                                double count = distance / 45 + 1;
                                double step_latitude = list_origin_point[i].End.Lat - list_origin_point[i].Start.Lat;
                                double steplong_ngitude = list_origin_point[i].End.Lng - list_origin_point[i].Start.Lng;

                                // When the length isn't a multiple of 45 m, the last sample falls
                                // short of End: a 100 m line gives count 3.22, samples at j =
                                // 0..3, the last at 3/3.22, about 93 % along. A zero-length line
                                // gives two samples, both at Start.
                                for (int j = 0; j <= count; j++)
                                {
                                    // Samples are interpolated linearly in latitude and longitude
                                    // degrees between the line's ends.
                                    ll.Add(new RequestPoint(list_origin_point[i].Start.Lat + step_latitude * j / count, list_origin_point[i].Start.Lng + steplong_ngitude * j / count));
                                    sum++;
                                }
                                list_request_point.Add(ll);
                            }
                        }
                    }

                    //上次成功，没有变化
                    if (!complete)
                    {
                        int countindex = 0;

                        // Every pass walks all points; already fetched points are counted without
                        // a request, so countindex ends as the number fetched so far and equals
                        // sum only when no invalid tile is left.
                        foreach (var list in list_request_point)
                        {
                            foreach (var p in list)
                            {
                                if (!p.IsGetAlt)
                                {
                                    double alt;
                                    // Invalid tiles are left unmarked and retried on the next
                                    // pass.
                                    var res = srtm.getAltitude(out alt, p.Point.Lat, p.Point.Lng, 2);
                                    if (res == srtm.tiletype.invalid)
                                        continue;
                                    else if (res == srtm.tiletype.ocean)
                                    {
                                        p.IsGetAlt = true;
                                        p.Alt = alt;
                                        countindex++;
                                    }
                                    else if (res == srtm.tiletype.valid)
                                    {
                                        p.IsGetAlt = true;
                                        p.Alt = alt;
                                        countindex++;
                                    }
                                }
                                else
                                {
                                    countindex++;
                                }
                            }
                        }

                        //一次成功获取全部数据
                        if (sum == countindex)
                        {
                            // An empty line set also lands here, because sum and countindex are
                            // both 0; the averages become NaN, the later integer percent divides
                            // by zero, the exception goes to the catch, complete stays false and
                            // the error status repeats on every poll.
                            List<double> terrain_height = new List<double>();

                            //平均距离
                            avg_dist = 0;
                            countProgress = 0;
                            average_terrain_alt = 0;
                            countNoAlt = 0;

                            // First pass: finds each line's highest sample and counts points
                            // without data, per line and in total.
                            foreach (var list in list_request_point)
                            {
                                int currentNoAlt = 0;
                                // Each line's highest terrain sample; -32768 marks a point without
                                // data.
                                double terrainHeight = double.MinValue;
                                //首先计算出各点的高差
                                foreach (var t in list)
                                {
                                    if (t.Alt > terrainHeight)
                                    {
                                        terrainHeight = t.Alt;
                                    }
                                    if (t.Alt == -32768)
                                    {
                                        currentNoAlt++;
                                        countNoAlt++;
                                    }
                                }
                                // Integer division: a line is flagged when more than a fifth of
                                // its points have no data, e.g. 10 points with 3 missing gives
                                // 10/3 = 3.
                                if (currentNoAlt > 0 && list.Count / currentNoAlt < 5)
                                {
                                    non90percent = true;
                                }
                                terrain_height.Add(terrainHeight);
                            }

                            //地形跟随
                            max_dist = int.MinValue;
                            // Starting the extremes at the int limits means a set with no usable
                            // point passes int.MinValue as maximum and int.MaxValue as minimum to
                            // the completion event.
                            min_dist = int.MaxValue;
                            avg_dist = 0;
                            countProgress = 0;
                            average_terrain_alt = 0;

                            int index = 0;
                            foreach (var list in list_request_point)
                            {
                                //绝对飞行高度,遍历整条航线每个测量点获取绝对飞行高度
                                foreach (var t in list)
                                {
                                    // A point counts only when both it and its line's highest
                                    // sample have data; skipped points add nothing to the averages
                                    // or countProgress.
                                    if (terrain_height[index] != -32768 && t.Alt != -32768)
                                    {
                                        //计算出各点在对应高度下的绝对飞行高度
                                        average_terrain_alt += t.Alt;

                                        double dist_to_origin = 0;

                                        // UseSrtm is read again here, so a StopUseSrtm during this
                                        // pass makes the remaining points contribute height 0.
                                        if (UseSrtm)
                                        {
                                            // Flight height relative to the terrain below: the
                                            // line's highest terrain minus this point's terrain
                                            // plus the base altitude. Example: max 120, point 100,
                                            // base 50 gives 70.
                                            dist_to_origin = terrain_height[index] - t.Alt + originAlt;//绝对高度
                                        }
                                        else
                                        {
                                            dist_to_origin = 0;//绝对高度
                                        }

                                        avg_dist = avg_dist + dist_to_origin;
                                        countProgress++;

                                        if (dist_to_origin > max_dist)
                                        {
                                            max_dist = dist_to_origin;
                                        }

                                        if (dist_to_origin < min_dist)
                                        {
                                            min_dist = dist_to_origin;
                                        }

                                    }
                                }
                                index++;
                            }
                            // If every point lacks data, countProgress is 0 and the averages
                            // become NaN.
                            avg_dist = avg_dist / countProgress;
                            // Public copy of the mean height above terrain for other code to read
                            // after completion.
                            this.Average_Dist = avg_dist;

                            average_terrain_alt = average_terrain_alt / countProgress;

                            if (countNoAlt > 0 && sum / countNoAlt > 10)
                                non90percent = true;
                            // Integer percent of points without data; below 1 % it reports plain
                            // completion.
                            if (countNoAlt * 100 / sum > 0)
                                UpdateStatus(String.Format("{0}({1}% {2})", Properties.Resources.TextGetElevatioDataComplete, countNoAlt * 100 / sum, Properties.Resources.TextWithNoElevationData));
                            else
                                UpdateStatus(String.Format("{0}", Properties.Resources.TextGetElevatioDataComplete));

                            // terrain_height holds one value per line, in the same order as
                            // list_request_point.
                            OnSurveySrtmComplete(terrain_height, min_dist, max_dist, avg_dist, average_terrain_alt);

                            // Set only after the event returns, so a handler reading Complete
                            // during the event still sees false.
                            complete = true;

                        }
                        else
                        {
                            // Integer percent of fetched points, e.g. 37 of 150 gives 24 %.
                            if (DateTime.Now > lastUpdate.AddSeconds(1))
                            {
                                UpdateStatus(String.Format("{0}({1}%)", Properties.Resources.TextGettingElevationData, countindex * 100 / sum));
                            }
                        }
                    }
                    else
                    {
                        // After completion the same status is repeated on every poll.
                        if (countNoAlt * 100 / sum > 0)
                            UpdateStatus(String.Format("{0}({1}% {2})", Properties.Resources.TextGetElevatioDataComplete, countNoAlt * 100 / sum, Properties.Resources.TextWithNoElevationData));
                        else
                            UpdateStatus(String.Format("{0}", Properties.Resources.TextGetElevatioDataComplete));
                    }
                }
                catch (Exception ex)
                {
                    // A failed pass reports the error status and the loop goes on with the next
                    // poll; complete isn't set, so the pass is retried.
                    UpdateStatus(Properties.Resources.TextGetEleDatErr);//"无法获取高程数据");
                }
            }

            // Clearing this lets StartThread launch a new worker; a StartThread call made before
            // this line runs starts nothing, because requestThread is still set.
            requestThread = null;
        }

        /// <param name="msg"></param>
        private void UpdateStatus(string msg)
        {
            // The status text is passed as the sender, with null event arguments, so handlers must
            // read the message from the sender.
            if (SurveySrtmProgress != null)
                SurveySrtmProgress.Invoke(msg, null);
        }

        private void OnSurveySrtmComplete(List<double> list, double min_dist, double max_dist, double average_dist, double average_terrain_alt)
        {

            if (SurveySrtmComplete != null)
            {
                // Arguments go in the order per-line terrain peaks, minimum, maximum and average
                // height above terrain, then average terrain altitude.
                SurveySrtmComplete(list, min_dist, max_dist, average_dist, average_terrain_alt);
            }
        }

        private void OnsurveySrtmStart()
        {
            if (SurveySrtmStart != null)
            {
                SurveySrtmStart(null, null);
            }
        }

        private void onSurveyHomeChanged()
        {
            if (SurveyHomeChanged != null)
            {
                // Raised with null sender and arguments, like the start event.
                SurveyHomeChanged(null, null);
            }
        }

        /// <summary>
        /// Only signals the worker to stop; it doesn't wait for it.
        /// </summary>
        public void Dispose()
        {
            threadrun = false;
        }
    }

    /// <summary>
    /// One terrain sample point; IsGetAlt shows Alt has been filled from a valid or ocean tile.
    /// </summary>
    public class RequestPoint
    {
        public RequestPoint(GMap.NET.PointLatLng point)
        {
            this.Point = point;
        }
        public RequestPoint(double lat, double lng)
        {
            this.Point = new GMap.NET.PointLatLng(lat, lng);
        }
        /// <summary>
        /// Copies the coordinates together with the fetch state and altitude, so a copied point
        /// that was already filled isn't fetched again.
        /// </summary>
        public RequestPoint(RequestPoint rp)
        {
            this.Point = new PointLatLng(rp.Point.Lat, rp.Point.Lng);
            this.IsGetAlt = rp.IsGetAlt;
            this.Alt = rp.Alt;
        }
        public RequestPoint()
        {
        }
        public PointLatLng Point { get; set; }

        /// <summary>
        /// False until a valid or ocean tile returns a value; Alt stays at its default until then.
        /// </summary>
        public bool IsGetAlt { get; set; }

        public double Alt { get; set; }
    }
}
