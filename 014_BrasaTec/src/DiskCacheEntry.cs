/*
 * Derives display strings from a segment count: the count itself, and a size at 64 MiB (8192 ×
 * 8192 bytes) per segment, given as gigabytes to two decimals from 1 GiB up and as whole megabytes
 * below that.
 */
namespace BrasaTec
{
    public class DiskCacheEntry
    {
        public string MemorySize { get; private set; }
        public string Segments { get; private set; }

        public DiskCacheEntry(int segments)
        {
            Segments = string.Format("{0}", segments);
            const long pageSize = (8192 * 8192); // *8 * 1kb = total megabytes
            var totalDiskBytes = segments * pageSize;
            // For example, 16 segments give "1G" and 3 give "192M".
            if (totalDiskBytes >= (1024 * 1024 * 1024))
            {
                var totalGigs = (float) totalDiskBytes;
                totalGigs /= (1024 * 1024 * 1024);
                MemorySize = string.Format("{0:0.##}G", totalGigs);
            }
            else
                MemorySize = string.Format("{0:0}M", totalDiskBytes / 1024 / 1024);
        }
    }
}
