/*
 * Lets FluentFTP write its log entries to a Microsoft.Extensions.Logging logger by mapping each
 * entry's severity to a LogLevel, with any unlisted severity falling back to Information, and
 * passing the message through unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using FluentFTP;
using Microsoft.Extensions.Logging;
namespace BrasaTec.Server.FTP
{
    /// <summary>
    /// Adapter : FluentFTP.IFtpLogger  ←  Microsoft.Extensions.Logging.ILogger
    /// </summary>
    internal sealed class FtpLogAdapter : IFtpLogger
    {
        private readonly ILogger _msLogger;

        public FtpLogAdapter(ILogger logger) => _msLogger = logger;

        /// <summary>
        /// The message serves as the state, and the formatter returns it unchanged, with a default
        /// event id.
        /// </summary>
        public void Log(FtpLogEntry entry) =>
            _msLogger.Log(ToLevel(entry.Severity), default, entry.Message, entry.Exception, (s, _) => s);

        // small helper: FluentFTP level → MS level
        private static LogLevel ToLevel(FtpTraceLevel s) => s switch
        {
            FtpTraceLevel.Verbose => LogLevel.Debug,
            FtpTraceLevel.Info => LogLevel.Information,
            FtpTraceLevel.Warn => LogLevel.Warning,
            FtpTraceLevel.Error => LogLevel.Error,
            _ => LogLevel.Information
        };
    }
}
