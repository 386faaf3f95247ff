/*
 * Holds one progress snapshot whose values are fixed by the constructor and exposed only through
 * getters. The total, percentage and remaining time are nullable, so a consumer can tell "unknown"
 * apart from zero.
 */
using System;

namespace BrasaTec.Common.Download
{
    /// <summary>
    /// Immutable progress data emitted while an update archive is downloaded.
    /// </summary>
    public sealed class DownloadStatus
    {
        /// <summary>
        /// No range checks are made; any values, including negative ones, are stored as given.
        /// </summary>
        public DownloadStatus(
            long bytesReceived,
            long? totalBytes,
            int? progressPercentage,
            double bytesPerSecond,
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
