using System.IO;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;

namespace BrasaTec.Common.Update
{
	/// <summary>
	/// An update archive (BrasaTecWrappers.7z) with its signature file (BrasaTecWrappers.sig). The
	/// signature file is text: the update's "date=", "time=" and "build=" lines, and one
	/// "file name=Base64 signature" line for each signed file (the archive, the updater exe).
	/// </summary>
	public class UpdateSignatureVersion
	{
		public UpdateSignatureVersion(string archivePath, string signaturePath)
		{
			ArchivePath = archivePath;
			SignaturePath = signaturePath;
			Reload();
		}

		/// <summary>The archive and signature file of the given folder.</summary>
		public UpdateSignatureVersion(string folder)
			: this(Path.Combine(folder, BrasaTecWrappersConstants.BrasaTecWrapperArchiveName),
				Path.Combine(folder, BrasaTecWrappersConstants.BrasaTecWrapperArchiveSignatureName))
		{
		}

		public string ArchivePath { get; }
		public string SignaturePath { get; }
		public bool FilesExist { get; private set; }
		/// <summary>The signature file was read and names a build, date and time.</summary>
		public bool Loaded { get; private set; }
		public string UpdateDate { get; private set; } = "";
		public string UpdateTime { get; private set; } = "";
		public int UpdateBuild { get; private set; }
		public string UpdateVersion { get; private set; } = "";

		public void Reload()
		{
			FilesExist = IoUtil.CheckExistsFile(ArchivePath) && IoUtil.CheckExistsFile(SignaturePath);
			string[] lines = IoUtil.FileContentsAsStrings(SignaturePath, true);
			UpdateDate = lines.GetUpdateString("date");
			UpdateTime = lines.GetUpdateString("time");
			UpdateBuild = lines.GetUpdateBuild().ToInt();
			Loaded = UpdateBuild > 0 && UpdateDate.Length > 0 && UpdateTime.Length > 0;
			UpdateVersion = Loaded ? string.Format("{0}.{1}", UpdateDate.Replace("-", "."), UpdateBuild) : "";
		}

		/// <summary>The signature the signature file holds for fileName; "" when it holds none.</summary>
		public static string ReadSignature(string signaturePath, string fileName)
		{
			return IoUtil.FileContentsAsStrings(signaturePath, true).GetUpdateString(BrasaTecWrappersConstants.GetCleanedName(fileName));
		}
	}
}
