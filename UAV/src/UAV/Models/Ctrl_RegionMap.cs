using System;
using System.Configuration;
using System.Globalization;
using System.Net;
using System.Xml;
using GMap.NET;

namespace UAV.Ctrl
{
    public class Ctrl_RegionMap
    {
        /// <summary>
        /// Address lookup on the geocoding server named by the GeoCodingUrl appSetting:
        /// GET {GeoCodingUrl}?address=…&amp;output={format}; the answer's first lat and lng
        /// elements are the position.
        /// </summary>
        public static class BaiduGeoCoding
        {
            /// <summary>
            /// Throws WebException when the server is not set, cannot be reached or finds nothing.
            /// </summary>
            public static PointLatLng GeoCoding(string address, string format)
            {
                string url = ConfigurationManager.AppSettings["GeoCodingUrl"];
                if (string.IsNullOrWhiteSpace(url))
                    throw new WebException("GeoCodingUrl is not set");

                string answer;
                using (WebClient client = new WebClient())
                {
                    client.Proxy = null;
                    client.Encoding = System.Text.Encoding.UTF8;
                    answer = client.DownloadString(url + (url.Contains("?") ? "&" : "?") + "address="
                        + Uri.EscapeDataString(address) + "&output=" + Uri.EscapeDataString(format));
                }

                XmlDocument doc = new XmlDocument();
                try
                {
                    doc.LoadXml(answer);
                }
                catch (XmlException ex)
                {
                    throw new WebException("bad geocoding answer: " + ex.Message);
                }
                XmlNodeList lat = doc.GetElementsByTagName("lat");
                XmlNodeList lng = doc.GetElementsByTagName("lng");
                if (lat.Count == 0 || lng.Count == 0)
                    throw new WebException("address not found: " + address);
                return new PointLatLng(double.Parse(lat[0].InnerText, CultureInfo.InvariantCulture),
                    double.Parse(lng[0].InnerText, CultureInfo.InvariantCulture));
            }
        }
    }
}
