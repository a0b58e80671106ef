/*
 * Keeps the list of survey camera models. User entries are read from and written back to an XML
 * file beside the program, and built-in entries are parsed from an embedded XML string. Every
 * public call takes the same lock and reads the user file afresh through ReadUser, so nothing is
 * cached between calls. Changes rewrite the whole file with Write. Find searches user entries
 * before built-in ones, which lets a user camera hide a built-in one of the same name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace UAV
{
    /// <summary>
    /// Survey cameras: the user's cameras live in cameras.xml next to the program
    /// (&lt;Cameras&gt;&lt;Camera&gt;&lt;name/&gt;&lt;flen/&gt;&lt;imgh/&gt;&lt;imgw/&gt;&lt;senh/&gt;&lt;senw/&gt;&lt;/Camera&gt;…,
    /// en-US numbers), the built-in models in XmlContent.XmlCamera. A user camera hides a built-in
    /// one of the same name.
    /// </summary>
    public static class AerialCameras
    {
        /// <summary>
        /// Numbers are parsed and written with en-US formatting, so the file reads the same under
        /// any machine culture; 4.5 is stored as "4.5", never "4,5".
        /// </summary>
        static readonly CultureInfo en = new CultureInfo("en-US");
        static readonly object locker = new object();

        static string FilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cameras.xml"); }
        }

        public static void AddOrReplace(string name, float focalLen, float imgW, float imgH, float senW, float senH)
        {
            lock (locker)
            {
                List<camerainfo> cameras = ReadUser();
                // Removing before adding turns this into a replace, and the new entry goes to the
                // end of the list.
                cameras.RemoveAll(c => c.name == name);
                cameras.Add(new camerainfo { name = name, focallen = focalLen, imagewidth = imgW, imageheight = imgH, sensorwidth = senW, sensorheight = senH });
                Write(cameras);
            }
        }

        /// <summary>
        /// Returns an empty camerainfo (name null) when no camera has this name.
        /// </summary>
        public static camerainfo Find(string name)
        {
            lock (locker)
            {
                foreach (camerainfo c in ReadUser())
                    if (c.name == name)
                        return c;
                foreach (camerainfo c in Parse(XmlContent.XmlCamera))
                    if (c.name == name)
                        return c;
                return new camerainfo();
            }
        }

        public static void Remove(string name)
        {
            lock (locker)
            {
                List<camerainfo> cameras = ReadUser();
                // RemoveAll returns how many entries it removed, so an unknown name leaves the
                // file untouched.
                if (cameras.RemoveAll(c => c.name == name) > 0)
                    Write(cameras);
            }
        }

        static List<camerainfo> ReadUser()
        {
            // A missing file means no user cameras, not an error.
            return File.Exists(FilePath) ? Parse(File.ReadAllText(FilePath)) : new List<camerainfo>();
        }

        static List<camerainfo> Parse(string xmlText)
        {
            List<camerainfo> list = new List<camerainfo>();
            XmlDocument doc = new XmlDocument();
            // Malformed text throws XmlException, which reaches the caller of the public method.
            doc.LoadXml(xmlText);
            foreach (XmlElement e in doc.GetElementsByTagName("Camera"))
            {
                // A missing name element gives a null name, and a missing number element gives 0
                // through Number.
                list.Add(new camerainfo
                {
                    name = e["name"]?.InnerText,
                    focallen = Number(e, "flen"),
                    imagewidth = Number(e, "imgw"),
                    imageheight = Number(e, "imgh"),
                    sensorwidth = Number(e, "senw"),
                    sensorheight = Number(e, "senh")
                });
            }
            return list;
        }

        static float Number(XmlElement camera, string tag)
        {
            XmlElement e = camera[tag];
            // float.Parse throws FormatException when the text is not an en-US number.
            return e == null ? 0 : float.Parse(e.InnerText, en);
        }

        static void Write(List<camerainfo> cameras)
        {
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
            using (XmlWriter w = XmlWriter.Create(FilePath, settings))
            {
                w.WriteStartElement("Cameras");
                foreach (camerainfo c in cameras)
                {
                    w.WriteStartElement("Camera");
                    // Height is written before width here; Parse looks tags up by name, so their
                    // order does not matter when reading.
                    w.WriteElementString("name", c.name);
                    w.WriteElementString("flen", c.focallen.ToString(en));
                    w.WriteElementString("imgh", c.imageheight.ToString(en));
                    w.WriteElementString("imgw", c.imagewidth.ToString(en));
                    w.WriteElementString("senh", c.sensorheight.ToString(en));
                    w.WriteElementString("senw", c.sensorwidth.ToString(en));
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }
    }
}
