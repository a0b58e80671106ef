// Stand-in for GMap.NET (GMap.NET.Core): a map tile image kept as its encoded bytes, and the
// proxy that turns a stream into one.
using System.IO;

namespace GMap.NET
{
    public class PureImage
    {
        /// <summary>
        /// Encoded image (PNG, JPEG, GIF or BMP).
        /// </summary>
        public MemoryStream Data;
    }

    public class PureImageProxy
    {
        /// <summary>
        /// Reads the whole stream from its start; returns null when it holds no known image format.
        /// </summary>
        public virtual PureImage FromStream(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            byte[] b = ms.GetBuffer();
            long n = ms.Length;
            bool png = n >= 8 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
            bool jpg = n >= 3 && b[0] == 0xFF && b[1] == 0xD8 && b[2] == 0xFF;
            bool gif = n >= 6 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F';
            bool bmp = n >= 2 && b[0] == 'B' && b[1] == 'M';
            if (!(png || jpg || gif || bmp))
            {
                ms.Dispose();
                return null;
            }
            ms.Position = 0;
            return new PureImage { Data = ms };
        }
    }
}
