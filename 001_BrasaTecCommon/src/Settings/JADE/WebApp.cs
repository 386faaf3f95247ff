/*
 * Describes one JADE web application entry. Its schema, application name and type are fixed, while
 * its connection name, copy count, virtual directory and enabled flag can be edited; those raise
 * PropertyChanged but are not persisted by this class. GetConfigXml passes the schema, name,
 * connection name and copy count to the static GetWebAppString to build an application XML
 * fragment. The virtual directory and enabled flag are not part of that output.
 */
using BrasaTec.Common.UI;

namespace BrasaTec.Common.Settings.JADE
{
    public class WebApp : NotifyPropertyChangedBase
    {
        #region Constants

        /// <summary>
        /// Element and attribute names that appear in the XML GetWebAppString builds.
        /// </summary>
        public const string APPLICATION = "application";

        public const string SCHEMA = "schema";

        public const string NAME = "name";

        public const string WEB_CONFIG = "web_config";

        public const string CONNECTION_NAME = "connection_name";

        public const string APPLICATION_COPIES = "application_copies";

        #endregion Constants

        #region Fields
        internal string _connectionname;

        internal string _applicationcopies;

        internal string _virtualdirectory;

        internal bool _enabled;
        #endregion Fields

        #region Properties

        public bool EnableByDefault { get; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// A new app starts disabled, with one copy and no connection name. enableByDefault is only
        /// stored; it is not applied to Enabled.
        /// </summary>
        public WebApp(string schema, string application, string applicationType,
            bool enableByDefault = true)
        {
            Schema = schema;
            Application = application;
            ApplicationType = applicationType;

            _connectionname = string.Empty;
            _applicationcopies = "1";
            _virtualdirectory = string.Empty;
            _enabled = false;
            EnableByDefault = enableByDefault;
        }

        /// <summary>
        /// Copies the identity, copy count and EnableByDefault from oldApp but resets the
        /// connection name, virtual directory and Enabled, so the copy starts disabled.
        /// </summary>
        public WebApp(WebApp oldApp)
        {
            Schema = oldApp.Schema;
            Application = oldApp.Application;
            ApplicationType = oldApp.ApplicationType;

            _connectionname = string.Empty;
            _applicationcopies = oldApp.ApplicationCopies;
            _virtualdirectory = string.Empty;
            _enabled = false;
            EnableByDefault = oldApp.EnableByDefault;
        }
        #endregion Constructors

        #region Methods

        public string GetConfigXml()
        {
            // For example, schema S, application A, connection C and copies "1" give an
            // application element with schema="S" name="A" id="", whose web_config holds C and 1.
            return GetWebAppString(Schema, Application, ConnectionName, ApplicationCopies);
        }

        public static string GetWebAppString(string schema, string application,
            string connectionName, string applicationCopies)
        {
            // The four values are concatenated exactly as given. Every other setting is fixed: a
            // session timeout of 30, messages and logging disabled, an empty log file name, no
            // shutdown prompt and firewall true. Lines end in CRLF, and the application element is
            // indented two spaces.
            return "  <application schema=\"" + schema + "\" name=\"" + application +
                "\" id=\"\">\r\n" +
                "    <web_config>\r\n" +
                "      <connection_name>" + connectionName + "</connection_name>\r\n" +
                "      <application_copies>" + applicationCopies +
                "</application_copies>\r\n" +
                "      <session_timeout>30</session_timeout>\r\n" +
                "      <disable_messages>true</disable_messages>\r\n" +
                "      <output_maximum_length>0</output_maximum_length>\r\n" +
                "      <log_file_name/>\r\n" +
                "      <disable_logging>true</disable_logging>\r\n" +
                "      <prompt_on_shutdown>false</prompt_on_shutdown>\r\n" +
                "      <firewall>true</firewall>\r\n" +
                "    </web_config>\r\n" +
                "  </application>\r\n";
        }

        #endregion Methods

        public string Schema { get; }

        public string Application { get; }

        public string ApplicationType { get; }

        public string ConnectionName
        {
            get => _connectionname;
            set
            {
                // A change only raises PropertyChanged; the value reaches output only when
                // GetConfigXml is called.
                if (!CheckPropertyChanged("ConnectionName",
                    ref _connectionname, ref value)) return;

                RaiseEventPropertyChanged("ConnectionName");
            }
        }

        public string ApplicationCopies
        {
            get => _applicationcopies;
            set
            {
                if (!CheckPropertyChanged("ApplicationCopies",
                    ref _applicationcopies, ref value)) return;

                RaiseEventPropertyChanged("ApplicationCopies");
            }
        }

        public string VirtualDirectory
        {
            get => _virtualdirectory;
            set
            {
                if (!CheckPropertyChanged("VirtualDirectory",
                    ref _virtualdirectory, ref value)) return;

                RaiseEventPropertyChanged("VirtualDirectory");
            }
        }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                if (!CheckPropertyChanged("Enabled", ref _enabled,
                    ref value)) return;

                RaiseEventPropertyChanged("Enabled");
            }
        }
    }
}
