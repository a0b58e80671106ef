/*
 * Renders map tiles locally from elevation data instead of downloading images. For each pixel of a
 * requested tile, GetTileImage converts the pixel's position through the projection to latitude
 * and longitude and asks srtm for the altitude there. It clamps that altitude to MinAlt..MaxAlt
 * and stores it as a palette index, so high ground takes colours from the red start of Palette and
 * low ground from its blue end. The finished 8-bit indexed bitmap is PNG-encoded in memory and
 * wrapped by TileImageProxy. Palette is static and shared by every instance, and setting Opacity
 * rebuilds it with a new alpha. That change affects only tiles generated after it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using GMap.NET;
using GMap.NET.Projections;
using UAV;
using System.Windows.Media.Imaging;

namespace GMap.NET.MapProviders
{
    /// <summary>
    /// Provider whose Overlays hold only itself, so the map draws this single generated layer;
    /// Instance offers a shared ready-made object.
    /// </summary>
    public class TerrainMapProvider : GMapProvider
    {       
        /// <summary>
        /// Percentage kept in 0..100 by the Opacity setter, which is also what keeps this value and
        /// the alpha of Palette in step; writing the field directly would leave Palette unchanged.
        /// </summary>
        private int _opacity = 80;

        /// <summary>
        /// Setting clamps the value to 0..100 and turns it into an alpha byte with integer
        /// arithmetic. For example, 80 gives 255*80/100 = 20400/100 = 204, and 50 gives 12750/100 =
        /// 127 after truncation. It then replaces Palette with colours that keep their RGB values
        /// but carry that alpha.
        /// </summary>
        public int Opacity
        {
            get
            {
                return _opacity;
            }
            set
            {
                int opacity = value;
                if (opacity > 100)
                {
                    opacity = 100;
                }
                else if (opacity < 0)
                {
                    opacity = 0;
                }
                // Multiplying before dividing keeps the integer result precise; the largest
                // product, 255*100, fits easily in an int.
                byte op = (byte)(255 * opacity / 100);
                List<Color> colorlist = new List<Color>();
                // Reads the palette currently in force, so repeated sets carry the same RGB values
                // forward and replace only the alpha.
                foreach (Color c in Palette.Colors)
                {
                    colorlist.Add(Color.FromArgb(op, c.R, c.G, c.B));
                }
                // Assigns the static field, so every instance and every later tile uses the new
                // alpha; bitmaps already built keep the palette that was handed to them when they
                // were created.
                Palette = new BitmapPalette(colorlist);
                _opacity = opacity;
            }
        }

        /// <summary>
        /// Lower end of the altitude range spread over the 256 palette indices; readings at or
        /// below it all get index 255.
        /// </summary>
        public double MinAlt = 0.0;
        /// <summary>
        /// Upper end of the range; readings above it all get index 0. It must be greater than
        /// MinAlt, because GetTileImage divides by MaxAlt − MinAlt.
        /// </summary>
        public double MaxAlt = 255.0;

        /// <summary>
        /// Palette with one entry per Indexed8 value, running from red at index 0 through yellow,
        /// green and cyan to blue near the end, then adding some red in the last entries. Every
        /// entry starts with alpha 191 until Opacity is set.
        /// </summary>
        public static BitmapPalette Palette = new BitmapPalette(new List<Color> {
                               Color.FromArgb(191, 255, 0, 0),
                               Color.FromArgb(191, 255, 4, 0),
                               Color.FromArgb(191, 255, 9, 0),
                               Color.FromArgb(191, 255, 13, 0),
                               Color.FromArgb(191, 255, 17, 0),
                               Color.FromArgb(191, 255, 21, 0),
                               Color.FromArgb(191, 255, 26, 0),
                               Color.FromArgb(191, 255, 30, 0),
                               Color.FromArgb(191, 255, 34, 0),
                               Color.FromArgb(191, 255, 38, 0),
                               Color.FromArgb(191, 255, 43, 0),
                               Color.FromArgb(191, 255, 47, 0),
                               Color.FromArgb(191, 255, 51, 0),
                               Color.FromArgb(191, 255, 55, 0),
                               Color.FromArgb(191, 255, 60, 0),
                               Color.FromArgb(191, 255, 64, 0),
                               Color.FromArgb(191, 255, 68, 0),
                               Color.FromArgb(191, 255, 72, 0),
                               Color.FromArgb(191, 255, 77, 0),
                               Color.FromArgb(191, 255, 81, 0),
                               Color.FromArgb(191, 255, 85, 0),
                               Color.FromArgb(191, 255, 89, 0),
                               Color.FromArgb(191, 255, 94, 0),
                               Color.FromArgb(191, 255, 98, 0),
                               Color.FromArgb(191, 255, 102, 0),
                               Color.FromArgb(191, 255, 106, 0),
                               Color.FromArgb(191, 255, 111, 0),
                               Color.FromArgb(191, 255, 115, 0),
                               Color.FromArgb(191, 255, 119, 0),
                               Color.FromArgb(191, 255, 123, 0),
                               Color.FromArgb(191, 255, 128, 0),
                               Color.FromArgb(191, 255, 132, 0),
                               Color.FromArgb(191, 255, 136, 0),
                               Color.FromArgb(191, 255, 140, 0),
                               Color.FromArgb(191, 255, 145, 0),
                               Color.FromArgb(191, 255, 149, 0),
                               Color.FromArgb(191, 255, 153, 0),
                               Color.FromArgb(191, 255, 157, 0),
                               Color.FromArgb(191, 255, 162, 0),
                               Color.FromArgb(191, 255, 166, 0),
                               Color.FromArgb(191, 255, 170, 0),
                               Color.FromArgb(191, 255, 174, 0),
                               Color.FromArgb(191, 255, 179, 0),
                               Color.FromArgb(191, 255, 183, 0),
                               Color.FromArgb(191, 255, 187, 0),
                               Color.FromArgb(191, 255, 191, 0),
                               Color.FromArgb(191, 255, 196, 0),
                               Color.FromArgb(191, 255, 200, 0),
                               Color.FromArgb(191, 255, 204, 0),
                               Color.FromArgb(191, 255, 208, 0),
                               Color.FromArgb(191, 255, 213, 0),
                               Color.FromArgb(191, 255, 217, 0),
                               Color.FromArgb(191, 255, 221, 0),
                               Color.FromArgb(191, 255, 225, 0),
                               Color.FromArgb(191, 255, 230, 0),
                               Color.FromArgb(191, 255, 234, 0),
                               Color.FromArgb(191, 255, 238, 0),
                               Color.FromArgb(191, 255, 242, 0),
                               Color.FromArgb(191, 255, 247, 0),
                               Color.FromArgb(191, 255, 251, 0),
                               Color.FromArgb(191, 255, 255, 0),
                               Color.FromArgb(191, 251, 255, 0),
                               Color.FromArgb(191, 247, 255, 0),
                               Color.FromArgb(191, 242, 255, 0),
                               Color.FromArgb(191, 238, 255, 0),
                               Color.FromArgb(191, 234, 255, 0),
                               Color.FromArgb(191, 230, 255, 0),
                               Color.FromArgb(191, 225, 255, 0),
                               Color.FromArgb(191, 221, 255, 0),
                               Color.FromArgb(191, 217, 255, 0),
                               Color.FromArgb(191, 213, 255, 0),
                               Color.FromArgb(191, 208, 255, 0),
                               Color.FromArgb(191, 204, 255, 0),
                               Color.FromArgb(191, 200, 255, 0),
                               Color.FromArgb(191, 196, 255, 0),
                               Color.FromArgb(191, 191, 255, 0),
                               Color.FromArgb(191, 187, 255, 0),
                               Color.FromArgb(191, 183, 255, 0),
                               Color.FromArgb(191, 179, 255, 0),
                               Color.FromArgb(191, 174, 255, 0),
                               Color.FromArgb(191, 170, 255, 0),
                               Color.FromArgb(191, 166, 255, 0),
                               Color.FromArgb(191, 162, 255, 0),
                               Color.FromArgb(191, 157, 255, 0),
                               Color.FromArgb(191, 153, 255, 0),
                               Color.FromArgb(191, 149, 255, 0),
                               Color.FromArgb(191, 145, 255, 0),
                               Color.FromArgb(191, 140, 255, 0),
                               Color.FromArgb(191, 136, 255, 0),
                               Color.FromArgb(191, 132, 255, 0),
                               Color.FromArgb(191, 128, 255, 0),
                               Color.FromArgb(191, 123, 255, 0),
                               Color.FromArgb(191, 119, 255, 0),
                               Color.FromArgb(191, 115, 255, 0),
                               Color.FromArgb(191, 111, 255, 0),
                               Color.FromArgb(191, 106, 255, 0),
                               Color.FromArgb(191, 102, 255, 0),
                               Color.FromArgb(191, 98, 255, 0),
                               Color.FromArgb(191, 94, 255, 0),
                               Color.FromArgb(191, 89, 255, 0),
                               Color.FromArgb(191, 85, 255, 0),
                               Color.FromArgb(191, 81, 255, 0),
                               Color.FromArgb(191, 77, 255, 0),
                               Color.FromArgb(191, 72, 255, 0),
                               Color.FromArgb(191, 68, 255, 0),
                               Color.FromArgb(191, 64, 255, 0),
                               Color.FromArgb(191, 60, 255, 0),
                               Color.FromArgb(191, 55, 255, 0),
                               Color.FromArgb(191, 51, 255, 0),
                               Color.FromArgb(191, 47, 255, 0),
                               Color.FromArgb(191, 43, 255, 0),
                               Color.FromArgb(191, 38, 255, 0),
                               Color.FromArgb(191, 34, 255, 0),
                               Color.FromArgb(191, 30, 255, 0),
                               Color.FromArgb(191, 26, 255, 0),
                               Color.FromArgb(191, 21, 255, 0),
                               Color.FromArgb(191, 17, 255, 0),
                               Color.FromArgb(191, 13, 255, 0),
                               Color.FromArgb(191, 9, 255, 0),
                               Color.FromArgb(191, 4, 255, 0),
                               Color.FromArgb(191, 0, 255, 0),
                               Color.FromArgb(191, 0, 255, 4),
                               Color.FromArgb(191, 0, 255, 9),
                               Color.FromArgb(191, 0, 255, 13),
                               Color.FromArgb(191, 0, 255, 17),
                               Color.FromArgb(191, 0, 255, 21),
                               Color.FromArgb(191, 0, 255, 26),
                               Color.FromArgb(191, 0, 255, 30),
                               Color.FromArgb(191, 0, 255, 34),
                               Color.FromArgb(191, 0, 255, 38),
                               Color.FromArgb(191, 0, 255, 43),
                               Color.FromArgb(191, 0, 255, 47),
                               Color.FromArgb(191, 0, 255, 51),
                               Color.FromArgb(191, 0, 255, 55),
                               Color.FromArgb(191, 0, 255, 60),
                               Color.FromArgb(191, 0, 255, 64),
                               Color.FromArgb(191, 0, 255, 68),
                               Color.FromArgb(191, 0, 255, 72),
                               Color.FromArgb(191, 0, 255, 77),
                               Color.FromArgb(191, 0, 255, 81),
                               Color.FromArgb(191, 0, 255, 85),
                               Color.FromArgb(191, 0, 255, 89),
                               Color.FromArgb(191, 0, 255, 94),
                               Color.FromArgb(191, 0, 255, 98),
                               Color.FromArgb(191, 0, 255, 102),
                               Color.FromArgb(191, 0, 255, 106),
                               Color.FromArgb(191, 0, 255, 111),
                               Color.FromArgb(191, 0, 255, 115),
                               Color.FromArgb(191, 0, 255, 119),
                               Color.FromArgb(191, 0, 255, 123),
                               Color.FromArgb(191, 0, 255, 128),
                               Color.FromArgb(191, 0, 255, 132),
                               Color.FromArgb(191, 0, 255, 136),
                               Color.FromArgb(191, 0, 255, 140),
                               Color.FromArgb(191, 0, 255, 145),
                               Color.FromArgb(191, 0, 255, 149),
                               Color.FromArgb(191, 0, 255, 153),
                               Color.FromArgb(191, 0, 255, 157),
                               Color.FromArgb(191, 0, 255, 162),
                               Color.FromArgb(191, 0, 255, 166),
                               Color.FromArgb(191, 0, 255, 170),
                               Color.FromArgb(191, 0, 255, 174),
                               Color.FromArgb(191, 0, 255, 179),
                               Color.FromArgb(191, 0, 255, 183),
                               Color.FromArgb(191, 0, 255, 187),
                               Color.FromArgb(191, 0, 255, 191),
                               Color.FromArgb(191, 0, 255, 196),
                               Color.FromArgb(191, 0, 255, 200),
                               Color.FromArgb(191, 0, 255, 204),
                               Color.FromArgb(191, 0, 255, 208),
                               Color.FromArgb(191, 0, 255, 213),
                               Color.FromArgb(191, 0, 255, 217),
                               Color.FromArgb(191, 0, 255, 221),
                               Color.FromArgb(191, 0, 255, 225),
                               Color.FromArgb(191, 0, 255, 230),
                               Color.FromArgb(191, 0, 255, 234),
                               Color.FromArgb(191, 0, 255, 238),
                               Color.FromArgb(191, 0, 255, 242),
                               Color.FromArgb(191, 0, 255, 247),
                               Color.FromArgb(191, 0, 255, 251),
                               Color.FromArgb(191, 0, 255, 255),
                               Color.FromArgb(191, 0, 250, 255),
                               Color.FromArgb(191, 0, 246, 255),
                               Color.FromArgb(191, 0, 242, 255),
                               Color.FromArgb(191, 0, 238, 255),
                               Color.FromArgb(191, 0, 233, 255),
                               Color.FromArgb(191, 0, 229, 255),
                               Color.FromArgb(191, 0, 225, 255),
                               Color.FromArgb(191, 0, 221, 255),
                               Color.FromArgb(191, 0, 216, 255),
                               Color.FromArgb(191, 0, 212, 255),
                               Color.FromArgb(191, 0, 208, 255),
                               Color.FromArgb(191, 0, 204, 255),
                               Color.FromArgb(191, 0, 199, 255),
                               Color.FromArgb(191, 0, 195, 255),
                               Color.FromArgb(191, 0, 191, 255),
                               Color.FromArgb(191, 0, 187, 255),
                               Color.FromArgb(191, 0, 182, 255),
                               Color.FromArgb(191, 0, 178, 255),
                               Color.FromArgb(191, 0, 174, 255),
                               Color.FromArgb(191, 0, 170, 255),
                               Color.FromArgb(191, 0, 165, 255),
                               Color.FromArgb(191, 0, 161, 255),
                               Color.FromArgb(191, 0, 157, 255),
                               Color.FromArgb(191, 0, 153, 255),
                               Color.FromArgb(191, 0, 148, 255),
                               Color.FromArgb(191, 0, 144, 255),
                               Color.FromArgb(191, 0, 140, 255),
                               Color.FromArgb(191, 0, 136, 255),
                               Color.FromArgb(191, 0, 131, 255),
                               Color.FromArgb(191, 0, 127, 255),
                               Color.FromArgb(191, 0, 123, 255),
                               Color.FromArgb(191, 0, 119, 255),
                               Color.FromArgb(191, 0, 114, 255),
                               Color.FromArgb(191, 0, 110, 255),
                               Color.FromArgb(191, 0, 106, 255),
                               Color.FromArgb(191, 0, 102, 255),
                               Color.FromArgb(191, 0, 97, 255),
                               Color.FromArgb(191, 0, 93, 255),
                               Color.FromArgb(191, 0, 89, 255),
                               Color.FromArgb(191, 0, 85, 255),
                               Color.FromArgb(191, 0, 80, 255),
                               Color.FromArgb(191, 0, 76, 255),
                               Color.FromArgb(191, 0, 72, 255),
                               Color.FromArgb(191, 0, 68, 255),
                               Color.FromArgb(191, 0, 63, 255),
                               Color.FromArgb(191, 0, 59, 255),
                               Color.FromArgb(191, 0, 55, 255),
                               Color.FromArgb(191, 0, 51, 255),
                               Color.FromArgb(191, 0, 46, 255),
                               Color.FromArgb(191, 0, 42, 255),
                               Color.FromArgb(191, 0, 38, 255),
                               Color.FromArgb(191, 0, 34, 255),
                               Color.FromArgb(191, 0, 29, 255),
                               Color.FromArgb(191, 0, 25, 255),
                               Color.FromArgb(191, 0, 21, 255),
                               Color.FromArgb(191, 0, 17, 255),
                               Color.FromArgb(191, 0, 12, 255),
                               Color.FromArgb(191, 0, 8, 255),
                               Color.FromArgb(191, 0, 4, 255),
                               Color.FromArgb(191, 0, 0, 255),
                               Color.FromArgb(191, 4, 0, 255),
                               Color.FromArgb(191, 9, 0, 255),
                               Color.FromArgb(191, 13, 0, 255),
                               Color.FromArgb(191, 17, 0, 255),
                               Color.FromArgb(191, 21, 0, 255),
                               Color.FromArgb(191, 26, 0, 255),
                               Color.FromArgb(191, 30, 0, 255),
                               Color.FromArgb(191, 34, 0, 255),
                               Color.FromArgb(191, 38, 0, 255),
                               Color.FromArgb(191, 43, 0, 255),
                               Color.FromArgb(191, 47, 0, 255),
                               Color.FromArgb(191, 51, 0, 255),
                               Color.FromArgb(191, 55, 0, 255),
                               Color.FromArgb(191, 60, 0, 255),
                               Color.FromArgb(191, 64, 0, 255)
                           });

        /// <summary>
        /// Fixed identifier returned by Id, with name as the matching display name returned by
        /// Name; both are constant for every instance.
        /// </summary>
        private readonly Guid id = new Guid("51C0CBDD-954A-40FB-8861-C9AF53CB3B4B");
        private readonly string name = "TerrainMap";
        public TerrainMapProvider()
        {
            MaxZoom = null;
            RefererUrl = "http://www.amap.com/";
            Copyright = string.Format("©{0} 高德软件 Image© DigitalGlobe & chinasiwei | AIRBUS & EastDawn", DateTime.Today.Year);
            this.IsStatic = true;
        }

        public override Guid Id
        {
            get
            {
                return id;
            }
        }

        public override string Name
        {
            get
            {
                return name;
            }
        }

        GMapProvider[] overlays;
        /// <summary>
        /// Lazily builds a one-element array holding this provider on the first read, then returns
        /// that same cached array on every later read.
        /// </summary>
        public override GMapProvider[] Overlays
        {
            get
            {
                if (overlays == null)
                {
                    overlays = new GMapProvider[] { this };
                }
                return overlays;
            }
        }

        /// <summary>
        /// Public field read by Projection and therefore by every conversion in GetTileImage.
        /// Replacing it changes both the tile pixel size and the pixel-to-lat/lng mapping used for
        /// the elevation lookups.
        /// </summary>
        public GMap.NET.PureProjection projection = GMap.NET.Projections.MercatorProjection.Instance;
        public override PureProjection Projection
        {
            get { return projection; }
        }
        /// <summary>
        /// Placeholders {0}, {1} and {2} receive tile x, tile y and zoom in MakeTileImageUrl;
        /// GetTileImage builds its tiles without it.
        /// </summary>
        static readonly string UrlFormat = "http://webrd04.is.autonavi.com/appmaptile?x={0}&y={1}&z={2}&lang=zh_cn&size=1&scale=1&style=7";

        /// <summary>
        /// Builds the tile from one elevation lookup per pixel, which is 65,536 lookups for a
        /// 256×256 tile. As soon as any pixel's lookup is neither valid nor ocean it returns null,
        /// so a partly covered tile yields no image at all.
        /// </summary>
        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            PureImage ret = null;
            // Converts tile coordinates to the global pixel coordinates of the tile's top-left
            // corner. For example, tile (3, 5) with 256-pixel tiles starts at pixel (768, 1280).
            GPoint p = new GPoint(pos.X * Projection.TileSize.Width, pos.Y * Projection.TileSize.Height);

            // Indexed8 stores one palette index byte per pixel, and the current static Palette is
            // captured here, so later Opacity changes do not recolour this tile. Rows in imageData
            // are BackBufferStride bytes apart, which is why each pixel goes to stride*y + x and
            // the same stride is passed to WritePixels.
            WriteableBitmap img = new WriteableBitmap((int)Projection.TileSize.Width, (int)Projection.TileSize.Height, 72, 72, PixelFormats.Indexed8, Palette);

            // Bitmap data length
            byte[] imageData = new byte[img.BackBufferStride * img.PixelHeight];       

            // Loop over all rows
            for (int y = 0; y < Projection.TileSize.Height; y++)
            {
                // Loop over all columns
                for (int x = 0; x < Projection.TileSize.Width; x++)
                {
                    // Adds the pixel's offset inside the tile to the tile's corner, giving its
                    // absolute pixel position at this zoom before converting it to latitude and
                    // longitude.
                    PointLatLng point = Projection.FromPixelToLatLng(p.X + x, p.Y + y, zoom);

                    double altitude;
                    srtm.tiletype ty = srtm.getAltitude(out altitude, point.Lat, point.Lng, 0);
                    // ty tells whether altitude holds a usable reading; only valid and ocean
                    // results are coloured, and any other result ends the whole tile.
                    if (srtm.tiletype.valid == ty || srtm.tiletype.ocean == ty)
                    {
                        // Clamping keeps the scaled value within 0..255 so the byte cast stays in
                        // range. With the defaults 0 and 255, altitude 300 becomes 255 and gives
                        // index 0, altitude 100 gives 255 − 100 = 155, and −10 becomes 0 and gives
                        // 255. With MinAlt 0 and MaxAlt 1000, altitude 500 gives 255 − 127.5 =
                        // 127.5, which the cast truncates to 127.
                        if(altitude> MaxAlt)
                        {
                            altitude = MaxAlt;
                        }
                        else if(altitude<=MinAlt)
                        {
                            altitude = MinAlt;
                        }

                        // Index for every pixel
                        imageData[img.BackBufferStride * y + x] = (byte)(255.0 - ((altitude - MinAlt) / (MaxAlt - MinAlt)) * 255.0);
                    }
                    else
                    {
                        // Abandons the tile mid-loop; the partly filled buffer and bitmap are
                        // dropped and the caller receives null instead of a partial image.
                        return null;
                    }
                }
            }
            // Update writeable bitmap with the palette indices.
            img.WritePixels(new Int32Rect(0, 0, (int)Projection.TileSize.Width, (int)Projection.TileSize.Height), imageData, img.BackBufferStride, 0);

            // Encodes the indexed bitmap, palette included, to PNG in memory; after Save the
            // stream position sits at its end, which is why it is reset once an image takes the
            // stream.
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            PngBitmapEncoder pe = new PngBitmapEncoder();
            pe.Frames.Add(BitmapFrame.Create(img));
            pe.Save(ms);

            // An empty stream means encoding produced nothing, and ret then stays null.
            if (ms.Length > 0)
            {
                // On success the stream becomes the image's Data, so ownership passes to the
                // returned PureImage and the stream must not be disposed here. Its position is
                // rewound so readers start at the first byte.
                ret = TileImageProxy.FromStream(ms);
                if (ret != null)
                {
                    ret.Data = ms;
                    ret.Data.Position = 0;
                }
                else
                {
                    // Disposed only when no image took the stream.
                    ms.Dispose();
                }
            }
            // Clears the local reference only; when an image was made, the stream lives on in
            // ret.Data.
            ms = null;
            return ret;
        }

        /// <summary>
        /// Fills UrlFormat with tile x, tile y and zoom and writes the resulting URL to the
        /// console; language has no effect on the result.
        /// </summary>
        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            string url = string.Format(UrlFormat, pos.X, pos.Y, zoom);
            Console.WriteLine("url:" + url);
            return url;
        }

        /// <summary>
        /// Shared instance created when the class is first used. Because Palette is static, setting
        /// Opacity on it recolours tiles later produced by every instance.
        /// </summary>
        public static readonly TerrainMapProvider Instance = new TerrainMapProvider();
    }
}
