/*
 * Holds two XML documents embedded as static strings: a catalogue of cameras with their optical
 * and image-size values, and a list of certificates that pair a vendor with a public key.
 */
namespace UAV
{
    class XmlContent
    {

        /// <summary>
        /// Six Camera elements are active, and a seventh lies inside an XML comment, so a parser
        /// ignores it. Each has name, flen, imgh, imgw, senh and senw children, written as numeric
        /// text with '.' as the decimal separator.
        /// </summary>
        public static readonly string XmlCamera = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<Cameras>\r\n  <Camera>\r\n    <name>Sony RX1RM2 35mm Lens</name>\r\n    <flen>35</flen>\r\n    <imgh>5304</imgh>\r\n    <imgw>7952</imgw>\r\n    <senh>24</senh>\r\n    <senw>35.9</senw>\r\n  </Camera>\r\n  <Camera>\r\n    <name>Sony A6000 25mm Lens</name>\r\n    <flen>25</flen>\r\n    <imgh>4000</imgh>\r\n    <imgw>6000</imgw>\r\n    <senh>15.6</senh>\r\n    <senw>23.5</senw>\r\n  </Camera>\r\n  <Camera>\r\n    <name>Sony QX1 21mm Lens</name>\r\n    <flen>21</flen>\r\n    <imgh>3632</imgh>\r\n    <imgw>5456</imgw>\r\n    <senh>15.4</senh>\r\n    <senw>23.2</senw>\r\n  </Camera>\r\n  <Camera>\r\n    <name>Sony QX1 25mm Lens</name>\r\n    <flen>25</flen>\r\n    <imgh>3632</imgh>\r\n    <imgw>5456</imgw>\r\n    <senh>15.4</senh>\r\n    <senw>23.2</senw>\r\n  </Camera>\r\n  <Camera>\r\n    <name>Sony A7R 35mm Lens</name>\r\n    <flen>35</flen>\r\n    <imgh>4912</imgh>\r\n    <imgw>7360</imgw>\r\n    <senh>24</senh>\r\n    <senw>35.9</senw>\r\n  </Camera>\r\n  <Camera>\r\n    <name>Sony A7R2 35mm Lens</name>\r\n    <flen>35</flen>\r\n    <imgh>5304</imgh>\r\n    <imgw>7952</imgw>\r\n    <senh>24</senh>\r\n    <senw>35.9</senw>\r\n  </Camera>\r\n\r\n <!--<Camera>\r\n    <name>睿铂5镜头</name>\r\n    <flen>28</flen>\r\n    <imgh>4000</imgh>\r\n    <imgw>6000</imgw>\r\n    <senh>15.6</senh>\r\n    <senw>23.5</senw>\r\n  </Camera>-->\r\n\r\n</Cameras>";
        /// <summary>
        /// A single CERTIFICATE with VENDOR and PUBLICKEY children. The key text keeps the line
        /// breaks and indentation spaces of the markup around it.
        /// </summary>
        public static readonly string XmlValidcertificates =  "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n<CERTIFICATES>\r\n  <CERTIFICATE>\r\n    <VENDOR>3D Robotics</VENDOR>\r\n    <PUBLICKEY>\r\n      MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDqi8E6EdZ11iE7nAc95bjdUTwd\r\n      /gLetSAAx8X9jgjInz5j47DIcDqFVFKEFZWiAc3AxJE/fNrPQey16SfI0FyDAX/U\r\n      4jyGIv9w+M1dKgUPI8UdpEMS2w1YnfzW0GO3PX0SBL6pctEIdXr0NGsFFaqU9Yz4\r\n      DbgBdR6wBz9qdfRRoQIDAQAB\r\n    </PUBLICKEY>\r\n  </CERTIFICATE>\r\n</CERTIFICATES>";
    }
}
