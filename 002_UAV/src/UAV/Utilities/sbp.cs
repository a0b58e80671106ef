namespace UAV.Utilities
{
    /// <summary>
    /// Swift Binary Protocol framing: 0x55, msg type u16, sender u16, length u8, payload,
    /// CRC-16/XMODEM over everything after the preamble (little-endian).
    /// </summary>
    public class sbp
    {
        byte[] buffer = new byte[6 + 255 + 2];
        int step;

        public ushort msgtype;
        public ushort sender;
        public byte[] payload = new byte[0];

        public void resetParser()
        {
            step = 0;
        }

        /// <summary>
        /// Feeds one byte; returns the message type when it completes a frame with a good CRC,
        /// otherwise -1.
        /// </summary>
        public int Read(byte data)
        {
            if (step == 0 && data != 0x55)
                return -1;

            buffer[step++] = data;
            if (step < 6 || step < 6 + buffer[5] + 2)
                return -1;

            step = 0;
            int len = buffer[5];
            ushort crc = crc16(buffer, 1, 5 + len);
            if (crc != (buffer[6 + len] | (buffer[7 + len] << 8)))
                return -1;

            msgtype = (ushort)(buffer[1] | (buffer[2] << 8));
            sender = (ushort)(buffer[3] | (buffer[4] << 8));
            payload = new byte[len];
            System.Array.Copy(buffer, 6, payload, 0, len);
            return msgtype;
        }

        static ushort crc16(byte[] buf, int offset, int len)
        {
            ushort crc = 0;
            for (int i = offset; i < offset + len; i++)
            {
                crc ^= (ushort)(buf[i] << 8);
                for (int b = 0; b < 8; b++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }
    }
}
