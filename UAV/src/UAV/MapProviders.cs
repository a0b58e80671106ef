/*
 * Returns the GMap.NET provider list, cached in a static field the first time List is read.
 */
using GMap.NET.MapProviders;

using System.Collections.Generic;

namespace UAV
{
    class MapProviders
    {
        static List<GMapProvider> list;

        public static List<GMapProvider> List
        {
            get
            {
                if (list == null) { list = GMapProviders.List; }
                return list;
            }
        }
    }
}
