/*
 * Collects log lines in memory as timestamped text and implements ILogger so it can be given to
 * code that logs through Microsoft.Extensions.Logging. Each entry is filtered by the level set
 * through the SetLogLevel methods. Entries that pass are appended to the StringBuilder of the root
 * logger, which is reached by following parent links. GetLog returns the collected text and
 * ClearLog empties it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Microsoft.Extensions.Logging;

namespace BrasaTec.Server.FTP
{
    [SuppressMessage ("ReSharper", "ClassWithVirtualMembersNeverInherited.Local")]
    [SuppressMessage ("ReSharper", "UnusedTypeParameter")]
    internal class BrasaTecFtpLogger<T> : ILogger<T>, IDisposable
    {
        private readonly BrasaTecFtpLogger<T> _parent;
        private readonly StringBuilder _log = new StringBuilder ();

        private LogLevel _logLevel = LogLevel.Information;
        
        public BrasaTecFtpLogger () { }                // root logger
        /// <summary>
        /// A child keeps a reference to its parent, so MyLog resolves to the root's buffer at any
        /// depth.
        /// </summary>
        public BrasaTecFtpLogger ( BrasaTecFtpLogger<T> parent ) => _parent = parent;   // child scope

        // always look at the root
        internal StringBuilder MyLog => _parent?.MyLog ?? _log;

        public void Log <TState> ( LogLevel logLevel, EventId eventId, TState state,
                                   Exception exception, Func <TState, Exception, string> formatter )
        {
            // IsEnabled filters by ranges: under the default Information setting, Information,
            // Warning and Error pass. Debug admits Trace through Error, and Trace admits Trace
            // plus Information through Error. Critical passes at none of the five settings.
            if ( !IsEnabled ( logLevel ) ) return;

            var message = formatter ( state, exception );
            // When the formatter yields null or an empty string, the event id, state and exception
            // are written instead.
            if ( string.IsNullOrEmpty ( message ) )
                message = $"{eventId} {state} {exception}";

            MyLog.AppendLine ( $"{GetNowTimeStamp} {message}" );
        }

        public void Log ( LogLevel logLevel, string message )
        {
            if ( !IsEnabled ( logLevel ) ) return;
            MyLog.AppendLine ( $"{GetNowTimeStamp} {message}" );
        }

        public void SetLogLevelInformation () => _logLevel = LogLevel.Information;
        public void SetLogLevelWarning () => _logLevel = LogLevel.Warning;
        public void SetLogLevelError () => _logLevel = LogLevel.Error;
        public void SetLogLevelTrace () => _logLevel = LogLevel.Trace;
        public void SetLogLevelDebug () => _logLevel = LogLevel.Debug;

        // -------- ILogger boiler-plate ----------
        public bool IsEnabled ( LogLevel logLevel ) => _logLevel switch {
            LogLevel.Error         => logLevel == LogLevel.Error,
            LogLevel.Warning       => logLevel is LogLevel.Warning or LogLevel.Error,
            LogLevel.Information   => logLevel is >= LogLevel.Information and <= LogLevel.Error,
            LogLevel.Trace         => logLevel is LogLevel.Trace or (>= LogLevel.Information and <= LogLevel.Error),
            LogLevel.Debug         => logLevel is >= LogLevel.Trace and <= LogLevel.Error,
            _                      => true
        };

        public IDisposable BeginScope<TState> ( TState state )
        {
            var scope = new BrasaTecFtpLogger<T> ();
            // The scope's state is logged to the current buffer; the returned logger is created
            // without a parent, so it has its own buffer.
            MyLog.AppendLine ( $"{GetNowTimeStamp} {state}" );
            return scope;
        }

        public void ClearLog () => MyLog.Clear ();
        public string GetLog () => MyLog.ToString ();
        /// <summary>
        /// Local time to the millisecond, in year/month/day order.
        /// </summary>
        internal static string GetNowTimeStamp => DateTime.Now.ToString ( "yyyy/MM/dd HH:mm:ss.fff" );
        public void Dispose () { }
    }
}
