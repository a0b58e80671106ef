/*
 * Carries MAVLink 1 traffic between this station and one vehicle and builds request and answer
 * exchanges on top of it. readPacket is the single way in: it takes one checked frame from the
 * live stream or from a recorded log, and handlePacket then updates MAV, fills any pending Waiter
 * and calls the subscribers. request registers a Waiter, sends, and runs readPacket itself until a
 * matching vehicle frame appears. collect does the same for answers that span many frames, using a
 * temporary subscription. Both set giveComport for their duration and restore the earlier value,
 * so nested calls keep it set; the parameter, mission, command, identity and log methods are built
 * from these two helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using log4net;
using UAV.Comms;
using UAV.Mavlink;
using UAV.Utilities;

namespace UAV
{
    /// <summary>
    /// The link to the flight controller: MAVLink 1 frames over BaseStream (serial, TCP, UDP) or,
    /// in logreadmode, from a .gcslog. Every frame read goes to the .gcslog (8-byte big-endian
    /// microseconds since 1970 UTC, then the frame), the raw log, the retransmission socket, MAV
    /// (state, params, last frame per id) and the subscribers. A request sends, then reads frames
    /// (holding giveComport) until the vehicle's answer arrives, resending on silence and throwing
    /// TimeoutException when it never comes.
    /// </summary>
    public class MAVLinkInterface
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The system id stamped on every frame this station sends; handlePacket treats frames
        /// carrying it as not from the vehicle, so echoed or own frames never answer a request.
        /// </summary>
        const byte gcssysid = 255;
        const byte gcscompid = 190;
        /// <summary>
        /// Default wait for one try of request, in milliseconds, before it resends.
        /// </summary>
        const int replytimeout = 1000;
        /// <summary>
        /// Deadline for readStreamFrame to find one whole frame; when it passes, readPacket returns
        /// an empty array and link quality drops to 0.
        /// </summary>
        const int readtimeout = 1200;

        /// <summary>
        /// Vehicle state shared by all methods: ids, last frame per message id, parameter cache,
        /// mission cache and CurrentState.
        /// </summary>
        public MAVState MAV { get; private set; } = new MAVState();
        public ICommsSerial BaseStream { get; set; } = new SerialPort();
        /// <summary>true while a transfer owns the link; the background reader then leaves it alone</summary>
        public bool giveComport { get; set; }
        /// <summary>
        /// When true, frames come from logplaybackfile, nothing is sent, and frames are not written
        /// to the logs again.
        /// </summary>
        public bool logreadmode { get; set; }
        public BinaryReader logplaybackfile { get; set; }
        /// <summary>time stamp of the last frame read from logplaybackfile</summary>
        public DateTime lastlogread = DateTime.MinValue;
        /// <summary>
        /// Receives an 8-byte time stamp plus frame for every frame read live and every frame sent.
        /// </summary>
        public Stream logfile { get; set; }
        /// <summary>
        /// Receives received frames only, without stamps.
        /// </summary>
        public Stream rawlogfile { get; set; }
        /// <summary>
        /// Each received frame is forwarded on this socket while its underlying socket reports
        /// itself connected.
        /// </summary>
        public UdpClient RetransBaseStream { get; set; }
        /// <summary>
        /// Raised by OnProgress; the first argument is -1 for status-only steps, a percentage for
        /// parameters, and a byte count for log downloads.
        /// </summary>
        public event ProgressEventHandler Progress;

        /// <summary>
        /// Keeps readPacket to one caller at a time, so a background reader and a request loop
        /// never interleave bytes of different frames.
        /// </summary>
        readonly object readlock = new object();
        /// <summary>
        /// Keeps packetcount's increment and the write of that frame together, so sequence numbers
        /// on the wire follow the order of sending.
        /// </summary>
        readonly object writelock = new object();
        /// <summary>
        /// Several handlers may exist for one message id; SubscribeToPacketType with exclusive
        /// removes the others for that id first.
        /// </summary>
        readonly List<KeyValuePair<MAVLink.MAVLINK_MSG_ID, Func<byte[], bool>>> subscriptions = new List<KeyValuePair<MAVLink.MAVLINK_MSG_ID, Func<byte[], bool>>>();
        /// <summary>
        /// Pending requests; handlePacket fills each one's result at most once, under a lock on
        /// this list.
        /// </summary>
        readonly List<Waiter> waiters = new List<Waiter>();
        /// <summary>
        /// Sequence byte of outgoing frames, incremented per frame; as a byte it goes from 255 back
        /// to 0.
        /// </summary>
        byte packetcount;
        /// <summary>
        /// Sequence of the last vehicle frame, or -1 before the first one, so that first frame is
        /// not counted as a gap.
        /// </summary>
        int lastseq = -1;
        /// <summary>
        /// Received and lost frame counts for link quality, kept as doubles because
        /// updateLinkQuality halves them.
        /// </summary>
        double recvcount, lostcount;

        /// <summary>
        /// One outstanding request: match decides whether a vehicle frame answers it, and result
        /// holds the first frame that did.
        /// </summary>
        class Waiter
        {
            public Func<byte[], bool> match;
            public byte[] result;
        }

        /// <summary>
        /// Opens the port if needed, tries up to three heartbeats (each up to 2.2 s), then takes
        /// the vehicle ids from the answer. A missing second heartbeat is only logged. Parameters
        /// are read when asked. On failure the port is closed and an exception thrown; giveComport
        /// gets back its earlier value either way.
        /// </summary>
        public void Open(bool getparams)
        {
            if (!BaseStream.IsOpen)
                BaseStream.Open();
            bool old = giveComport;
            giveComport = true;
            try
            {
                OnProgress(-1, MAVLinkT.MavlinkConnecting);
                // Starts empty so the loop runs at least once; the loop stops at the first
                // non-empty heartbeat.
                byte[] hb = new byte[0];
                for (int a = 0; a < 3 && hb.Length == 0; a++)
                {
                    if (a > 0)
                        OnProgress(-1, MAVLinkT.Trying);
                    hb = getHeartBeat();
                }
                if (hb.Length == 0)
                {
                    OnProgress(-1, MAVLinkT.ConnectFailed);
                    Close();
                    throw new Exception(MAVLinkT.ConnectFailed);
                }
                // Bytes 3 and 4 of a MAVLink 1 frame are the sender's system and component ids;
                // these override anything handlePacket learned earlier.
                MAV.sysid = hb[3];
                MAV.compid = hb[4];
                // A second heartbeat confirms a steady stream; without it the connection still
                // goes ahead.
                if (getHeartBeat().Length == 0)
                    log.Warn(MAVLinkT.Only1HbD);
                OnProgress(-1, MAVLinkT.ConnectingMavlink);
                if (getparams)
                    getParamList();
                OnProgress(100, MAVLinkT.Done);
            }
            finally
            {
                // Restoring rather than clearing lets Open run inside another transfer that
                // already holds the link.
                giveComport = old;
            }
        }

        public void Close()
        {
            // Resetting lastseq means the first frame after a reopen is not measured against an
            // old sequence number and counted as loss.
            if (BaseStream != null && BaseStream.IsOpen)
                BaseStream.Close();
            MAV.cs.linkqualitygcs = 0;
            lastseq = -1;
        }

        void OnProgress(int progress, string status)
        {
            log.Info(status);
            // Copied to a local so a handler removed between the null check and the call cannot
            // cause a null call.
            var p = Progress;
            if (p != null)
                p(progress, status);
        }

        #region frames

        /// <summary>next valid frame (from the stream, or from logplaybackfile in logreadmode); empty on timeout or end of log</summary>
        public byte[] readPacket()
        {
            // Frames are returned, logged and dispatched while this lock is held, so subscribers
            // and waiters also see frames one at a time.
            lock (readlock)
            {
                byte[] frame;
                DateTime time;
                // In playback the frame's time is the stamp stored in the log, so CurrentState
                // sees recorded times rather than now.
                if (logreadmode)
                {
                    frame = readLogFrame();
                    time = lastlogread;
                }
                else
                {
                    frame = readStreamFrame();
                    time = DateTime.Now;
                    // Only live frames are written out; playback would otherwise copy the log into
                    // itself.
                    if (frame.Length > 0)
                    {
                        writeLog(frame, time);
                        writeRaw(frame);
                    }
                }
                if (frame.Length > 0)
                    handlePacket(frame, time);
                return frame;
            }
        }

        byte[] readStreamFrame()
        {
            DateTime deadline = DateTime.Now.AddMilliseconds(readtimeout);
            byte[] head = new byte[6];
            while (true)
            {
                // The whole search shares one deadline, so a trickle of noise bytes cannot keep it
                // reading past readtimeout.
                if (BaseStream == null || !BaseStream.IsOpen || !readBytes(head, 0, 1, deadline))
                {
                    MAV.cs.linkqualitygcs = 0;
                    return new byte[0];
                }
                // Any byte other than the start marker is skipped; after the start marker the
                // other five header bytes are read.
                if (head[0] != MAVLink.MAVLINK_STX || !readBytes(head, 1, 5, deadline))
                    continue;
                // Total length is the payload length from header byte 1 plus the fixed
                // header-and-checksum size; for example a payload of 9 bytes gives 9 plus that
                // size.
                byte[] frame = new byte[head[1] + MAVLink.MAVLINK_NUM_NON_PAYLOAD_BYTES];
                Array.Copy(head, frame, 6);
                if (!readBytes(frame, 6, frame.Length - 6, deadline))
                    continue;
                // A frame that fails CheckFrame is dropped, and scanning resumes with the bytes
                // after it.
                if (MAVLink.CheckFrame(frame))
                    return frame;
                log.Debug("bad frame, msgid " + frame[5]);
            }
        }

        /// <summary>
        /// Polls BytesToRead and reads no more than is waiting, sleeping 1 ms when nothing is
        /// there. It advances by what Read returned, since a read may deliver fewer bytes. It
        /// returns false when the port closes or the deadline passes, leaving the buffer partly
        /// filled.
        /// </summary>
        bool readBytes(byte[] buf, int offset, int count, DateTime deadline)
        {
            while (count > 0)
            {
                if (!BaseStream.IsOpen)
                    return false;
                int avail = BaseStream.BytesToRead;
                if (avail > 0)
                {
                    int n = BaseStream.Read(buf, offset, Math.Min(avail, count));
                    offset += n;
                    count -= n;
                }
                else if (DateTime.Now > deadline)
                {
                    return false;
                }
                else
                {
                    Thread.Sleep(1);
                }
            }
            return true;
        }

        /// <summary>reads the next time stamp and frame of the .gcslog; after a seek it slides to the next valid frame</summary>
        byte[] readLogFrame()
        {
            // Each record is an 8-byte stamp followed by a frame, so 14 bytes cover the stamp and
            // the 6-byte header. A record that fails is retried one byte later; this is how
            // playback finds its footing after a seek into the middle of a record. Returns empty
            // when no file is set or the file ends.
            if (logplaybackfile == null)
                return new byte[0];
            Stream s = logplaybackfile.BaseStream;
            byte[] head = new byte[14];
            while (true)
            {
                long start = s.Position;
                if (readFully(s, head, 0, 14) < 14)
                    return new byte[0];
                if (head[8] == MAVLink.MAVLINK_STX)
                {
                    byte[] frame = new byte[head[9] + MAVLink.MAVLINK_NUM_NON_PAYLOAD_BYTES];
                    Array.Copy(head, 8, frame, 0, 6);
                    if (readFully(s, frame, 6, frame.Length - 6) == frame.Length - 6 && MAVLink.CheckFrame(frame))
                    {
                        ulong us = 0;
                        // Builds the big-endian stamp; for example bytes 00 00 00 00 00 0F 42 40
                        // give 1,000,000 µs, one second after 1970.
                        for (int i = 0; i < 8; i++)
                            us = (us << 8) | head[i];
                        // A tick is 100 ns, so µs times 10 gives ticks. Conversion to local time
                        // matches the DateTime.Now stamps given to live frames.
                        lastlogread = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddTicks((long)us * 10).ToLocalTime();
                        return frame;
                    }
                }
                // Steps one byte past the start of the rejected record, not past its full length,
                // so a real frame starting inside it is not skipped.
                s.Position = start + 1;
            }
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than asked, so this loops. It returns the count
        /// actually read, which is less than count only at end of stream.
        /// </summary>
        static int readFully(Stream s, byte[] buf, int offset, int count)
        {
            int done = 0;
            while (done < count)
            {
                int n = s.Read(buf, offset + done, count - done);
                if (n <= 0)
                    break;
                done += n;
            }
            return done;
        }

        /// <summary>
        /// Writes the stamp as readLogFrame decodes it: the fill runs from byte 7 down, shifting
        /// right 8 bits each step. For example, one second after 1970 is 10,000,000 ticks, which is
        /// 1,000,000 µs, and ends in bytes 0F 42 40.
        /// </summary>
        void writeLog(byte[] frame, DateTime time)
        {
            // Read once into a local so a concurrent change of logfile cannot swap streams between
            // the null check and the writes.
            Stream lf = logfile;
            if (lf == null)
                return;
            try
            {
                ulong us = (ulong)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks / 10;
                byte[] stamp = new byte[8];
                for (int i = 7; i >= 0; i--, us >>= 8)
                    stamp[i] = (byte)us;
                // The lock keeps stamp and frame next to each other when sendPacket and readPacket
                // write from different threads.
                lock (lf)
                {
                    lf.Write(stamp, 0, 8);
                    lf.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception ex)
            {
                // Log errors are only recorded so a failing file never stops frames from being
                // handled.
                log.Error(ex);
            }
        }

        void writeRaw(byte[] frame)
        {
            try
            {
                Stream rf = rawlogfile;
                if (rf != null)
                    rf.Write(frame, 0, frame.Length);
                UdpClient retrans = RetransBaseStream;
                // The frame goes out only while the underlying socket reports itself connected.
                if (retrans != null && retrans.Client != null && retrans.Client.Connected)
                    retrans.Send(frame, frame.Length);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Stores every frame as the latest of its id, including frames carrying the station id.
        /// Only vehicle frames update link quality, ids, CurrentState, the caches and the waiters.
        /// Subscribers get every frame of their id whatever its sender, which is why collect checks
        /// the sender itself.
        /// </summary>
        void handlePacket(byte[] frame, DateTime time)
        {
            byte id = frame[5];
            MAV.packets[id] = frame;
            if (frame[3] != gcssysid)
            {
                // Playback has no live sequence gaps to measure, so quality reads as full.
                if (logreadmode)
                    MAV.cs.linkqualitygcs = 100;
                else
                    updateLinkQuality(frame[2]);
                // When Open has not yet set the ids, they are learned from the first vehicle
                // heartbeat.
                if (MAV.sysid == 0 && id == (byte)MAVLink.MAVLINK_MSG_ID.HEARTBEAT)
                {
                    MAV.sysid = frame[3];
                    MAV.compid = frame[4];
                }
                MAV.cs.ProcessPacket(frame, time);
                if (id == (byte)MAVLink.MAVLINK_MSG_ID.PARAM_VALUE)
                {
                    var pv = frame.ByteArrayToStructure<MAVLink.mavlink_param_value_t>();
                    // Every PARAM_VALUE refreshes the cache, whether or not it answers a request,
                    // which is what setParam's cache comparison relies on.
                    MAV.param[GetString(pv.param_id)] = pv.param_value;
                }
                else if (id == (byte)MAVLink.MAVLINK_MSG_ID.MISSION_ITEM)
                {
                    var wp = frame.ByteArrayToStructure<MAVLink.mavlink_mission_item_t>();
                    MAV.wps[wp.seq] = ToLocationwp(wp);
                }
                lock (waiters)
                {
                    // A waiter keeps the first frame that matched; later matches do not replace
                    // it.
                    foreach (var w in waiters)
                        if (w.result == null && w.match(frame))
                            w.result = frame;
                }
            }
            // A snapshot lets handlers subscribe or unsubscribe during the call and lets them run
            // without holding the list's lock. Their bool results are ignored here.
            KeyValuePair<MAVLink.MAVLINK_MSG_ID, Func<byte[], bool>>[] subs;
            lock (subscriptions)
                subs = subscriptions.ToArray();
            foreach (var sub in subs)
            {
                if ((byte)sub.Key != id)
                    continue;
                // One failing handler is logged and the rest still run.
                try
                {
                    sub.Value(frame);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Counts lost frames from gaps in the 8-bit sequence. For example, last 250 and now 3
        /// gives (3 − 250 − 1) &amp; 0xff = 8, the frames 251 to 2.
        /// </summary>
        void updateLinkQuality(byte seq)
        {
            if (lastseq >= 0)
                lostcount += (seq - lastseq - 1) & 0xff;
            lastseq = seq;
            recvcount++;
            // Halving both counts past 200 received keeps the rate weighted towards recent frames;
            // for example 190 received and 10 lost shows 95.
            if (recvcount > 200)
            {
                recvcount /= 2;
                lostcount /= 2;
            }
            MAV.cs.linkqualitygcs = (float)(100 * recvcount / (recvcount + lostcount));
        }

        public void sendPacket(object indata)
        {
            byte[] frame;
            lock (writelock)
            {
                // Outside a live open link the frame is dropped silently, and packetcount does not
                // move.
                if (BaseStream == null || !BaseStream.IsOpen || logreadmode)
                    return;
                frame = MAVLink.GeneratePacket(indata, packetcount++, gcssysid, gcscompid);
                BaseStream.Write(frame, 0, frame.Length);
            }
            // Written after the lock is released, stamped with the send time; sent frames reach
            // logfile but not rawlogfile or the retransmission socket.
            writeLog(frame, DateTime.Now);
        }

        public KeyValuePair<MAVLink.MAVLINK_MSG_ID, Func<byte[], bool>> SubscribeToPacketType(MAVLink.MAVLINK_MSG_ID type, Func<byte[], bool> function, bool exclusive = false)
        {
            // The returned pair is the handle for UnSubscribeToPacketType, which removes the first
            // entry equal to it.
            var item = new KeyValuePair<MAVLink.MAVLINK_MSG_ID, Func<byte[], bool>>(type, function);
            lock (subscriptions)
            {
                if (exclusive)
                    subscriptions.RemoveAll(a => a.Key == type);
                subscriptions.Add(item);
            }
            return item;
        }

        public void UnSubscribeToPacketType(KeyValuePair<MAVLink.MAVLINK_MSG_ID, Func<byte[], bool>> item)
        {
            lock (subscriptions)
                subscriptions.Remove(item);
        }

        /// <summary>sends msg (again after each silent replytimeout) until a vehicle frame matches</summary>
        byte[] request(object msg, Func<byte[], bool> match, int retries = 3, int timeout = replytimeout)
        {
            // Registers the waiter before sending, so a reply dispatched by another thread's
            // readPacket right after the send still counts. Each try resends and then reads until
            // the match, the timeout or a closed port. A null msg only waits. Because readPacket
            // can block for up to readtimeout, one try can run past timeout. With the defaults the
            // total is about 3 s before TimeoutException.
            var w = new Waiter { match = match };
            bool old = giveComport;
            giveComport = true;
            lock (waiters)
                waiters.Add(w);
            try
            {
                for (int a = 0; a < retries; a++)
                {
                    if (msg != null)
                        sendPacket(msg);
                    DateTime deadline = DateTime.Now.AddMilliseconds(timeout);
                    while (w.result == null && DateTime.Now < deadline)
                    {
                        // Playback has no port, so only a live link is checked; a closed one fails
                        // at once with IOException rather than waiting out the tries.
                        if (!logreadmode && (BaseStream == null || !BaseStream.IsOpen))
                            throw new IOException("port closed");
                        readPacket();
                    }
                    if (w.result != null)
                        return w.result;
                }
                throw new TimeoutException("no answer from the vehicle to " + (msg == null ? "read" : msg.GetType().Name));
            }
            finally
            {
                // The waiter goes and giveComport is restored on every exit path, including
                // exceptions.
                lock (waiters)
                    waiters.Remove(w);
                giveComport = old;
            }
        }

        /// <summary>
        /// sends next() and hands every following frame of id to onframe until it returns true;
        /// after silence the request is sent again (next() may resume), at most retries times
        /// </summary>
        bool collect(Func<object> next, MAVLink.MAVLINK_MSG_ID id, Func<byte[], bool> onframe, int retries, int silence)
        {
            // done and last are shared between the handler and the loop below. The handler stops
            // passing frames once onframe returns true, and resets the silence timer on each
            // vehicle frame of id.
            bool done = false;
            DateTime last = DateTime.Now;
            // The handler only records progress; the send and read loop below decides when to give
            // up.
            var sub = SubscribeToPacketType(id, f =>
            {
                if (!done && f[3] != gcssysid)
                {
                    last = DateTime.Now;
                    done = onframe(f);
                }
                return true;
            });
            bool old = giveComport;
            giveComport = true;
            try
            {
                // Each round sends next(), so a builder that looks at what arrived can ask only
                // for what is still missing.
                for (int a = 0; a < retries && !done; a++)
                {
                    sendPacket(next());
                    last = DateTime.Now;
                    // Silence counts from the last accepted frame, so a long transfer goes on as
                    // long as frames keep arriving; for example with silence 1500, 1.5 s without
                    // one starts the next round.
                    while (!done && DateTime.Now - last < TimeSpan.FromMilliseconds(silence))
                    {
                        if (BaseStream == null || !BaseStream.IsOpen)
                            throw new IOException("port closed");
                        readPacket();
                    }
                }
                return done;
            }
            finally
            {
                UnSubscribeToPacketType(sub);
                giveComport = old;
            }
        }

        /// <summary>
        /// Names are fixed-size, zero-padded ASCII fields; the text is cut at the first NUL, and a
        /// name that fills the whole field has none.
        /// </summary>
        static string GetString(byte[] text)
        {
            string s = Encoding.ASCII.GetString(text);
            int end = s.IndexOf('\0');
            return end >= 0 ? s.Substring(0, end) : s;
        }

        /// <summary>
        /// Builds the 16-byte zero-padded name field; longer names are cut to 16 bytes.
        /// </summary>
        static byte[] ParamId(string name)
        {
            byte[] id = new byte[16];
            byte[] b = Encoding.ASCII.GetBytes(name);
            Array.Copy(b, id, Math.Min(16, b.Length));
            return id;
        }

        #endregion

        /// <summary>the station's heartbeat: type 6 = ground control station, autopilot 8 = none</summary>
        public static readonly MAVLink.mavlink_heartbeat_t GcsHeartbeat = new MAVLink.mavlink_heartbeat_t() { type = 6, autopilot = 8, mavlink_version = 3 };

        /// <summary>
        /// Returns an empty array instead of throwing, which Open's three-try loop depends on.
        /// </summary>
        public byte[] getHeartBeat()
        {
            try
            {
                // the station's own heartbeat first: a UDP link has no address to answer before it hears one
                return request(GcsHeartbeat, f => f[5] == (byte)MAVLink.MAVLINK_MSG_ID.HEARTBEAT, 1, 2200);
            }
            catch (Exception ex)
            {
                log.Info("no heartbeat: " + ex.Message);
                return new byte[0];
            }
        }

        #region params

        public void getParamList()
        {
            // The first round asks for the full list. Once any PARAM_VALUE has given the total,
            // each later round asks for the lowest index not yet received. Completion is the count
            // of distinct indexes reaching param_count. It allows 19 rounds with 1.5 s of silence
            // each.
            OnProgress(-1, MAVLinkT.GettingParams);
            var got = new HashSet<int>();
            int total = -1;
            bool done = collect(() =>
            {
                if (total < 0)
                    return new MAVLink.mavlink_param_request_list_t { target_system = MAV.sysid, target_component = MAV.compid };
                int missing = 0;
                // For example, with indexes {0, 1, 2, 4} received, this stops at 3.
                while (got.Contains(missing))
                    missing++;
                // An empty name with an index asks for that parameter by position.
                return new MAVLink.mavlink_param_request_read_t { target_system = MAV.sysid, target_component = MAV.compid, param_id = new byte[16], param_index = (short)missing };
            }, MAVLink.MAVLINK_MSG_ID.PARAM_VALUE, f =>
            {
                var pv = f.ByteArrayToStructure<MAVLink.mavlink_param_value_t>();
                // Each frame carries param_count, so the total is known after the first answer.
                total = pv.param_count;
                got.Add(pv.param_index);
                // Progress as a percentage; for example 50 of 200 gives 25. Max guards against a
                // total of 0.
                OnProgress(got.Count * 100 / Math.Max(1, total), string.Format(MAVLinkT.GettingParamsD, got.Count, total));
                return got.Count >= total;
            }, 3 + 16, 1500);
            if (!done)
                throw new TimeoutException(string.Format(MAVLinkT.GettingParamsD, got.Count, total));
            OnProgress(100, MAVLinkT.Done);
        }

        /// <summary>reads one parameter from the vehicle; throws when the vehicle does not know it</summary>
        public float GetParam(string name)
        {
            // An index of -1 asks by name. The answer is matched by name, so replies about other
            // parameters are ignored. handlePacket also caches the value. A vehicle that does not
            // answer causes TimeoutException after three tries.
            var req = new MAVLink.mavlink_param_request_read_t { target_system = MAV.sysid, target_component = MAV.compid, param_id = ParamId(name), param_index = -1 };
            byte[] frame = request(req, f => f[5] == (byte)MAVLink.MAVLINK_MSG_ID.PARAM_VALUE && GetString(f.ByteArrayToStructure<MAVLink.mavlink_param_value_t>().param_id) == name);
            float value = frame.ByteArrayToStructure<MAVLink.mavlink_param_value_t>().param_value;
            log.Info(string.Format(MAVLinkT.Gotparam, name));
            return value;
        }

        /// <summary>
        /// writes a parameter the vehicle has (false for an unknown name); an unchanged value is only
        /// resent with force. save2cfg asks the vehicle to keep it in its stored configuration
        /// (bit 0x80 of param_type).
        /// </summary>
        public bool setParam(string name, float value, bool force = false, bool save2cfg = false)
        {
            // Only names already in MAV.param are written; getParamList, GetParam or any
            // PARAM_VALUE fills it.
            if (!MAV.param.ContainsKey(name))
            {
                log.Warn("setParam: unknown parameter " + name);
                return false;
            }
            // Skips the exchange when the cached value is already equal, unless forced.
            if (!force && (float)MAV.param[name] == value)
                return true;
            var set = new MAVLink.mavlink_param_set_t
            {
                target_system = MAV.sysid,
                target_component = MAV.compid,
                param_id = ParamId(name),
                param_value = value,
                param_type = (byte)(9 | (save2cfg ? 0x80 : 0)),
            };
            // The vehicle answers a set with PARAM_VALUE for that name, so the echoed value shows
            // what it kept.
            byte[] frame = request(set, f => f[5] == (byte)MAVLink.MAVLINK_MSG_ID.PARAM_VALUE && GetString(f.ByteArrayToStructure<MAVLink.mavlink_param_value_t>().param_id) == name);
            // Exact float comparison: true only if the echoed value is exactly the value sent.
            return frame.ByteArrayToStructure<MAVLink.mavlink_param_value_t>().param_value == value;
        }

        #endregion

        #region mission

        static Locationwp ToLocationwp(MAVLink.mavlink_mission_item_t wp)
        {
            // The mission frame goes into options and x, y, z become lat, lng and alt.
            return new Locationwp { id = wp.command, options = wp.frame, p1 = wp.param1, p2 = wp.param2, p3 = wp.param3, p4 = wp.param4, lat = wp.x, lng = wp.y, alt = wp.z };
        }

        public int getWPCount()
        {
            var req = new MAVLink.mavlink_mission_request_list_t { target_system = MAV.sysid, target_component = MAV.compid };
            // Any MISSION_COUNT answers; the count is the number of items the vehicle holds.
            byte[] frame = request(req, f => f[5] == (byte)MAVLink.MAVLINK_MSG_ID.MISSION_COUNT);
            return frame.ByteArrayToStructure<MAVLink.mavlink_mission_count_t>().count;
        }

        public Locationwp getWP(ushort index)
        {
            var req = new MAVLink.mavlink_mission_request_t { target_system = MAV.sysid, target_component = MAV.compid, seq = index };
            // Matching on seq ignores items for other indexes that may still be arriving.
            byte[] frame = request(req, f => f[5] == (byte)MAVLink.MAVLINK_MSG_ID.MISSION_ITEM && f.ByteArrayToStructure<MAVLink.mavlink_mission_item_t>().seq == index);
            return ToLocationwp(frame.ByteArrayToStructure<MAVLink.mavlink_mission_item_t>());
        }

        /// <summary>sends one mission item; the vehicle acknowledges each item with MISSION_ACK</summary>
        public MAVLink.MAV_MISSION_RESULT setWP(Locationwp loc, ushort index, MAVLink.MAV_FRAME frame, byte current = 0, byte autocontinue = 1)
        {
            // Latitude and longitude go into single-precision x and y. Any MISSION_ACK answers,
            // whatever item it refers to. Only an accepted item is copied into MAV.wps.
            var item = new MAVLink.mavlink_mission_item_t
            {
                target_system = MAV.sysid,
                target_component = MAV.compid,
                seq = index,
                frame = (byte)frame,
                command = loc.id,
                current = current,
                autocontinue = autocontinue,
                param1 = loc.p1,
                param2 = loc.p2,
                param3 = loc.p3,
                param4 = loc.p4,
                x = (float)loc.lat,
                y = (float)loc.lng,
                z = loc.alt,
            };
            byte[] ack = request(item, f => f[5] == (byte)MAVLink.MAVLINK_MSG_ID.MISSION_ACK);
            var result = (MAVLink.MAV_MISSION_RESULT)ack.ByteArrayToStructure<MAVLink.mavlink_mission_ack_t>().type;
            if (result == MAVLink.MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED)
                MAV.wps[index] = loc;
            return result;
        }

        /// <summary>ends a mission transfer</summary>
        public void setWPACK()
        {
            // Sent once; no answer is awaited.
            sendPacket(new MAVLink.mavlink_mission_ack_t { target_system = MAV.sysid, target_component = MAV.compid, type = (byte)MAVLink.MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED });
        }

        public void setWPCurrent(ushort index)
        {
            var req = new MAVLink.mavlink_mission_set_current_t { target_system = MAV.sysid, target_component = MAV.compid, seq = index };
            // Waits until the vehicle reports the new current item; the frame itself is not used.
            request(req, f => f[5] == (byte)MAVLink.MAVLINK_MSG_ID.MISSION_CURRENT && f.ByteArrayToStructure<MAVLink.mavlink_mission_current_t>().seq == index);
        }

        #endregion

        #region commands

        /// <summary>sets the flight mode by its "中文|English" name (either half is enough)</summary>
        public void setMode(string modein)
        {
            // Each modeNames value is expected to hold two names joined by '|', since parts[1] is
            // read. The input may be the whole pair, or a single name matched against either half.
            // For example "loiter" matches the second half case-insensitively. The mode number
            // sent is the dictionary key.
            int num = -1;
            foreach (var kvp in CurrentState.modeNames)
            {
                string[] parts = kvp.Value.Split('|');
                string[] inparts = modein.Split('|');
                if (kvp.Value == modein || string.Equals(parts[1], inparts[inparts.Length - 1].Trim(), StringComparison.OrdinalIgnoreCase) || parts[0] == inparts[0].Trim())
                {
                    num = kvp.Key;
                    break;
                }
            }
            if (num < 0)
                throw new ArgumentException("unknown mode " + modein);
            var sm = new MAVLink.mavlink_set_mode_t { target_system = MAV.sysid, base_mode = (byte)MAVLink.MAV_MODE_FLAG.CUSTOM_MODE_ENABLED, custom_mode = (uint)num };
            // The answer is COMMAND_ACK whose command field holds the SET_MODE message id.
            byte[] ack = request(sm, f => f[5] == (byte)MAVLink.MAVLINK_MSG_ID.COMMAND_ACK && f.ByteArrayToStructure<MAVLink.mavlink_command_ack_t>().command == (ushort)MAVLink.MAVLINK_MSG_ID.SET_MODE);
            var result = (MAVLink.MAV_RESULT)ack.ByteArrayToStructure<MAVLink.mavlink_command_ack_t>().result;
            // Any result other than ACCEPTED is raised as an exception naming the result.
            if (result != MAVLink.MAV_RESULT.ACCEPTED)
                throw new Exception("setMode " + modein + ": " + result);
        }

        MAVLink.MAV_RESULT doCommand(MAVLink.MAV_CMD cmd, float p1, float p2 = 0, float p3 = 0, float p4 = 0, float p5 = 0, float p6 = 0, float p7 = 0)
        {
            // target_system is left at 0, so sendCommand fills in the vehicle ids.
            var cl = new MAVLink.mavlink_command_long_t { command = (ushort)cmd, param1 = p1, param2 = p2, param3 = p3, param4 = p4, param5 = p5, param6 = p6, param7 = p7 };
            return sendCommand(cl);
        }

        MAVLink.MAV_RESULT sendCommand(MAVLink.mavlink_command_long_t cl)
        {
            // A caller-given target_system is kept together with its component; 0 means the
            // current vehicle.
            if (cl.target_system == 0)
            {
                cl.target_system = MAV.sysid;
                cl.target_component = MAV.compid;
            }
            ushort cmd = cl.command;
            // The ack is matched by command number, so acks for other commands do not end the
            // wait.
            byte[] ack = request(cl, f => f[5] == (byte)MAVLink.MAVLINK_MSG_ID.COMMAND_ACK && f.ByteArrayToStructure<MAVLink.mavlink_command_ack_t>().command == cmd);
            return (MAVLink.MAV_RESULT)ack.ByteArrayToStructure<MAVLink.mavlink_command_ack_t>().result;
        }

        public bool send_command_long(MAVLink.mavlink_command_long_t cmd)
        {
            // Any result other than ACCEPTED gives false; no answer throws TimeoutException.
            return sendCommand(cmd) == MAVLink.MAV_RESULT.ACCEPTED;
        }

        /// <summary>arms or disarms (force skips the vehicle's checks); err is the vehicle's reason on refusal</summary>
        public bool doArmDisarm_report(bool arm, out string err, int force = 0)
        {
            // Keeps the text of the most recent STATUSTEXT seen during the command and uses it as
            // the refusal reason. If none arrives, the result name is used. force non-zero puts
            // 21196 in param2. The subscription is removed even when the command times out.
            string text = null;
            var sub = SubscribeToPacketType(MAVLink.MAVLINK_MSG_ID.STATUSTEXT, f =>
            {
                text = GetString(f.ByteArrayToStructure<MAVLink.mavlink_statustext_t>().text);
                return true;
            });
            try
            {
                var result = doCommand(MAVLink.MAV_CMD.COMPONENT_ARM_DISARM, arm ? 1 : 0, force != 0 ? 21196 : 0);
                err = result == MAVLink.MAV_RESULT.ACCEPTED ? "" : (text ?? result.ToString());
                return result == MAVLink.MAV_RESULT.ACCEPTED;
            }
            finally
            {
                UnSubscribeToPacketType(sub);
            }
        }

        public bool doMotorTest(int motor, MAVLink.MOTOR_TEST_THROTTLE_TYPE thr_type, int throttle, int timeout, int motorcount = 0)
        {
            // Parameters in order: motor, throttle type, throttle, timeout, motor count.
            return doCommand(MAVLink.MAV_CMD.DO_MOTOR_TEST, motor, (float)thr_type, throttle, timeout, motorcount) == MAVLink.MAV_RESULT.ACCEPTED;
        }

        /// <summary>restarts the flight controller, into its bootloader if asked; the vehicle may not answer</summary>
        public void doReboot(bool bootloader)
        {
            // Sent without waiting, since the vehicle may restart before it can acknowledge;
            // param1 is 3 for the bootloader and 1 otherwise.
            sendPacket(new MAVLink.mavlink_command_long_t
            {
                target_system = MAV.sysid,
                target_component = MAV.compid,
                command = (ushort)MAVLink.MAV_CMD.PREFLIGHT_REBOOT_SHUTDOWN,
                param1 = bootloader ? 3 : 1,
            });
        }

        public void send_digicam_control()
        {
            // One shot; no answer is awaited.
            sendPacket(new MAVLink.mavlink_digicam_control_t { target_system = MAV.sysid, target_component = MAV.compid, shot = 1 });
        }

        public bool doShortCommand(MAVLink.MAV_SHORT_CMD cmd)
        {
            var d16 = new MAVLink.mavlink_data16_t { type = 2, data = new byte[16] };
            // The command number fills the first two data bytes in BitConverter's byte order.
            BitConverter.GetBytes((ushort)cmd).CopyTo(d16.data, 0);
            return send_data16(d16);
        }

        /// <summary>sends a data16 and waits for the vehicle's answer (type | 0x80, data[0] = MAV_RESULT)</summary>
        public bool send_data16(MAVLink.mavlink_data16_t packet)
        {
            // Byte 6 is the first payload byte and byte 7 the one after it, as read by the match.
            // For example, type 2 expects a reply of type 0x82. A result byte of 0 means success.
            byte type = (byte)(packet.type | 0x80);
            byte[] reply = request(packet, f => f[5] == (byte)MAVLink.MAVLINK_MSG_ID.DATA16 && f[6] == type);
            return reply[7] == 0;
        }

        byte data32(MAVLink.mavlink_data32_t packet, int retries)
        {
            byte type = (byte)(packet.type | 0x80);
            // Same reply scheme as send_data16, but the raw result byte is returned and the retry
            // count is chosen by the caller.
            byte[] reply = request(packet, f => f[5] == (byte)MAVLink.MAVLINK_MSG_ID.DATA32 && f[6] == type, retries);
            return reply[7];
        }

        public bool send_data32_report(MAVLink.mavlink_data32_t packet)
        {
            return data32(packet, 3) == 0;
        }

        public bool send_data32_report_without_retry(MAVLink.mavlink_data32_t packet)
        {
            return data32(packet, 1) == 0;
        }

        /// <summary>RTCM corrections go as GPS_RTCM_DATA (fragmented), other GNSS data as GPS_INJECT_DATA</summary>
        public void InjectGpsData(byte[] data, ushort length, bool rtcm_message = true)
        {
            // RTCM data is cut into 180-byte fragments. flags holds the fragmented bit, then the
            // fragment number shifted by 1, then the message sequence shifted by 3. For example,
            // 400 bytes with sequence 5 give 180, 180 and 40 bytes, the last with flags 1 | 4 | 40
            // = 45.
            if (BaseStream == null || !BaseStream.IsOpen)
                return;
            if (rtcm_message)
            {
                int frags = (length + 179) / 180;
                // All fragments of one message share the sequence; it advances once per message
                // and keeps its low 5 bits.
                byte seq = (byte)(rtcmseq++ & 0x1f);
                for (int a = 0; a < frags; a++)
                {
                    int len = Math.Min(180, length - a * 180);
                    var rtcm = new MAVLink.mavlink_gps_rtcm_data_t { flags = (byte)((frags > 1 ? 1 : 0) | (a << 1) | (seq << 3)), len = (byte)len, data = new byte[180] };
                    Array.Copy(data, a * 180, rtcm.data, 0, len);
                    sendPacket(rtcm);
                }
            }
            else
            {
                // Other data goes in 110-byte pieces with no fragment marks; for example 250 bytes
                // give 110, 110 and 30.
                for (int a = 0; a < length; a += 110)
                {
                    int len = Math.Min(110, length - a);
                    var inject = new MAVLink.mavlink_gps_inject_data_t { target_system = MAV.sysid, target_component = MAV.compid, len = (byte)len, data = new byte[110] };
                    Array.Copy(data, a, inject.data, 0, len);
                    sendPacket(inject);
                }
            }
        }
        /// <summary>
        /// Message counter for RTCM fragments, kept across calls.
        /// </summary>
        int rtcmseq;

        #endregion

        #region identity and version

        MAVLink.mavlink_autopilot_version_t getAutopilotVersion()
        {
            // param1 = 1 asks the vehicle to send AUTOPILOT_VERSION; without it TimeoutException
            // follows.
            var cl = new MAVLink.mavlink_command_long_t { target_system = MAV.sysid, target_component = MAV.compid, command = (ushort)MAVLink.MAV_CMD.REQUEST_AUTOPILOT_CAPABILITIES, param1 = 1 };
            return request(cl, f => f[5] == (byte)MAVLink.MAVLINK_MSG_ID.AUTOPILOT_VERSION).ByteArrayToStructure<MAVLink.mavlink_autopilot_version_t>();
        }

        /// <summary>flight_sw_version (major, minor, patch, type in the low byte); 0 when not read</summary>
        public uint get_firmware_version()
        {
            // Any failure, timeout included, is logged and read as 0.
            try
            {
                return getAutopilotVersion().flight_sw_version;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                return 0;
            }
        }

        /// <summary>major &lt;&lt; 56 | minor &lt;&lt; 48 | patch &lt;&lt; 32 | build (middleware_sw_version); 0 when not read</summary>
        public ulong get_firmware_version_with_date()
        {
            try
            {
                var v = getAutopilotVersion();
                uint fw = v.flight_sw_version;
                // Repacks the top three bytes of flight_sw_version; for example 0x04010300 gives 4
                // << 56 | 1 << 48 | 3 << 32 plus middleware_sw_version.
                return ((ulong)(fw >> 24) << 56) | ((ulong)((fw >> 16) & 0xff) << 48) | ((ulong)((fw >> 8) & 0xff) << 32) | v.middleware_sw_version;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                return 0;
            }
        }

        public uint get_firmware_board_version()
        {
            try
            {
                // Returns 0 when the version could not be read.
                return getAutopilotVersion().board_version;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                return 0;
            }
        }

        /// <summary>the FMU id is kept in the vehicle's SECRET_* parameters</summary>
        public bool getFmuId(ref char prophet, ref sbyte productVersion, ref char partCode, ref char partVersion, ref sbyte year, ref sbyte month, ref short serial, bool wait_forever)
        {
            // Reads seven parameters in turn. A timeout restarts the whole set while wait_forever
            // holds and the port is open, otherwise it returns false. Values already assigned stay
            // in the ref arguments. Other exceptions pass to the caller.
            while (true)
            {
                try
                {
                    prophet = (char)(int)GetParam("SECRET_PROPHET");
                    productVersion = (sbyte)GetParam("SECRET_PRO_VERN");
                    partCode = (char)(int)GetParam("SECRET_PART_CODE");
                    partVersion = (char)(int)GetParam("SECRET_PART_VER");
                    year = (sbyte)GetParam("SECRET_YEARS");
                    month = (sbyte)GetParam("SECRET_MONTHS");
                    serial = (short)GetParam("SECRET_S_NUM");
                    return true;
                }
                catch (TimeoutException ex)
                {
                    log.Error(ex);
                    if (!wait_forever || BaseStream == null || !BaseStream.IsOpen)
                        return false;
                }
            }
        }

        public void setFmuId(char prophet, sbyte productVersion, char partCode, char partVersion, sbyte year, sbyte month, short serial)
        {
            // Characters become their code points as floats; for example 'A' is written as 65.
            var values = new[]
            {
                new KeyValuePair<string, float>("SECRET_PROPHET", prophet),
                new KeyValuePair<string, float>("SECRET_PRO_VERN", productVersion),
                new KeyValuePair<string, float>("SECRET_PART_CODE", partCode),
                new KeyValuePair<string, float>("SECRET_PART_VER", partVersion),
                new KeyValuePair<string, float>("SECRET_YEARS", year),
                new KeyValuePair<string, float>("SECRET_MONTHS", month),
                new KeyValuePair<string, float>("SECRET_S_NUM", serial),
            };
            foreach (var kvp in values)
            {
                // setParam refuses names not in the cache, so missing ones are read first.
                if (!MAV.param.ContainsKey(kvp.Key))
                    GetParam(kvp.Key);
                // Written with force and save2cfg. The first failure throws, and names written
                // before it stay changed.
                if (!setParam(kvp.Key, kvp.Value, true, true))
                    throw new Exception("setFmuId: " + kvp.Key + " not written");
            }
        }

        /// <summary>the serial code is the hardware uid of AUTOPILOT_VERSION</summary>
        public bool getSNcode(ref string sn, bool wait_forever)
        {
            // A timeout repeats the request only while wait_forever holds and the port is open.
            while (true)
            {
                try
                {
                    ulong uid = getAutopilotVersion().uid;
                    // The uid is formatted as 16 upper-case hex digits; for example 0x1234 gives
                    // "0000000000001234", and 0 gives an empty string but still returns true.
                    sn = uid == 0 ? "" : uid.ToString("X16");
                    return true;
                }
                catch (TimeoutException ex)
                {
                    log.Error(ex);
                    if (!wait_forever || BaseStream == null || !BaseStream.IsOpen)
                        return false;
                }
            }
        }

        /// <summary>sends the authorisation code (data32 type 12); returns the vehicle's result (0 accepted)</summary>
        public int setAuthCode(string code, byte len, bool wait_forever)
        {
            // data[0] carries len, and the code follows from data[1]. At most 31 bytes, the code's
            // length or len are copied, whichever is least; for example "ABCDEF" with len 4 copies
            // "ABCD". A timeout is rethrown unless waiting forever on an open port.
            var d32 = new MAVLink.mavlink_data32_t { type = 12, data = new byte[32] };
            d32.data[0] = len;
            byte[] b = Encoding.ASCII.GetBytes(code);
            Array.Copy(b, 0, d32.data, 1, Math.Min(31, Math.Min(b.Length, (int)len)));
            while (true)
            {
                try
                {
                    return data32(d32, 3);
                }
                catch (TimeoutException)
                {
                    if (!wait_forever || BaseStream == null || !BaseStream.IsOpen)
                        throw;
                }
            }
        }

        #endregion

        #region logs

        /// <summary>asks for the log folders (data16 type 10); the vehicle names them in STATUSTEXTs</summary>
        public string[] GetBinLogDirectoryReport()
        {
            // data[0] = 1 with type 10 asks for the folder list.
            var d16 = new MAVLink.mavlink_data16_t { type = 10, data = new byte[16] };
            d16.data[0] = 1;
            var list = new List<string>();
            var regex = new Regex("[0-9]{4}-[0-9]{2}-[0-9]{2}");
            // Up to three rounds until any name has been found.
            for (int a = 0; a < 3 && list.Count == 0; a++)
            {
                // onframe returns false, so collect never finishes early: it takes every
                // STATUSTEXT until 1 s of silence. Each text is scanned for yyyy-mm-dd names, and
                // a name reported twice appears twice.
                collect(() => d16, MAVLink.MAVLINK_MSG_ID.STATUSTEXT, f =>
                {
                    foreach (Match m in regex.Matches(GetString(f.ByteArrayToStructure<MAVLink.mavlink_statustext_t>().text)))
                        list.Add(m.Value);
                    return false;
                }, 1, 1000);
            }
            if (list.Count == 0)
                throw new TimeoutException("no log folders reported");
            return list.ToArray();
        }

        void selectLogDir(string dir)
        {
            var d16 = new MAVLink.mavlink_data16_t { type = 11, data = new byte[16] };
            byte[] b = Encoding.ASCII.GetBytes(dir);
            // The folder name fills the data field and is cut to 16 bytes; a refusal or no answer
            // throws.
            Array.Copy(b, d16.data, Math.Min(16, b.Length));
            if (!send_data16(d16))
                throw new Exception("log folder not selected: " + dir);
        }

        /// <summary>lists the logs (of folder dir when given)</summary>
        public List<MAVLink.mavlink_log_entry_t> GetLogListReport(MAVLink.MAV_LOG_REQUEST_CMD cmd, string dir)
        {
            // Entries are keyed by id, so resent entries replace earlier ones and the list comes
            // back sorted by id.
            if (dir != null)
                selectLogDir(dir);
            var entries = new SortedDictionary<ushort, MAVLink.mavlink_log_entry_t>();
            bool done = collect(() => new MAVLink.mavlink_log_request_list_t { target_system = MAV.sysid, target_component = MAV.compid, start = 0, end = 0xffff, cmd = (byte)cmd },
                MAVLink.MAVLINK_MSG_ID.LOG_ENTRY, f =>
                {
                    var entry = f.ByteArrayToStructure<MAVLink.mavlink_log_entry_t>();
                    // num_logs of 0 means no logs: nothing is stored and 0 >= 0 completes with an
                    // empty list.
                    if (entry.num_logs > 0)
                        entries[entry.id] = entry;
                    // Done once distinct ids reach the count the vehicle reports.
                    return entries.Count >= entry.num_logs;
                }, 3, 1500);
            if (!done)
                throw new TimeoutException("log list incomplete");
            return new List<MAVLink.mavlink_log_entry_t>(entries.Values);
        }

        /// <summary>downloads log no (of folder dir when given); Progress reports the bytes received</summary>
        public MemoryStream GetLog(MAVLink.MAV_LOG_REQUEST_CMD cmd, ushort no, string dir = null)
        {
            if (dir != null)
                selectLogDir(dir);
            var ms = new MemoryStream();
            // Offset of the next byte wanted; each resend asks from here, so a stalled download
            // resumes rather than restarting.
            uint expected = 0;
            bool done = collect(() => new MAVLink.mavlink_log_request_data_t { target_system = MAV.sysid, target_component = MAV.compid, id = no, ofs = expected, count = 0xffffffff, cmd = (byte)cmd },
                MAVLink.MAVLINK_MSG_ID.LOG_DATA, f =>
                {
                    var data = f.ByteArrayToStructure<MAVLink.mavlink_log_data_t>();
                    // Data for another log, or at any other offset, is ignored, so duplicates and
                    // out-of-order frames cannot corrupt the stream.
                    if (data.id != no || data.ofs != expected)
                        return false;
                    ms.Write(data.data, 0, data.count);
                    expected += data.count;
                    OnProgress((int)expected, "log " + no + " " + expected);
                    // A short frame marks the end. For example, 200 bytes arrive as 90, 90 and 20,
                    // ending at 20. A size that is a multiple of 90 ends only on a later frame
                    // with fewer than 90 bytes, such as 0.
                    return data.count < 90;
                }, 5, 1500);
            if (!done)
                throw new TimeoutException("log " + no + " incomplete at " + expected);
            // Rewound so the caller reads from the start.
            ms.Position = 0;
            return ms;
        }

        public void LogReguestEnd()
        {
            // Sent without waiting for an answer.
            sendPacket(new MAVLink.mavlink_log_request_end_t { target_system = MAV.sysid, target_component = MAV.compid });
        }

        public void EraseLog()
        {
            // Sent without waiting for an answer.
            sendPacket(new MAVLink.mavlink_log_erase_t { target_system = MAV.sysid, target_component = MAV.compid });
        }

        #endregion
    }
}
