using System;
using System.Threading;
using BrasaTec.Common.Download;
using BrasaTec.Common.FileIO;

namespace BrasaTec.Common.Update.Download
{
	public static class UpdateUtil
	{
		/// <summary>
		/// Ok when the signature file verifies the archive: Ed448 first, then RSA-SHA256, then
		/// RSA-SHA1.
		/// </summary>
		public static UpdateExitCode VerifyUpdate(string archivePath, string signaturePath)
		{
			if (archivePath.VerifyUpdateEd448(signaturePath) ||
				archivePath.VerifyUpdateRsaSha256(signaturePath) ||
				archivePath.VerifyUpdateRsaSha1(signaturePath))
				return UpdateExitCode.Ok;

			Console.WriteLine("The update signature does not verify: " + archivePath);
			return UpdateExitCode.Error;
		}

		/// <summary>
		/// Downloads the signature file and then the archive from the update server beside the paths
		/// of target, and puts both in place only when both arrived, so a failed or cancelled fetch
		/// leaves the update already there as it was.
		/// </summary>
		public static FetchUpdateReturn FetchUpdate(ConsoleDownloader downloader, UpdateSignatureVersion target,
			CancellationToken cancellationToken)
		{
			string signatureDownload = target.SignaturePath + ".download";
			string archiveDownload = target.ArchivePath + ".download";
			Downloader.DownloadReturn result = downloader.Download(BrasaTecWrappersConstants.BrasaTecWrapperArchiveSignatureUrl,
				signatureDownload, cancellationToken);
			if (result == Downloader.DownloadReturn.Ok)
				result = downloader.Download(BrasaTecWrappersConstants.BrasaTecWrapperArchiveUrl, archiveDownload, cancellationToken);
			if (result == Downloader.DownloadReturn.Ok)
			{
				IoUtil.CopyFile(signatureDownload, target.SignaturePath, true, out _);
				IoUtil.CopyFile(archiveDownload, target.ArchivePath, true, out _);
			}
			IoUtil.DeleteFile(signatureDownload);
			IoUtil.DeleteFile(archiveDownload);
			target.Reload();

			switch (result)
			{
				case Downloader.DownloadReturn.Ok:
					return FetchUpdateReturn.Ok;
				case Downloader.DownloadReturn.Cancelled:
					return FetchUpdateReturn.Cancelled;
				default:
					return FetchUpdateReturn.Error;
			}
		}
	}
}
