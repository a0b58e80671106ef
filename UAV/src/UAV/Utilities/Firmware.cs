using System;
using System.Reflection;
using System.Threading;
using log4net;
using UAV.Comms;
using UAVuploader;

namespace UAV.Utilities
{
    public class BoardDetect
    {
        /// <summary>Board ids as the bootloader reports them (verify against the hardware).</summary>
        public enum boards
        {
            UAV = 1,
        }
    }

    /// <summary>
    /// Flashes a firmware image through the board's bootloader.
    /// </summary>
    public class Firmware
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public event ProgressEventHandler Progress;

        public bool CheckRTKVersion { get; set; }

        void updateProgress(int percent, string status)
        {
            if (Progress != null)
                Progress(percent, status);
        }

        /// <param name="comPort">serial port name, or "tcp:host:port" for a bootloader reached over TCP</param>
        /// <returns>false when no bootloader answered or the user cancelled</returns>
        public bool UploadFlash(string comPort, string binPath, BoardDetect.boards board)
        {
            UAVuploader.Firmware.CancelRecieve = false;
            UAVuploader.Firmware fw = UAVuploader.Firmware.ProcessFirmware(binPath, (int)board);

            ICommsSerial port;
            if (comPort.StartsWith("tcp:"))
            {
                string[] parts = comPort.Split(':');
                port = new TcpSerial(parts[1], parts[2]);
            }
            else
            {
                port = new UAV.Comms.SerialPort() { PortName = comPort, BaudRate = 115200 };
            }
            port.ReadTimeout = 500;
            port.WriteTimeout = 2000;

            try
            {
                updateProgress(-1, "正在连接Bootloader，请重新上电飞控");
                // A USB board drops its port while it restarts into the bootloader, so opening
                // is retried for a while.
                DateTime end = DateTime.Now.AddSeconds(30);
                while (!port.IsOpen)
                {
                    try
                    {
                        port.Open();
                    }
                    catch (Exception)
                    {
                        if (DateTime.Now > end || UAVuploader.Firmware.CancelRecieve)
                            throw;
                        Thread.Sleep(500);
                    }
                }
                Uploader up = new Uploader(port);
                up.ProgressEvent += updateProgress;
                if (!up.WaitForBootloader(30000))
                {
                    updateProgress(-1, "未检测到Bootloader");
                    return false;
                }
                up.identify();
                if (!up.upload(fw))
                {
                    updateProgress(-1, "已取消");
                    return false;
                }
                updateProgress(100, "固件更新完成");
                log.Info("Flashed " + binPath);
                return true;
            }
            finally
            {
                port.Close();
            }
        }
    }
}
