/*
 * Tests install lookup, process running and port checks against the shared TestInstall.
 * JadeServerIO is expected to give the paths of the install cached when TestInstall was created,
 * and JadeVersionUtil to read the version of its compiled jade.exe. ProcessRun runs /bin/sh and
 * must refuse commands with shell metacharacters. NetworkUtil must see a free port turn busy once
 * a listener is bound to it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.FileIO.JadeServer;
using BrasaTec.Common.Network;
using BrasaTec.Common.Processes;
using Xunit;

namespace BrasaTecCommonTests
{
    public class InstallAndProcessTests
    {
        [Fact]
        public void JadeServerIO_FindsTheInstallFromItsBin_AndJadeVersionUtilReadsJadeExe()
        {
            // These paths come from the base cached when TestInstall ran its lookup from the bin
            // folder, not from anything done in this test.
            Assert.Equal(TestInstall.BasePath, JadeServerIO.GetJadeServerBasePath);
            Assert.Equal(TestInstall.BinPath, JadeServerIO.GetJadeServerBinPath);
            Assert.Equal(Path.Combine(TestInstall.SystemPath, "jade.ini"), JadeServerIO.GetJadeServerIniPath);
            Assert.Equal(Path.Combine(TestInstall.SystemPath, "jadesslconfig.ini"),
                JadeServerIO.GetJadeServerJadeSslIniDefaultPathFromBase(TestInstall.BasePath));

            Assert.Equal(20, JadeVersionUtil.GetJadeVersionMajor);
            Assert.Equal(2, JadeVersionUtil.GetJadeVersionBuild);
            Assert.True(JadeVersionUtil.IsJade20PlusServer);
            Assert.False(JadeVersionUtil.IsJade7Server);
        }

        [Fact]
        public void JadeServerIO_FindsTheBaseOfAnotherInstallFromItsPath()
        {
            var other = Path.Combine(TestInstall.BasePath, "other-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(other, "system"));
            Directory.CreateDirectory(Path.Combine(other, "bin"));
            // Copying jade.exe into bin makes the new folder a base that the lookup accepts.
            File.Copy(Path.Combine(TestInstall.BinPath, "jade.exe"), Path.Combine(other, "bin", "jade.exe"));

            Assert.Equal(other, JadeServerIO.GetJadeServerBasePathFromPath(Path.Combine(other, "bin")));
            // A path under system that has no such install above it gives an empty string, not
            // null.
            Assert.Equal("", JadeServerIO.GetJadeServerBasePathFromPath(Path.Combine(TestInstall.SystemPath, "none")));
        }

        [Fact]
        public void ProcessRun_RunsAProcess_AndRefusesShellMetacharacters()
        {
            string exception;
            // The shell's own exit code, 3, comes back as the result.
            Assert.Equal(3, ProcessRun.RunProcess("/bin/sh", TestInstall.BasePath, "-c \"exit 3\"", out exception));
            // A working directory that does not exist gives -1 instead of an exit code.
            Assert.Equal(-1, ProcessRun.RunProcess("/bin/sh", Path.Combine(TestInstall.BasePath, "missing"), "", out exception));

            // The commands hold, in turn, an ampersand, a percent variable, an exclamation
            // variable, a line break and an unclosed quote; each must give -1 with
            // ArgumentException in the message.
            foreach (var command in new[] { "dir & del x", "echo %USERNAME%", "echo \"!x!\"", "a\nb", "echo \"open" })
            {
                Assert.Equal(-1, ProcessRun.ExecuteCommand(command, out exception));
                Assert.Contains("ArgumentException", exception);
            }
            // Only the absence of ArgumentException is checked, not the exit code.
            ProcessRun.ExecuteCommand("echo \"a|b\"", out exception);                 // quoted: not refused
            Assert.DoesNotContain("ArgumentException", exception);
        }

        [Fact]
        public void ProcessRun_WaitsForAProcessWritingMoreThanThePipeHolds()
        {
            // seq 100000 prints 588,895 bytes, far beyond a 64 KiB pipe buffer, so RunProcess must
            // drain the output while it waits. Running it in a task lets a hang fail the test
            // after 60 seconds instead of blocking it.
            var run = Task.Run(() => ProcessRun.RunProcess("/bin/sh", TestInstall.BasePath, "-c \"seq 100000\"", out _));

            Assert.True(run.Wait(60000));
            Assert.Equal(0, run.Result);
        }

        [Fact]
        public void NetworkUtil_FindsAFreePort_AndSeesItListeningOnceBound()
        {
            var port = NetworkUtil.GetRandomUnusedPort();

            Assert.NotNull(port);
            // Nothing has bound the port yet, so the check must be false.
            Assert.False(NetworkUtil.TestLocalhost4Port(port.ToString()));
            var listener = new TcpListener(IPAddress.Loopback, port.Value);
            listener.Start();
            try
            {
                Assert.True(NetworkUtil.PortListening(port.Value));
                Assert.True(NetworkUtil.CheckPortsAreInUse(port.Value - 10, 1, false, 0));
                Assert.True(NetworkUtil.TestLocalhost4Port(port.ToString()));
            }
            finally
            {
                // Stopping in finally frees the port even when an assert fails.
                listener.Stop();
            }
        }
    }
}
