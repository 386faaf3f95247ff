/*
 * Checks the informational switches, which print or write data instead of converting. It covers
 * the version and help exit codes and output, listings of paper sizes and cultures, writing
 * cultures and exit codes to files, and rejection of a bad log level or a missing input.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace SyteDor.Tests
{
    public class InfoSwitchTests : SyteDorRunner
    {
        [Fact]
        public void Version_ExitsWithTheBuildNumber()
        {
            // The file version's private part is the build number, which --Version both returns as
            // the exit code and prints.
            var build = FileVersionInfo.GetVersionInfo(Exe).FilePrivatePart;
            Assert.Equal(build, Run("--Version"));
            Assert.Contains("Build: " + build, Output);
        }

        [Fact]
        public void Help_PrintsSwitchesAndExitCodes_WithErrorCode()
        {
            // Help counts as an error exit, code 1, while still printing the switches and the
            // names of the exit codes.
            Assert.Equal(1, Run("--Help"));
            Assert.Contains("--Delimiter", Output);
            Assert.Contains("CommandFilePathError", Output);
        }

        [Theory]
        [InlineData("--ShowPaperSize", "A4")]
        [InlineData("--ShowPaperKind", "Letter")]
        [InlineData("--ShowCultures", "en-US")]
        public void Listings_Succeed(string switchName, string expected)
        {
            Assert.Equal(0, Run(switchName));
            Assert.Contains(expected, Output);
        }

        [Fact]
        public void WriteCulturesToPath_WritesTsv()
        {
            // The file is pre-filled so the test shows an existing file is overwritten, not
            // appended to: the first line must be the header.
            File.WriteAllText(P("cultures.tsv"), "old");
            Assert.Equal(0, Run("--WriteCulturesToPath=" + P("cultures.tsv")));
            var lines = File.ReadAllLines(P("cultures.tsv"));
            Assert.Equal("Language-Country Code\tCountry Name", lines[0]);
            Assert.Contains(lines, l => l.StartsWith("en-US\t"));
        }

        [Fact]
        public void WriteExitCodesToIni_WritesNextToTheExe()
        {
            var ini = Path.Combine(Path.GetDirectoryName(Exe), "SyteDorExitCodes.ini");
            Assert.Equal(0, Run("--WriteExitCodesToIni"));
            var text = File.ReadAllText(ini);
            Assert.StartsWith("[ExitCodes]", text);
            Assert.Contains("23=The command file extension is not json or the file does not exist", text);
        }

        [Fact]
        public void BadLogLevelOrMissingInput_GiveTheErrorCode()
        {
            Write("a.csv", "a,b\n");
            Assert.Equal(1, Run("--Input=" + P("a.csv"), "--LogLevel=debug"));
            // No workbook is written when a switch value is rejected.
            Assert.False(File.Exists(P("a.xlsx")));
            Assert.Equal(1, Run("--Output=" + P("x.csv")));
            Assert.Contains("Missing the input file path.", Output);
        }
    }
}
