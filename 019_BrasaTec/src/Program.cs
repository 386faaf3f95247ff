/*
 * Holds three helpers: AppSettings, which reads and writes INI values named after the calling
 * property; DataInstance, a shared object with a DNS lookup client and a snapshot of TCP
 * connections; and DebugWriter, a shared log file writer. AppSettings has no cache, so every
 * property get or set goes straight to the file. Both singletons are built by static constructors
 * on first use of their type, so creating DataInstance also reads the TCP table.
 */
using System;
using System.Diagnostics.Tracing;
using System.Drawing;
using System.IO;
using System.ServiceProcess;
using System.Windows.Forms;
using BrasaTec.Common.Debugging;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Messaging.SingleInstanceApp;
using BrasaTec.Common.Native.Kernel32;
using BrasaTec.Common.Network;
using BrasaTec.Common.Network.Dns;
using BrasaTec.Common.Text;
using BrasaTec.Common.UI.Forms;
using BrasaTec.Common.Utilities;

namespace BrasaTec
{
    internal class AppSettings
    {
        #region Fields

        public const string AppSettingsSection = "AppSettings";
        public const string SearchPathsSection = "SearchPaths";
        /// <summary>
        /// LoadSearchPaths replaces this list instead of clearing it, so references taken before a
        /// reload keep the old entries.
        /// </summary>
        public System.Collections.Generic.List<string> SearchPathList = new System.Collections.Generic.List<string>();

        private readonly string _iniPath;

        #endregion

        #region Constructors

        public AppSettings(string iniPath)
        {
            _iniPath = iniPath;
            // Search paths are read once here; later edits to the file show only after
            // LoadSearchPaths is called again.
            LoadSearchPaths();
        }

        #endregion

        #region Properties

        public bool IsSet
        {
            get => GetField<bool>(default);
            set => SetField(value);
        }

        public bool IsMaximized
        {
            get => GetField<bool>(default);
            set => SetField(value);
        }

        public Rectangle WindowPosition
        {
            // This rectangle, with width and height -1, is returned when no position is stored.
            get => GetField<Rectangle>(new Rectangle(0, 0, -1, -1));
            set => SetField(value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The compiler fills propertyName with the caller's name, so each property's name becomes
        /// its key in the AppSettings section unless a key is passed.
        /// </summary>
        private T GetField<T>(T defaultValue, string section = "AppSettings",
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            return BrasaTec.Common.FileIO.IniStatic.IniReadValue(section, propertyName, defaultValue, _iniPath);
        }

        private void SetField<T>(T value, string section = "AppSettings",
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Without a key name the write is skipped.
            if (string.IsNullOrEmpty(propertyName)) return;
            BrasaTec.Common.FileIO.IniStatic.IniWriteValue(section, propertyName, value, _iniPath);
        }

        public void LoadSearchPaths()
        {
            SearchPathList = new System.Collections.Generic.List<string>();

            // A missing count reads as 0 and yields an empty list, and a negative count skips the
            // loop.
            int numPaths = GetField(0, SearchPathsSection, "count");

            for (int i = 1; i <= numPaths; i++)
            {
                // Keys are "1" to count. For example, a count of 3 with key "2" blank gives two
                // entries, since blank values are dropped after trimming.
                string path = BrasaTec.Common.FileIO.IniStatic.IniReadValue(SearchPathsSection, $"{i}", string.Empty, _iniPath).Trim();
                if (path.Length > 0)
                {
                    SearchPathList.Add(path);
                }
            }
        }

        #endregion
    }

    internal class DataInstance
    {
        #region Fields

        public readonly DefaultLookupClient DefaultClient;
        public System.Collections.Generic.List<TcpTableRow> tcpTable;
        private static readonly DataInstance _instance;
        #endregion

        #region Constructors

        static DataInstance()
        {
            _instance = new DataInstance();
        }

        #endregion

        #region Properties

        public static DataInstance Instance => _instance;

        #endregion

        #region Constructors

        /// <summary>
        /// The constructor is public, so other instances besides Instance can be made, and each one
        /// queries the TCP table.
        /// </summary>
        public DataInstance()
        {
            DefaultClient = new DefaultLookupClient(false);

            tcpTable = new System.Collections.Generic.List<TcpTableRow>();

            RefreshTcpTable();
        }

        #endregion

        #region Methods

        public void RefreshTcpTable()
        {
            // The list is replaced, not updated, and holds only listening and established
            // connections.
            tcpTable = TcpTable.GetAllTCPConnections(true, true, new System.Collections.Generic.List<PInvokeNetwork.MibTcpState>()
                {
                    PInvokeNetwork.MibTcpState.MibTcpStateListen,
                    PInvokeNetwork.MibTcpState.MibTcpStateEstablished
                }
            );
        }

        #endregion
    }

    public class DebugWriter
    {
        #region Fields

        private TextWriterTraceListenerWithTime debugWriter;
        private static readonly DebugWriter _instance;

        #endregion

        static DebugWriter()
        {
            _instance = new DebugWriter();
        }

        public static DebugWriter Instance => _instance;

        /// <summary>
        /// This flag gates only WriteLine, so the start and stop lines are written either way.
        /// </summary>
        public bool EnableLogging;

        private string logPath = string.Empty;
        private string applicationName = string.Empty;

        public DebugWriter()
        {
            // An application named "Foo.exe" logs to "Foo.log" in the assembly's directory.
            applicationName = System.IO.Path.GetFileNameWithoutExtension(IoUtil.GetApplicationName);

            string logFileName = $"{applicationName}.log";

            logPath = IoUtil.GetAssemblyDirectoryChildPath(logFileName);

            debugWriter = new TextWriterTraceListenerWithTime(logPath);
        }

        public void StartLogging(bool enableLogging = false)
        {
            // Calling StartLogging with no argument turns logging off.
            EnableLogging = enableLogging;

            debugWriter?.WriteLine($"Starting {applicationName}");
        }

        public void StopLogging()
        {
            debugWriter?.WriteLine($"Stopping {applicationName}");
        }

        public void WriteLine(string data)
        {
            if (EnableLogging)
            {
                debugWriter?.WriteLine(data);
            }
        }
    }
}
