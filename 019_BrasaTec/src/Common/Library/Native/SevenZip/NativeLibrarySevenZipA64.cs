/*
 * Supplies the metadata for one embedded 7-Zip library: its resource name, the file name to
 * extract to, hash fields and a version string. Each call logs and builds a new single-item list.
 */
using System.Collections.Generic;

using Serilog;

namespace BrasaTec.Common.Library.Native.SevenZip
{
    public class NativeLibrarySevenZipA64: IEmbeddedNativeLibraries
    {
        public List<EmbeddedNativeLibraryDetail> GetLibraryDetails()
        {
            Log.ForContext<NativeLibrarySevenZipA64>().Debug("Loading metadata for {NativeLibrary} {Architecture}", "SevenZipA", "x64");
            return new()
            {
                new EmbeddedNativeLibraryDetail
                {
                    ResourceName = "7za-x64.dll.gz",
                    FileName = "7za-x64.dll",
                    Sha256 = "",
                    ResourceSha256 = "",
                    Version = "22.1.0.0",
                },
            };
        }
    }
}
