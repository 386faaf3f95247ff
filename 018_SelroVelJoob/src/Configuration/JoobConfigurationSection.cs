/*
 * Exposes the "joob" section of the application configuration as a lazily loaded singleton, with
 * typed accessors for connection defaults, the installation directory, per-connection tuning
 * entries and nested key/value sections. The static constructor registers
 * ResolveInstallationDirectory with NativeLibraryLocator, so the first use of this type points
 * native-library lookup at the configured directory, with the registry as the fallback. Settings
 * loads once behind a double-checked lock, and Refresh drops the cache so the next read loads the
 * section again.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using System.Configuration;

namespace SelroVel.Joob.Configuration
{
    public class JoobConfigurationSection : ConfigurationSection
    {
        private static JoobConfigurationSection _settings = null;

        private static readonly object _locker = new object();

        /// <summary>
        /// Zero means not yet computed. GetDefaultPoolSize only ever stores values of 1 or more, so
        /// it parses once, and Refresh does not reset it.
        /// </summary>
        private static int _defaultPoolSize = 0;

        private static string ResolveInstallationDirectory()
        {
            string resolved = string.Empty;
            // An empty or missing directory attribute leaves resolved empty, which sends the
            // lookup on to the registry.
            if (Settings != null && Settings.Installation != null)
            {
                resolved = Settings.Installation.Directory;
            }
            if (string.IsNullOrEmpty(resolved))
            {
                resolved = InstallationHelper.ResolveInstallationDirectoryFromRegistry();
            }
            return resolved;
        }

        [System.Security.SecuritySafeCritical]
        static JoobConfigurationSection()
        {
            NativeLibraryLocator.BinDirectoryResolver = ResolveInstallationDirectory;
        }
        
        public static JoobConfigurationSection Settings
        {
            get
            {
                if (null == _settings)
                {
                    lock (_locker)
                    {
                        if (null == _settings)
                        {
                            // A missing section yields a fresh empty instance instead of null, so
                            // Settings is never null after this point.
                            _settings = ConfigurationManager.GetSection("joob") as JoobConfigurationSection ?? new JoobConfigurationSection();
                        }
                    }
                }
                return _settings;
            }
        }

        public static void Refresh()
        {
            // The cache is dropped first so the next Settings access re-reads the section that
            // RefreshSection has just reloaded.
            _settings = null;
            ConfigurationManager.RefreshSection("joob");
        }

        internal static string GetIniValue(string section, string key)
        {
            // Looks up a section by id and then a key within it. Both must exist: a missing id
            // makes the indexer return null, and the chained access then throws.
            return Settings.Sections[section].KeyValues[key].Value;
        }

        [ConfigurationProperty("defaultConnection", IsRequired = false)]
        public string DefaultConnection
        {
            get
            {
                object obj = base["defaultConnection"];
                if (obj != null)
                {
                    return obj.ToString();
                }
                return null;
            }
        }

        [ConfigurationProperty("defaultConfigFile", IsRequired = false)]
        public string DefaultConfigFile
        {
            get
            {
                object obj = base["defaultConfigFile"];
                if (obj != null)
                {
                    return obj.ToString();
                }
                return null;
            }
        }
      
        [ConfigurationProperty("defaultPoolSize", IsRequired = false)]
        public string DefaultPoolSize
        {
            get
            {
                object obj = base["defaultPoolSize"];
                if (obj != null)
                {
                    return obj.ToString();
                }
                return null;
            }
        }

        [ConfigurationProperty("installation", IsRequired = false)]
        public JoobInstallationElement Installation
        {
            get
            {
                // Falls back to an empty element so callers can read Directory without a null
                // check.
                JoobInstallationElement installation = (JoobInstallationElement)base["installation"];
                return installation ?? new JoobInstallationElement();
            }
        }

        [ConfigurationProperty("tuning", IsRequired = false, IsDefaultCollection = false)]
        public JoobTuningCollection Tuning
        {
            get
            {
                return base["tuning"] as JoobTuningCollection;
            }
        }

        [ConfigurationProperty("sections", IsRequired = false, IsDefaultCollection = false)]
        public SectionCollection Sections
        {
            get
            {
                return base["sections"] as SectionCollection;
            }
        }

        /// <summary>
        /// These schema attributes are declared so that a section element carrying XSD hints is
        /// accepted rather than rejected for having unrecognized attributes.
        /// </summary>
        [ConfigurationProperty("xmlns:xsi", IsRequired = false, IsDefaultCollection = false)]
        internal string XmlnsXsi
        {
            get
            {
                return base["xmlns:xsi"] as string;
            }
        }

        [ConfigurationProperty("xsi:noNamespaceSchemaLocation", IsRequired = false, IsDefaultCollection = false)]
        internal string XsiNoNamespaceSchemaLocation
        {
            get
            {
                return base["xsi:noNamespaceSchemaLocation"] as string;
            }
        }

        [ConfigurationProperty("xsi:schemaLocation", IsRequired = false, IsDefaultCollection = false)]
        internal string XsiSchemaLocation
        {
            get
            {
                return base["xsi:schemaLocation"] as string;
            }
        }

        internal static int GetDefaultPoolSize()
        {
            if (_defaultPoolSize == 0)
            {
                // Worked cases: a missing or non-numeric defaultPoolSize gives 10, "0" or "-5"
                // gives 1, and "25" gives 25.
                var val = 10;
                if (Settings != null)
                {
                    if (!int.TryParse(Settings.DefaultPoolSize, out val))
                    {
                        val = 10;
                    }
                    else if (val < 1)
                    {
                        val = 1;
                    }
                }
                _defaultPoolSize = val;
            }
            return _defaultPoolSize;
        }
    }
}
