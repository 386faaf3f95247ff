using System;
using System.Xml;

namespace BrasaTec.Common.Extension
{
	/// <summary>String and XML helpers called by the converter (012 SyteDor).</summary>
	public static partial class Extensions
	{
		public static bool IsNullOrWhiteSpace(this string value) => string.IsNullOrWhiteSpace(value);

		/// <summary>Removes every leading occurrence of prefix (ordinal); "$$5" less "$" gives "5".</summary>
		public static string TrimStart(this string value, string prefix)
		{
			if (value == null || string.IsNullOrEmpty(prefix))
			{
				return value;
			}
			while (value.StartsWith(prefix, StringComparison.Ordinal))
			{
				value = value.Substring(prefix.Length);
			}
			return value;
		}

		/// <summary>Loads an XML file. Returns null, with the reason in exception, when it is missing or not well-formed.</summary>
		public static XmlDocument LoadXmlFile(this string path, out string exception)
		{
			exception = null;
			try
			{
				var document = new XmlDocument();
				document.Load(path);
				return document;
			}
			catch (Exception ex)
			{
				exception = ex.Message;
				return null;
			}
		}
	}
}
