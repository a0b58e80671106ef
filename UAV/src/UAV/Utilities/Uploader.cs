using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using log4net;
using UAV;
using UAV.Comms;

namespace UAVuploader
{
    /// <summary>
    /// A raw .bin flight-controller image, padded to whole 32-bit words.
    /// </summary>
    public class Firmware
    {
        /// <summary>Set by the dialog to stop a running flash.</summary>
        public static bool CancelRecieve = false;

        public byte[] imagebyte;
        /// <summary>Board id the image is for; the bootloader must report the same.</summary>
        public int board_id;

        /// <param name="path">image file</param>
        /// <param name="boardId">board id the image is for</param>
        public static Firmware ProcessFirmware(string path, int boardId)
        {
            byte[] data = File.ReadAllBytes(path);
            if (data.Length == 0)
                throw new InvalidDataException("Empty firmware file " + path);
            int padded = (data.Length + 3) / 4 * 4;
            byte[] image = new byte[padded];
            for (int i = data.Length; i < padded; i++)
                image[i] = 0xff;
            Array.Copy(data, image, data.Length);
            return new Firmware { imagebyte = image, board_id = boardId };
        }

        static uint[] crctab;

        /// <summary>
        /// CRC-32 (reflected polynomial 0xEDB88320, start 0, no final xor) of the image followed
        /// by erased flash (0xFF) up to padlen bytes, as the bootloader computes it over its
        /// whole program area.
        /// </summary>
        public uint crc(int padlen)
        {
            if (crctab == null)
            {
                uint[] tab = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint c = i;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    tab[i] = c;
                }
                crctab = tab;
            }
            uint state = 0;
            for (int i = 0; i < Math.Max(padlen, imagebyte.Length); i++)
            {
                byte b = i < imagebyte.Length ? imagebyte[i] : (byte)0xff;
                state = crctab[(state ^ b) & 0xff] ^ (state >> 8);
            }
            return state;
        }
    }

    /// <summary>
    /// Talks to the board's serial bootloader. Every command is the command byte, its
    /// arguments and EOC; the bootloader answers with any data, then INSYNC and OK (or FAILED /
    /// INVALID). Sequence: GET_SYNC, GET_DEVICE (bootloader rev, board id, program area size),
    /// CHIP_ERASE, PROG_MULTI in blocks of up to 252 bytes, GET_CRC against the image, REBOOT.
    /// </summary>
    public class Uploader
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public const byte INSYNC = 0x12, EOC = 0x20, OK = 0x10, FAILED = 0x11, INVALID = 0x13;
        public const byte GET_SYNC = 0x21, GET_DEVICE = 0x22, CHIP_ERASE = 0x23, PROG_MULTI = 0x27, GET_CRC = 0x29, REBOOT = 0x30;
        public const byte INFO_BL_REV = 1, INFO_BOARD_ID = 2, INFO_BOARD_REV = 3, INFO_FLASH_SIZE = 4;
        const int PROG_MULTI_MAX = 252;

        public event ProgressEventHandler ProgressEvent;

        ICommsSerial port;
        public int bl_rev, board_id, board_rev, fw_maxsize;

        public Uploader(ICommsSerial port)
        {
            this.port = port;
        }

        void progress(int percent, string status)
        {
            if (ProgressEvent != null)
                ProgressEvent(percent, status);
        }

        void send(params byte[] data)
        {
            port.Write(data, 0, data.Length);
        }

        void getSync()
        {
            int c = port.ReadByte();
            if (c != INSYNC)
                throw new IOException("Bootloader out of sync: 0x" + c.ToString("X2"));
            c = port.ReadByte();
            if (c == INVALID)
                throw new IOException("Bootloader: invalid command");
            if (c == FAILED)
                throw new IOException("Bootloader: command failed");
            if (c != OK)
                throw new IOException("Bootloader: unexpected reply 0x" + c.ToString("X2"));
        }

        int recvInt()
        {
            int v = 0;
            for (int i = 0; i < 4; i++)
                v |= port.ReadByte() << (8 * i);
            return v;
        }

        /// <summary>Tries GET_SYNC until the bootloader answers, timeoutMs passes or the user cancels.</summary>
        public bool WaitForBootloader(int timeoutMs)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (DateTime.Now < end && !Firmware.CancelRecieve)
            {
                try
                {
                    port.DiscardInBuffer();
                    send(GET_SYNC, EOC);
                    getSync();
                    return true;
                }
                catch (TimeoutException)
                {
                }
                catch (IOException)
                {
                }
            }
            return false;
        }

        int getInfo(byte param)
        {
            send(GET_DEVICE, param, EOC);
            int v = recvInt();
            getSync();
            return v;
        }

        public void identify()
        {
            bl_rev = getInfo(INFO_BL_REV);
            board_id = getInfo(INFO_BOARD_ID);
            board_rev = getInfo(INFO_BOARD_REV);
            fw_maxsize = getInfo(INFO_FLASH_SIZE);
            log.InfoFormat("bootloader rev {0} board {1}/{2} flash {3}", bl_rev, board_id, board_rev, fw_maxsize);
        }

        /// <returns>false when the user cancelled</returns>
        public bool upload(Firmware fw)
        {
            if (fw.board_id != board_id)
                throw new InvalidDataException("Firmware is for board " + fw.board_id + ", this board is " + board_id);
            if (fw.imagebyte.Length > fw_maxsize)
                throw new InvalidDataException("Firmware image is larger than the board's flash");

            int timeout = port.ReadTimeout;
            try
            {
                progress(0, "正在擦除");
                // Erasing takes several seconds.
                port.ReadTimeout = 30000;
                send(CHIP_ERASE, EOC);
                getSync();
                port.ReadTimeout = Math.Max(timeout, 1000);

                byte[] block = new byte[PROG_MULTI_MAX + 3];
                for (int ofs = 0; ofs < fw.imagebyte.Length; ofs += PROG_MULTI_MAX)
                {
                    if (Firmware.CancelRecieve)
                        return false;
                    int len = Math.Min(PROG_MULTI_MAX, fw.imagebyte.Length - ofs);
                    block[0] = PROG_MULTI;
                    block[1] = (byte)len;
                    Array.Copy(fw.imagebyte, ofs, block, 2, len);
                    block[2 + len] = EOC;
                    port.Write(block, 0, len + 3);
                    getSync();
                    progress((ofs + len) * 100 / fw.imagebyte.Length, "正在写入");
                }

                progress(100, "正在校验");
                send(GET_CRC, EOC);
                uint remote = (uint)recvInt();
                getSync();
                uint local = fw.crc(fw_maxsize);
                if (remote != local)
                    throw new IOException(string.Format("CRC mismatch: board {0:X8}, image {1:X8}", remote, local));

                send(REBOOT, EOC);
                try
                {
                    getSync();
                }
                catch (Exception)
                {
                    // The board may restart before it answers.
                }
                return true;
            }
            finally
            {
                port.ReadTimeout = timeout;
            }
        }
    }
}

namespace px4uploader.Properties
{
    /// <summary>
    /// Culture of the uploader's resource texts.
    /// </summary>
    public class Resources
    {
        private static CultureInfo resourceCulture;

        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
    }
}
