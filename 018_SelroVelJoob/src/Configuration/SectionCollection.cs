/*
 * Collection of section child elements keyed by id, with lookup by position or id;
 * JoobConfigurationSection.GetIniValue reaches nested values through it.
 */
using System.Configuration;

namespace SelroVel.Joob.Configuration
{
    public class SectionCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new SectionElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((SectionElement)element).Id;
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                // With BasicMap the children are written directly as section elements, with no
                // add, remove or clear wrappers.
                return ConfigurationElementCollectionType.BasicMap;
            }
        }

        public SectionElement this[int index]
        {
            get { return BaseGet(index) as SectionElement; }
        }

        public SectionElement this[string name]
        {
            // An unknown id returns null, so callers that chain into KeyValues must check for it
            // first.
            get { return BaseGet(name) as SectionElement; }
        }

        public int IndexOf(SectionElement url)
        {
            return BaseIndexOf(url);
        }

        protected override string ElementName
        {
            get
            {
                return "section";
            }
        }

    }
}
