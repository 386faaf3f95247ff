/*
 * Runs the window harness in a separate mono process and checks the lines it prints. The first
 * test shows that the answer to the first box picks the thin folder the form opens on. The second
 * test checks that a scripted form session enables and disables the buttons in a fixed order and
 * saves the field values to the 64-bit ini.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class WindowJobsTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets a fresh registry path and
    /// starts without ini files.
    /// </summary>
    readonly ConfigProgram program = new ConfigProgram();

    [Fact]
    public void TheArchitectureChoiceOpensTheFormOnThatThinClient()
    {
        // Answering yes to the first box selects thin64, and answering no selects thin32.
        foreach (var (answer, arch) in new[] { ("yes", "64"), ("no", "32") })
        {
            var (exit, output) = program.Start("BrasaTecODBCConfig.Tests.exe", answer);
            Assert.Equal(0, exit);
            Assert.Contains("box: Is this for a 64bit Driver/DSN?", output);
            Assert.Contains("path: " + Path.Combine(ConfigProgram.Dir, "thin" + arch), output);
            Assert.Contains("exit: 0", output);
        }
    }

    [Fact]
    public void TheFormInstallsAndRemovesAndSavesItsFieldsToTheIni()
    {
        // Writing a driver name into the ini first gives the form a name to show and a driver to
        // install.
        File.WriteAllText(ConfigProgram.Ini("64"), "[BrasaTecODBC]\r\nDriverName=JADE Thin\r\n");

        var output = program.Start("BrasaTecODBCConfig.Tests.exe", "yes", "form").Output;

        // Only lines starting with lbl, bt, tb or click are kept. This drops the box, path and
        // exit lines, so the remaining sequence can be compared exactly.
        var seen = output.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => Regex.IsMatch(l, "^(lbl|bt|tb|click)")).ToArray();
        Assert.Equal(new[]
        {
            "lblDriverName: Driver Name: JADE Thin", "btInstallThin: enabled", "btInstallThinDSN: disabled",
            "click: btInstallThin", "btInstallThinDSN: enabled", "btRemoveThin: enabled",
            "click: btInstallThinDSN", "btInstallThinDSN: disabled", "btRemoveThinDSN: enabled", "btRemoveThin: disabled", "tbDSN: disabled",
            "click: btThinClientSelfUpdate", "click: btRemoveThinDSN", "btRemoveThinDSN: disabled", "btRemoveThin: enabled",
            "click: btRemoveThin", "btInstallThin: enabled",
        }, seen);
        // No part of the output may contain the word failed, wherever it appears.
        Assert.DoesNotContain("failed", output);
        var ini = File.ReadAllText(ConfigProgram.Ini("64"));
        foreach (var line in new[] { "DsnName=JadeDsn", "OdbcServerHostname=srv1", "OdbcServerPort=7102", "schema=Schema1",
                     "viewname=View1", "odbcServerThinClientPort=1", "odbcServerThinClientTLS=True", "RPCEncryptionHookDLL=SSL_TLS" })
            Assert.Contains(line, ini);
    }
}
