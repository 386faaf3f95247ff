using System;

namespace BrasaTec.Common.Extension
{
	/// <summary>String helpers called by the server manager's forms (014).</summary>
	public static partial class Extensions
	{
		/// <summary>Removes every trailing occurrence of suffix (ordinal); "host.example." less "." gives "host.example".</summary>
		public static string TrimEnd(this string value, string suffix)
		{
			if (value == null || string.IsNullOrEmpty(suffix))
			{
				return value;
			}
			while (value.EndsWith(suffix, StringComparison.Ordinal))
			{
				value = value.Substring(0, value.Length - suffix.Length);
			}
			return value;
		}
	}
}
