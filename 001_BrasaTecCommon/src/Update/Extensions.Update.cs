using System;
using System.IO;
using System.Linq;
using BrasaTec.Common.FileIO;

namespace BrasaTec.Common.Extension
{
	/// <summary>
	/// Helpers of the wrappers update: the key=value lines of BrasaTecWrapperVersion.txt and of the
	/// update signature file, and the record of the build each installed file was last updated to.
	/// </summary>
	public static partial class Extensions
	{
		/// <summary>The name of the ini, in each updated folder, that records the build of each file.</summary>
		public const string UpdateRecordIniName = "BrasaTecWrapperUpdate.ini";

		public static bool Exists(this string path) => IoUtil.Exists(path);

		public static bool DeleteFile(this string path) => IoUtil.DeleteFile(path);

		/// <summary>The trimmed value of the first "key=value" line for key; "" when there is none.</summary>
		public static string GetUpdateString(this string[] lines, string key)
		{
			string prefix = key + "=";
			string line = (lines ?? new string[0]).FirstOrDefault(value => value != null && value.TrimStart().StartsWithI(prefix));
			return line == null ? string.Empty : line.TrimStart().Substring(prefix.Length).Trim();
		}

		public static string GetUpdateBuild(this string[] lines) => lines.GetUpdateString("build");

		/// <summary>
		/// True when localFile is missing or was last updated to a build below updateBuild, in which
		/// case updateBuild is recorded for it, as the caller updates it next. lastUpdateIni is the
		/// build recorded before, "" when there was none.
		/// </summary>
		public static bool NeedsUpdate(this string localFile, int updateBuild, out string lastUpdateIni)
		{
			string iniPath = Path.Combine(Path.GetDirectoryName(localFile) ?? string.Empty, UpdateRecordIniName);
			string key = Path.GetFileName(localFile);
			lastUpdateIni = IoUtil.CheckExistsFile(iniPath) ? IniStatic.IniReadValue("Updated", key, string.Empty, iniPath) : string.Empty;
			if (IoUtil.CheckExistsFile(localFile) && lastUpdateIni.ToInt() >= updateBuild)
				return false;

			IniStatic.IniWriteValue("Updated", key, updateBuild.ToStringI(), iniPath);
			return true;
		}
	}
}
