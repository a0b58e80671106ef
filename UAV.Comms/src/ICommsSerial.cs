namespace UAV.Comms
{
    /// <summary>
    /// A byte link to a device (serial port, TCP, UDP, NTRIP). Members follow
    /// System.IO.Ports.SerialPort so the link code can use any of them alike.
    /// </summary>
    public interface ICommsSerial
    {
        bool IsOpen { get; }
        void Open();
        void Close();
        int BaudRate { get; set; }
        string PortName { get; set; }
        bool DtrEnable { get; set; }
        int BytesToWrite { get; }
        int BytesToRead { get; }
        int ReadBufferSize { get; set; }
        int ReadTimeout { get; set; }
        int WriteTimeout { get; set; }
        int Read(byte[] buffer, int offset, int count);
        int ReadByte();
        void Write(byte[] buffer, int offset, int count);
        void DiscardInBuffer();
    }
}
