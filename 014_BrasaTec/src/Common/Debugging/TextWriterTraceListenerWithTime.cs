/*
 * Trace listener that puts a timestamp and the current process id, separated by tabs, in front of
 * every text written through Write or WriteLine, and flushes after each call. The constructors
 * only pass their arguments to the base listener, so output goes to whatever stream, file path or
 * writer was given.
 */
using System.IO;
using System.Diagnostics;

namespace BrasaTec.Common.Debugging
{
	/// <summary>デバッグログ書き込みクラス</summary>
	/// <remarks>日付と時間が入る</remarks>
	public class TextWriterTraceListenerWithTime : TextWriterTraceListener
	{
		#region Constructors

		/// <summary>TextWriterTraceListenerWithTime.Constructor</summary>
		public TextWriterTraceListenerWithTime()
			: base()
		{
		}

		/// <summary>TextWriterTraceListenerWithTime.Constructor(Stream)</summary>
		public TextWriterTraceListenerWithTime(Stream stream)
			: base(stream)
		{
		}

		/// <summary>TextWriterTraceListenerWithTime.Constructor(string)</summary>
		public TextWriterTraceListenerWithTime(string path)
			: base(path)
		{
		}

		/// <summary>TextWriterTraceListenerWithTime.Constructor(TextWriter)</summary>
		public TextWriterTraceListenerWithTime(TextWriter writer)
			: base(writer)
		{
		}

		/// <summary>TextWriterTraceListenerWithTime.Constructor(Stream,string)</summary>
		public TextWriterTraceListenerWithTime(Stream stream, string name)
			: base(stream, name)
		{
		}

		/// <summary>TextWriterTraceListenerWithTime.Constructor(string,string)</summary>
		public TextWriterTraceListenerWithTime(string path, string name)
			: base(path, name)
		{
		}

		/// <summary>TextWriterTraceListenerWithTime.Constructor(TextWriter,string)</summary>
		public TextWriterTraceListenerWithTime(TextWriter writer, string name)
			: base(writer, name)
		{
		}

		#endregion

		#region Methods

		/// <summary>WriterLine</summary>
		/// <param name="message">string</param>
		public override void WriteLine(string message)
		{
			// The id is read on every call, so lines from several processes sharing one log can be
			// told apart.
			int processId = Process.GetCurrentProcess().Id;
			// For message "start" and process 4120 this writes the timestamp, a tab, "4120", a
			// tab, then "start".
			base.WriteLine(string.Format("{0}\t{1}\t{2}", DebugHooks.GetNowTimeStamp, processId, message));
			// Flushing after each entry pushes it to the underlying writer at once instead of
			// leaving it in the buffer until Close.
			this.Flush();
		}

		/// <summary>Write</summary>
		/// <param name="message">string</param>
		public override void Write(string message)
		{
			int processId = Process.GetCurrentProcess().Id;
			base.Write(string.Format("{0}\t{1}\t{2}", DebugHooks.GetNowTimeStamp, processId, message));
			this.Flush();
		}

		#endregion // Methods
	}
}
