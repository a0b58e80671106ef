/*
 * Parses an airports CSV with a small quote-aware splitter and locates the columns from the
 * header. Elevation is converted from feet, and each row goes to AddAirport. AddAirport appends to
 * one shared list under a lock and drops near duplicates when checkdups is set. Outside code sees
 * only the count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UAV.Utilities
{
    /// <summary>
    /// Airports read from an OurAirports airports.csv; each is a PointLatLngAlt with the name in Tag
    /// and the elevation in metres.
    /// </summary>
    public static class Airports
    {
        /// <summary>
        /// Every access locks on the list itself.
        /// </summary>
        static readonly List<PointLatLngAlt> airports = new List<PointLatLngAlt>();

        /// <summary>
        /// When set, an airport closer than 1 km to one already held is not added again.
        /// </summary>
        public static bool checkdups { get; set; }

        public static int GetAirportCount
        {
            get
            {
                lock (airports)
                    return airports.Count;
            }
        }

        /// <summary>
        /// Columns are found by the header names name, latitude_deg, longitude_deg and elevation_ft.
        /// </summary>
        public static void ReadOurairports(string fn)
        {
            using (var sr = new StreamReader(fn))
            {
                // For an empty file the header is one empty field, so the column check below
                // throws FormatException.
                List<string> header = SplitCsv(sr.ReadLine() ?? "");
                int iname = header.IndexOf("name");
                int ilat = header.IndexOf("latitude_deg");
                int ilng = header.IndexOf("longitude_deg");
                int ielev = header.IndexOf("elevation_ft");
                // Elevation is optional; without its column every airport gets 0.
                if (iname < 0 || ilat < 0 || ilng < 0)
                    throw new FormatException("not an OurAirports csv: " + fn);

                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    List<string> f = SplitCsv(line);
                    double lat, lng, elev = 0;
                    // Rows with too few fields or unparsable coordinates are skipped without
                    // notice. Invariant culture keeps a dot as the decimal sign whatever the
                    // system locale.
                    if (f.Count <= Math.Max(ilat, ilng) ||
                        !double.TryParse(f[ilat], NumberStyles.Float, CultureInfo.InvariantCulture, out lat) ||
                        !double.TryParse(f[ilng], NumberStyles.Float, CultureInfo.InvariantCulture, out lng))
                        continue;
                    // A failed parse leaves elev at 0, since TryParse sets its out value to 0 on
                    // failure.
                    if (ielev >= 0 && ielev < f.Count)
                        double.TryParse(f[ielev], NumberStyles.Float, CultureInfo.InvariantCulture, out elev);

                    // Feet to metres, e.g. 1000 ft becomes 304.8 m.
                    AddAirport(new PointLatLngAlt(lat, lng, elev * 0.3048, f[iname]));
                }
            }
        }

        static void AddAirport(PointLatLngAlt plla)
        {
            lock (airports)
            {
                // With checkdups set, each add scans every held airport, so loading n rows costs
                // on the order of n squared distance checks.
                if (checkdups && airports.Exists(a => a.GetDistance(plla) < 1000))
                    return;
                airports.Add(plla);
            }
        }

        /// <summary>
        /// Splits on commas outside double quotes. Quotes are dropped, and a doubled quote inside
        /// quotes yields one quote: a,"b,c","d""e" gives a | b,c | d"e.
        /// </summary>
        static List<string> SplitCsv(string line)
        {
            var ans = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        sb.Append('"');
                        i++;
                    }
                    else if (c == '"')
                        quoted = false;
                    else
                        sb.Append(c);
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',')
                {
                    ans.Add(sb.ToString());
                    sb.Clear();
                }
                else
                    sb.Append(c);
            }
            // The last field is always added, so an empty line gives one empty field and "a,"
            // gives two fields.
            ans.Add(sb.ToString());
            return ans;
        }
    }
}
