using System.Diagnostics;
using System.IO;
using System.Linq;

namespace BrasaTec.Common.Registration
{
	/// <summary>
	/// Runs one executable with its arguments, hidden, and keeps the lines it writes to standard
	/// output. JadeReg reads the registration report this way.
	/// </summary>
	public class Cmd
	{
		private readonly string _exePath;
		private readonly string _arguments;
		private string[] _output = new string[0];

		public Cmd(string exePath, string arguments)
		{
			_exePath = exePath;
			_arguments = arguments;
		}

		public string[] GetOutputArray => _output;

		/// <summary>
		/// Waits for the process and returns its exit code; -1 when the exe is missing or can't
		/// be started.
		/// </summary>
		public int Run()
		{
			_output = new string[0];
			if (!File.Exists(_exePath))
				return -1;
			try
			{
				var startInfo = new ProcessStartInfo(_exePath, _arguments)
				{
					WorkingDirectory = Path.GetDirectoryName(_exePath) ?? "",
					UseShellExecute = false,
					CreateNoWindow = true,
					RedirectStandardOutput = true
				};
				using (var process = Process.Start(startInfo))
				{
					var text = process.StandardOutput.ReadToEnd();
					process.WaitForExit();
					_output = text.Split(new[] { "\r\n", "\n" }, System.StringSplitOptions.None)
						.Where(line => line.Trim().Length > 0).ToArray();
					return process.ExitCode;
				}
			}
			catch
			{
				return -1;
			}
		}
	}
}
