using System.IO;
using BrasaTec.Common.FileIO;

namespace BrasaTec.Support
{
    /// <summary>
    /// A collection of IO Support methods
    /// </summary>
    public class IoSupport
    {
        /// <summary>
        /// Create a folder for the output path if it does not exist
        /// </summary>
        /// <param name="outputPath"></param>
        public static void CreateFolderForPath(string outputPath)
        {
            // Only the directory part of outputPath is created; the file itself is left to the
            // caller.
            var directoryName = Path.GetDirectoryName(outputPath);

            if (!IoUtil.CheckExistsDirectory(directoryName)) IoUtil.CreateDirectory(directoryName);
        }
    }
}
