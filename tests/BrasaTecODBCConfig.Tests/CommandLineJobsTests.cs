/*
 * Drives the ODBC configuration program's command line through ConfigProgram, which gives the exit
 * code and printed text of a run, the ini path for an architecture and the registry values under a
 * key. The tests cover help, state display, saving settings, installing and removing the driver
 * and the DSN, the thin client self update against a local listener, and refused option
 * combinations. Settings from an earlier run are read from the architecture's ini file by later
 * runs, so several tests leave names out of later commands.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

public class CommandLineJobsTests
{
    /// <summary>
    /// xUnit builds a new test class instance for each test, so each test gets its own
    /// ConfigProgram.
    /// </summary>
    readonly ConfigProgram program = new ConfigProgram();

    [Fact]
    public void HelpListsTheOptions()
    {
        foreach (var help in new[] { "--help", "/?" })
        {
            // Both spellings must print the same option list with exit code 0.
            var (exit, output) = program.Run(help);
            Assert.Equal(0, exit);
            Assert.Contains("Options:", output);
            Assert.Contains("--SetServerThinClientTLS=<true or false>", output);
        }
    }

    [Fact]
    public void ShowStateReadsTheIniOfTheChosenArchitecture()
    {
        // Different names in the two files let the printed state show which file each architecture
        // read.
        File.WriteAllText(ConfigProgram.Ini("32"), "[BrasaTecODBC]\r\nDriverName=Driver32\r\nDsnName=Dsn32\r\n");
        File.WriteAllText(ConfigProgram.Ini("64"), "[BrasaTecODBC]\r\nDriverName=Driver64\r\nDsnName=Dsn64\r\n");

        foreach (var arch in new[] { "32", "64" })
        {
            var (exit, output) = program.Run("--" + arch, "--ShowState");
            Assert.Equal(0, exit);
            // Nothing is installed yet, so every check is false and no DSN uses the driver.
            Assert.Contains($"Driver: 'Driver{arch}' is installed: False", output);
            Assert.Contains($"DsnName: 'Dsn{arch}' is installed: False", output);
            Assert.Contains($"Driver: 'Driver{arch}' is used by a DSN: False, By :0 DSN(s)", output);
        }
    }

    [Fact]
    public void SetValuesAreSavedToTheIniOfTheArchitectureAndReadBack()
    {
        var (exit, output) = program.Run("--64", "--SetDriverName=JADE Thin", "--SetDSNName=JadeDsn", "--SetServerAddress=srv1",
            "--SetServerOdbcAppPort=7102", "--SetServerThinClientPort=7111", "--SetServerThinClientTLS=true",
            "--SetOdbcSchema=Schema1", "--SetOdbcViewName=View1");
        // Only settings and no operation were given, so the run fails with exit code 1, yet the
        // values are still saved, as the ini check below shows.
        Assert.Equal(1, exit);
        Assert.Contains("Missing operation to run", output);

        var ini = File.ReadAllText(ConfigProgram.Ini("64"));
        // The ini keys differ from the option names: --SetServerAddress is saved as
        // OdbcServerHostname, and the TLS value "true" is saved as "True".
        foreach (var line in new[] { "DriverName=JADE Thin", "DsnName=JadeDsn", "OdbcServerHostname=srv1", "OdbcServerPort=7102",
                     "odbcServerThinClientPort=7111", "odbcServerThinClientTLS=True", "schema=Schema1", "viewname=View1" })
            Assert.Contains(line, ini);
        // Only the 64-bit file is written when --64 is chosen.
        Assert.False(File.Exists(ConfigProgram.Ini("32")));

        Assert.Contains("DsnName: 'JadeDsn' is installed: False", program.Run("--64", "--ShowState").Output);
    }

    [Fact]
    public void InstallsAndRemovesTheDriverAndTheDsn()
    {
        var (exit, output) = program.Run("--64", "--InstallDriver", "--SetDriverName=JADE Thin", "--SetDSNName=JadeDsn", "--SetServerAddress=srv1");
        Assert.Equal(0, exit);
        Assert.Contains("Driver: 'JADE Thin' installed", output);
        // Asking for a DSN on a driver name that is not installed is refused with this message.
        Assert.Contains("is NOT installed. Please install it first", program.Run("--64", "--InstallDSN", "--SetDriverName=Other").Output);

        (exit, output) = program.Run("--64", "--InstallDSN", "--SetDriverName=JADE Thin");
        Assert.Equal(0, exit);
        Assert.Contains("DsnName: 'JadeDsn' installed", output);
        var dsn = program.RegistryValues(@"SOFTWARE\ODBC\ODBC.INI\JadeDsn");
        Assert.Contains("jadodbc_c.dll", dsn);
        Assert.Contains("<value name=\"ServerHostname\"\ntype=\"string\">srv1</value>", dsn);
        // No port is set anywhere in this test, so 7002 is a value the program supplies itself.
        Assert.Contains("<value name=\"ServerPort\"\ntype=\"string\">7002</value>", dsn);
        output = program.Run("--64", "--ShowState").Output;
        Assert.Contains("Driver: 'JADE Thin' is installed: True", output);
        Assert.Contains("DsnName: 'JadeDsn' is installed: True", output);
        // The one DSN just installed is counted against the driver.
        Assert.Contains("Driver: 'JADE Thin' is used by a DSN: True, By :1 DSN(s)", output);

        (exit, output) = program.Run("--64", "--RemoveDSN");
        Assert.Equal(0, exit);
        Assert.Contains("DsnName: 'JadeDsn' removed", output);
        output = program.Run("--64", "--ShowState").Output;
        Assert.Contains("DsnName: 'JadeDsn' is installed: False", output);
        // With the DSN gone, the driver stays installed but is used by 0 DSNs.
        Assert.Contains("Driver: 'JADE Thin' is used by a DSN: False, By :0 DSN(s)", output);

        (exit, output) = program.Run("--64", "--RemoveDriver");
        Assert.Equal(0, exit);
        Assert.Contains("Driver: 'JADE Thin' removed", output);
        Assert.Contains("Driver: 'JADE Thin' is installed: False", program.Run("--64", "--ShowState").Output);
    }

    [Fact]
    public void InstallingTheDriverAndRemovingTheDsnDoesBoth()
    {
        // Both installs run in one call with exit code 0.
        Assert.Equal(0, program.Run("--64", "--InstallDriver", "--InstallDSN", "--SetDriverName=JADE Thin", "--SetDSNName=JadeDsn").Exit);

        // Installing the driver again beside --RemoveDSN is accepted, and the DSN is still
        // removed.
        var (exit, output) = program.Run("--64", "--InstallDriver", "--RemoveDSN");
        Assert.Equal(0, exit);
        Assert.Contains("DsnName: 'JadeDsn' removed", output);
        Assert.Contains("DsnName: 'JadeDsn' is installed: False", program.Run("--64", "--ShowState").Output);
    }

    [Fact]
    public void ThinClientSelfUpdateRunsTheThinClientAgainstTheServer()
    {
        File.WriteAllText(ConfigProgram.Ini("64"), "[JadeThinClient]\r\nDownLoadVersion=5\r\n");
        // Port 0 lets the system pick a free port, read back from the bound endpoint.
        var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        var port = ((IPEndPoint) server.LocalEndpoint).Port;
        // Each connection is closed as soon as it is accepted; the loop ends with the
        // SocketException raised once the listener is stopped.
        Task.Run(() => { try { while (true) server.AcceptTcpClient().Close(); } catch (SocketException) { } });

        var (exit, output) = program.Run("--64", "--ThinClientSelfUpdate", "--SetServerAddress=127.0.0.1", "--SetServerThinClientPort=" + port);
        Assert.Equal(0, exit);
        var ini = File.ReadAllText(ConfigProgram.Ini("64"));
        // After the update, DownLoadVersion is gone from the ini and the TLS hook line is present.
        Assert.DoesNotContain("DownLoadVersion", ini);
        Assert.Contains("RPCEncryptionHookDLL=SSL_TLS", ini);

        // With the listener stopped, the next run, which names no address or port, must fail with
        // exit code 1 and this message.
        server.Stop();
        (exit, output) = program.Run("--64", "--ThinClientSelfUpdate");
        Assert.Equal(1, exit);
        Assert.Contains("Thin Client self update failed. Exit code: 1.", output);
    }

    [Fact]
    public void RefusesAMissingOrDoubleArchitectureAndInstallWithRemove()
    {
        // Each case pairs the arguments with the message expected; every case must exit with 1.
        foreach (var (args, message) in new[]
                 {
                     (new[] { "--ShowState" }, "You need to set the ODBC archecture. Use --32 or --64"),
                     (new[] { "--32", "--64", "--ShowState" }, "You can't put both --32 and --64"),
                     (new[] { "--64", "--InstallDriver", "--RemoveDriver" }, "You can't put both --InstallDriver and --RemoveDriver"),
                     (new[] { "--64", "--InstallDSN", "--RemoveDSN" }, "You can't put both --InstallDSN and --RemoveDSN"),
                 })
        {
            var (exit, output) = program.Run(args);
            Assert.Equal(1, exit);
            Assert.Contains(message, output);
        }
    }
}
