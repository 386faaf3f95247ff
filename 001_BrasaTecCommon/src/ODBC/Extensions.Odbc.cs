using BrasaTec.Common.FileIO;

namespace BrasaTec.Common.Extension
{
	public static partial class Extensions
	{
		/// <summary>
		/// IoUtil.GetChildPath as a string extension (013's ODBCThinClientForm calls it so).
		/// </summary>
		public static string GetChildPath(this string directoryPath, string filename) =>
			IoUtil.GetChildPath(directoryPath, filename);
	}
}
