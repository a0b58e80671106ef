// Stand-in for SharpKml (SharpKml.Dom): the KML elements the application reads.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SharpKml.Dom
{
    public abstract class Element
    {
        internal virtual void AddChild(Element child)
        {
        }

        /// <summary>
        /// Text of a simple child element such as coordinates or color.
        /// </summary>
        internal virtual void AddText(string name, string text)
        {
        }
    }

    public abstract class Feature : Element
    {
    }

    public abstract class Container : Feature
    {
        readonly List<Feature> features = new List<Feature>();

        public IEnumerable<Feature> Features
        {
            get { return features; }
        }

        /// <summary>
        /// In this stub only Feature children are kept, so a Style written inside a Document or
        /// Folder is dropped, whereas SharpKml's Feature keeps such styles in its Styles
        /// collection.
        /// </summary>
        internal override void AddChild(Element child)
        {
            if (child is Feature)
            {
                features.Add((Feature)child);
            }
        }
    }

    public class Document : Container
    {
    }

    public class Folder : Container
    {
    }

    public class Placemark : Feature
    {
        public Geometry Geometry { get; set; }

        internal override void AddChild(Element child)
        {
            if (child is Geometry)
            {
                Geometry = (Geometry)child;
            }
        }
    }

    public abstract class Geometry : Element
    {
    }

    public class Polygon : Geometry
    {
        public OuterBoundary OuterBoundary { get; set; }

        /// <summary>
        /// This stub keeps only the outer boundary, unlike SharpKml's Polygon, which also holds
        /// inner boundaries.
        /// </summary>
        internal override void AddChild(Element child)
        {
            if (child is OuterBoundary)
            {
                OuterBoundary = (OuterBoundary)child;
            }
        }
    }

    public class OuterBoundary : Element
    {
        public LinearRing LinearRing { get; set; }

        internal override void AddChild(Element child)
        {
            if (child is LinearRing)
            {
                LinearRing = (LinearRing)child;
            }
        }
    }

    public class LinearRing : Geometry
    {
        public CoordinateCollection Coordinates { get; set; } = new CoordinateCollection();

        internal override void AddText(string name, string text)
        {
            if (name == "coordinates")
            {
                Coordinates.Parse(text);
            }
        }
    }

    public class LineString : Geometry
    {
        public CoordinateCollection Coordinates { get; set; } = new CoordinateCollection();

        internal override void AddText(string name, string text)
        {
            if (name == "coordinates")
            {
                Coordinates.Parse(text);
            }
        }
    }

    /// <summary>
    /// Points of a KML coordinates string: "lng,lat[,alt]" tuples separated by white space.
    /// </summary>
    public class CoordinateCollection : List<Vector>
    {
        internal void Parse(string text)
        {
            foreach (string tuple in text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] v = tuple.Split(',');
                if (v.Length < 2)
                {
                    continue;
                }
                Vector p = new Vector(double.Parse(v[1], CultureInfo.InvariantCulture), double.Parse(v[0], CultureInfo.InvariantCulture));
                if (v.Length > 2)
                {
                    p.Altitude = double.Parse(v[2], CultureInfo.InvariantCulture);
                }
                Add(p);
            }
        }
    }

    public class Vector
    {
        public Vector(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double? Altitude { get; set; }
    }

    public class Style : Element
    {
        public LineStyle Line { get; set; }

        internal override void AddChild(Element child)
        {
            if (child is LineStyle)
            {
                Line = (LineStyle)child;
            }
        }
    }

    public class LineStyle : Element
    {
        public Color32? Color { get; set; }

        internal override void AddText(string name, string text)
        {
            if (name == "color")
            {
                Color = Color32.Parse(text);
            }
        }
    }

    /// <summary>
    /// KML colour, written as hex "aabbggrr".
    /// </summary>
    public struct Color32
    {
        public Color32(byte alpha, byte blue, byte green, byte red)
        {
            Alpha = alpha;
            Blue = blue;
            Green = green;
            Red = red;
        }

        public byte Alpha { get; private set; }

        public byte Blue { get; private set; }

        public byte Green { get; private set; }

        public byte Red { get; private set; }

        internal static Color32 Parse(string text)
        {
            uint v = uint.Parse(text.Trim().TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
        }
    }
}
