/*
 * A value type holding a time in milliseconds plus invalid and selected flags. One constructor
 * creates a point with both flags cleared, and the other copies all three fields from an existing
 * point.
 */
using System.Windows;
using System.Windows.Controls;
using UAV.Properties;

namespace UAV.UAV_Ctrl
{
    internal struct TimeLinePoint
    {
        public long TimeMs { get; set; }
        public bool IsInvaid { get; set; }
        public bool IsSelected { get; set; }

        public TimeLinePoint(long timems)
        {
            TimeMs = timems;
            IsInvaid = false;
            IsSelected = false;
        }
        public TimeLinePoint(TimeLinePoint t)
        {
            this.TimeMs = t.TimeMs;
            this.IsInvaid = t.IsInvaid;
            this.IsSelected = t.IsSelected;
        }
    }



}
