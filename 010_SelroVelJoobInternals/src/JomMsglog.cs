using System;
using System.Globalization;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Internals
{
	/// <summary>
	/// Managed wrapper around JOM-Msglog functionality.
	/// </summary>
	internal class JomMsglog:IDisposable
	{
		/// <summary>
		/// Log to a file, using the specified selector and file name. The file location is determined using
		///	the %jadest% or JADESTORE environment variable, or the current directory if neither
		///	is set.
		/// </summary>
		public JomMsglog(string selector, string fileName)
		{
			// The fields are set before the native open, so they hold defined values if the open
			// throws.
			_logFileHandle=IntPtr.Zero;
			_locker = new object();
			// _level is assigned only here, so the filter in Log and Info stays at
			// LoggingLevel.Error for the object's lifetime.
			_level=LoggingLevel.Error;

			int jomResult=NativeMethods.joobOpenLogFile(out _logFileHandle, selector, fileName);
			ExceptionHelper.CheckJomResult(jomResult);
		}

		/// <summary>
		/// Log to a file, using the specified selector. The file location is determined using
		///	the %jadest% or JADESTORE environment variable, or the current directory if neither
		///	is set.
		/// </summary>
		public JomMsglog(string selector):this(selector, string.Empty){}

		/// <summary>
		/// Log to a file, using the selector 'joob'. The file location is determined using
		///	the %jadest% or JADESTORE environment variable, or the current directory if neither
		///	is set.
		/// </summary>
		public JomMsglog():this("joob"){}

		/// <summary>
		/// Only write to the log when the log level argument is the same, or more detailed than,
		/// the current log level.
		/// </summary>
		/// <param name="level"></param>
		/// <param name="format"></param>
		/// <param name="args"></param>
		public void Log(LoggingLevel level, string format, params object[] args)
		{
			// Log flushes the native buffer on every write; Info does not.
			if(level <= _level) WriteMessage(true, format, args);
		}

		/// <summary>
		/// Only write to the log when the log level argument is the same, or more detailed than,
		/// the current log level; but do not flush.
		/// </summary>
		/// <param name="level"></param>
		/// <param name="format"></param>
		/// <param name="args"></param>
		public void Info(LoggingLevel level, string format, params object[] args)
		{
			if(level <= _level) WriteMessage(false, format, args);
		}

		/// <summary>
		/// Close the log.
		/// </summary>
		public void Close()
		{
			// Close can be repeated; the handle is cleared only after the native close succeeds.
			if(_logFileHandle!=IntPtr.Zero)
			{
				int jomResult=NativeMethods.joobCloseLogFile(_logFileHandle);
				ExceptionHelper.CheckJomResult(jomResult);
				_logFileHandle=IntPtr.Zero;
			}
		}

		private void WriteMessage(bool flushBuffer, string format, params object[] args)
		{
			// Invariant culture keeps numbers and dates independent of the thread culture. A
			// format string whose placeholders exceed args throws FormatException.
			string message=string.Format(CultureInfo.InvariantCulture, format, args);

			int jomResult=NativeMethods.joobLogging(_logFileHandle, flushBuffer, message);
			ExceptionHelper.CheckJomResult(jomResult);
		}

		#region Member variables

		private IntPtr _logFileHandle;
		private readonly object _locker;
		private LoggingLevel _level;

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing managed and unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			// The same lock guards the finalizer, so explicit and finalizer disposal do not
			// overlap.
			lock(_locker)
			{
				Dispose(true);
				// This object will be cleaned up by the Dispose method.
				// Therefore, you should call GC.SupressFinalize to
				// take this object off the finalization queue
				// and prevent finalization code for this object
				// from executing a second time.
				GC.SuppressFinalize(this);
			}
		}

		~JomMsglog()
		{
			lock(_locker)
			{
				Dispose(false);
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if(_disposed) return;

			// Set a flag so that we know this method has been called - and thus disposed of managed and unmanaged resources previously
			_disposed=true;

			// The finalizer path does nothing here, so only Dispose or Close releases the native
			// log handle.
			if(disposing)
				Close(); // Secure dispose - code associated with managed resources 
		}

		private bool _disposed;

		#endregion
	}
}
