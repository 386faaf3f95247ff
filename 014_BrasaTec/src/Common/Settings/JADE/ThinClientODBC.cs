/*
 * Holds ODBC connection settings for the thin client in the BrasaTecODBC section of an ini file
 * named at construction, as change-notifying properties. The public constructor reads each key and
 * assigns it through its setter, using the caller's defaults for the host, ports and TLS flag.
 * Every setter writes its value to the ini whether or not it changed, and raises notifications
 * only on a change. Constructing the object therefore writes every loaded or default value into
 * the file. SetHostAndPort then turns the stored host and port into the JadeClient server node
 * specification.
 */
using BrasaTec.Common.UI;

namespace BrasaTec.Common.Settings.JADE
{
    using BrasaTec.Common.FileIO;

    // ReSharper disable InconsistentNaming
    public class ThinClientODBC : NotifyPropertyChangedBase
    {
        /// <summary>
        /// The shared instance comes from the private constructor, which reads nothing and leaves
        /// the ini path unset.
        /// </summary>
        private static readonly ThinClientODBC _instance = new ThinClientODBC();

        private readonly string _iniPath;

        private string _driverName;
        private string _dsnName;
        private string _odbcServerHostname;
        private string _odbcServerPort;
        private string _odbcServerThinClientPort;
        private bool _odbcServerThinClientTLS;
        private string _odbcSchema;
        private string _odbcViewName;
        public static ThinClientODBC Instance {
            get { return _instance; }
        }

        private ThinClientODBC()
        {
        }

        public ThinClientODBC(string iniPath, string defaultServerHostname,
                              string defaultServerPort, string defaultServerThinClientPort, bool defaultServerThinClientTLS)
        {
            _iniPath = iniPath;

            // Driver, DSN, schema and view default to empty; only the connection values take
            // caller-supplied defaults.
            DriverName = IniStatic.IniReadValue("BrasaTecODBC", "driverName", "", iniPath: _iniPath);
            DsnName = IniStatic.IniReadValue("BrasaTecODBC", "dsnName", "", iniPath: _iniPath);

            OdbcSchema = IniStatic.IniReadValue("BrasaTecODBC", "schema", "", iniPath: _iniPath);
            OdbcViewName = IniStatic.IniReadValue("BrasaTecODBC", "viewname", "", iniPath: _iniPath);

            // When the ini lacks these keys, the caller's defaults are used and then stored
            // through the setters.
            OdbcServerHostname = IniStatic.IniReadValue("BrasaTecODBC", "odbcServerHostname",
                                                        defaultServerHostname, _iniPath);

            OdbcServerPort = IniStatic.IniReadValue("BrasaTecODBC", "odbcServerPort",
                                                    defaultServerPort, _iniPath);

            OdbcServerThinClientPort = IniStatic.IniReadValue("BrasaTecODBC", "odbcServerThinClientPort",
                                                              defaultServerThinClientPort, _iniPath);

            OdbcServerThinClientTLS = IniStatic.IniReadValue("BrasaTecODBC", "odbcServerThinClientTLS",
                                                          defaultServerThinClientTLS, _iniPath);
        }

        public string OdbcSchema
        {
            get
            {
                return _odbcSchema;
            }
            set
            {
                // CheckPropertyChanged compares before the field is assigned. The ini write
                // happens every time, whether or not the value
                // changed.
                var changed = CheckPropertyChanged("OdbcSchema", ref _odbcSchema, ref value);
                _odbcSchema = value;
                IniStatic.IniWriteValue("BrasaTecODBC", "schema", _odbcSchema, _iniPath);

                if (!changed) return;
                RaiseEventPropertyChanged("OdbcSchema");
            }
        }

        public string OdbcViewName
        {
            get
            {
                return _odbcViewName;
            }
            set
            {
                // Same pattern as OdbcSchema: the ini is written on every assignment, and
                // notifications are raised only on a change.
                var changed = CheckPropertyChanged("OdbcViewName", ref _odbcViewName, ref value);
                _odbcViewName = value;
                IniStatic.IniWriteValue("BrasaTecODBC", "viewname", _odbcViewName, _iniPath);

                if (!changed) return;
                RaiseEventPropertyChanged("OdbcViewName");
            }
        }

        public string DriverName
        {
            get { return _driverName; }
            set
            {
                var changed = CheckPropertyChanged("DriverName", ref _driverName, ref value);
                _driverName = value;
                IniStatic.IniWriteValue("BrasaTecODBC", "DriverName", _driverName, _iniPath);

                if (!changed) return;
                RaiseEventPropertyChanged("DriverName");
                // DriverNameDisplay is derived from DriverName, so it is re-announced with it.
                RaiseEventPropertyChanged("DriverNameDisplay");
            }
        }

        public string DriverNameDisplay
        {
            // A null DriverName yields just the label, since string concatenation treats null as
            // empty.
            get { return "Driver Name: " + DriverName; }
        }

        public string DsnName
        {
            get { return _dsnName; }
            set
            {
                var changed = CheckPropertyChanged("DsnName", ref _dsnName, ref value);
                _dsnName = value;
                IniStatic.IniWriteValue("BrasaTecODBC", "DsnName", _dsnName, _iniPath);

                if (!changed) return;
                RaiseEventPropertyChanged("DsnName");
            }
        }

        public string OdbcServerHostname
        {
            get { return _odbcServerHostname; }
            set
            {
                var changed = CheckPropertyChanged("OdbcServerHostname", ref _odbcServerHostname, ref value);
                _odbcServerHostname = value;
                IniStatic.IniWriteValue("BrasaTecODBC", "OdbcServerHostname", _odbcServerHostname, _iniPath);
                // Each host assignment also records this machine's name as ServerHostname, even
                // when the host value is unchanged.
                IniStatic.IniWriteValue("BrasaTecODBC", "ServerHostname", System.Environment.MachineName, _iniPath);

                if (!changed) return;
                RaiseEventPropertyChanged("OdbcServerHostname");
            }
        }

        public string ServerHostname
        {
            get {
                // Falls back to the current machine name when nothing has been recorded yet.
                return IniStatic.IniReadValue("BrasaTecODBC", "ServerHostname", System.Environment.MachineName, _iniPath);
            }
        }

        public string OdbcServerPort
        {
            get { return _odbcServerPort; }
            set
            {
                var changed = CheckPropertyChanged("OdbcServerPort", ref _odbcServerPort, ref value);
                _odbcServerPort = value;
                IniStatic.IniWriteValue("BrasaTecODBC", "OdbcServerPort", _odbcServerPort, _iniPath);

                if (!changed) return;
                RaiseEventPropertyChanged("OdbcServerPort");
            }
        }

        public string OdbcServerThinClientPort
        {
            get { return _odbcServerThinClientPort; }
            set
            {
                var changed = CheckPropertyChanged("OdbcServerThinClientPort", ref _odbcServerThinClientPort, ref value);
                _odbcServerThinClientPort = value;
                IniStatic.IniWriteValue("BrasaTecODBC", "odbcServerThinClientPort", _odbcServerThinClientPort, _iniPath);

                if (!changed) return;
                RaiseEventPropertyChanged("OdbcServerThinClientPort");
            }
        }

        public bool OdbcServerThinClientTLS
        {
            get { return _odbcServerThinClientTLS; }
            set
            {
                var changed = CheckPropertyChanged("OdbcServerThinClientTLS", ref _odbcServerThinClientTLS, ref value);
                _odbcServerThinClientTLS = value;
                IniStatic.IniWriteValue("BrasaTecODBC", "odbcServerThinClientTLS", _odbcServerThinClientTLS, _iniPath);
                if (!changed) return;
                RaiseEventPropertyChanged("OdbcServerThinClientTLS");
            }
        }

        public void SetHostAndPort()
        {
            // Builds the value as TcpIp,host,port from OdbcServerHostname and OdbcServerPort, not
            // the thin client port. For example, host srv1 and port 6005 give TcpIp,srv1,6005.
            IniStatic.IniWriteValue("JadeClient", "ServerNodeSpecifications", "TcpIp," + OdbcServerHostname + "," + OdbcServerPort, _iniPath);
        }
    }
    // ReSharper restore InconsistentNaming
}
