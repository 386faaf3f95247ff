namespace SelroVel.Joob.Internals
{
    /// <summary>
    /// Names, limits and format strings shared by the client code. The service-name formats are
    /// filled with string.Format, so the number and order of their placeholders must match every
    /// caller's arguments.
    /// </summary>
    class Constants
    {
        /// <summary>
        /// The maximum JADE identifier length.
        /// </summary>
        internal const int MaxIdentifierLength = 100;

        /// <summary>
        /// The base size of a JOM key when containing a Jade array of unsigned bytes.
        /// </summary>
        internal const int BinaryArrayKeySize = 128;
        /// <summary>
        /// The base size of a JOM key when containing a Jade string array.
        /// </summary>
        internal const int StringArrayKeySize = 62;
        /// <summary>
        /// The huge size of a JOM key when containing a Jade string array.
        /// </summary>
        internal const int HugeStringArrayKeySize = 2047;
        /// <summary>
        /// The base size of a JOM key when containing a Jade string UTF8 array.
        /// </summary>
        internal const int StringUtf8ArrayKeySize = 30;

        /// <summary>
        /// The name of the root schema and its participant object of type JadStructPart.
        /// </summary>
        internal const string RootSchemaName = "RootSchema";

        /// <summary>
        /// The name of the schema containing the root extent and its participant object of type JadExeApp.
        /// </summary>
        internal const string RootSchemaAppName = "RootSchemaApp";

        /// <summary>
        /// Chosen name for the joob/JOM configuration file.
        /// </summary>
        internal const string ConfigurationIniFileName = "jade.ini";

        /// <summary>
        /// Chosen name for the joob/JOM configuration section for client configuration.
        /// </summary>
        internal const string ConfigurationSectionNameClient = "JadeClient";

        /// <summary>
        /// Chosen name for the joob/JOM configuration section for server configuration.
        /// </summary>
        internal const string ConfigurationSectionNameServer = "JadeServer";

        /// <summary>
        /// Chosen name for the joob/JOM configuration section for log configuration.
        /// </summary>
        internal const string ConfigurationSectionNameLog = "JadeLog";

        /// <summary>
        /// Chosen name for the joob/JOM configuration section for fault handling configuration.
        /// </summary>
        internal const string ConfigurationSectionNameFaultHandling = "FaultHandling";

        /// <summary>
        /// Chosen name for the joob/JOM configuration key to represent the server node specifications - should be localhost, for single process loop-back, or the IP address/server name to connect to.
        /// </summary>
        internal const string ConfigurationKeyNameServerNodeSpecifications = "ServerNodeSpecifications";
        /// <summary>
        /// The three directory defaults below are relative paths, with no drive and no leading
        /// separator.
        /// </summary>
        internal const string ConfigurationKeyNameNetworkSpecification999 = "NetworkSpecification";
        internal const string ConfigurationKeyNameLogDirectory = "LogDirectory";
        internal const string ConfigurationKeyNameCrashLogDirectory = "CrashLogDirectory";
        internal const string ConfigurationKeyNameProcessDumpDirectory = "ProcessDumpDirectory";
        internal const string ConfigurationDefaultValueLogDirectory = @"logs";
        internal const string ConfigurationDefaultValueCrashLogDirectory = @"CrashLogs";
        internal const string ConfigurationDefaultValueProcessDumpDirectory = @"ProcessDumps";

        /// <summary>
        /// Chosen name for the Workspace App configuration section.
        /// </summary>
        internal const string ConfigurationAppConfigSection = "joob";

        /// <summary>
        /// Same text as the selector that JomMsglog's parameterless constructor passes as a
        /// literal; changing one does not change the other.
        /// </summary>
        internal const string ConfigurationJomMsgLogTag = "joob";
        internal const string ConfigurationExecutablePrefix = "Jade";

        /// <summary>
        /// Format string value for the default management service name: "Jade_{environmentName}_{executableName}"
        /// Do not change without good cause as external scripts depend on it.
        /// </summary>
        internal const string DefaultManagementServiceNameFormat = "Jade_{0}_{1}";

        /// <summary>
        /// Format string value for the default management broker service name: "Jade_{environmentName}"
        /// Do not change without good cause as external scripts depend on it.
        /// </summary>
        internal const string DefaultManagementGlobalServiceNameFormat = "Jade_{0}";

        /// <summary>
        /// Format string value for the default ODBC service name: "Jade_{environmentName}_OdbcService"
        /// Do not change without good cause as external scripts depend on it.
        /// </summary>
        internal const string DefaultOdbcServiceNameFormat = "Jade_{0}_OdbcService";

        /// <summary>
        /// Format string value for the default Database (file on disk) service name: "{environmentName}_{serverName}_DatabaseService"
        /// Do not change without good cause as external scripts depend on it.
        /// </summary>
        internal const string DefaultDatabaseServiceNameFormat = "{0}_{1}_DatabaseService";
        /// <summary>
        /// Takes three arguments, with a hyphen between the second and third. That is the separator
        /// MakeFullEnvironmentId puts between environment and instance name: "Prod", "Srv", "A"
        /// gives "Prod_Srv-A_DatabaseService".
        /// </summary>
        internal const string DefaultDatabaseSericeInstanceNameFormat = @"{0}_{1}-{2}_DatabaseService";

        internal const string CompanyName = "SelroVel";
        /// <summary>
        /// The third argument is zero-padded to two digits, so 1, 2, 5 gives "1.2.05". The D
        /// specifier accepts only integral types and throws FormatException for a double or
        /// decimal.
        /// </summary>
        internal const string VersionFormat = @"{0}.{1}.{2:D2}";
    }
}
