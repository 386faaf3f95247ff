using System;
using System.IO;
using SelroVel.Joob.Client;

namespace SelroVel.Joob.Engine.Tests
{
    static class Sample
    {
        /// <summary>A connection to the sample database of the engine stand-in.</summary>
        internal static JoobConnection Connection(string dataSource = null)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JoobSchema");
            return new JoobConnection($"DataSource={dataSource ?? dir};ConfigFile={Path.Combine(dir, "jade.ini")};Schema=SampleSchema");
        }
    }
}
