namespace BrasaTec.Common.Library.Native
{
    /// <summary>
    /// One embedded native library: its resource name, the file it is written to, and its
    /// version and hashes.
    /// </summary>
    public class EmbeddedNativeLibraryDetail
    {
        public string ResourceName { get; set; } = "";
        public string FileName { get; set; } = "";
        public string Sha256 { get; set; } = "";
        public string ResourceSha256 { get; set; } = "";
        public string Version { get; set; } = "";
    }
}
