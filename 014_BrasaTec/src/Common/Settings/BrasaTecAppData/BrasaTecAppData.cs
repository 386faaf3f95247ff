/*
 * Resolves where the application's two ini files live through one shared instance. Its
 * UseInstallFolder flag switches both paths between the install location given by ThinClient and
 * the app folder. The jade ini can also be copied into its resolved location.
 */
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Settings.JADE;

namespace BrasaTec.Common.Settings.BrasaTecAppData {
	public class BrasaTecAppData
	{
		private static readonly BrasaTecAppData _instance = new BrasaTecAppData();

		/// <summary>
		/// Read on every path lookup, so changing it redirects all later calls on the shared
		/// instance.
		/// </summary>
		public bool UseInstallFolder;

		public static BrasaTecAppData Instance => _instance;

		private BrasaTecAppData() { }
        /// <summary>
        /// archSuffix goes into the file name, so "64" gives jade64.ini in the app folder.
        /// forceAppDataPath overrides UseInstallFolder for this call only.
        /// </summary>
        public string GetAppJadeIniPath(string archSuffix = "", bool forceAppDataPath = false)
        {
            if (UseInstallFolder && !forceAppDataPath)
            {
                return ThinClient.Instance.GetGlobalJadeIniPathUsingArch(archSuffix);
            } else {
                return IoUtil.GetChildPath(BrasaTecAppDataUtil.GetAppFolderPath, "jade" + archSuffix + ".ini");
            }
        }

		public string GetAppBrasaTecIniPath
		{
			get
            {
				if (UseInstallFolder)
					return ThinClient.Instance.GetGlobalBrasaTecIniPath;
				else
					return IoUtil.GetChildPath(BrasaTecAppDataUtil.GetAppFolderPath, "brasatec.ini");
			}
		}

		public string InstallJadeIniPath {
			get;
            set;
		}

		public string InstallBrasaTecIniPath{
			get;
            set;
		}

		public bool UpdateAppJadeIni(string jadeIniPath, bool forceOverwrite, string archSuffix)
        {
            // When source and target resolve to the same path, nothing is copied and success is
            // reported.
            if (jadeIniPath.EqualsI(GetAppJadeIniPath(archSuffix))) {
                return true;
            }
            return IoUtil.CopyFile(jadeIniPath, GetAppJadeIniPath(archSuffix), forceOverwrite, out var resultSb);
        }
	}
}
