/*
 * Writes entries to the Windows Application event log under one fixed source, registering that
 * source first if it is missing. Failures return false and leave the message, the stack trace and
 * the executing assembly's file version in the static Exceptions string. The singleton instance
 * exists only to hold that version.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace BrasaTec.Common.EventLogging
{
	public class DebugEventLog
	{
		private static readonly DebugEventLog _instance;
		private readonly string _fileVersion;

		private const string EventLogNameApplication = "Application";
		private const string EventLogSourceName = "BrasaTec";

		public static string Exceptions;

#region 인스턴스
		static DebugEventLog()
		{ _instance = new DebugEventLog(); }

		public static DebugEventLog Instance
		{ get { return _instance; } }
#endregion

		public DebugEventLog()
		{
			var implVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			_fileVersion = implVersion.FileVersion;
		}

		public static bool CreateApplicationEventLogSource()
		{
			try
			{
				if (!EventLog.SourceExists(EventLogSourceName))
				{
					// Registering an event source needs administrative rights, so this step can
					// fail for ordinary users.
					EventLog.CreateEventSource(EventLogSourceName, EventLogNameApplication);
				}

				return true;
			}
			catch (Exception ex)
			{
				// A fixed directory prefix is removed from the stack trace to shorten the file
				// paths in it.
				Exceptions = "Version:" + Instance._fileVersion + "\r\n" + ex.Message + "\r\n" + ex.StackTrace.Replace("D:\\Projects\\CSharp\\wrapper\\", String.Empty);
			}

			return false;
		}

		public static bool WriteToApplicationEventLog(string message, EventLogEntryType entryType)
		{
			// The result is ignored. The write is still tried, and if it fails too, Exceptions is
			// overwritten.
			CreateApplicationEventLogSource();

			try
			{
				// Create an EventLog instance and assign its source.
				using (var myLog = new EventLog(EventLogNameApplication) { Source = EventLogSourceName })
				{
					myLog.WriteEntry(message, entryType);

					return true;
				}
			}
			catch (Exception ex)
			{
				Exceptions = "Version:" + Instance._fileVersion + "\r\n" + ex.Message + "\r\n" + ex.StackTrace.Replace("D:\\Projects\\CSharp\\wrapper\\", String.Empty);
			}

			return false;
		}
	}

}
