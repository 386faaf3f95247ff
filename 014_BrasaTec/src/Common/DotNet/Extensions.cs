using Microsoft.Win32;
using System;
using System.IO;
using System.Security.Permissions;

namespace BrasaTec.Common.DotNet
{
	internal static class Extensions
	{
		/// <summary>
		/// Compares names ignoring case using the invariant culture; a null name matches nothing.
		/// </summary>
		public static bool EnumContainsName<T>(string name)
		{
			foreach (var eName in Enum.GetNames(typeof(T)))
			{
				if (eName.Equals(name, StringComparison.InvariantCultureIgnoreCase))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns true if the given path has a file that exists
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static bool CheckExistsFile(string path)
		{
			// Same contract as IoUtil.CheckExistsFile: empty input and any exception give false.
			if (String.IsNullOrEmpty(path))
			{
				return false;
			}
			try
			{
				return File.Exists(path);
			}
			catch
			{
				// Ignore any exceptions while attempting to verify if a specified path exists
			}

			return false;
		}
	}
}
