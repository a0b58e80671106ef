/*
 * Sorts MAVLink log entries by id, highest id first.
 */
using System;
using System.Collections.Generic;

namespace UAV
{
    class MavlinkLogEntryComparer : IComparer<MAVLink.mavlink_log_entry_t>
    {
        public int Compare(MAVLink.mavlink_log_entry_t x, MAVLink.mavlink_log_entry_t y)
        {
            // Comparing y to x reverses the natural ascending order.
            return y.id.CompareTo(x.id);
        }
    }
}
