/*
 * Turns a text DataFlash log into a KML line. processLine is fed one line at a time: it learns
 * column names from FMT lines and appends a [lat, lng, alt] point for each usable GPS line.
 * writeKML then writes every collected point. The FMT line for GPS has to come before the GPS
 * lines, because GPS lines seen while no GPS format is known are dropped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace UAV.Log
{
    /// <summary>
    /// Collects the GPS track of a text DataFlash log (FMT lines name the columns) and writes it as
    /// a KML path.
    /// </summary>
    public class LogOutput
    {
        /// <summary>
        /// Column names per message name; a later FMT for the same name replaces the earlier list.
        /// </summary>
        readonly Dictionary<string, List<string>> labels = new Dictionary<string, List<string>>();
        readonly List<double[]> track = new List<double[]>();

        public LogOutput()
        {
        }

        public void processLine(string line)
        {
            if (string.IsNullOrEmpty(line))
                return;
            // Field k of a data line sits at items[k + 1] because items[0] is the message name;
            // e.g. with GPS columns Status,TimeMS,Lat the latitude is items[3].
            string[] items = line.Split(',');
            for (int i = 0; i < items.Length; i++)
                items[i] = items[i].Trim();

            if (items[0] == "FMT" && items.Length >= 6)
            {
                // FMT, type, length, name, format, label1,label2,...
                var cols = new List<string>();
                for (int i = 5; i < items.Length; i++)
                    cols.Add(items[i]);
                labels[items[3]] = cols;
                return;
            }

            List<string> names;
            if (items[0] != "GPS" || !labels.TryGetValue("GPS", out names))
                return;

            // The indices are looked up again for every GPS line, so they always follow the latest
            // GPS FMT.
            int ilat = names.IndexOf("Lat"), ilng = names.IndexOf("Lng"), ialt = names.IndexOf("Alt");
            int istatus = names.IndexOf("Status");
            // A line too short to hold both Lat and Lng is dropped, while Alt and Status are
            // optional.
            if (ilat < 0 || ilng < 0 || Math.Max(ilat, ilng) + 1 >= items.Length)
                return;

            double status, lat, lng, alt = 0;
            // A Status that parses to below 3 drops the point; a missing or unparsable Status
            // keeps it.
            if (istatus >= 0 && istatus + 1 < items.Length && double.TryParse(items[istatus + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out status) && status < 3)
                return;
            // An unparsable coordinate or a position of exactly 0,0 adds no point.
            if (!double.TryParse(items[ilat + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out lat) ||
                !double.TryParse(items[ilng + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out lng) ||
                (lat == 0 && lng == 0))
                return;
            // An absent Alt leaves 0, and so does an unparsable one, because TryParse writes 0 on
            // failure.
            if (ialt >= 0 && ialt + 1 < items.Length)
                double.TryParse(items[ialt + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out alt);

            track.Add(new[] { lat, lng, alt });
        }

        public void writeKML(string filename)
        {
            // UTF-8 without a byte-order mark.
            var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (var w = XmlWriter.Create(filename, settings))
            {
                w.WriteStartElement("kml", "http://www.opengis.net/kml/2.2");
                w.WriteStartElement("Document");
                w.WriteElementString("name", System.IO.Path.GetFileNameWithoutExtension(filename));
                w.WriteStartElement("Placemark");
                w.WriteElementString("name", "GPS");
                w.WriteStartElement("LineString");
                w.WriteElementString("altitudeMode", "absolute");
                var sb = new StringBuilder();
                // KML wants lng,lat,alt per point with spaces between points; TrimEnd drops the
                // last space, and an empty track gives an empty coordinates element.
                foreach (var p in track)
                    sb.Append(p[1].ToString(CultureInfo.InvariantCulture)).Append(',')
                        .Append(p[0].ToString(CultureInfo.InvariantCulture)).Append(',')
                        .Append(p[2].ToString(CultureInfo.InvariantCulture)).Append(' ');
                w.WriteElementString("coordinates", sb.ToString().TrimEnd());
                // These four calls close LineString, Placemark, Document and kml, in that order.
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndElement();
            }
        }
    }
}
