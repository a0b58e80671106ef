// Stand-in for GMap.NET (GMap.NET.WindowsPresentation): the library's resource class; only the
// culture switch the application sets.
using System.Globalization;

namespace GMap.NET.WindowsPresentation.Properties
{
    public static class Resources
    {
        public static CultureInfo Culture { get; set; }
    }
}
