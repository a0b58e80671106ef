// Stand-in for SharpKml (SharpKml.Base): a KML reader built on System.Xml. It builds the KML
// elements the application reads and raises ElementAdded for each one once it is complete.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using SharpKml.Dom;

namespace SharpKml.Base
{
    public sealed class ElementEventArgs : EventArgs
    {
        public ElementEventArgs(Element element)
        {
            Element = element;
        }

        public Element Element { get; private set; }
    }

    public class Parser
    {
        public event EventHandler<ElementEventArgs> ElementAdded;

        /// <summary>
        /// Parses KML text. Elements are matched by local name, so any namespace is accepted;
        /// elements not modelled here are skipped (their modelled children still parse).
        /// </summary>
        public void ParseString(string xml, bool namespaces)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.IgnoreComments = true;
            // Each open tag's name and its element (null when not modelled).
            Stack<KeyValuePair<string, Element>> open = new Stack<KeyValuePair<string, Element>>();
            using (XmlReader r = XmlReader.Create(new StringReader(xml), settings))
            {
                while (r.Read())
                {
                    if (r.NodeType == XmlNodeType.Element)
                    {
                        Element e = Create(r.LocalName);
                        if (e != null && open.Count > 0 && open.Peek().Value != null)
                        {
                            open.Peek().Value.AddChild(e);
                        }
                        open.Push(new KeyValuePair<string, Element>(r.LocalName, e));
                        if (r.IsEmptyElement)
                        {
                            Close(open);
                        }
                    }
                    else if ((r.NodeType == XmlNodeType.Text || r.NodeType == XmlNodeType.CDATA) && open.Count > 1)
                    {
                        KeyValuePair<string, Element> top = open.Pop();
                        if (open.Peek().Value != null)
                        {
                            open.Peek().Value.AddText(top.Key, r.Value);
                        }
                        open.Push(top);
                    }
                    else if (r.NodeType == XmlNodeType.EndElement)
                    {
                        Close(open);
                    }
                }
            }
        }

        void Close(Stack<KeyValuePair<string, Element>> open)
        {
            Element e = open.Pop().Value;
            if (e != null && ElementAdded != null)
            {
                ElementAdded(this, new ElementEventArgs(e));
            }
        }

        static Element Create(string name)
        {
            switch (name)
            {
                case "Document": return new Document();
                case "Folder": return new Folder();
                case "Placemark": return new Placemark();
                case "Style": return new Style();
                case "LineStyle": return new LineStyle();
                case "Polygon": return new Polygon();
                case "outerBoundaryIs": return new OuterBoundary();
                case "LinearRing": return new LinearRing();
                case "LineString": return new LineString();
                default: return null;
            }
        }
    }
}
