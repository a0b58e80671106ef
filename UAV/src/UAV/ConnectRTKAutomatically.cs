/*
 * Its computation is getPointsAreaCorner, which reduces a list of PointLatLngAlt to minimum and
 * maximum latitude, longitude and altitude. GetPositionBg and SetPositionBg report false to their
 * callers, and a progress dialog reference is held as a private field.
 */
using System;
using System.Collections.Generic;
using UAV;
using UAV.Comms;
using UAV.Utilities;
using System.Windows.Forms;
using System.IO.Ports;

namespace UAV
{
    class ConnectRTKAutomatically
    {
        private UAV.Controls.ProgressReporterDialogue prd;

        /// <param name="connect">是否直接开始连接</param>
        public void ConnectRTK(Boolean connect)
        {
        }

        private void ConnectRTKBg(object sender, UAV.Controls.ProgressWorkerEventArgs e, object passdata = null)
        {


        }


        private void ScanRTKPortBg()
        {

        }


        /// <summary>
        /// Returns false and leaves the caller's result array as it was.
        /// </summary>
        private bool GetPositionBg(ref double[] result)
        {


            return false;
        }

        /// <summary>
        /// 计算地图范围
        /// </summary>
        /// <param name="list"></param>
        /// <param name="minlat"></param>
        /// <param name="maxlat"></param>
        /// <param name="minlng"></param>
        /// <param name="maxlng"></param>
        /// <param name="minalt"></param>
        /// <param name="maxalt"></param>
        private static void getPointsAreaCorner(List<PointLatLngAlt> list, out double minlat, out double maxlat, out double minlng, out double maxlng, out double minalt, out double maxalt)
        {
            // An empty list yields all six bounds as 0. Callers cannot tell this apart from a
            // single point at 0, 0, 0.
            if (list.Count == 0)
            {
                minlat = 0;
                maxlat = 0;
                minlng = 0;
                maxlng = 0;
                minalt = 0;
                maxalt = 0;
                return;
            }

            // Seeding from the first element avoids sentinel values. The loop then revisits it
            // harmlessly. For example, points (10, 20, 5) and (12, 18, 7) give latitude 10..12,
            // longitude 18..20 and altitude 5..7.
            minlat = maxlat = list[0].Lat;
            minlng = maxlng = list[0].Lng;
            minalt = maxalt = list[0].Alt;

            foreach (PointLatLngAlt ans in list)
            {
                minlat = Math.Min(minlat, ans.Lat);
                maxlat = Math.Max(maxlat, ans.Lat);
                minlng = Math.Min(minlng, ans.Lng);
                maxlng = Math.Max(maxlng, ans.Lng);
                minalt = Math.Min(minalt, ans.Alt);
                maxalt = Math.Max(maxalt, ans.Alt);
            }
        }

        private bool SetPositionBg(object obj)
        {
            return false;
        }
    }
}
