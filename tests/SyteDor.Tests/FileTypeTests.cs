/*
 * Checks that FileType values with equal types find each other as dictionary and set keys.
 */
using System.Collections.Generic;
using BrasaTec;
using Xunit;

namespace SyteDor.Tests
{
    public class FileTypeTests
    {
        [Fact]
        public void EqualTypes_AreFoundAsDictionaryKeys()
        {
            var targets = new Dictionary<FileType, string> { { FileType.XLSX, "CSV" }, { FileType.TIF, "" } };
            // Lookups with other casing or variant extensions find stored keys, so equality and
            // hash codes agree.
            Assert.True(targets.ContainsKey(new FileType("xlsx")));
            Assert.True(targets.ContainsKey(new FileType("XLSM")));
            Assert.True(targets.ContainsKey(new FileType("tiff")));
            // Add returns false because HTM is already present.
            Assert.False(new HashSet<FileType> { FileType.HTM }.Add(new FileType("html")));
        }
    }
}
