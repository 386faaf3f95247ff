/*
 * Runs a download through a Downloader and turns its progress reports into text lines, with at
 * most one line per interval. DownloadAsync creates a new ConsoleProgressReporter for each call
 * and passes it to Downloader.DownloadAsync as the IProgress<DownloadStatus>. Report always stores
 * the newest status but writes it only when the interval has passed since the last write. After
 * the download returns, Flush writes a status that was held back, and a final line shows the
 * result. The output action and the UTC clock are injectable, so the throttling can be driven
 * without a real console or real time.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BrasaTec.Common.Download
{
    //Downloads a file via HTTP and streams it to disk.
    //Prints download status to the console. Includes download time estimates
    public sealed class ConsoleDownloader
    {
        /// <summary>
        /// Throttle window for progress lines. A report within one second of the previous written
        /// line is only stored, not printed.
        /// </summary>
        private static readonly TimeSpan ProgressInterval = TimeSpan.FromSeconds(1);
        private readonly Downloader _downloader;
        private readonly Action<string> _writeLine;
        private readonly Func<DateTime> _utcNow;

        public ConsoleDownloader()
            : this(new Downloader(), Console.WriteLine, () => DateTime.UtcNow)
        {
        }

        /// <summary>
        /// Each null argument throws ArgumentNullException, so later calls never need null checks
        /// on these fields.
        /// </summary>
        internal ConsoleDownloader(Downloader downloader, Action<string> writeLine, Func<DateTime> utcNow)
        {
            _downloader = downloader ?? throw new ArgumentNullException(nameof(downloader));
            _writeLine = writeLine ?? throw new ArgumentNullException(nameof(writeLine));
            _utcNow = utcNow ?? throw new ArgumentNullException(nameof(utcNow));
        }

        public Downloader.DownloadReturn Download(string url, string localPath, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Blocks the calling thread until the async download ends. GetAwaiter().GetResult()
            // rethrows the original exception rather than wrapping it in an AggregateException.
            return DownloadAsync(url, localPath, cancellationToken).GetAwaiter().GetResult();
        }

        public async Task<Downloader.DownloadReturn> DownloadAsync(string url, string localPath, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A fresh reporter for each call keeps throttle state and the last status from leaking
            // between downloads made by the same instance.
            var reporter = new ConsoleProgressReporter(_writeLine, _utcNow, ProgressInterval);
            var result = await _downloader.DownloadAsync(url, localPath, reporter, cancellationToken).ConfigureAwait(false);
            // Flush must run after the download completes, or the final status can be lost when it
            // arrived inside the throttle window.
            reporter.Flush();
            _writeLine("Download result: " + result);
            return result;
        }

        internal sealed class ConsoleProgressReporter : IProgress<DownloadStatus>
        {
            private readonly Action<string> _writeLine;
            private readonly Func<DateTime> _utcNow;
            private readonly TimeSpan _interval;
            private DownloadStatus _latestStatus;
            private DownloadStatus _lastWrittenStatus;
            private DateTime? _lastWrittenAt;

            internal ConsoleProgressReporter(Action<string> writeLine, Func<DateTime> utcNow, TimeSpan interval)
            {
                _writeLine = writeLine;
                _utcNow = utcNow;
                _interval = interval;
            }

            /// <summary>
            /// Example with a 1s interval: reports at 0.0s (written, since nothing was written
            /// yet), 0.4s (stored only), 1.0s (written, because 1.0 - 0.0 is not under 1s) and 1.5s
            /// (stored only). The 1.5s status then comes out through Flush.
            /// </summary>
            public void Report(DownloadStatus value)
            {
                _latestStatus = value;
                var now = _utcNow();
                if (_lastWrittenAt.HasValue && now - _lastWrittenAt.Value < _interval)
                    return;
                Write(value, now);
            }

            internal void Flush()
            {
                // Writes nothing if no report ever arrived. The check is by reference, so a
                // distinct object with equal values is still written.
                if (_latestStatus == null || ReferenceEquals(_latestStatus, _lastWrittenStatus))
                    return;
                Write(_latestStatus, _utcNow());
            }

            private void Write(DownloadStatus status, DateTime writtenAt)
            {
                _writeLine(FormatStatus(status));
                _lastWrittenStatus = status;
                _lastWrittenAt = writtenAt;
            }

            private static string FormatStatus(DownloadStatus status)
            {
                // Divides bytes per second by 1024 and keeps two decimals, so 1536 becomes "1.50".
                // The ETA uses the invariant "c" TimeSpan format, such as 00:01:05.
                var speedKib = (status.BytesPerSecond / 1024).ToString("F2", CultureInfo.InvariantCulture);
                var eta = status.EstimatedTimeRemaining.HasValue
                    ? status.EstimatedTimeRemaining.Value.ToString("c", CultureInfo.InvariantCulture)
                    : "unknown";
                // The percentage form is chosen only when TotalBytes has a value.
                // ProgressPercentage is read separately and may itself be null.
                if (status.TotalBytes.HasValue)
                    return string.Format(CultureInfo.InvariantCulture,
                        "Download status: {0}% ({1} / {2} bytes), {3} KiB/s, ETA {4}",
                        status.ProgressPercentage, status.BytesReceived, status.TotalBytes.Value, speedKib, eta);

                return string.Format(CultureInfo.InvariantCulture,
                    "Download status: {0} bytes / total unknown, {1} KiB/s, ETA {2}",
                    status.BytesReceived, speedKib, eta);
            }
        }
    }

    /// <summary>
    /// Immutable snapshot of one progress report; all values are fixed at construction.
    /// </summary>
    public sealed class DownloadStatus
    {
        public DownloadStatus(long bytesReceived, long? totalBytes, int? progressPercentage, double bytesPerSecond,
            TimeSpan? estimatedTimeRemaining)
        {
            BytesReceived = bytesReceived;
            TotalBytes = totalBytes;
            ProgressPercentage = progressPercentage;
            BytesPerSecond = bytesPerSecond;
            EstimatedTimeRemaining = estimatedTimeRemaining;
        }

        public long BytesReceived { get; }
        public long? TotalBytes { get; }
        public int? ProgressPercentage { get; }
        public double BytesPerSecond { get; }
        public TimeSpan? EstimatedTimeRemaining { get; }
    }
}
