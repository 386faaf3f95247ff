/*
 * Keeps one INI section of SSL options as bindable properties and moves them between those
 * properties and an INI file. Load records the connections key, the file path and the section
 * name, then calls Reload, which passes seven values read from the file to the property setters,
 * so a notification fires for each value that differs from what is held. Save writes the same
 * seven keys back to that path and section. The setters only raise change events and never touch
 * the file, so edits reach disk only when Save is called, and Reload and Save act on whatever path
 * and section Load stored last.
 */
using System.Net.Sockets;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.UI;

namespace BrasaTec.Common.Settings.JADE
{
    public class JadeSslSpecification : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Recorded by Load and only exposed through ConnectionsKey; Reload and Save do not use it
        /// when reading or writing the file.
        /// </summary>
        internal string _connectionsKey = string.Empty;
        /// <summary>
        /// Set by Load; Reload and Save read and write this file, in the section held in
        /// _sectionName.
        /// </summary>
        internal string _jadeSslIniPath = string.Empty;
        internal string _sectionName = string.Empty;

        internal bool _useEncryption;
        internal bool _requireClientAuthentication;

        internal string _serverCertificateToSendName = string.Empty;
        internal string _acceptableClientCertificateToReceiveNames = string.Empty;
        internal string _clientCertificateToSendName = string.Empty;
        internal string _brasatecServerCertificateThumbprint = string.Empty;
        internal string _brasatecClientCertificateThumbprint = string.Empty;

        public string ConnectionsKey => _connectionsKey;

        public bool UseEncryption
        {
            get => _useEncryption;
            set
            {
                // CheckPropertyChanged decides whether the incoming value differs from the field,
                // and an equal value returns here, so no PropertyChanged event is raised. Every
                // setter in this class follows the same check-then-raise pattern and writes
                // nothing to the INI file.
                if (!CheckPropertyChanged("UseEncryption", ref _useEncryption, ref value)) return;
                RaiseEventPropertyChanged("UseEncryption");
            }
        }

        public bool RequireClientAuthentication
        {
            get => _requireClientAuthentication;
            set
            {
                if (!CheckPropertyChanged("RequireClientAuthentication", ref _requireClientAuthentication, ref value)) return;
                RaiseEventPropertyChanged("RequireClientAuthentication");
            }
        }

        public string ServerCertificateToSendName
        {
            get => _serverCertificateToSendName;
            set
            {
                if (!CheckPropertyChanged("ServerCertificateToSendName", ref _serverCertificateToSendName, ref value)) return;
                RaiseEventPropertyChanged("ServerCertificateToSendName");
            }
        }

        public string AcceptableClientCertificateToReceiveNames
        {
            get => _acceptableClientCertificateToReceiveNames;
            set
            {
                if (!CheckPropertyChanged("AcceptableClientCertificateToReceiveNames", ref _acceptableClientCertificateToReceiveNames, ref value)) return;
                RaiseEventPropertyChanged("AcceptableClientCertificateToReceiveNames");
            }
        }

        public string ClientCertificateToSendName
        {
            get => _clientCertificateToSendName;
            set
            {
                if (!CheckPropertyChanged("ClientCertificateToSendName", ref _clientCertificateToSendName, ref value)) return;
                RaiseEventPropertyChanged("ClientCertificateToSendName");
            }
        }

        public string BrasaTecServerCertificateThumbprint
        {
            get => _brasatecServerCertificateThumbprint;
            set
            {
                if (!CheckPropertyChanged("BrasaTecServerCertificateThumbprint", ref _brasatecServerCertificateThumbprint, ref value)) return;
                RaiseEventPropertyChanged("BrasaTecServerCertificateThumbprint");
            }
        }

        public string BrasaTecClientCertificateThumbprint
        {
            get => _brasatecClientCertificateThumbprint;
            set
            {
                if (!CheckPropertyChanged("BrasaTecClientCertificateThumbprint", ref _brasatecClientCertificateThumbprint, ref value)) return;
                RaiseEventPropertyChanged("BrasaTecClientCertificateThumbprint");
            }
        }

        /// <summary>
        /// Calling Load again with a different path or section switches the object to that source
        /// and refreshes every property from it, raising events only for the values that change.
        /// </summary>
        public void Load(string connectionsKey, string jadeSslIniPath, string sectionName)
        {
            _connectionsKey = connectionsKey;
            _jadeSslIniPath = jadeSslIniPath;
            _sectionName = sectionName;
            Reload();
        }

        public void Reload()
        {
            // Each read passes the value to use when the key yields nothing: false for the two
            // flags, and an empty string for the names and thumbprints. Assigning through the
            // properties, rather than the fields, is what raises the change events.
            UseEncryption = IniStatic.IniReadValue(_sectionName, "UseEncryption", false, _jadeSslIniPath);
            RequireClientAuthentication = IniStatic.IniReadValue(_sectionName, "RequireClientAuthentication", false, _jadeSslIniPath);
            ServerCertificateToSendName = IniStatic.IniReadValue(_sectionName, "ServerCertificateToSendName", string.Empty, _jadeSslIniPath);
            AcceptableClientCertificateToReceiveNames = IniStatic.IniReadValue(_sectionName, "AcceptableClientCertificateToReceiveNames", string.Empty, _jadeSslIniPath);
            ClientCertificateToSendName = IniStatic.IniReadValue(_sectionName, "ClientCertificateToSendName", string.Empty, _jadeSslIniPath);
            // The INI keys for the two thumbprints carry a "BrasaTec." prefix that the property
            // names lack. Keep these keys matched with the ones in Save.
            BrasaTecServerCertificateThumbprint = IniStatic.IniReadValue(_sectionName, "BrasaTec.ServerCertificateThumbprint", string.Empty, _jadeSslIniPath);
            BrasaTecClientCertificateThumbprint = IniStatic.IniReadValue(_sectionName, "BrasaTec.ClientCertificateThumbprint", string.Empty, _jadeSslIniPath);
        }

        /// <summary>
        /// Writes all seven keys every time, whether or not they changed, reading each from its
        /// property, so any value set since the last Load or Reload is included.
        /// </summary>
        public void Save()
        {
            IniStatic.IniWriteValue(_sectionName, "UseEncryption", UseEncryption, _jadeSslIniPath);
            IniStatic.IniWriteValue(_sectionName, "RequireClientAuthentication", RequireClientAuthentication, _jadeSslIniPath);
            IniStatic.IniWriteValue(_sectionName, "ServerCertificateToSendName", ServerCertificateToSendName, _jadeSslIniPath);
            IniStatic.IniWriteValue(_sectionName, "AcceptableClientCertificateToReceiveNames", AcceptableClientCertificateToReceiveNames, _jadeSslIniPath);
            IniStatic.IniWriteValue(_sectionName, "ClientCertificateToSendName", ClientCertificateToSendName, _jadeSslIniPath);
            IniStatic.IniWriteValue(_sectionName, "BrasaTec.ServerCertificateThumbprint", BrasaTecServerCertificateThumbprint, _jadeSslIniPath);
            IniStatic.IniWriteValue(_sectionName, "BrasaTec.ClientCertificateThumbprint", BrasaTecClientCertificateThumbprint, _jadeSslIniPath);
        }
    }
}
