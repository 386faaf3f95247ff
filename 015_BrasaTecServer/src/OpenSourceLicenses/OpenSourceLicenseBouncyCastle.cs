/*
 * Returns constant attribution strings for one third-party library through the overridden
 * OpenSourceLicenseInfo properties, for the license list.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    class OpenSourceLicenseBouncyCastle : OpenSourceLicenseInfo
    {
        public override string Blurb
        {
            get { return @"The Bouncy Castle Crypto package is a C# implementation of cryptographic algorithms and protocols."; }
        }
            
        public override string ProjectUrl
        {
            get { return @"http://www.bouncycastle.org/csharp/index.html"; }
        }

        public override string LicenseName
        {
            get { return @"MIT X11 License"; }
        }

        public override string LicenseUrl
        {
            get { return @"http://www.bouncycastle.org/csharp/licence.html"; }
        }

        public override string Name
        {
            get { return @"BouncyCastle"; }
        }

        /// <summary>
        /// The suffix repeats the text of Name as a separate literal, so changing one does not
        /// change the other.
        /// </summary>
        public override string LicenseResourceNameSuffix
        {
            get { return @"BouncyCastle"; }
        }
    }
}
