/*
 * Keeps a named class's property names mapped to type strings, added through AddProperty and read
 * back through GetPropertyType.
 */
using System.Collections.Generic;

namespace OpenAPIParser
{
    internal class ProxyClass
    {
        public string Name;
        public Dictionary<string, string> PropertiesDict;

        public ProxyClass(string name)
        {
            Name = name;
            PropertiesDict = new Dictionary<string, string>();
        }

        public void AddProperty(string propName, string propType)
        {
            // A repeated name is ignored, so the first type recorded for a property is kept.
            if (!(PropertiesDict.ContainsKey(propName)))
            {
                PropertiesDict.Add(propName, propType);
            }
        }

        public string GetPropertyType(string propName)
        {
            string propType;
            if (PropertiesDict.TryGetValue(propName, out propType))
            {
                return propType;
            }
            else
            {
                // Unknown names give null rather than throwing.
                return null;
            }
        }
    }
}
