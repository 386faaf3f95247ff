/*
 * Holds ODBC connection settings in the BrasaTecODBC section of one ini file and exposes them as
 * bindable properties. The public constructor loads each key, using the caller's defaults for
 * server host, ports and TLS, and assigns it through its setter, so each loaded value is written
 * back to the file during construction. Every setter updates its field and the file before
 * checking for a change, so each assignment persists even when the value is equal, and a change
 * notification follows only for a real change. SetHostAndPort copies host and ODBC port into the
 * JadeClient section of the same file.
 */
using BrasaTec.Common.FileIO;
using BrasaTec.Common.UI;
using BrasaTec.Common.Extension;
using System;

namespace BrasaTec.Common.Settings.JADE
{
    /// <summary>
    /// ODBC settings stored in the BrasaTecODBC section of an ini file given at construction.
    /// Setters write to that file immediately.
    /// </summary>
    public class ThinClientODBC : NotifyPropertyChangedBase
    {
        /// <summary>
        /// The parameterless constructor behind Instance leaves _iniPath empty and every setting at
        /// its initial value.
        /// </summary>
        internal ThinClientODBC() { }
        internal static readonly ThinClientODBC _instance = new ThinClientODBC();
        public static ThinClientODBC Instance => _instance;

        #region Private Backing Fields of Settings

        /// <summary>
        /// Readonly and set only by the public constructor; every read and write in this class
        /// targets this path.
        /// </summary>
        internal readonly string _iniPath = string.Empty;               //The full path of the ini file

        internal string _driverName = string.Empty;                     //Name of the installed ODBC driver
        internal string _dsnName = string.Empty;                        //Name of the installed ODBC DSN

        internal string _odbcServerHostname = string.Empty;             //Name of the server hostname used by ODBC
        internal string _odbcServerPort = string.Empty;                 //ODBC Service Port
        internal string _odbcServerThinClientPort = string.Empty;       //ThinClient Service Port
        internal bool _odbcServerThinClientTLS;                         //Whether ThinClient Service is using TLS 
        internal string _odbcSchema = string.Empty;                     //The schema to be loaded when using the ODBC Client
        internal string _odbcViewName = string.Empty;                   //The actively selected View

        #endregion

        /// <summary>
        /// Keys without a stored value take the given defaults for host, ports and TLS, while
        /// driver, DSN, schema and view fall back to empty text.
        /// </summary>
        public ThinClientODBC(string iniPath, string defaultServerHostname, string defaultServerPort, 
            string defaultServerThinClientPort, bool defaultServerThinClientTLS)
        {
            _iniPath = iniPath;

            DriverName = IniStatic.IniReadValue("BrasaTecODBC", "driverName", "", _iniPath);
            DsnName = IniStatic.IniReadValue("BrasaTecODBC", "dsnName", "", _iniPath);

            OdbcSchema = IniStatic.IniReadValue("BrasaTecODBC", "schema", "", _iniPath);
            OdbcViewName = IniStatic.IniReadValue("BrasaTecODBC", "viewname", "", _iniPath);

            OdbcServerHostname = IniStatic.IniReadValue("BrasaTecODBC", "odbcServerHostname", defaultServerHostname, _iniPath);
            OdbcServerPort = IniStatic.IniReadValue("BrasaTecODBC", "odbcServerPort", defaultServerPort, _iniPath);
            OdbcServerThinClientPort = IniStatic.IniReadValue("BrasaTecODBC", "odbcServerThinClientPort", defaultServerThinClientPort, _iniPath);
            OdbcServerThinClientTLS = IniStatic.IniReadValue("BrasaTecODBC", "odbcServerThinClientTLS", defaultServerThinClientTLS, _iniPath);
        }

        public string OdbcSchema //Versioned for Jade MainSchema or MainSchemaUni
        {
            get => _odbcSchema;
            set
            {
                // Pattern shared by the setters below: the field and the file are updated before
                // CheckPropertyChanged compares the old value with the new one, so an unchanged
                // assignment still writes the ini but stops before the notification.
                var previous = _odbcSchema;
                _odbcSchema = value;
                IniStatic.IniWriteValue("BrasaTecODBC", "schema", _odbcSchema, _iniPath);

                if (!CheckPropertyChanged(nameof(OdbcSchema), ref previous, ref value)) return;

                RaiseEventPropertyChanged();
            }
        }

        public string OdbcViewName //ServerFarmManagerView or Other Server View
        {
            get => _odbcViewName;
            set
            {
                var previous = _odbcViewName;
                _odbcViewName = value;
                IniStatic.IniWriteValue("BrasaTecODBC", "viewname", _odbcViewName, _iniPath);

                if (!CheckPropertyChanged(nameof(OdbcViewName), ref previous, ref value)) return;

                RaiseEventPropertyChanged();
            }
        }

        public string DriverName //ODBC Driver Installed Name
        {
            get => _driverName;
            set
            {
                var previous = _driverName;
                _driverName = value;
                IniStatic.IniWriteValue("BrasaTecODBC", "DriverName", _driverName, _iniPath);

                if (!CheckPropertyChanged(nameof(DriverName), ref previous, ref value)) return;

                RaiseEventPropertyChanged();
                // DriverNameDisplay is built from DriverName, so it is announced as well.
                RaiseEventPropertyChanged(nameof(DriverNameDisplay));
            }
        }

        public string DriverNameDisplay => "Driver Name: " + DriverName;

        public string DsnName //ODBC DSN Installed Name
        {
            get => _dsnName;
            set
            {
                var previous = _dsnName;
                _dsnName = value;
                IniStatic.IniWriteValue("BrasaTecODBC", "DsnName", _dsnName, _iniPath);

                if (!CheckPropertyChanged(nameof(DsnName), ref previous, ref value)) return;

                RaiseEventPropertyChanged();
            }
        }

        public string OdbcServerHostname //PHISAgent Config File ServerHostname
        {
            get => _odbcServerHostname;
            set
            {
                var previous = _odbcServerHostname;
                _odbcServerHostname = value;
                IniStatic.IniWriteValue("BrasaTecODBC", "OdbcServerHostname", _odbcServerHostname, _iniPath);
                // Each assignment also records this machine's name under ServerHostname, which the
                // ServerHostname property reads back.
                IniStatic.IniWriteValue("BrasaTecODBC", "ServerHostname", Environment.MachineName, _iniPath);

                if (!CheckPropertyChanged(nameof(OdbcServerHostname), ref previous, ref value)) return;

                RaiseEventPropertyChanged();
            }
        }

        /// <summary>
        /// Falls back to the current machine name when the key is missing, and reads the file on
        /// each access.
        /// </summary>
        public string ServerHostname => IniStatic.IniReadValue("BrasaTecODBC", "ServerHostname", Environment.MachineName, _iniPath);

        public string OdbcServerPort //PHISAgent Config File Port
        {
            get => _odbcServerPort;
            set
            {
                var previous = _odbcServerPort;
                _odbcServerPort = value;
                IniStatic.IniWriteValue("BrasaTecODBC", "OdbcServerPort", _odbcServerPort, _iniPath);

                if (!CheckPropertyChanged(nameof(OdbcServerPort), ref previous, ref value)) return;

                RaiseEventPropertyChanged();
            }
        }

        public string OdbcServerThinClientPort //ThinPortal ini File Port
        {
            get => _odbcServerThinClientPort;
            set
            {
                var previous = _odbcServerThinClientPort;
                _odbcServerThinClientPort = value;
                IniStatic.IniWriteValue("BrasaTecODBC", "odbcServerThinClientPort", _odbcServerThinClientPort, _iniPath);

                if (!CheckPropertyChanged(nameof(OdbcServerThinClientPort), ref previous, ref value)) return;

                RaiseEventPropertyChanged();
            }
        }

        public bool OdbcServerThinClientTLS //ThinPortal ini file - Secure
        {
            get => _odbcServerThinClientTLS;
            set
            {
                var previous = _odbcServerThinClientTLS;
                _odbcServerThinClientTLS = value;
                IniStatic.IniWriteValue("BrasaTecODBC", "odbcServerThinClientTLS", _odbcServerThinClientTLS, _iniPath);

                if (!CheckPropertyChanged(nameof(OdbcServerThinClientTLS), ref previous, ref value)) return;

                RaiseEventPropertyChanged();
            }
        }

        /// <summary>
        /// Builds a TcpIp entry from the current host and ODBC port, e.g. host srv01 and port 6005
        /// give TcpIp,srv01,6005, and writes it as ServerNodeSpecifications in the JadeClient
        /// section; empty values leave empty fields such as TcpIp,,6005.
        /// </summary>
        public void SetHostAndPort()
        {
            IniStatic.IniWriteValue("JadeClient", "ServerNodeSpecifications", "TcpIp," + OdbcServerHostname + "," + OdbcServerPort, _iniPath);
        }
    }
}
