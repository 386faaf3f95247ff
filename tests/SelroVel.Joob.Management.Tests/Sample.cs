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

        /// <summary>A copy of the sample database directory that a test may change.</summary>
        internal static string CopyDatabase()
        {
            string dir = Path.Combine(Path.GetTempPath(), "joobmgmt-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            foreach (string file in System.IO.Directory.GetFiles(Directory))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            return dir;
        }
    }
}
