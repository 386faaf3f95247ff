using System.IO;

namespace BrasaTec.Common.JADE
{
	/// <summary>
	/// The title, schema, application and wrapper ini name of a database application. From a
	/// schema name (isSchema) all four are that name; an executable's name alone names no schema,
	/// so its details stay empty and callers fall back to their ini settings.
	/// </summary>
	public class SchemaDetails
	{
		public string GetTitle { get; }
		public string GetSchema { get; }
		public string GetApplication { get; }
		public string GetIniName { get; }

		public SchemaDetails(string name, bool isSchema = false)
		{
			var cleaned = Path.GetFileNameWithoutExtension(name ?? string.Empty) ?? string.Empty;
			var known = isSchema && cleaned.Length > 0;
			GetTitle = known ? cleaned : string.Empty;
			GetSchema = known ? cleaned : string.Empty;
			GetApplication = known ? cleaned : string.Empty;
			GetIniName = known ? cleaned : string.Empty;
		}
	}
}
