using System;
using System.IO;
using SelroVel.Joob.Client;

namespace SelroVel.Joob.Management.Tests
{
    static class Sample
    {
        internal static string Directory => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JoobSchema");

        /// <summary>A connection to the sample database of the engine stand-in.</summary>
        internal static JoobConnection Connection()
        {
            return new JoobConnection($"DataSource={Directory};ConfigFile={Path.Combine(Directory, "jade.ini")};Schema=SampleSchema");
        }

        /// <summary>Folders the tests write; the folders of the previous run are removed at the first use.</summary>
        static readonly string _temp = Path.Combine(Path.GetTempPath(), "SelroVel.Joob.Management.Tests");

        static Sample()
        {
            if (System.IO.Directory.Exists(_temp)) System.IO.Directory.Delete(_temp, true);
        }

        internal static string TempDirectory()
        {
            return System.IO.Directory.CreateDirectory(Path.Combine(_temp, Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>A copy of the sample database directory that a test may change.</summary>
        internal static string CopyDatabase()
        {
            string dir = TempDirectory();
            foreach (string file in System.IO.Directory.GetFiles(Directory))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            return dir;
        }
    }
}
