/*
 * One process-wide instance, created in the static constructor, holds bindable strings for the
 * wrappers archive path in the server bin folder, its app-data copy, and version text. The
 * constructor fills both paths, reads the executing assembly's file version, then asks for the
 * archive versions. Each setter raises PropertyChanged only when CheckPropertyChanged returns
 * true.
 */
using System.Diagnostics;
using System.Reflection;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.UI;

using BrasaTec.Common.Settings.BrasaTecAppData;

namespace BrasaTec.Server.Common.UI
{
	public class StatusServerFormUpdate : NotifyPropertyChangedBase
	{
		private static readonly StatusServerFormUpdate _instance;

		static StatusServerFormUpdate()
		{
			_instance = new StatusServerFormUpdate();
		}

		public static StatusServerFormUpdate Instance
		{
			get { return _instance; }
		}

		private string _pathOf7z = "";
		private string _pathOf7zAppData = "";
		private string _versionOf7z = "";
		private string _versionOfWrappers = "";

		public StatusServerFormUpdate()
		{
			PathOf7z = JadeServerIO.GetJadeServerBinChildPath(@"BrasaTecWrappers.7z");
			PathOf7zAppData = UpdateBrasaTecAppData.Instance.BrasaTecWrappers7zAppData;

			// Get version strings
			try
			{
				// Any failure here is swallowed, and VersionOfWrappers keeps its empty initial
				// value.
				var myFileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
				VersionOfWrappers = myFileVersionInfo.FileVersion;
			}
			catch
			{
			}

			// Get the 7z Version number
			ReadVersionFrom7z();
		}

		private void ReadVersionFrom7z()
		{
			Get7zVersionString(PathOf7z);
			Get7zVersionString(PathOf7zAppData);
		}

		private string Get7zVersionString(string path)
		{
			return "";
		}

		public string PathOf7z
		{
			get { return _pathOf7z; }
			set
			{
				// The setter never writes _pathOf7z itself, so the stored value comes only from
				// what CheckPropertyChanged does with its ref arguments; on false no event is
				// raised.
				if (!CheckPropertyChanged("PathOf7z", ref _pathOf7z, ref value))
				{
					return;
				}

				RaiseEventPropertyChanged("PathOf7z");
			}
		}

		public string PathOf7zAppData
		{
			get { return _pathOf7zAppData; }
			set
			{
				if (!CheckPropertyChanged("PathOf7zAppData", ref _pathOf7zAppData, ref value))
				{
					return;
				}

				RaiseEventPropertyChanged("PathOf7zAppData");
			}
		}

		public string VersionOf7z
		{
			get { return _versionOf7z; }
			set
			{
				if (!CheckPropertyChanged("VersionOf7z", ref _versionOf7z, ref value))
				{
					return;
				}

				RaiseEventPropertyChanged("VersionOf7z");
			}
		}

		public string VersionOfWrappers
		{
			get { return _versionOfWrappers; }
			set
			{
				if (!CheckPropertyChanged("VersionOfWrappers", ref _versionOfWrappers, ref value))
				{
					return;
				}

				RaiseEventPropertyChanged("VersionOfWrappers");
			}
		}
	}
}
