/*
 * Describes one web application entry, identified by schema, application name and type, and
 * renders it as an XML application element for a web configuration. ConnectionName,
 * ApplicationCopies, VirtualDirectory and Enabled raise change notifications only and write
 * nothing to disk. GetConfigXml passes the current values to the static GetWebAppString, which
 * other code can also call with raw values.
 */
#region using
using BrasaTec.Common.UI;
#endregion

namespace BrasaTec.Common.Settings.JADE
{
    /// <summary>Class WebApp.</summary>
    public class WebApp : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Enabled always starts false, and enableByDefault is only stored in EnableByDefault. The
        /// application copies start at "1".
        /// </summary>
        public WebApp(string schema, string application, string applicationType, bool enableByDefault = true)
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
        /// Copies the identity, the copy count and EnableByDefault from oldApp. Connection name,
        /// virtual directory and Enabled are reset rather than copied.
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

        /// <summary>
        /// These match the element and attribute names that GetWebAppString writes.
        /// </summary>
        public const string APPLICATION = "application";
        public const string SCHEMA = "schema";
        public const string NAME = "name";
        public const string WEB_CONFIG = "web_config";
        public const string CONNECTION_NAME = "connection_name";
        public const string APPLICATION_COPIES = "application_copies";

        /// <summary>
        /// Get-only, so identity is fixed at construction.
        /// </summary>
        public string Schema { get; }
        public string Application { get; }
        public bool EnableByDefault { get; }
        public string ApplicationType { get; }

        /// <value>The name of the connection.</value>
        private string _connectionname;

        /// <value>
        /// The name of the connection.
        /// </value>
        public string ConnectionName
        {
            get { return _connectionname; }
            set
            {
                if (!CheckPropertyChanged("ConnectionName", ref _connectionname, ref value))
                    return;
                RaiseEventPropertyChanged("ConnectionName");
            }
        }

        /// <value>The application copies.</value>
        private string _applicationcopies;

        /// <value>The application copies.</value>
        public string ApplicationCopies
        {
            get { return _applicationcopies; }
            set
            {
                if (!CheckPropertyChanged("ApplicationCopies", ref _applicationcopies, ref value))
                    return;
                RaiseEventPropertyChanged("ApplicationCopies");
            }
        }

        /// <value>The name of the virtual directory.</value>
        private string _virtualdirectory;

        /// <value>The name of the virtual directory.</value>
        public string VirtualDirectory
        {
            get { return _virtualdirectory; }
            set
            {
                if (!CheckPropertyChanged("VirtualDirectory", ref _virtualdirectory, ref value))
                    return;
                RaiseEventPropertyChanged("VirtualDirectory");
            }
        }

        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        private bool _enabled;

        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (!CheckPropertyChanged("Enabled", ref _enabled, ref value))
                    return;
                RaiseEventPropertyChanged("Enabled");
            }
        }

        /// <summary>
        /// Uses the current connection name and copies. VirtualDirectory and Enabled are not part
        /// of the output.
        /// </summary>
        public string GetConfigXml()
        {
            return GetWebAppString(Schema, Application, ConnectionName, ApplicationCopies);
        }

        /// <summary>
        /// Builds the fragment by concatenation with two-space indentation and CRLF line endings.
        /// The id attribute stays empty and the other web_config values are fixed. For example,
        /// schema "S", application "A", connection "C" and copies "1" give a first line of
        /// &lt;application schema="S" name="A" id=""&gt; and the element
        /// &lt;connection_name&gt;C&lt;/connection_name&gt;.
        /// </summary>
        public static string GetWebAppString(string schema, string application, string connectionName, string applicationCopies)
        {
            return "  <application schema=\"" + schema + "\" name=\"" + application + "\" id=\"\">\r\n" +
                   "    <web_config>\r\n" +
                   "      <connection_name>" + connectionName + "</connection_name>\r\n" +
                   "      <application_copies>" + applicationCopies + "</application_copies>\r\n" +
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
    }
}
