/*
 * Checks that DNOpenSourceLicenses lists exactly 21 entries. Each entry needs a name and a licence
 * text longer than 100 characters; the other details are read but not checked.
 */
using BrasaTec.Server.OpenSourceLicenses;
using Xunit;

namespace BrasaTecServer.Tests
{
    public class LicenseTests
    {
        [Fact]
        public void ListsEveryLicenceWithItsText()
        {
            var licenses = new DNOpenSourceLicenses();
            Assert.Equal(21, licenses.GetLicenseCount());
            for (var i = 0; i < licenses.GetLicenseCount(); i++)
            {
                licenses.GetLicenseDetails(i, out var blurb, out var licenseName, out var licenseText, out var licenseUrl, out var name, out var projectUrl);
                Assert.False(string.IsNullOrEmpty(name));
                Assert.True(licenseText.Length > 100, name + " has no licence text");
            }
        }
    }
}
