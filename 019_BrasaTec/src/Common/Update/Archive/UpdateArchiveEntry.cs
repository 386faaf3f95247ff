/*
 * Holds one archive entry as recorded at load time: its path, bare file name, folder flag and the
 * library Entry later used to read or extract it, plus a compression-library flag fixed at
 * construction.
 */
using SevenZipExtractor;

namespace BrasaTec.Common.Update.Archive
{
    public class UpdateArchiveEntry
    {
        #region Members
        public string FilePath = "";
        public string FileName = "";
        public bool IsDirectory = false;

        public Entry? Entry = null;
        public readonly bool IsSharpCompress;
        #endregion Members

        #region Constructors
        public UpdateArchiveEntry(bool isSharpCompress)
        {
            IsSharpCompress = isSharpCompress;
        }
        #endregion Constructors
    } // END class UpdateArchiveEntry
} // END namespace BrasaTec.Common.Update.Archive
