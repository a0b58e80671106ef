namespace UAV.Comms
{
    /// <summary>
    /// The local serial port; every member, and the static GetPortNames, comes from
    /// System.IO.Ports.SerialPort.
    /// </summary>
    public class SerialPort : System.IO.Ports.SerialPort, ICommsSerial
    {
    }
}
