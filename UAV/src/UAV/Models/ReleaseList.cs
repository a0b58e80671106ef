using System;
using System.Xml;

namespace UAV
{
    /// <summary>
    /// The release manifest UAVReleaseList.xml shared with the updater:
    /// &lt;ReleaseList&gt;&lt;ProductType/&gt;&lt;ReleaseVersion&gt;a.b.c.d&lt;/ReleaseVersion&gt;&lt;UpdateDescription/&gt;…&lt;/ReleaseList&gt;.
    /// The three values are taken from the first element of that name anywhere in the file.
    /// </summary>
    public class ReleaseList
    {
        public string ProductType { get; private set; }
        public string ReleaseVersion { get; private set; }
        public string UpdateDescription { get; private set; }

        public ReleaseList(string xmlPath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlPath);
            ProductType = Text(doc, "ProductType");
            ReleaseVersion = Text(doc, "ReleaseVersion");
            UpdateDescription = Text(doc, "UpdateDescription");
        }

        /// <summary>
        /// Compares the versions part by part as numbers: below 0 when other is newer, 0 when
        /// equal, above 0 when this one is newer. Missing parts count as 0.
        /// </summary>
        public int Compare(ReleaseList other)
        {
            string[] a = (ReleaseVersion ?? "").Split('.');
            string[] b = (other.ReleaseVersion ?? "").Split('.');
            for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
            {
                long x = i < a.Length && a[i].Trim() != "" ? long.Parse(a[i]) : 0;
                long y = i < b.Length && b[i].Trim() != "" ? long.Parse(b[i]) : 0;
                if (x != y)
                    return x < y ? -1 : 1;
            }
            return 0;
        }

        static string Text(XmlDocument doc, string name)
        {
            XmlNodeList nodes = doc.GetElementsByTagName(name);
            return nodes.Count > 0 ? nodes[0].InnerText.Trim() : null;
        }
    }
}
