/*
 * Keeps process-wide logging in one shared instance. The constructor fills in the logs folder and
 * a per-executable debug log right away. Setup registers handlers that write unhandled exceptions
 * to that log. The trace log is active only when a .trace file sits beside the assembly. The Log
 * methods forward to Serilog's static logger, which writes to a file only after SetupLogging has
 * run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using Serilog;
using Serilog.Events;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;

namespace BrasaTec.Common.Debugging
{
    public class DebugHooks
    {
        #region Singleton

        /// <summary>
        /// Created when the type is first used, so its constructor, and with it the folder setup,
        /// runs before Instance returns.
        /// </summary>
        private static readonly DebugHooks _instance = new DebugHooks();

        private string _traceFilePath = null;
        private string _debugFilePath = null;
        private bool _traceEnabled = false;
        /// <summary>
        /// Guards Setup so each handler is added only once however many times Setup is called.
        /// </summary>
        private bool _setupDone = false;

        private TextWriterTraceListenerWithTime _debugTraceListener;
        private TextWriterTraceListenerWithTime _traceListener;


        public static DebugHooks Instance => _instance;

        #endregion

        public string LogsPath { get; private set; }

        private readonly string _fileVersion = null;

        static DebugHooks()
        {
        }

        public DebugHooks()
        {
            try
            {
                var fv = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                _fileVersion = fv.FileVersion;
            }
            catch (Exception)
            {
            }
            // Runs with the default application folder; calling SetupLogDirectory(true) later
            // points the debug and trace paths at the per-user folder.
            SetupLogDirectory(false);
        }
        /// <summary>
        /// Flushes Serilog when the instance is finalized.
        /// </summary>
        ~DebugHooks()
        {
            FinializeLogging();
        }

        /// <summary>
        /// Creates the trace listener on its first true check, so no trace file is opened unless
        /// tracing is switched on.
        /// </summary>
        private static bool TraceEnabled
        {
            get
            {
                if (!Instance._traceEnabled) return false;

                if (Instance._traceListener == null)
                {
                    Instance._traceListener = new TextWriterTraceListenerWithTime(Instance._traceFilePath)
                    {
                        TraceOutputOptions = TraceOptions.None,
                        Filter = new EventTypeFilter(SourceLevels.All)
                    };
                }
                return Instance._traceListener != null;
            }
        }

        public bool DebugState { get; private set; }

        [SecurityPermission(SecurityAction.Demand, ControlAppDomain = true)]
        public void Setup()
        {
            if (!_setupDone)
            {
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                Application.ThreadException += Application_ThreadException;
                
                _setupDone = true;
            }
        }

        /// <summary>
        /// Each line is flushed right away so it reaches the file even if the process dies
        /// afterwards.
        /// </summary>
        public static void TraceWriteLine(string line)
        {
            if (!TraceEnabled) return;
            Instance._traceListener.WriteLine(line);
            Instance._traceListener.Flush();
        }


        /// <summary>
        /// Prefixes the line with Type.Method. For example, Foo.Bar with "start" writes "Foo.Bar
        /// start"; a null method writes the line alone.
        /// </summary>
        public static void TraceWriteLine(MethodBase method, string line)
        {
            if (!TraceEnabled) return;
            var methodName = "";
            if (method != null)
            {
                var pre = method.Name;
                var type = method.ReflectedType != null ? method.ReflectedType.Name + "." : "";
                methodName = type + pre + " ";
            }
            TraceWriteLine(methodName + line);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Instance.DebugState = true;
            Exception ex;
            ex = (Exception) e.ExceptionObject;
            // A fixed source-root prefix is removed from the exception text to shorten file paths
            // in the report.
            var err = ex.ExceptionTree().Replace("S:\\GitLab\\CSharp\\", string.Empty);

            Instance._debugTraceListener.WriteLine("Unhandled Exception");
            Instance._debugTraceListener.WriteLine("Version: " + Instance._fileVersion);
            Instance._debugTraceListener.WriteLine(err);
            var ui = "Unhandled Exception" + "\r\n" + "Version: " + Instance._fileVersion + "\r\n" +
                     "Whoops! Please contact support (support@vendor.example) with the following information:\r\n" + err;
            System.Windows.Forms.MessageBox.Show(ui, "Fatal Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            // The process is ended right after the user closes the box, so nothing runs after this
            // handler.
            Environment.FailFast(ui, ex);
        }

        /// <summary>
        /// A UI-thread exception is logged and the application keeps running; DebugState is true
        /// only while the entry is written.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Instance.DebugState = true;
            var err = e.Exception.ExceptionTree().Replace("S:\\GitLab\\CSharp\\", string.Empty);
            Instance._debugTraceListener.WriteLine("Version: " + Instance._fileVersion);
            Instance._debugTraceListener.WriteLine(err);
            Instance.DebugState = false;
        }

        /// <summary>
        /// Pads each part to a fixed width: month 3 gives "03" and millisecond 7 gives "007".
        /// </summary>
        public static string GetNowTimeStamp
        {
            get
            {
                var now = DateTime.Now;
                return
                    $"{now.Year}/{now.Month.ToString().PadLeft(2, '0')}/{now.Day.ToString().PadLeft(2, '0')} {now.Hour.ToString().PadLeft(2, '0')}:{now.Minute.ToString().PadLeft(2, '0')}:{now.Second.ToString().PadLeft(2, '0')}.{now.Millisecond.ToString().PadLeft(3, '0')}";
            }
        }

        public void SetupLogDirectory(bool useBrasaTecAppData = false)
        {
            var parentPath = "";
            var suffix = "";
            if (useBrasaTecAppData)
            {
                parentPath = IoUtil.GetChildDirectory(IoUtil.GetChildDirectory(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrasaTec"), "logs");
                // The first ten characters of the hash of the lower-cased application folder keep
                // installs from different folders apart in the shared per-user folder.
                suffix = "-" + IoUtil.GetApplicationDirectory.ToLowerI().SHA1String().Substring(0, 10);
            }
            // Falls back to a logs folder under the application folder when the per-user option is
            // not used.
            if (parentPath.Length <= 0)
                parentPath = IoUtil.GetChildDirectory(IoUtil.GetApplicationDirectory, "logs");
            
            if(!IoUtil.CheckExistsDirectory(parentPath)) 
                IoUtil.CreateDirectory(parentPath);
            
            LogsPath = parentPath;
            var fileName = Path.GetFileNameWithoutExtension(ApplicationX.ExecutablePath);
            
            
            
            // Both names come from the executable name. For example, Tool.exe with an empty suffix
            // gives Tool.log and Tool-trace.log.
            _debugFilePath = IoUtil.GetChildPath(parentPath, fileName + suffix + ".log");
            _traceFilePath = IoUtil.GetChildPath(parentPath, fileName + suffix + "-trace.log");

            _debugTraceListener = new TextWriterTraceListenerWithTime(_debugFilePath)
            {
                TraceOutputOptions = TraceOptions.Callstack,
                Filter = new EventTypeFilter(SourceLevels.All)
            };
            // Tracing depends on a file named like the assembly but with a .trace extension;
            // Tool.dll, for example, needs Tool.trace.
            _traceEnabled = IoUtil.CheckExistsFile(Path.ChangeExtension(IoUtil.AssemblyPath, ".trace"));
        }

        /// <summary>
        /// Exceptions are swallowed so that a call from the finalizer cannot throw.
        /// </summary>
        public void FinializeLogging()
        {
            try
            {
                Log.CloseAndFlush();
            }
            catch
            {
            }
        }

        public void SetupLogging()
        {
            var filePath = Path.Combine(LogsPath, "BrasaTec.NET.log");
            // The logger's minimum level is Information, so LogVerbose and LogDebug entries are
            // dropped even though the sink accepts Verbose. Files roll at 10485760 bytes (10 ×
            // 1024 × 1024), at most 31 are kept, and shared allows several processes to write the
            // same file.
            Log.Logger = new Serilog.LoggerConfiguration()
                .MinimumLevel.Information()
                .WriteTo.File(filePath,
                    fileSizeLimitBytes: 10485760,
                    shared: true,
                    rollOnFileSizeLimit: true,
                    retainedFileCountLimit: 31,
                    outputTemplate: "{Timestamp:yyyy/MM/dd HH:mm:ss.fff} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                    restrictedToMinimumLevel: LogEventLevel.Verbose)
                .CreateLogger();
        }

        /// <summary>
        /// Called before SetupLogging, this and the other Log methods send their entries to
        /// Serilog's default logger, which writes nothing.
        /// </summary>
        public void LogVerbose(string message, Exception exception = null)
        {
            if (exception == null)
            {
                Log.Verbose(message);
            }
            else
            {
                Log.Verbose(exception, message);
            }
        }

        public void LogDebug(string message, Exception exception = null)
        {
            if (exception == null)
            {
                Log.Debug(message);
            }
            else
            {
                Log.Debug(exception, message);
            }
        }

        public void LogInformation(string message, Exception exception = null)
        {
            if (exception == null)
            {
                Log.Information(message);
            }
            else
            {
                Log.Information(exception, message);
            }
        }

        public void LogWarning(string message, Exception exception = null)
        {
            if (exception == null)
            {
                Log.Warning(message);
            }
            else
            {
                Log.Warning(exception, message);
            }
        }

        public void LogError(string message, Exception exception = null)
        {
            if (exception == null)
            {
                Log.Error(message);
            }
            else
            {
                Log.Error(exception, message);
            }
        }

        public void LogFatal(string message, Exception exception = null)
        {
            if (exception == null)
            {
                Log.Fatal(message);
            }
            else
            {
                Log.Fatal(exception, message);
            }
        }
    }
}
