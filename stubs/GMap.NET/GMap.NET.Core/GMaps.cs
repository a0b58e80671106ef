// Stand-in for GMap.NET (GMap.NET.Core): the map manager singleton with its cache switches and the
// fork's in-memory cache of locally computed (static) tiles such as terrain.
using System;
using System.Collections.Generic;
using System.IO;
using GMap.NET.MapProviders;

namespace GMap.NET
{
    public delegate void MapZoomChanged();

    public class Singleton<T> where T : new()
    {
        public static T Instance
        {
            get { return Holder.instance; }
        }

        static class Holder
        {
            internal static readonly T instance = new T();
        }
    }

    public class GMaps : Singleton<GMaps>
    {
        public bool CacheOnIdleRead = true;

        public bool BoostCacheEngine;

        /// <summary>
        /// Tiles of static providers (IsStatic), kept once computed.
        /// </summary>
        public readonly MemoryCache TerrainMemoryCache = new MemoryCache();

        /// <summary>
        /// Tile of a provider; a static provider's tile comes from TerrainMemoryCache when present.
        /// Errors are returned in result, with a null image.
        /// </summary>
        public PureImage GetImageFrom(GMapProvider provider, GPoint pos, int zoom, out Exception result)
        {
            result = null;
            string key = provider.Id + "/" + zoom + "/" + pos.X + "/" + pos.Y;
            try
            {
                byte[] data;
                if (provider.IsStatic && TerrainMemoryCache.TryGet(key, out data))
                {
                    return GMapProvider.TileImageProxy.FromStream(new MemoryStream(data));
                }
                PureImage img = provider.GetTileImage(pos, zoom);
                if (img != null && img.Data != null && provider.IsStatic)
                {
                    TerrainMemoryCache.Add(key, img.Data.ToArray());
                }
                return img;
            }
            catch (Exception ex)
            {
                result = ex;
                return null;
            }
        }
    }

    public class MemoryCache
    {
        readonly Dictionary<string, byte[]> tiles = new Dictionary<string, byte[]>();

        internal bool TryGet(string key, out byte[] data)
        {
            lock (tiles)
            {
                return tiles.TryGetValue(key, out data);
            }
        }

        internal void Add(string key, byte[] data)
        {
            lock (tiles)
            {
                tiles[key] = data;
            }
        }

        public void Clear()
        {
            lock (tiles)
            {
                tiles.Clear();
            }
        }
    }
}
