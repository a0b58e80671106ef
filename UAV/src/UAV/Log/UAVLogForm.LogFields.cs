/*
 * Fills the graph series from a binary ground-station log. Each frame the playback reader returns
 * is decoded into its message struct by reflection, and each primitive field of it becomes one
 * time-stamped point in datappl, while progressBar1 follows the read position. The tree is rebuilt
 * only after the whole file has been read.
 */
using System;
using System.IO;
using System.Reflection;
using ZedGraph;

namespace UAV.Log
{
    public partial class UAVLogForm
    {
        /// <summary>
        /// Plays the .gcslog back through the link's log reader and adds every numeric field of
        /// every frame to datappl["&lt;field&gt; mavlink_&lt;message&gt;_t"] at the frame's time
        /// stamp, then rebuilds the tree from addSpecialField.
        /// </summary>
        internal void GetLogFileValidFields(string path)
        {
            // Earlier series are dropped so that points from two logs never mix.
            datappl.Clear();
            using (BinaryReader br = new BinaryReader(File.OpenRead(path)))
            {
                MAVLinkInterface mav = new MAVLinkInterface { logreadmode = true, logplaybackfile = br };
                // At least 1, so an empty file cannot cause a division by zero in the progress
                // step below.
                long length = Math.Max(1, br.BaseStream.Length);
                progressBar1.Value = 0;
                byte[] frame;
                while ((frame = mav.readPacket()).Length > 0)
                {
                    Type type = MAVLink.MAVLINK_MESSAGE_INFO[frame[5]];
                    object msg = Activator.CreateInstance(type);
                    MavlinkUtil.ByteArrayToStructure(frame, ref msg, 6);
                    double time = new XDate(mav.lastlogread);
                    foreach (FieldInfo field in type.GetFields())
                    {
                        // Array fields such as text or data are not primitive and get no series;
                        // byte, ushort and ulong fields do.
                        if (!field.FieldType.IsPrimitive)
                        {
                            continue;
                        }
                        // E.g. airspeed of a VFR_HUD frame goes to "airspeed mavlink_vfr_hud_t"; a
                        // missing list is created the first time its key is seen.
                        string key = field.Name + " " + type.Name;
                        PointPairList list = (PointPairList)datappl[key];
                        if (list == null)
                        {
                            datappl[key] = list = new PointPairList();
                        }
                        list.Add(time, Convert.ToDouble(field.GetValue(msg)));
                    }
                    // E.g. 512 of 2048 bytes read shows 25.
                    progressBar1.Value = (int)(br.BaseStream.Position * 100 / length);
                }
            }
            ResetTreeView(addSpecialField());
        }
    }
}
