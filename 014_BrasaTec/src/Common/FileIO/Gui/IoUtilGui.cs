/*
 * Writes files with a user-driven retry prompt and shows file and folder pickers that check paths
 * both before opening and after closing the dialog. BrowseForFile and BrowseForDirectory rely on
 * the local CheckExistsFile and CheckExistsDirectory helpers, and they also use AssemblyDirectory
 * as a fallback starting folder. SelectCertificate and SelectJADECommandFile only build a filter
 * and delegate to BrowseForFile.
 */
#region

using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Ookii.Dialogs.WinForms;

#endregion

namespace BrasaTec.Common.FileIO.Gui
{
	public static class IoUtilGui
	{
		private const int DialogResult_OK = 1;
		private const int DialogResult_Cancel = 2;

		[SuppressMessage("ReSharper", "RedundantCatchClause")]
		public static void WriteAllBytesRetry(string path, byte[] data, int retries = 3)
		{
			// Each pass clears the target and tries one write; success or Cancel ends the loop. If
			// retries is zero or less, nothing is written, and running out of passes returns
			// silently without throwing.
			for (int i = 0; i < retries; i++)
			{
				IoUtil.DeleteFile(path);
				// When deletion left the file in place, it is renamed with an eight-character GUID
				// suffix so the write below has a free path.
				if (IoUtil.CheckExistsFile(path))
				{
					string newPath = Path.GetFileNameWithoutExtension(path) + Path.GetExtension(path) + "-" + Guid.NewGuid().ToString().Substring(0, 8);
					IoUtil.RenameFile(path, newPath);
				}

				try
				{
					File.WriteAllBytes(path, data);
					break;
				}
				catch (Exception ex)
				{
					// MB_TOPMOST
					const MessageBoxOptions options = (MessageBoxOptions)0x40000;
					// Retry starts the next pass, which deletes the target again first. With
					// retries = 3 and three failures, the user sees at most three prompts.
					if (System.Windows.Forms.MessageBox.Show("File write error: " + ex.Message, "File Write Error", MessageBoxButtons.RetryCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, options) == DialogResult.Retry)
					{
						continue;
					}
					
					break; // drop out of loop
				}
			}
		}

		public static string BrowseForFile(string path, string title = "Select a File", string filter = "", string defaultPath = "")
		{
			var dlg = new VistaOpenFileDialog
			{
				Title = title
			};

			if (!string.IsNullOrEmpty(filter))
			{
				dlg.Filter = filter;
			}

			dlg.CheckFileExists = true;
			dlg.Multiselect = false;

			// An existing path pre-selects that file; otherwise the dialog opens in the executing
			// assembly's folder.
			if (CheckExistsFile(path))
			{
				dlg.FileName = path;
			}
			else
			{
				dlg.InitialDirectory = AssemblyDirectory;
			}

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				if (CheckExistsFile(dlg.FileName))
				{
					return dlg.FileName;
				}
			}

			// Cancelling, or choosing a file that no longer exists, yields defaultPath.
			return defaultPath;
		}

		public static string BrowseForDirectory(string path, string defaultPath = "", string description = "Select a Directory")
		{
			try
			{
				var dlg = new VistaFolderBrowserDialog
				{
					Description = description,
					UseDescriptionForTitle = true,
				};

				if (CheckExistsDirectory(path))
				{
					dlg.SelectedPath = path;
				}

				DialogResult result = dlg.ShowDialog();
				
				if (result == DialogResult.OK)
				{
					if (CheckExistsDirectory(dlg.SelectedPath))
					{
						return dlg.SelectedPath;
					}
				}
				else if (result == DialogResult.Cancel)
				{
					// Cancel returns an empty string rather than defaultPath, whereas exceptions,
					// other results or a vanished folder fall through to defaultPath.
					return "";
				}
			}
			catch (Exception)
			{
				// ignore
			}

			return defaultPath;
		}

		public static string AssemblyPath
		{
			get
			{
				var uri = new UriBuilder(Assembly.GetExecutingAssembly().Location);
				// UriBuilder exposes the location as a URI path, and unescaping turns
				// percent-escapes such as %20 back into plain characters.
				return Uri.UnescapeDataString(uri.Path);
			}
		}

		internal static string AssemblyDirectory
		{
			get { return Path.GetDirectoryName(AssemblyPath); }
		}

		// copies from BrasaTec.Common.Extension to avoid dependency
		internal static bool CheckExistsFile(string path)
		{
			// A null or empty path, or any exception from the check, counts as not existing.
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
				// ignored
			}

			return false;
		}

		// copies from BrasaTec.Common.Extension to avoid dependency
		internal static bool CheckExistsDirectory(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return false;
			}

			try
			{
				var dir = new DirectoryInfo(path);
				return dir.Exists;
			}
			catch
			{
				// ignored
			}

			return false;
		}

		public static string SelectCertificate(string path, string title = "Select a Certificate", bool crt = false, bool key = false)
		{
			// With crt = true and key = false the filter is "Certificate|*.pem;*.crt".
			string filter = "Certificate|*.pem" + (crt ? ";*.crt" : "") + (key ? ";*.key" : "");
			return BrowseForFile(path, title, filter);
		}

		public static string SelectJADECommandFile(string path)
		{
			return BrowseForFile(path, "Select a Command File", "JADE Command File|*.jcf");
		}
	}
}
