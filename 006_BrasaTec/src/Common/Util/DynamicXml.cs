/*
 * Wraps an `XElement` so that dynamic member access reads XML by name. An attribute wins first,
 * then a repeated child element yields a list, and then a single child element is used. Child
 * elements that carry structure are wrapped again, so member chains walk down the tree.
 */
using System;
using System.Dynamic;
using System.Linq;
using System.Xml.Linq;
using Serilog;

namespace BrasaTec.Common.Util
{
    public class DynamicXml : DynamicObject
    {
        internal readonly XElement _root;

        internal DynamicXml(XElement root)
        {
            _root = root;
        }

        public static DynamicXml Parse(string xmlString)
        {
            return new DynamicXml(XDocument.Parse(xmlString).Root);
        }

        public static DynamicXml Load(string filename)
        {
            Log.ForContext(typeof(DynamicXml))
                .Debug("Loading dynamic XML from {FilePath}", filename);
            return new DynamicXml(XDocument.Load(filename).Root);
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = null;

            var attribute = _root.Attribute(binder.Name);
            if (attribute != null)
            {
                result = attribute.Value;
                return true;
            }

            var nodes = _root.Elements(binder.Name);
            // `Count` enumerates the children, and the selection below enumerates them again.
            if (nodes.Count() > 1)
            {
                // Each item is a nested wrapper when it has child elements and its text otherwise.
                // Attributes of repeated children are not considered here.
                result = nodes.Select(n => n.HasElements ? (object)new DynamicXml(n) : n.Value).ToList();
                return true;
            }

            var node = _root.Element(binder.Name);
            if (node != null)
            {
                // A single child is wrapped if it has child elements or attributes; otherwise its
                // text is returned.
                result = node.HasElements || node.HasAttributes ? (object)new DynamicXml(node) : node.Value;
                return true;
            }

            // A missing name still reports success with a null result, so dynamic callers get null
            // instead of a binder exception.
            return true;
        }
    }
}
