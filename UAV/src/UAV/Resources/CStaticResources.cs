/*
 * Loads images embedded in the assembly, either as a GDI+ Image or as a frozen WPF BitmapImage. A
 * GDI+ Bitmap is turned into a WPF image by encoding it to PNG in memory and decoding that.
 */
using System.IO;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace UAV.Resources
{
    /// <summary>
    /// Images embedded in the assembly as "UAV.Resources.Images.<name><ext>". A name that is not
    /// embedded gives null.
    /// </summary>
    public static class CStaticResources
    {
        private static Stream OpenImage(string name, string ext)
        {
            // Name and ext are joined as they are, so ext must carry its dot: ("logo", ".png")
            // gives "UAV.Resources.Images.logo.png".
            return Assembly.GetExecutingAssembly().GetManifestResourceStream("UAV.Resources.Images." + name + ext);
        }

        public static System.Drawing.Image ImageFormName(string name, string ext)
        {
            Stream stream = OpenImage(name, ext);
            // The stream stays open: GDI+ reads from it for the image's lifetime.
            return stream == null ? null : System.Drawing.Image.FromStream(stream);
        }

        public static BitmapImage WPFImageFromName(string name, string ext)
        {
            // The stream can be disposed here because FromStream reads it fully before returning.
            using (Stream stream = OpenImage(name, ext))
            {
                return stream == null ? null : FromStream(stream);
            }
        }

        public static ImageSource WPFImageFromBitmap(System.Drawing.Bitmap bitmap)
        {
            if (bitmap == null)
                return null;
            using (MemoryStream ms = new MemoryStream())
            {
                // PNG is lossless and keeps the alpha channel.
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Position = 0;
                return FromStream(ms);
            }
        }

        private static BitmapImage FromStream(Stream stream)
        {
            BitmapImage bimg = new BitmapImage();
            bimg.BeginInit();
            // OnLoad decodes the whole stream during EndInit, so the caller may close the stream
            // afterwards.
            bimg.CacheOption = BitmapCacheOption.OnLoad;
            bimg.StreamSource = stream;
            bimg.EndInit();
            // Freezing makes the image read-only, so it can be used from threads other than the
            // one that created it.
            bimg.Freeze();
            return bimg;
        }
    }
}
