// Stand-in for GMap.NET (GMap.NET.Core): the list of map providers. The named providers stand in
// for online tile sources: they keep name, id and Web-Mercator projection but reach no tile server,
// so they give no tiles.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using GMap.NET.Projections;

namespace GMap.NET.MapProviders
{
    public static class GMapProviders
    {
        public static readonly EmptyProvider EmptyProvider = EmptyProvider.Instance;

        /// <summary>
        /// Providers in menu order; EmptyProvider last.
        /// </summary>
        public static readonly List<GMapProvider> List = new List<GMapProvider>
        {
            new OnlineMapProvider("AMap"),
            new OnlineMapProvider("AMapSatellite"),
            new TiandituMapProviderBase("TiandituMap"),
            new TiandituMapProviderBase("TiandituMapSatellite"),
            new TiandituMapProviderBase("TiandituMapHybridSatellite"),
            new OnlineMapProvider("BingMap"),
            new OnlineMapProvider("BingSatelliteMap"),
            new OnlineMapProvider("BingHybridMap"),
            new OnlineMapProvider("GoogleMap"),
            new OnlineMapProvider("GoogleSatelliteMap"),
            new OnlineMapProvider("GoogleHybridMap"),
            new OnlineMapProvider("GoogleTerrainMap"),
            new OnlineMapProvider("GoogleChinaMap"),
            new OnlineMapProvider("GoogleChinaSatelliteMap"),
            new OnlineMapProvider("GoogleChinaHybridMap"),
            new OnlineMapProvider("GoogleChinaTerrainMap"),
            EmptyProvider
        };
    }

    /// <summary>
    /// Named online map; each has its own projection so that its map-offset correction is its own.
    /// </summary>
    public class OnlineMapProvider : GMapProvider
    {
        readonly string name;
        readonly Guid id;
        readonly PureProjection projection = new MercatorProjection();
        GMapProvider[] overlays;

        public OnlineMapProvider(string name)
        {
            this.name = name;
            using (MD5 md5 = MD5.Create())
            {
                // The id is the MD5 hash of the name's UTF-8 bytes, so one name always gives one
                // id; GMap.NET's own providers return fixed Guid constants instead.
                id = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name)));
            }
        }

        public override Guid Id
        {
            get { return id; }
        }

        public override string Name
        {
            get { return name; }
        }

        public override PureProjection Projection
        {
            get { return projection; }
        }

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

        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            // Always null here, while GMap.NET's online providers download the tile from their
            // server.
            return null;
        }
    }

    public class TiandituMapProviderBase : OnlineMapProvider
    {
        /// <summary>
        /// User key of the Tianditu tile service.
        /// </summary>
        public static string key = string.Empty;

        public TiandituMapProviderBase(string name) : base(name)
        {
        }
    }

    public class EmptyProvider : GMapProvider
    {
        public static readonly EmptyProvider Instance = new EmptyProvider();

        readonly PureProjection projection = new MercatorProjection();

        public override Guid Id
        {
            get { return Guid.Empty; }
        }

        public override string Name
        {
            get { return "None"; }
        }

        public override PureProjection Projection
        {
            get { return projection; }
        }

        public override GMapProvider[] Overlays
        {
            get { return new GMapProvider[0]; }
        }

        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            return null;
        }
    }
}
