namespace UAV
{
    /// <summary>
    /// The decoded parts of the flight controller's FMU id.
    /// </summary>
    public class FmuId
    {
        public char Prophet { get; set; }
        public sbyte ProductVersion { get; set; }
        public char PartCode { get; set; }
        public char PartVersion { get; set; }
        public sbyte Year { get; set; }
        public sbyte Month { get; set; }
        public short SerialNumber { get; set; }
    }
}
