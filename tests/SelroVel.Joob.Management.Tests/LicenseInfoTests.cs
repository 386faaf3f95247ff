/*
 * Checks that a LicenseInfo read through a context on the sample connection reports zero process
 * licences, none left, an empty name, a fixed expiry date and no restriction.
 */
using System;
using SelroVel.Joob.Client;
using Xunit;

namespace SelroVel.Joob.Management.Tests
{
    public class LicenseInfoTests
    {
        [Fact]
        public void TheLicenceObjectHoldsWhatTheServerGives()
        {
            // The context wraps the licence object, so the licence is disposed first and the
            // context last.
            using (new JoobContext(Sample.Connection()))
            using (var licence = new LicenseInfo(ClassPersistence.Transient))
            {
                // The engine stand-in holds no licence: it grants nothing and its licence has expired.
                Assert.Equal(0, licence.ProcessLicenses);
                Assert.Equal(0, licence.NProcessesLeft);
                Assert.Equal("", licence.LicenseName);
                Assert.Equal(new DateTime(2000, 1, 1), licence.ExpiryDate);
                Assert.Equal(Restriction.None, licence.LicenseRestriction);
            }
        }
    }
}
