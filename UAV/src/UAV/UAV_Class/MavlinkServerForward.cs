/*
 * Holds Windows helpers and a MAVLink bridge to a local TCP endpoint. COSData reads the OS product
 * name from the registry to decide on layered drawing, and sizes a tab from the screen width.
 * MavlinkServerForward wraps a TcpSerial in its own MAVLinkInterface. Start subscribes to
 * PARAM_REQUEST_LIST packets on the shared CStaticApp.comPort, which queues decoded packets in
 * DataToServer, and launches a worker thread. The worker keeps the TCP link open, relays packets
 * read from it to comPort, and drains the queue onto TCP until Stop clears run or a newer Start
 * replaces it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;


namespace UAV.UAV_Class
{
    public class COSData
    {
        [System.Runtime.InteropServices.DllImport("user32", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public extern static Int32 GetSystemMetrics(Int32 nIndex);

        /**  
　　* 这个方法用来获取当前操作系统类型  
　　*/
        /// <summary>
        /// 操作系统类型
        /// </summary>
        /// <returns></returns>
        public static string GetOSVersion()
        {
            // Any failure, such as a missing key or value causing a null reference, is caught and
            // yields an empty string.
            try
            {
                string osVersion = "";
                Microsoft.Win32.RegistryKey rKey;
                rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion");
                osVersion = rKey.GetValue("ProductName").ToString();
                return osVersion;
            }
            catch
            {
                return string.Empty;
            }
        }
       /// <summary>
       /// 是否启动分层绘图(win7：40FPS;win10及以上：60FPS)
       /// </summary>
       /// <returns></returns>
        public bool GetNeedLayer()
        {
            string os = GetOSVersion();
            // Only a product name containing "windows 7" in any case turns layering off; an empty
            // name from a failed lookup leaves it on.
            if (os.Length > 0 && os.ToLower().Contains("windows 7"))//win10及以上：60FPS，win7：40FPS
            {
                return false;
            }
            return true;
        }
       /// <summary>
       /// 获取界面宽度
       /// </summary>
       /// <returns></returns>
        public static int GetTabWidth()
        {

            int defwidth = 340;
            // Index 0 is the primary screen width in pixels (SM_CXSCREEN).
            var width = GetSystemMetrics(0);
            var height = GetSystemMetrics(1);

            // Widths from 1360 to 1700 give a quarter of the screen, wider ones a fifth, narrower
            // ones 340: 1600 gives 400, 1920 gives 384, 1280 gives 340. After the first branch
            // defwidth*5 is above width, so the second never also fires.
            if (width >= defwidth * 4 && width <= defwidth * 5)
            {
                defwidth = width / 4;
            }
            if (width > defwidth * 5)
            {
                defwidth = width / 5;
            }

            return defwidth;
        }



        private string GetProcessorProperties()
        {
            StringBuilder sb = new StringBuilder();
            try
            {


                System.Management.ManagementClass processorClass = new System.Management.ManagementClass("Win32_Processor");
                System.Management.ManagementObjectCollection processors = processorClass.GetInstances();

                foreach (System.Management.ManagementObject mo in processors)
                {
                    sb.Append(GetPropertyData(mo.Properties));
                }
                processors = null;
                processorClass = null;
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }

            return sb.ToString();
        }
        /// <summary>
        /// 返回数据
        /// </summary>
        /// <param name="pdc"></param>
        /// <returns></returns>
        private string GetPropertyData(System.Management.PropertyDataCollection pdc)
        {
            StringBuilder sb = new StringBuilder();
            foreach (System.Management.PropertyData p in pdc)
            {
                sb.Append(string.Format("name:{0};\r\nvalue:{1}\r\n\r\n", p.Name, p.Value));
            }
            return sb.ToString();
        }

    }
    #region Mavlink Server Forward
    class MavlinkServerForward
    {
        private string ServerName = System.Configuration.ConfigurationManager.AppSettings["MavlinkForwardHost"] ?? "203.0.113.3";
        private int ServerPort = int.Parse(System.Configuration.ConfigurationManager.AppSettings["MavlinkForwardPort"] ?? "1111");

        private bool run = false;
        /// <summary>
        /// Speaks MAVLink over the TCP link, apart from the shared comPort; the constructor sets
        /// its BaseStream to tcpserial.
        /// </summary>
        MAVLinkInterface mine = new MAVLinkInterface();

        private UAV.Comms.TcpSerial tcpserial;

        System.Threading.Thread MavlinkServerForwareThread;

        /// <summary>
        /// Decoded packets waiting to go to the TCP side; filled by the subscription callback and
        /// emptied by the worker, both under a lock on the list.
        /// </summary>
        List<object> DataToServer = new List<object>();

        /// <summary>
        /// Subscription handle from the latest Start; each worker copies it when it begins and
        /// releases its own copy when it exits.
        /// </summary>
        KeyValuePair<MAVLink.MAVLINK_MSG_ID, Func<byte[], bool>> sub;
        public MavlinkServerForward()
        {
            tcpserial = new UAV.Comms.TcpSerial(null, null);
            mine.BaseStream = tcpserial;

        }
        public void Start()
        {
            // A new subscription and thread are made when there is no live worker or run is false;
            // a worker still alive after Stop is replaced and leaves once the field no longer
            // points at it. The queue is cleared in every case.
            if (MavlinkServerForwareThread == null || !MavlinkServerForwareThread.IsAlive || !run)
            {
                run = true;
                sub = CStaticApp.comPort.SubscribeToPacketType(MAVLink.MAVLINK_MSG_ID.PARAM_REQUEST_LIST, ReceviedPacket, false);
                MavlinkServerForwareThread = new System.Threading.Thread(MavlinkServerForwareThreadRunner);
                MavlinkServerForwareThread.SetApartmentState(System.Threading.ApartmentState.STA);
                MavlinkServerForwareThread.Start();
            }
            DataToServer.Clear();

        }
        public void Stop()
        {
            // Only clears the flag; the worker finishes its current pass, unsubscribes and exits,
            // and this call does not wait for it.
            run = false;
        }


        private bool ReceviedPacket(byte[] packet)
        {
            try
            {
                if (tcpserial.IsOpen)
                {
                    // Byte 5 of a MAVLink v1 frame is the message id and the payload begins at
                    // byte 6, the offset given to ByteArrayToStructure.
                    if (MAVLink.MAVLINK_MESSAGE_INFO[packet[5]] != null)
                    {
                        var packettype = packet[5];

                        var type = MAVLink.MAVLINK_MESSAGE_INFO[packettype];

                        if (type != null)
                        {
                            var packetobj = Activator.CreateInstance(type);

                            MavlinkUtil.ByteArrayToStructure(packet, ref packetobj, 6);

                            CStaticApp.comPort.sendPacket(packetobj);

                            lock (DataToServer) //添加解析的数据   
                            {
                                DataToServer.Add(packetobj);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return true;//返回true，不需要抛出
        }

        /// <summary>
        /// 解析线程
        /// </summary>
        private void MavlinkServerForwareThreadRunner()
        {
            // run is set by Start; a thread that has been replaced by a newer one leaves its loop.
            var self = System.Threading.Thread.CurrentThread;
            // Copied now so this thread releases the subscription made with it, not one from a
            // later Start.
            var mysub = sub;
            while (run && MavlinkServerForwareThread == self)
            {
                try
                {
                    #region Open IO
                    if (!tcpserial.IsOpen)
                    {
                        try
                        {
                            tcpserial.Open("127.0.0.1", 6666);
                            if (!tcpserial.IsOpen)
                            {
                                throw new Exception("Open Tcp Failed");
                            }
                        }
                        catch (Exception)
                        {
                            // A failed open waits 10 seconds before the loop tries again.
                            System.Threading.Thread.Sleep(10000);
                            continue;
                        }
                    }
                    #endregion

                    // More than 5 buffered bytes are needed before readPacket is tried; while
                    // comPort is open, each packet with a known id is rebuilt as an object and
                    // sent on it, and a read or decode error only skips that packet.
                    while (tcpserial.IsOpen && tcpserial.BytesToRead > 5 && run && MavlinkServerForwareThread == self)
                    {
                        #region 回转数据
                        try
                        {
                            var r = mine.readPacket();
                            if (CStaticApp.comPort.BaseStream.IsOpen)
                            {
                                if (r.Length > 5 && MAVLink.MAVLINK_MESSAGE_INFO[r[5]] != null)
                                {
                                    var packettype = r[5];

                                    var type = MAVLink.MAVLINK_MESSAGE_INFO[packettype];

                                    if (type != null)
                                    {
                                        var packetobj = Activator.CreateInstance(type);

                                        MavlinkUtil.ByteArrayToStructure(r, ref packetobj, 6);

                                        CStaticApp.comPort.sendPacket(packetobj);
                                    }
                                }
                            }
                        }
                        catch { }
                        #endregion
                    }

                    // Sends queued packets oldest first; the lock covers only taking the item, so
                    // the callback is not held up during the TCP send.
                    while (tcpserial.IsOpen && DataToServer.Count > 0 && MavlinkServerForwareThread == self)
                    {
                        object dataobj = null;
                        lock (DataToServer)
                        {
                            dataobj = DataToServer[0];
                            DataToServer.RemoveAt(0);
                        }
                        if (dataobj != null)
                            mine.sendPacket(dataobj);
                    }
                }
                catch (Exception)
                {
                }

                // A 1 ms pause keeps the loop from spinning when nothing is buffered or queued.
                System.Threading.Thread.Sleep(1);
            }
            // Clears the thread field only if it still points at this thread; a worker replaced by
            // a newer Start leaves the field and the queue to its successor.
            bool current = System.Threading.Interlocked.CompareExchange(ref MavlinkServerForwareThread, null, self) == self;

            CStaticApp.comPort.UnSubscribeToPacketType(mysub);
            if (current)
                DataToServer.Clear();
        }

    }
    #endregion Mavlink Server Forward
}
