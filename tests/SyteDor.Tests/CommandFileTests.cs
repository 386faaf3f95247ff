/*
 * Runs the tool with a JSON command file of input and output pairs and checks exit codes. It
 * covers stopping at the first failing operation, continuing past it with a distinct code, and the
 * codes for a missing, empty or unparsable command file.
 */
using System.IO;
using Xunit;

namespace SyteDor.Tests
{
    public class CommandFileTests : SyteDorRunner
    {
        private string TwoOperationsFirstFailing()
        {
            Write("a.csv", "x,y\n1,2\n");
            // Backslashes in paths are doubled so Windows paths stay valid JSON strings; the first
            // operation names an input that is never written.
            var json = "[{\"Input\":\"" + P("missing.csv").Replace("\\", "\\\\") + "\",\"Output\":\"" + P("bad.xlsx").Replace("\\", "\\\\") + "\"}," +
                       "{\"Input\":\"" + P("a.csv").Replace("\\", "\\\\") + "\",\"Output\":\"" + P("good.xlsx").Replace("\\", "\\\\") + "\"}]";
            return Write("ops.json", json);
        }

        [Fact]
        public void StopsAtTheFirstFailure()
        {
            Assert.Equal(1, Run("--CommandFile=" + TwoOperationsFirstFailing()));
            Assert.False(File.Exists(P("good.xlsx")));
        }

        [Fact]
        public void ContinueOnError_RunsTheRestAndSaysSo()
        {
            Assert.Equal(6, Run("--CommandFile=" + TwoOperationsFirstFailing(), "--ContinueOnError"));
            Assert.True(File.Exists(P("good.xlsx")));
        }

        [Fact]
        public void MissingOrEmptyCommandFile_HaveTheirCodes()
        {
            Assert.Equal(23, Run("--CommandFile=" + P("none.json")));
            Assert.Equal(24, Run("--CommandFile=" + Write("empty.json", "[]")));
            Assert.Equal(25, Run("--CommandFile=" + Write("bad.json", "{not json")));
        }
    }
}
