namespace UAV.Utilities
{
    /// <summary>
    /// One mission item as the station keeps it: command id, frame/options, the four command
    /// parameters and the position.
    /// </summary>
    public struct Locationwp
    {
        public ushort id;
        public byte options;
        public float p1;
        public float p2;
        public float p3;
        public float p4;
        public double lat;
        public double lng;
        public float alt;
    }
}
