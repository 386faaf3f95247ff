/*
 * One keyValue element, with a required id used as its key and a value that reads as the literal
 * text <default> when the attribute is omitted.
 */
using System.Configuration;

namespace SelroVel.Joob.Configuration
{
    public class KeyValueElement : ConfigurationElement
    {
        [ConfigurationProperty("id", IsRequired = true, IsKey = true)]
        public string Id
        {
            get
            {
                return base["id"] as string;
            }
        }

        [ConfigurationProperty("value", IsRequired = false, DefaultValue= "<default>")]
        public string Value
        {
            get
            {
                return base["value"] as string;
            }
        }
    }
}
