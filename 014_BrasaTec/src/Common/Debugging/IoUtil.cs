using System;
using System.IO;
using System.Reflection;

namespace BrasaTec.Common.Debugging
{
	#region IoUtil

	/// <summary>
	/// Helpers here swallow file system exceptions and report failure as false or an empty string
	/// instead of throwing.
	/// </summary>
	internal static class IoUtil
	{
		#region static

		public static string AssemblyDirectory
		{
			get
			{
				return Path.GetDirectoryName(AssemblyPath);
			}
		}

		public static string AssemblyPath
		{
			get
			{
				// CodeBase is a file URI; UriBuilder.Path leaves escapes such as %20 in place, so
				// they are unescaped to get a usable local path.
				UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
				return Uri.UnescapeDataString(uri.Path);
			}
		}

		/// <summary>
		/// Returns the directory from which the application is running
		/// </summary>
		public static string GetApplicationDirectory
		{
			get { return AssemblyDirectory; }
		}

		/// <summary>
		/// Returns the directory based on basePath and directory name
		/// </summary>
		public static string GetChildDirectory(string basePath, string name)
		{
			try
			{
				// Either part missing yields an empty string rather than a path, and nothing is
				// created.
				if (String.IsNullOrEmpty(basePath) || String.IsNullOrEmpty(name))
				{
					return "";
				}

				string path = GetChildPath(basePath, name);

				// If the directory does not exist, attempt to create it
				if (!Exists(path))
				{
					// The return value is ignored; the path is returned even if creation failed.
					CreateDirectory(path);
				}

				return path;
			}
			catch
			{
				// Ignore any exceptions while attempting to verify if a specified path exists
			}

			return "";
		}

		/// <summary>
		/// Create the specified directory
		/// </summary>
		public static bool CreateDirectory(string path)
		{
			try
			{
				// Directory.CreateDirectory succeeds without error when the directory already
				// exists, so an existing directory also returns true.
				if (Directory.CreateDirectory(path).Exists)
				{

					return true;
				}
			}
			catch (Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Given a maximum path (directory), merges the file into the directory specified
		/// Example; e:\max-path\filename.ext
		/// </summary>
		/// <param name="directoryPath">Maximum path to attach</param>
		/// <param name="filename">Filname to merge to the maximum path</param>
		/// <returns>Fully qualified path</returns>
		/// <remarks>Helps with ensuring paths use the appropriate spearators for the OS</remarks>
		public static string GetChildPath(string directoryPath, string filename)
		{
			return CleanPath(Path.Combine(directoryPath, filename));
		}

		/// <summary>
		/// Determines if a file or directory exists on the file system
		/// </summary>
		/// <param name="path">Path to the file or directory</param>
		/// <returns>True, if the file or directory exists. Otherwise, false</returns>
		public static bool Exists(string path)
		{
			// True for either a file or a directory at the path, so callers cannot tell which one
			// exists.
			return CheckExistsFile(path) || CheckExistsDirectory(path);
		}

		/// <summary>
		/// Returns the full path of the specified path. For example,
		/// \a\b -- to fully qualified from root drive (c:)
		/// a\b -- to fully qualified from current directory
		/// </summary>
		/// <param name="path">The string to path to retrieve the full path from</param>
		/// <returns>Fully qualified path, or original path if logic fails</returns>
		public static string CleanPath(string path)
		{
			// Only existing paths are expanded to a full path; a path that does not exist comes
			// back unchanged and may stay relative.
			if (CheckExistsFile(path))
			{
				return new FileInfo(path).FullName;
			}

			return CheckExistsDirectory(path) ? new DirectoryInfo(path).FullName : path;
		}

		/// <summary>
		/// Returns true if the given path has a file that exists
		/// </summary>
		public static bool CheckExistsFile(string path)
		{
			if (string.IsNullOrEmpty(path))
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

		/// <summary>
		/// Returns true if the given path has a directory that exists
		/// </summary>
		public static bool CheckExistsDirectory(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return false;
			}
			try
			{
				return new DirectoryInfo(path).Exists;
			}
			catch
			{
				// Ignore any exceptions while attempting to verify if a specified path exists
			}

			return false;
		}

		/// <summary>
		/// Delete the specified file on the file system.
		/// </summary>
		/// <param name="path">A Fully Qualified path with file to delete</param>
		/// <returns>True if the file is deleted successfully</returns>
		public static bool DeleteFile(string path)
		{
			// A missing file counts as success. Exceptions from the attribute or delete calls
			// below are not caught here.
			if (!File.Exists(path))
			{
				// The file does not exist, nothing to delete
				return true;
			}

			// Retrieve the file attributes
			FileAttributes attributes = File.GetAttributes(path);

			// File.Delete fails on a read-only file, so that attribute is cleared first while
			// keeping the others.
			if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				// Set all attributes, except read-only
				attributes &= ~FileAttributes.ReadOnly;
				// Set the new attribute in the file
				File.SetAttributes(path, attributes);
			}

			// Remove the file
			File.Delete(path);

			// Return the result
			return true;
		}

		#endregion
	}

	#endregion
}
