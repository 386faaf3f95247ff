using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

namespace BrasaTec.Common.FileIO
{
	/// <summary>
	/// File and folder helpers. Like the partial copy in Common/Debugging (left out of the build),
	/// they swallow file system exceptions and report failure as false or an empty string.
	/// </summary>
	public static class IoUtil
	{
		public static string AssemblyDirectory => Path.GetDirectoryName(AssemblyPath);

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

		/// <summary>The directory from which the application is running.</summary>
		public static string GetApplicationDirectory => AssemblyDirectory;

		/// <summary>The path of the running program (the entry assembly, else this library).</summary>
		public static string GetApplicationName =>
			(Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location;

		public static string GetAssemblyDirectoryChildPath(string name) => GetChildPath(AssemblyDirectory, name);

		public static string GetAssemblyDirectoryChildPath(string childDirectory, string name) =>
			GetChildPath(GetAssemblyDirectoryChildPath(childDirectory), name);

		/// <summary>
		/// The directory basePath\name, created when missing; empty when either part is empty.
		/// </summary>
		public static string GetChildDirectory(string basePath, string name)
		{
			try
			{
				if (String.IsNullOrEmpty(basePath) || String.IsNullOrEmpty(name))
					return "";

				string path = GetChildPath(basePath, name);
				if (!Exists(path))
					CreateDirectory(path);
				return path;
			}
			catch
			{
				// Ignore any exceptions while attempting to verify if a specified path exists
			}

			return "";
		}

		/// <summary>
		/// Creates the directory; true also when it already exists.
		/// </summary>
		public static bool CreateDirectory(string path)
		{
			try
			{
				if (Directory.CreateDirectory(path).Exists)
					return true;
			}
			catch (Exception)
			{
			}

			return false;
		}

		/// <summary>Creates an empty file unless one exists; true when the file exists after.</summary>
		public static bool CreateFile(string path)
		{
			try
			{
				if (!CheckExistsFile(path))
					File.WriteAllText(path, string.Empty);
				return CheckExistsFile(path);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Merges the file name into the directory; an existing result comes back as a full path.
		/// Empty when the directory is null or empty.
		/// </summary>
		public static string GetChildPath(string directoryPath, string filename) =>
			string.IsNullOrEmpty(directoryPath) ? "" : CleanPath(Path.Combine(directoryPath, filename));

		/// <summary>True if a file or a directory exists at the path.</summary>
		public static bool Exists(string path) => CheckExistsFile(path) || CheckExistsDirectory(path);

		/// <summary>
		/// The full path of an existing file or directory; any other path comes back unchanged.
		/// </summary>
		public static string CleanPath(string path)
		{
			if (CheckExistsFile(path))
				return new FileInfo(path).FullName;

			return CheckExistsDirectory(path) ? new DirectoryInfo(path).FullName : path;
		}

		public static string GetAbsolutePath(string path)
		{
			try
			{
				return Path.GetFullPath(path);
			}
			catch (Exception)
			{
				return path;
			}
		}

		/// <summary>A full path without trailing separators, for comparing paths.</summary>
		public static string NormalizePath(string path)
		{
			if (string.IsNullOrEmpty(path))
				return string.Empty;
			return GetAbsolutePath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
		}

		/// <summary>The parent directory; null for a root or an empty path.</summary>
		public static string GetParentDirectory(string path)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			try
			{
				var trimmed = path.TrimEnd('\\', '/');
				return Path.GetDirectoryName(trimmed.Length == 0 ? path : trimmed);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>The extension without its dot ("pem").</summary>
		public static string GetExtension(string path) =>
			string.IsNullOrEmpty(path) ? string.Empty : Path.GetExtension(path).TrimStart('.');

		/// <summary>A rooted local path: "c:\…", "c:/…" or, off Windows, "/…".</summary>
		public static bool IsAbsoluteLocalPath(string path)
		{
			if (string.IsNullOrEmpty(path))
				return false;
			if (path.Length > 3 && char.IsLetter(path[0]) && path[1] == ':' && (path[2] == '\\' || path[2] == '/'))
				return true;
			return Path.DirectorySeparatorChar == '/' && path.StartsWith("/", StringComparison.Ordinal);
		}

		public static bool CheckExistsFile(string path)
		{
			if (string.IsNullOrEmpty(path))
				return false;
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

		public static bool CheckExistsDirectory(string path)
		{
			if (string.IsNullOrEmpty(path))
				return false;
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
		/// Deletes the file, clearing a read-only attribute first; a missing file counts as deleted.
		/// </summary>
		public static bool DeleteFile(string path)
		{
			if (!File.Exists(path))
				return true;

			FileAttributes attributes = File.GetAttributes(path);
			if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				attributes &= ~FileAttributes.ReadOnly;
				File.SetAttributes(path, attributes);
			}

			File.Delete(path);
			return true;
		}

		/// <summary>Deletes the directory and its contents; true when it is gone.</summary>
		public static bool DeleteDirectory(string path)
		{
			try
			{
				if (CheckExistsDirectory(path))
					Directory.Delete(path, true);
				return !CheckExistsDirectory(path);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Copies a file, creating the target folder; outFile gets the error text when it fails.
		/// </summary>
		public static bool CopyFile(string sourcePath, string destinationPath, bool overwrite, out string outFile)
		{
			outFile = string.Empty;
			try
			{
				var folder = Path.GetDirectoryName(Path.GetFullPath(destinationPath));
				if (!string.IsNullOrEmpty(folder))
					Directory.CreateDirectory(folder);
				File.Copy(sourcePath, destinationPath, overwrite);
				return true;
			}
			catch (Exception ex)
			{
				outFile = ex.Message;
				return false;
			}
		}

		/// <summary>Renames the file within its folder; newName is a file name (or a full path).</summary>
		public static bool RenameFile(string path, string newName)
		{
			try
			{
				var target = Path.IsPathRooted(newName) ? newName : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)) ?? string.Empty, newName);
				if (File.Exists(target))
					DeleteFile(target);
				File.Move(path, target);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static bool FileWriteText(string path, string text)
		{
			try
			{
				File.WriteAllText(path, text);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static bool FileWriteBytes(string path, byte[] data)
		{
			try
			{
				File.WriteAllBytes(path, data);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// The file's text; empty when it cannot be read. useStreamReader reads through a shared
		/// stream, so a file another process holds open can still be read.
		/// </summary>
		public static string FileContentsAsString(string path, bool useStreamReader)
		{
			try
			{
				if (!CheckExistsFile(path))
					return string.Empty;
				if (!useStreamReader)
					return File.ReadAllText(path);
				using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
				using (var reader = new StreamReader(stream, Encoding.Default, true))
					return reader.ReadToEnd();
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		public static string[] FileContentsAsStrings(string path, bool useStreamReader) =>
			FileContentsAsString(path, useStreamReader).Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);

		/// <summary>The version resource of an executable; null when the file is missing or unreadable.</summary>
		public static FileVersionInfo GetExeVersion(string path)
		{
			if (!CheckExistsFile(path))
				return null;
			try
			{
				return FileVersionInfo.GetVersionInfo(path);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>The file version of binPath\jade.exe as "major.minor.build.private"; empty if none.</summary>
		public static string GetJadeVersion(string binPath)
		{
			var version = GetExeVersion(Path.Combine(binPath ?? string.Empty, "jade.exe"));
			return version == null
				? string.Empty
				: $"{version.FileMajorPart}.{version.FileMinorPart}.{version.FileBuildPart}.{version.FilePrivatePart}";
		}

		/// <summary>A database server bin folder: it holds jadserv.exe or jade.exe.</summary>
		public static bool IsBinDir(string path) =>
			CheckExistsDirectory(path) &&
			(CheckExistsFile(Path.Combine(path, "jadserv.exe")) || CheckExistsFile(Path.Combine(path, "jade.exe")));

		/// <summary>The folder holds a database folder ("system" or "deploy").</summary>
		public static bool ContainsDbDir(string path) =>
			!string.IsNullOrEmpty(path) &&
			(CheckExistsDirectory(Path.Combine(path, "system")) || CheckExistsDirectory(Path.Combine(path, "deploy")));

		/// <summary>An install base folder: a bin folder and a database folder.</summary>
		public static bool IsBaseDir(string path) =>
			!string.IsNullOrEmpty(path) && IsBinDir(Path.Combine(path, "bin")) && ContainsDbDir(path);
	}
}
