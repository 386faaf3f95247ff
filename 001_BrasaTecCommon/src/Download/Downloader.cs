/*
 * Streams one HTTP GET response into a local file chunk by chunk and returns Ok, Cancelled or
 * Error instead of throwing. DownloadAsync does the work. DownloadFile blocks on it and, when
 * built with showProgress, writes byte counts to the debug output. Status turns the bytes so far
 * and the elapsed time into a progress snapshot after each chunk. DeletePartial removes the file
 * at the target path when the download fails or is cancelled.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BrasaTec.Common.Download
{
	/// <summary>
	/// Downloads one file over HTTP(S) to a local path, reporting progress and honouring
	/// cancellation. A failed or cancelled download leaves no partial file behind.
	/// </summary>
	public class Downloader
	{
		public enum DownloadReturn
		{
			Ok,
			Cancelled,
			Error
		}

		/// <summary>
		/// Each read and write moves up to 81920 bytes, and each chunk read raises one progress
		/// report.
		/// </summary>
		const int BufferSize = 81920;
		readonly bool _showProgress;

		public Downloader() : this(false)
		{
		}

		/// <param name="showProgress">true writes the progress of DownloadFile to the debug output.</param>
		public Downloader(bool showProgress)
		{
			_showProgress = showProgress;
		}

		/// <summary>
		/// Blocking download; true when the file was written.
		/// </summary>
		public bool DownloadFile(string url, string localPath)
		{
			IProgress<DownloadStatus> progress = _showProgress
				? new Progress<DownloadStatus>(s => Debug.WriteLine($"Download {url}: {s.BytesReceived} bytes"))
				: null;
			// This blocks the caller until the download finishes. CancellationToken.None means it
			// cannot be cancelled, and Cancelled and Error both give false.
			return DownloadAsync(url, localPath, progress, CancellationToken.None).GetAwaiter().GetResult() == DownloadReturn.Ok;
		}

		public async Task<DownloadReturn> DownloadAsync(string url, string localPath, IProgress<DownloadStatus> progress,
			CancellationToken cancellationToken)
		{
			// The start time feeds the rate and time-left figures in every progress report.
			var started = DateTime.UtcNow;
			try
			{
				// ResponseHeadersRead returns as soon as the headers arrive, so the body is
				// streamed rather than buffered in memory first.
				using (var client = new HttpClient())
				using (var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false))
				{
					// A non-success status throws HttpRequestException, which the general catch
					// turns into Error.
					response.EnsureSuccessStatusCode();
					// This is null when the server sends no length, and then the percent and the
					// time left stay null.
					long? total = response.Content.Headers.ContentLength;
					// FileMode.Create truncates any file already at localPath.
					using (var input = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
					using (var output = new FileStream(localPath, FileMode.Create, FileAccess.Write, FileShare.None))
					{
						var buffer = new byte[BufferSize];
						long received = 0;
						int read;
						while ((read = await input.ReadAsync(buffer, 0, buffer.Length, cancellationToken).ConfigureAwait(false)) > 0)
						{
							await output.WriteAsync(buffer, 0, read, cancellationToken).ConfigureAwait(false);
							received += read;
							progress?.Report(Status(received, total, started));
						}
						// A final report after the loop also covers an empty body, which raised no
						// report inside the loop.
						progress?.Report(Status(received, total, started));
					}
				}
				return DownloadReturn.Ok;
			}
			catch (OperationCanceledException)
			{
				// Cancelling the token throws an OperationCanceledException or a subclass. An
				// HttpClient timeout throws TaskCanceledException, so it also ends here as
				// Cancelled.
				DeletePartial(localPath);
				return DownloadReturn.Cancelled;
			}
			catch (Exception ex)
			{
				Debug.WriteLine("Download of " + url + " failed: " + ex.Message);
				DeletePartial(localPath);
				return DownloadReturn.Error;
			}
		}

		static DownloadStatus Status(long received, long? total, DateTime started)
		{
			// The floor of 1 ms keeps the rate from dividing by zero. For example, 500000 bytes
			// after 2 s gives 250000 bytes per second.
			double seconds = Math.Max((DateTime.UtcNow - started).TotalSeconds, 0.001);
			double bytesPerSecond = received / seconds;
			// Integer percent: 500000 of 2000000 bytes gives 25. It is null when the length is
			// unknown or 0.
			int? percent = total.HasValue && total.Value > 0 ? (int?)(received * 100 / total.Value) : null;
			// Time left is the bytes still due divided by the rate, so 1500000 bytes at 250000
			// bytes per second gives 6 s. It is clamped at 0 when more arrived than announced.
			TimeSpan? remaining = total.HasValue && bytesPerSecond > 0
				? (TimeSpan?)TimeSpan.FromSeconds(Math.Max(total.Value - received, 0) / bytesPerSecond)
				: null;
			return new DownloadStatus(received, total, percent, bytesPerSecond, remaining);
		}

		static void DeletePartial(string localPath)
		{
			try
			{
				// IO and access errors while deleting are swallowed, so the caller still gets its
				// result code.
				if (File.Exists(localPath))
					File.Delete(localPath);
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}
	}
}
