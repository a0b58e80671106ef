/*
 * Builds a KML document in memory and writes it to a file. The constructor creates the kml root
 * and a named Document, and every later element goes under that Document through Add, in the KML
 * namespace. Styles are found or created by id and kept before the first Placemark. AddLine and
 * AddPoint each append a Placemark whose styleUrl refers back to a style id. Save writes whatever
 * has been added so far.
 */
namespace UAV
{
    /// <summary>
    /// 多边形KML
    /// </summary>
    public enum KmlType
    {
        OpenRoute,//打开效果
        CloseRoute,//闭合效果
        Fill,//填充效果
        CloseRouteAndFill//闭合+填充
    }

    #region delegate
    /// <summary>
    /// 进度条委托
    /// </summary>
    /// <param name="progress"></param>
    /// <param name="status"></param>
    public delegate void ProgressEventHandler(int progress, string status);
    #endregion delegate



    public enum LogListType
    {
        NONE,
        POS,
        BIN
    }

    /// <summary>
    /// Member names are written as they stand into the KML altitudeMode element by AddLine and
    /// AddPoint, so they must keep KML's exact spelling and casing.
    /// </summary>
    public enum altitudeMode
    {
        clampedToGround,
        relativeToGround,
        absolute
    }

}

namespace UAV
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml;
    using UAV.Utilities;

    /// <summary>
    /// Builds a KML 2.2 document of styles, lines and points and saves it. Colours are KML's
    /// aabbggrr hex (a leading '#' is dropped); coordinates are written "lng,lat,alt".
    /// </summary>
    public class KmlDocument
    {
        const string KmlNs = "http://www.opengis.net/kml/2.2";
        readonly XmlDocument xml = new XmlDocument();
        readonly XmlElement document;

        public KmlDocument(string docName)
        {
            xml.AppendChild(xml.CreateXmlDeclaration("1.0", "UTF-8", null));
            XmlElement kml = xml.CreateElement("kml", KmlNs);
            xml.AppendChild(kml);
            document = Add(kml, "Document");
            Add(document, "name", docName);
        }

        /// <summary>
        /// Makes sure a Style with this id exists without adding any sub-style; calling it again
        /// with the same id reuses the existing element and adds nothing.
        /// </summary>
        public void CreateStyleNode(string id)
        {
            Style(id);
        }

        /// <summary>
        /// Each call appends another LineStyle to the id's Style, even if one is already there. A
        /// colour given as "#ff00ff00" is written as "ff00ff00"; width is copied as text unchecked.
        /// </summary>
        public void AddLineStyle(string id, string aabbggrr, string width)
        {
            XmlElement lineStyle = Add(Style(id), "LineStyle");
            Add(lineStyle, "color", aabbggrr.TrimStart('#'));
            Add(lineStyle, "width", width);
        }

        public void AddIconStyle(string id, string href)
        {
            XmlElement icon = Add(Add(Style(id), "IconStyle"), "Icon");
            Add(icon, "href", href);
        }

        /// <summary>
        /// Coordinates keep the list order and are separated by single spaces; an empty list gives
        /// an empty coordinates element.
        /// </summary>
        public void AddLine(List<PointLatLngAlt> points, string name, string styleId, altitudeMode mode)
        {
            XmlElement line = Add(Placemark(name, styleId), "LineString");
            Add(line, "altitudeMode", mode.ToString());
            List<string> coords = new List<string>();
            foreach (PointLatLngAlt p in points)
                coords.Add(Coordinate(p));
            Add(line, "coordinates", string.Join(" ", coords));
        }

        public void AddPoint(PointLatLngAlt point, string name, string styleId, altitudeMode mode)
        {
            XmlElement pt = Add(Placemark(name, styleId), "Point");
            Add(pt, "altitudeMode", mode.ToString());
            Add(pt, "coordinates", Coordinate(point));
        }

        public void Save(string path)
        {
            xml.Save(path);
        }

        /// <summary>
        /// A '#' is put in front of styleId, so callers pass the bare id used with the style
        /// methods; the style need not exist yet.
        /// </summary>
        XmlElement Placemark(string name, string styleId)
        {
            XmlElement placemark = Add(document, "Placemark");
            Add(placemark, "name", name);
            Add(placemark, "styleUrl", "#" + styleId);
            return placemark;
        }

        /// <summary>
        /// Styles stay ahead of the placemarks; an id used for the first time gets a new Style.
        /// </summary>
        XmlElement Style(string id)
        {
            foreach (XmlNode node in document.ChildNodes)
            {
                if (node is XmlElement e && e.LocalName == "Style" && e.GetAttribute("id") == id)
                    return e;
            }
            XmlElement style = xml.CreateElement("Style", KmlNs);
            style.SetAttribute("id", id);
            XmlNode firstPlacemark = null;
            foreach (XmlNode node in document.ChildNodes)
            {
                if (node.LocalName == "Placemark")
                {
                    firstPlacemark = node;
                    break;
                }
            }
            // With no Placemark yet, firstPlacemark is null and InsertBefore appends at the end,
            // so the style still ends up before any placemark added later.
            document.InsertBefore(style, firstPlacemark);
            return style;
        }

        XmlElement Add(XmlElement parent, string name, string text = null)
        {
            XmlElement e = xml.CreateElement(name, KmlNs);
            if (text != null)
                e.InnerText = text;
            parent.AppendChild(e);
            return e;
        }

        static string Coordinate(PointLatLngAlt p)
        {
            // Invariant culture keeps '.' as the decimal mark so commas only separate the values:
            // Lng 113.5, Lat 22.25, Alt 40 gives "113.5,22.25,40".
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", p.Lng, p.Lat, p.Alt);
        }
    }
}
