/*
 * One named section: its required id is the collection key, and its keyValues child holds the
 * entries that GetIniValue reads by key.
 */
using System.Configuration;

namespace SelroVel.Joob.Configuration
{
    public class SectionElement : ConfigurationElement
    {
        [ConfigurationProperty("id", IsRequired = true, IsKey = true)]
        public string Id
        {
            get
            {
                return base["id"] as string;
            }
        }

        [ConfigurationProperty("keyValues", IsRequired = false, IsDefaultCollection = false)]
        public KeyValueCollection KeyValues
        {
            get
            {
                return base["keyValues"] as KeyValueCollection;
            }
        }
    }
}
