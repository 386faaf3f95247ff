/*
 * Reads the ini settings of a Jade system, either from the folder layout of a backup or from a
 * live system's base folder. Each load method first sets the three ini paths, then reads service,
 * app server and SyncDB role values from jade.ini, the schema from setup.ini, and the demo flag
 * from brasatec.ini. The values from jade.ini are assigned only when that file exists, so
 * otherwise they keep what an earlier load set, or null on a new instance. Schema and IsDemo are
 * assigned on every load.
 */
namespace BrasaTec.Common
{
    using System.IO;

    using BrasaTec.Common.Extension;
    using BrasaTec.Common.FileIO;

    /// <summary>
    /// Properties have private setters and change only through the two load methods, so a caller
    /// reads them after calling one of those methods.
    /// </summary>
    public class IniDetails
    {
        public string JadeIniPath { get; private set; }

        public string BrasaTecIniPath { get; private set; }

        public string SetupIniPath { get; private set; }

        public string WebXmlPath { get; private set; }

        public string ODBCXmlPath { get; private set; }

        public string BasePort { get; private set; }

        public string AppServers { get; private set; }

        public string ServiceName { get; private set; }

        public string Schema { get; private set; }

        public bool IsSDSPrimary { get; private set; }

        public bool IsSDSSecondary { get; private set; }

        public bool IsDemo { get; private set; }

        /// <summary>
        /// Takes the root folder of a backup and reads the files found in its subfolders.
        /// </summary>
        public void LoadBackupDetails(string backupPath)
        {
            // The variable names are swapped: the setup path is built under "bin", and jade.ini
            // and brasatec.ini under "ini".
            string iniPath = Path.Combine(backupPath, "bin");
            string binPath = Path.Combine(backupPath, "ini");

            JadeIniPath = Path.Combine(binPath, "jade.ini");
            BrasaTecIniPath = Path.Combine(binPath, "brasatec.ini");
            SetupIniPath = Path.Combine(iniPath, "setup.ini");

            if (IoUtil.Exists(JadeIniPath))
            {
                BasePort = this.GetTcpBasePort(JadeIniPath);
                // The app server count is read as an integer with 1 as its default and is stored
                // as a string.
                AppServers = $"{IniStatic.IniReadValue<int>("JadeServer", "NoAppServer", 1, JadeIniPath).IntMinimum(1)}";
                ServiceName = IniStatic.IniReadValue(
                    "JadeServer",
                    "NodeName",
                    "JadeService",
                    JadeIniPath);
                // The role value is read twice, once for each flag. Any value other than the two
                // role names, including an empty or missing one, leaves both flags false, and the
                // two can never both be true.
                this.IsSDSPrimary = IniStatic.IniReadValue(
                                        "SyncDbService",
                                        "DatabaseRole",
                                        string.Empty,
                                        JadeIniPath).EqualsI("PrimaryRole");
                this.IsSDSSecondary = IniStatic.IniReadValue(
                                        "SyncDbService",
                                        "DatabaseRole",
                                        string.Empty,
                                        JadeIniPath).EqualsI("SecondaryRole");
            }

            // Without setup.ini the schema is an empty string, which in turn makes IsDemo false
            // below.
            Schema = IoUtil.Exists(SetupIniPath) ? IniStatic.IniReadValue("SETUP", "schema", string.Empty, SetupIniPath) : string.Empty;

            // The demo check needs both files and a schema, since the schema names the section in
            // brasatec.ini that is read.
            IsDemo = IoUtil.Exists(BrasaTecIniPath) && IoUtil.Exists(SetupIniPath) && this.Schema.Length > 0 && IniStatic.IniReadValue<bool>(
                         this.Schema,
                         "NoScheduledTasks",
                         false,
                         BrasaTecIniPath);
        }

        private string GetTcpBasePort(string jadeIniPath)
        {
            return string.Empty;
        }

        /// <summary>
        /// Takes a system base folder and gets the three ini paths from JadeServerIO, then reads
        /// the same values as LoadBackupDetails.
        /// </summary>
        public void LoadSystemDetails(string basePath)
        {
            JadeIniPath = JadeServerIO.GetJadeServerIniPathFromBase(basePath);
            BrasaTecIniPath = JadeServerIO.GetJadeServerBrasaTecIniPathFromBase(basePath);
            SetupIniPath = JadeServerIO.GetJadeServerSetupIniPathFromBase(basePath);

            // When jade.ini is missing, the service, port, app server and SyncDB values keep what
            // any earlier load set.
            if (IoUtil.Exists(JadeIniPath))
            {
                BasePort = this.GetTcpBasePort(JadeIniPath);
                AppServers = $"{IniStatic.IniReadValue<int>("JadeServer", "NoAppServer", 1, JadeIniPath).IntMinimum(1)}";
                ServiceName = IniStatic.IniReadValue(
                    "JadeServer",
                    "NodeName",
                    "JadeService", // default value
                    JadeIniPath);

                IsSDSPrimary = IniStatic.IniReadValue(
                                        "SyncDbService",
                                        "DatabaseRole",
                                        string.Empty,
                                        JadeIniPath).EqualsI("PrimaryRole");
                IsSDSSecondary = IniStatic.IniReadValue(
                                        "SyncDbService",
                                        "DatabaseRole",
                                        string.Empty,
                                        JadeIniPath).EqualsI("SecondaryRole");
            }

            Schema = IoUtil.Exists(SetupIniPath) ? IniStatic.IniReadValue(
                         "SETUP",
                         "schema",
                         string.Empty,
                         SetupIniPath) : string.Empty;

            // The conditions short-circuit in order, so brasatec.ini is read only when both files
            // exist and the schema is non-empty. With an empty schema, IsDemo is false without any
            // read.
            IsDemo = IoUtil.Exists(BrasaTecIniPath) && IoUtil.Exists(SetupIniPath) && Schema.Length > 0 && IniStatic.IniReadValue<bool>(
                         Schema,
                         "NoScheduledTasks",
                         false,
                         BrasaTecIniPath);
        }
    }
}
