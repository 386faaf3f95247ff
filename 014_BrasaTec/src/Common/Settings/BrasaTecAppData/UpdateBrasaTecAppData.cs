/*
 * Supplies one shared instance that resolves the UpdateServer folder under the common BrasaTec
 * Local application data root. It also gives the paths of the wrapper archive and signature files
 * kept there. The folder getters create their directory on any read that finds it missing. The
 * file getters only build paths, and through GetAppFolderPath they create just the parent folder.
 */
using System;
using System.IO;
using BrasaTec.Common.FileIO;

namespace BrasaTec.Common.Settings.BrasaTecAppData
{
    public class UpdateBrasaTecAppData
    {
        /// <summary>
        /// Created eagerly; the private constructor makes this the only instance.
        /// </summary>
        private static readonly UpdateBrasaTecAppData _instance = new UpdateBrasaTecAppData();
        public static UpdateBrasaTecAppData Instance
        {
            get { return _instance; }
        }
        private UpdateBrasaTecAppData()
        {
        }

        public string GetAppDataBrasaTecFolderPath
        {
            get
            {
                var path = BrasaTec.Common.FileIO.IoUtil.GetChildPath(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrasaTec");
                if (!IoUtil.Exists(path))
                {
                    IoUtil.CreateDirectory(path);
                }

                return path;
            }
        }

        public string GetAppFolderPath
        {
            get
            {
                // Unlike BrasaTecAppDataUtil.GetAppFolderPath, this folder has no per-install
                // hash, so all installs under the same user share it.
                var path = BrasaTec.Common.FileIO.IoUtil.GetChildPath(GetAppDataBrasaTecFolderPath, "UpdateServer");

                if (!IoUtil.Exists(path))
                    IoUtil.CreateDirectory(path);

                return path;
            }
        }

        string GetAppFolderChildFolderPath(string child)
        {
            var path = BrasaTec.Common.FileIO.IoUtil.GetChildPath(GetAppFolderPath, child);
            if (!IoUtil.Exists(path))
                IoUtil.CreateDirectory(path);

            return path;
        }

        public string BrasaTecWrappers7zAppData
        {
            get
            {
                return BrasaTec.Common.FileIO.IoUtil.GetChildPath(GetAppFolderPath, "BrasaTecWrappers.7z");
            }
        }

        public string BrasaTecWrappersSigAppData
        {
            get
            {
                return BrasaTec.Common.FileIO.IoUtil.GetChildPath(GetAppFolderPath, "BrasaTecWrappers.sig");
            }
        }
    }
}
