// Stand-in for GMap.NET (GMap.NET.Core): base of the map providers, with the fork's static flag
// and the overlays drawn above any base map.
using System;
using System.Collections.Generic;

namespace GMap.NET.MapProviders
{
    public abstract class GMapProvider
    {
        /// <summary>
        /// Turns tile streams into images; public so that providers can build their own tiles.
        /// </summary>
        public static PureImageProxy TileImageProxy = new PureImageProxy();

        /// <summary>
        /// Overlays shown over whichever base map is selected (e.g. terrain).
        /// </summary>
        public static readonly List<GMapProvider> StaticOverlays = new List<GMapProvider>();

        public int? MaxZoom = 19;

        public string RefererUrl = string.Empty;

        public string Copyright = string.Empty;

        /// <summary>
        /// Tiles are computed locally, not downloaded; they are kept in GMaps.TerrainMemoryCache.
        /// </summary>
        public bool IsStatic { get; protected set; }

        public abstract Guid Id { get; }

        public abstract string Name { get; }

        public abstract PureProjection Projection { get; }

        public abstract GMapProvider[] Overlays { get; }

        public abstract PureImage GetTileImage(GPoint pos, int zoom);

        public override string ToString()
        {
            return Name;
        }
    }
}
