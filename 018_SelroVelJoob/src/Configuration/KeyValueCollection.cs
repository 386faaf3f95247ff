/*
 * Collection of keyValue child elements keyed by their id attribute, readable by position or by
 * id.
 */
using System.Configuration;

namespace SelroVel.Joob.Configuration
{
    public class KeyValueCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new KeyValueElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((KeyValueElement)element).Id;
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                // BasicMap means the entries appear directly as keyValue elements, with no add,
                // remove or clear tags around them.
                return ConfigurationElementCollectionType.BasicMap;
            }
        }

        public KeyValueElement this[int index]
        {
            get { return BaseGet(index) as KeyValueElement; }
        }

        public KeyValueElement this[string name]
        {
            // A name with no matching id gives null rather than throwing, which the chained lookup
            // in GetIniValue then dereferences.
            get { return BaseGet(name) as KeyValueElement; }
        }

        public int IndexOf(KeyValueElement url)
        {
            return BaseIndexOf(url);
        }

        protected override string ElementName
        {
            get
            {
                return "keyValue";
            }
        }


    }
}
