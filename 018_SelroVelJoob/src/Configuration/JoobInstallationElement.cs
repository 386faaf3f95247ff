/*
 * Configuration element that holds an optional installation directory attribute. Its getter
 * returns an empty string instead of letting an exception from the underlying lookup escape.
 */
using System.Configuration;

namespace SelroVel.Joob.Configuration
{
    public class JoobInstallationElement : ConfigurationElement
    {
        public JoobInstallationElement()
        { }
        [ConfigurationProperty("directory", IsRequired = false)]
        public string Directory
        {
            get
            {
                try
                {
                    return base["directory"] as string;
                }
                catch
                {
                    return string.Empty;
                }
            }
            set { base["directory"] = value;}
        }
    }
}
