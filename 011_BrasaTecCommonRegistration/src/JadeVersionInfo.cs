using System.Text.RegularExpressions;

namespace BrasaTec.Common.Registration
{
	/// <summary>
	/// One licence line of the jadregb report, e.g. "5 Processes, 2 Developer". A count that is
	/// not in the line reads as 0.
	/// </summary>
	public class JadeVersionInfo
	{
		public JadeVersionInfo(string line)
		{
			Line = line ?? "";
			ProcessLicences = ReadCount(@"(\d+)\s*Process");
			DeveloperLicences = ReadCount(@"(\d+)\s*Developer");
		}

		public string Line { get; }
		public int ProcessLicences { get; }
		public int DeveloperLicences { get; }

		private int ReadCount(string pattern)
		{
			var match = Regex.Match(Line, pattern, RegexOptions.IgnoreCase);
			return match.Success ? int.Parse(match.Groups[1].Value) : 0;
		}
	}
}
