using System.Collections;
using System.Collections.Generic;
using UAV.Utilities;

namespace UAV
{
    /// <summary>
    /// What the link knows about the one vehicle it talks to: its ids, state, parameters
    /// (name -> boxed float), mission items and the last frame of each message id.
    /// </summary>
    public class MAVState
    {
        public byte sysid;
        public byte compid;
        public CurrentState cs = new CurrentState();
        public Hashtable param = new Hashtable();
        public Dictionary<int, Locationwp> wps = new Dictionary<int, Locationwp>();
        public byte[][] packets = new byte[256][];
    }
}
