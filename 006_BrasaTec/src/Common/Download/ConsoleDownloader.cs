/*
 * Wraps a `Downloader` so that a download prints progress lines and a final result line through an
 * injected line writer. `DownloadAsync` builds a new `ConsoleProgressReporter` for each call and
 * hands it to the downloader as the `IProgress` sink. When the download returns, it flushes the
 * reporter and then writes the result. The reporter keeps three pieces of state: the latest
 * status, the last status it wrote, and when it wrote it. From these it throttles output to one
 * line per interval. `Download` is a blocking front end over the same async path.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace BrasaTec.Common.Download
{
    public sealed class ConsoleDownloader
    {
        /// <summary>
        /// At most one progress line per second is written. Reports that arrive sooner are only
        /// remembered until `Flush`.
        /// </summary>
        static readonly TimeSpan ProgressInterval = TimeSpan.FromSeconds(1);

        readonly Downloader _downloader;
        readonly Action<string> _writeLine;
        readonly Func<DateTime> _utcNow;

        /// <summary>
        /// The public constructor writes to the console and reads the system clock. The internal
        /// overload lets the writer and clock be replaced, and it rejects null for each dependency.
        /// </summary>
        public ConsoleDownloader() : this(new Downloader(), line => Console.WriteLine(line), () => DateTime.UtcNow)
        {
        }

        internal ConsoleDownloader(Downloader downloader, Action<string> writeLine, Func<DateTime> utcNow)
        {
            _downloader = downloader ?? throw new ArgumentNullException(nameof(downloader));
            _writeLine = writeLine ?? throw new ArgumentNullException(nameof(writeLine));
            _utcNow = utcNow ?? throw new ArgumentNullException(nameof(utcNow));
        }

        public Downloader.DownloadReturn Download(
            string url,
            string localPath,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Blocks the calling thread until the async path finishes. The await inside
            // `DownloadAsync` uses `ConfigureAwait(false)`, so its continuation does not need the
            // caller's context.
            return DownloadAsync(url, localPath, cancellationToken).GetAwaiter().GetResult();
        }

        public async Task<Downloader.DownloadReturn> DownloadAsync(
            string url,
            string localPath,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // A fresh reporter per call keeps throttle timing and the last-written status from
            // leaking between downloads.
            var reporter = new ConsoleProgressReporter(_writeLine, _utcNow, ProgressInterval);
            Downloader.DownloadReturn result = await _downloader.DownloadAsync(
                url,
                localPath,
                reporter,
                cancellationToken).ConfigureAwait(false);
            // Must run after the await. The final status often lands inside the throttle window
            // and would otherwise never be printed.
            reporter.Flush();
            _writeLine("Download result: " + result);
            return result;
        }

        internal sealed class ConsoleProgressReporter : IProgress<DownloadStatus>
        {
            readonly Action<string> _writeLine;
            readonly Func<DateTime> _utcNow;
            readonly TimeSpan _interval;
            DownloadStatus _latestStatus;
            DownloadStatus _lastWrittenStatus;
            DateTime? _lastWrittenAt;

            internal ConsoleProgressReporter(Action<string> writeLine, Func<DateTime> utcNow, TimeSpan interval)
            {
                _writeLine = writeLine;
                _utcNow = utcNow;
                _interval = interval;
            }

            /// <summary>
            /// Every report replaces the latest status, but it is printed only if nothing has been
            /// written yet or a full interval has passed. Example with a 1 s interval: a write at
            /// 10.0 s skips a report at 10.4 s. A report at 11.0 s is written, because the
            /// difference is not less than the interval.
            /// </summary>
            public void Report(DownloadStatus value)
            {
                _latestStatus = value;
                DateTime now = _utcNow();
                if (_lastWrittenAt.HasValue && now - _lastWrittenAt.Value < _interval)
                {
                    return;
                }

                Write(value, now);
            }

            internal void Flush()
            {
                // Compares by reference. It prints the latest status only when it is a different
                // object from the last one written, and it does nothing if `Report` was never
                // called.
                if (_latestStatus != null && !ReferenceEquals(_latestStatus, _lastWrittenStatus))
                {
                    Write(_latestStatus, _utcNow());
                }
            }

            void Write(DownloadStatus status, DateTime writtenAt)
            {
                _writeLine(FormatStatus(status));
                _lastWrittenStatus = status;
                _lastWrittenAt = writtenAt;
            }

            static string FormatStatus(DownloadStatus status)
            {
                // Divides bytes per second by 1024 in floating point to get KiB/s with two
                // decimals, e.g. 2048 becomes "2.00". The "c" format renders the remaining time as
                // a constant `[d.]hh:mm:ss`.
                string speed = (status.BytesPerSecond / 1024).ToString(
                    "F2",
                    CultureInfo.InvariantCulture);
                string remaining = status.EstimatedTimeRemaining.HasValue
                    ? status.EstimatedTimeRemaining.Value.ToString("c", CultureInfo.InvariantCulture)
                    : "unknown";

                // Whether the total size is known picks between two layouts. Only the known-total
                // layout shows the percentage and the total byte count.
                return status.TotalBytes.HasValue
                    ? string.Format(
                        CultureInfo.InvariantCulture,
                        "Download status: {0}% ({1} / {2} bytes), {3} KiB/s, ETA {4}",
                        status.ProgressPercentage,
                        status.BytesReceived,
                        status.TotalBytes.Value,
                        speed,
                        remaining)
                    : string.Format(
                        CultureInfo.InvariantCulture,
                        "Download status: {0} bytes / total unknown, {1} KiB/s, ETA {2}",
                        status.BytesReceived,
                        speed,
                        remaining);
            }
        }
    }
}
