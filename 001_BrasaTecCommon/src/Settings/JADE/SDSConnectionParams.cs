/*
 * Reads one ConnectionParams.NAME section of a JADE INI file: the first listener spec, the
 * server-node spec, the host-restriction flag and up to 99 allowed hosts. The name and path are
 * fixed by the public constructor, which loads them at once.
 */
using System;
using System.Collections.Generic;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.UI;

namespace BrasaTec.Common.Settings.JADE
{
    [Serializable]
    public class SDSConnectionParams : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Built by the internal constructor with an empty name and path, so it loads nothing.
        /// </summary>
        internal static readonly SDSConnectionParams _instance;

        internal readonly string JadeIniPath = "";

        public readonly string ConnectionName = "";
        public bool RestrictedHostAccess;

        /// <summary>
        /// Before loading, both specs parse the empty string and have type Unknown.
        /// </summary>
        public NetworkSpecification NetworkSpecifications = new NetworkSpecification(string.Empty, true);

        public NetworkSpecification ServerNodeSpecifications = new NetworkSpecification(string.Empty, false);

        public readonly List<KeyValuePair<string, string>> AllowedHosts = new List<KeyValuePair<string, string>>();

        internal SDSConnectionParams()
        {
        }

        static SDSConnectionParams()
        {
            _instance = new SDSConnectionParams();
        }

        public static SDSConnectionParams Instance => _instance;

        public SDSConnectionParams(string name, string jadeIniPath)
        {
            JadeIniPath = jadeIniPath;
            ConnectionName = name;
            AllowedHosts = new List<KeyValuePair<string, string>>();
            LoadSettings();
        }

        public void LoadSettings()
        {
            var section = $"ConnectionParams.{ConnectionName}";
            // Only NetworkSpecification1 of the section is read, and a missing key gives an
            // Unknown spec.
            var networkSpecification = IniStatic.IniReadValue(section, "NetworkSpecification1", string.Empty, JadeIniPath);
            NetworkSpecifications = new NetworkSpecification(networkSpecification, true);
            RestrictedHostAccess = IniStatic.IniReadValue<bool>(section, "RestrictedHostAccess", false, JadeIniPath);
            LoadAllowedHosts(section);
            var serverNodeSpecification = IniStatic.IniReadValue(section, "ServerNodeSpecifications", string.Empty, JadeIniPath);
            ServerNodeSpecifications = new NetworkSpecification(serverNodeSpecification, false);
        }

        public void LoadAllowedHosts(string section)
        {
            // Each AllowedHostN key is read with <default> as the missing-value marker, and
            // entries for which IsDefault() is false are kept under their key. Entries are
            // appended without clearing, so calling LoadSettings again adds them a second time.
            for (var i = 1; i <= 99; i++)
            {
                var key = $"AllowedHost{i}";
                var value = IniStatic.IniReadValue(section, key, "<default>", JadeIniPath);
                if (!value.IsDefault())
                    AllowedHosts.Add(new KeyValuePair<string, string>(key, value));
            }
        }

        public void SaveSettings()
        {
        }
    }
}
