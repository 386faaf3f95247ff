using System.IO;

namespace SelroVel.Joob.Management.Environment
{
    /// <summary>
    /// A Joob installation: the bin directory that holds the service executables.
    /// </summary>
    public class Installation
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="directory">The bin directory of the installation.</param>
        public Installation(string directory)
        {
            Directory = new DirectoryInfo(directory);
        }

        /// <summary>
        /// The bin directory of the installation.
        /// </summary>
        public DirectoryInfo Directory { get; private set; }
    }
}
