using System;
using BrasaTec.Common.FileIO;
#region Resharper
// ReSharper disable MemberCanBeMadeStatic.Global
#endregion

namespace BrasaTec.Common.Settings.BrasaTecAppData
{
	/// <summary>
	/// Singleton over the per-user local application data folder; the internal constructor taking a
	/// path lets another root be supplied instead.
	/// </summary>
	public class UpdateBrasaTecAppData
	{
		internal readonly string _localApplicationDataPath;

		internal UpdateBrasaTecAppData()
			:this(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData))
		{ }

		internal UpdateBrasaTecAppData(string localApplicationDataPath)
		{ _localApplicationDataPath = localApplicationDataPath; }

		internal static readonly UpdateBrasaTecAppData _instance;
		static UpdateBrasaTecAppData()
		{ _instance = new UpdateBrasaTecAppData(); }
		public static UpdateBrasaTecAppData Instance => _instance;

		/// <summary>
		/// Reading this property creates the BrasaTec folder if it is missing, so every get may
		/// touch the disk.
		/// </summary>
		public string GetAppDataBrasaTecFolderPath
		{
			get
			{
				string path = IoUtil.GetChildPath(_localApplicationDataPath, "BrasaTec") ?? string.Empty;
				if (!IoUtil.Exists(path)) IoUtil.CreateDirectory(path);
				return path;
			}
		}

		public string GetAppFolderPath
		{
			get
			{
				// Builds on GetAppDataBrasaTecFolderPath, so both the parent and the UpdateServer
				// folder exist after the call.
				string path = IoUtil.GetChildPath(GetAppDataBrasaTecFolderPath, "UpdateServer") ?? string.Empty;
				if (!IoUtil.Exists(path)) IoUtil.CreateDirectory(path);
				return path;
			}
		}

		internal string GetAppFolderChildFolderPath(string child)
		{
			string path = IoUtil.GetChildPath(GetAppFolderPath, child) ?? string.Empty;
			if (!IoUtil.Exists(path)) IoUtil.CreateDirectory(path);
			return path;
		}
		/// <summary>
		/// Path only; unlike the folder properties, this never checks for or creates the file.
		/// </summary>
		public string BrasaTecWrappers7zAppData => IoUtil.GetChildPath(GetAppFolderPath, "BrasaTecWrappers.7z") ?? string.Empty;
		public string BrasaTecWrappersSigAppData => IoUtil.GetChildPath(GetAppFolderPath, "BrasaTecWrappers.sig") ?? string.Empty;
	}
}
