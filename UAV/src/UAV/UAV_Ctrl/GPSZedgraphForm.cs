/*
 * Shows a bar chart of GNSS satellite signal strengths from RTK_INFO MAVLink packets.
 * ReceviedPacket is subscribed to the shared comPort and appends decoded packets to list. A 500 ms
 * timer tick locks that same list, assembles complete GSV message sequences into a satellite
 * dictionary, removes the consumed entries and redraws the chart. Closing the form stops the timer
 * and removes the subscription.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZedGraph;
namespace UAV.UAV_Ctrl
{
    public partial class GPSZedgraphForm : System.Windows.Forms.Form
    {
        private GraphPane gp1, gp2, gp3, gp4;
        private GraphPane myPane;
        private PointPairList sattlite_num = new PointPairList();
        private PointPairList data = new PointPairList();
        private System.Windows.Forms.Timer ZedGraphTimer;
        /// <summary>
        /// Queue shared between the packet callback and the timer tick; both access it only under
        /// lock(list).
        /// </summary>
        private List<MAVLink.mavlink_rtk_info_t> list = new List<MAVLink.mavlink_rtk_info_t>();
        private DateTime gp1_update = DateTime.MinValue;
        private DateTime gp2_update = DateTime.MinValue;
        private DateTime gp3_update = DateTime.MinValue;
        private DateTime gp4_update = DateTime.MinValue;
        private DateTime mypane_update = DateTime.MinValue;
        /// <summary>
        /// Subscription handle returned by SubscribeToPacketType, kept so FormClosing can
        /// unsubscribe the same entry.
        /// </summary>
        private KeyValuePair<MAVLink.MAVLINK_MSG_ID, Func<byte[], bool>> sub;
        /// <summary>
        /// Satellites from the most recent complete GSV sequence, keyed by system letter plus
        /// satellite number; replaced on every tick.
        /// </summary>
        private Dictionary<string, SattliteMessage> dic = new Dictionary<string, SattliteMessage>();
        public GPSZedgraphForm()
        {
            this.InitializeComponent();
            this.ZedGraphTimer = new System.Windows.Forms.Timer();
            this.ZedGraphTimer.Interval = 500;
            this.ZedGraphTimer.Tick += new EventHandler(ZedGraphTimer_Tick);
            myPane = zg.GraphPane;
            // Text axis with labels rotated 40 degrees, so each bar gets its own satellite label.
            myPane.XAxis.Type = AxisType.Text;
            myPane.XAxis.MajorTic.IsBetweenLabels = true;
            myPane.XAxis.Scale.FontSpec.Angle = 40;
            myPane.XAxis.Scale.IsPreventLabelOverlap = false;
            zg.AxisChange();
            this.ZedGraphTimer.Start();
            sub = CStaticApp.comPort.SubscribeToPacketType(MAVLink.MAVLINK_MSG_ID.RTK_INFO, ReceviedPacket);
        }
        /// <summary>
        /// Decodes an RTK_INFO frame and queues it. The message id is checked at offset 5 and the
        /// payload is decoded from offset 6. Always returns true, whether the packet was queued or
        /// dropped.
        /// </summary>
        public bool ReceviedPacket(byte[] bytearray)
        {
            if (bytearray != null && bytearray[5] ==(byte) MAVLink.MAVLINK_MSG_ID.RTK_INFO)
            {
                MAVLink.mavlink_rtk_info_t value = MavlinkUtil.ByteArrayToStructure<MAVLink.mavlink_rtk_info_t>(bytearray, 6);
                Console.WriteLine(value.message_num.ToString() + " " + value.total_message.ToString());
                lock (list)
                {
                    if (list.Count > 0)
                    {
                        // Duplicate suppression compares the new packet only against the last
                        // queued one, on type, message_num, new_satellite_count, SVs_total and the
                        // info bytes.
                        if(list.Last().type == value.type &&
                            list.Last().message_num == value.message_num &&
                            list.Last().new_satellite_count == value.new_satellite_count &&
                            list.Last().SVs_total == value.SVs_total &&
                            list.Last().info.SequenceEqual(value.info))
                        {
                            return true;
                        }
                    }
                    list.Add(value);
                }
            }
            return true;
        }
        /// <summary>
        /// Runs on the UI thread every 500 ms and rebuilds dic from scratch, so when no complete
        /// sequence is queued dic is empty and the chart is left unchanged.
        /// </summary>
        private void ZedGraphTimer_Tick(object sender, System.EventArgs e)
        {
            int removeindex = 0;
            int count = 0;
            string error = null;
            Dictionary<string, SattliteMessage> gs = new Dictionary<string, SattliteMessage>();
            dic = new Dictionary<string, SattliteMessage>();
            lock (list)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var m = list[i];

                    if (m.type == (byte)gnss_type.GPGSV || m.type == (byte)gnss_type.GLGSV || m.type == (byte)gnss_type.GBGSV)
                    {
                        // Counts above 20 in a GSV message are rejected: the entry is removed, i
                        // is stepped back so the next entry is not skipped, and the last such
                        // error is reported after the lock is released.
                        if (m.count > 20)
                        {
                            error = string.Format("error:type={0},count={1}", m.type, m.count);
                            list.RemoveAt(i);
                            i--;
                            continue;
                        }
                    }
                        
                    if (m.type == (byte)gnss_type.GPGSV)
                    {
                        // Each satellite takes 4 info bytes: number at k, elevation angle at k+1
                        // and SNR at k+3, with k+2 not used. For example, a count of 16 yields 4
                        // satellites.
                        for (int k = 0; k < m.count; k += 4)
                        {
                            // The system prefix (G, L, B) keeps equal satellite numbers from
                            // different constellations apart.
                            gs["G" + m.info[k].ToString()] = new SattliteMessage
                            {
                                num = m.info[k],
                                angle = m.info[k + 1],
                                snr = m.info[k + 3],
                                datetime = DateTime.Now,
                            };
                        }
                    }
                    else if (m.type == (byte)gnss_type.GLGSV)
                    {
                        for (int k = 0; k < m.count; k += 4)
                        {
                            gs["L" + m.info[k].ToString()] = new SattliteMessage
                            {
                                num = m.info[k],
                                angle = m.info[k + 1],
                                snr = m.info[k + 3],
                                datetime = DateTime.Now,
                            };
                        }
                    }
                    else if (m.type == (byte)gnss_type.GBGSV)
                    {
                        for (int k = 0; k < m.count; k += 4)
                        {
                            gs["B" + m.info[k].ToString()] = new SattliteMessage
                            {
                                num = m.info[k],
                                angle = m.info[k + 1],
                                snr = m.info[k + 3],
                                datetime = DateTime.Now,
                            };
                        }
                    }

                    // count tracks the GSV messages seen since the last sequence ended, across all
                    // three types. For example, a sequence with total_message 3 arrives as
                    // message_num 1, 2 and 3, giving a count of 3, so it is accepted. If message 2
                    // were lost, count would be 2 at message 3 and the partial set would be
                    // discarded.
                    if (m.type == (byte)gnss_type.GPGSV || m.type == (byte)gnss_type.GBGSV || m.type == (byte)gnss_type.GLGSV)
                    {
                        count++;
                        if (m.total_message == m.message_num)
                        {
                            if (count == m.total_message)
                            {
                                dic = gs;
                                // Everything up to and including the last complete sequence is
                                // marked for removal; later entries stay queued for the next tick.
                                removeindex = i + 1;
                                gs = new Dictionary<string, SattliteMessage>();
                                count = 0;
                            }
                            else
                            {
                                gs = new Dictionary<string, SattliteMessage>();
                                count = 0;
                            }
                        }
                    }
                }
                while (removeindex-- > 0)
                {
                    list.RemoveAt(0);
                }
            }
            if (error != null)
            {
                // The timer is paused while the message box is shown so ticks do not pile up, and
                // it restarts only if the form still exists.
                ZedGraphTimer.Stop();
                CustomMessageBox.Show(error, double.NaN, DialogResult.None);
                if (!this.IsDisposed)
                {
                    ZedGraphTimer.Start();
                }
            }
            if(dic.Count == 0)
            {
                return;
            }

            List<string> lstRemove = new List<string>();
            foreach (var key in dic.Keys)
            {
                // Satellites with SNR 0 are dropped before averaging and charting.
                if(dic[key].snr == 0)
                {
                    lstRemove.Add(key);
                }
            }
            foreach (var key in lstRemove)
            {
                dic.Remove(key);
            }

            List<string> labels = new List<string>();
            List<double> datas = new List<double>();
            double snravg = 0;

            foreach (var key in dic.Keys)
            {
                snravg += dic[key].snr;
                // Labels combine the key and the angle, for example "G12 45°".
                labels.Add(key.ToString() + " " + dic[key].angle.ToString() + "°");
                datas.Add(dic[key].snr);
            }

            // The average is shown with one decimal, so SNRs of 30 and 40 give "35.0". If every
            // satellite was dropped for zero SNR, 0/0 gives NaN and the label shows that.
            label2.Text = (snravg / dic.Count).ToString("0.0");
            try
            {
                // Redraw only when the control has a nonzero size; exceptions during redraw are
                // swallowed so the tick keeps running.
                if (zg.Width > 0 && zg.Height > 0)
                {
                    myPane.CurveList.Clear();
                    myPane.GraphObjList.Clear();
                    myPane.AddBar("", null, datas.ToArray(), Color.Blue);
                    myPane.XAxis.Scale.TextLabels = labels.ToArray();
                    zg.AxisChange();
                    BarItem.CreateBarLabels(myPane, false, "f0");
                    zg.Invalidate();
                }
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// Stops the timer and unsubscribes so no further packets are queued after closing.
        /// </summary>
        private void GPSZedgraphForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            ZedGraphTimer.Stop();
            CStaticApp.comPort.UnSubscribeToPacketType(sub);
        }
    }
    /// <summary>
    /// One satellite's number, elevation angle and SNR, plus the time it was parsed.
    /// </summary>
    class SattliteMessage
    {
        public int num { get; set; }
        public int angle { get; set; }
        public int snr { get; set; }

        public DateTime datetime = DateTime.MinValue;
    }
}
