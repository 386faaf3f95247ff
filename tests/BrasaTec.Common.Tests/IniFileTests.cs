/*
 * Writes one ini file with a comment line, a padded and quoted value, a blank line and two
 * sections, then reads, writes and deletes through IniFile and IniStatic. It checks that section
 * and key names match without case, that quotes and padding are stripped, and what text the file
 * holds afterwards.
 */
using System.IO;
using BrasaTec.Common.FileIO;
using Xunit;

namespace BrasaTecCommonTests
{
    /// <summary>The kernel32 ini replacement (stubs/kernel32ini) behind IniStatic and IniFile.</summary>
    public class IniFileTests
    {
        [Fact]
        public void IniCalls_MatchWithoutCase_StripQuotes_AndDeleteKeysAndSections()
        {
            var path = Path.Combine(TestInstall.BasePath, "rules.ini");
            File.WriteAllText(path, "; comment\r\n[Alpha]\r\n  Name = \"quoted value\"  \r\nOther=1\r\n\r\n[Beta]\r\nKey=b\r\n");
            // the native calls take Windows-style paths, matched without case
            var windowsStylePath = new IniFile(path.Replace('/', '\\').Replace("rules.ini", "RULES.INI"));
            var ini = new IniFile(path);

            Assert.Equal("quoted value", windowsStylePath.IniReadValue("ALPHA", "name"));
            Assert.Equal("fallback", ini.IniReadValue("Gamma", "Key", "fallback"));
            ini.IniWriteValue("alpha", "NAME", "new");
            // An int is written here and read back as an int with a fallback of 0 below.
            ini.IniWriteValue("Gamma", "Key", 5);
            ini.IniDeleteValue("Alpha", "other");
            // Only the keys go; the [Beta] header stays, as the section list and the file text
            // below show.
            ini.IniDeleteSectionContents("Beta");

            Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, IniStatic.IniGetSections(path));
            Assert.Equal(5, ini.IniReadValue("Gamma", "Key", 0));
            Assert.True(ini.IniIsEmptyValue("Alpha", "Other"));
            Assert.True(ini.IniIsEmptyValue("Beta", "Key"));
            // The key takes the case given by the write, NAME, while Other is gone and the blank
            // line before [Beta] is kept.
            Assert.Contains("[Alpha]\r\nNAME=new\r\n\r\n[Beta]", File.ReadAllText(path));
        }
    }
}
