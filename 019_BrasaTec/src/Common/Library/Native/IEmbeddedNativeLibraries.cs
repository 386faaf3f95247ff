using System.Collections.Generic;

namespace BrasaTec.Common.Library.Native
{
    /// <summary>
    /// A set of native libraries embedded, gzipped, as manifest resources of the assembly.
    /// </summary>
    public interface IEmbeddedNativeLibraries
    {
        List<EmbeddedNativeLibraryDetail> GetLibraryDetails();
    }
}
