/*
 * Collection of per-connection tuning entries, written as add, remove and clear child elements and
 * keyed by each entry's connection name. Entries can be looked up by position or by that name.
 */
using System.Configuration;

namespace SelroVel.Joob.Configuration
{
    public class JoobTuningCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new JoobTuningElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // The connection attribute is the map key, so two add elements with the same
            // connection name collide.
            return ((JoobTuningElement)element).Connection;
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                return ConfigurationElementCollectionType.AddRemoveClearMap;
            }
        }

        public JoobTuningElement this[int index]
        {
            get
            {
                return (JoobTuningElement)BaseGet(index);
            }
            set
            {
                // Setting an index replaces whatever is there: the old entry is removed first,
                // then the new one is inserted at the same position.
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }
                BaseAdd(index, value);
            }
        }

        public JoobTuningElement this[string name]
        {
            get
            {
                // An unknown connection name gives null, not an exception.
                return (JoobTuningElement)BaseGet(name);
            }
        }

        public int IndexOf(JoobTuningElement url)
        {
            return BaseIndexOf(url);
        }

        protected override string ElementName
        {
            get
            {
                return "add";
            }
        }

    }
}
