/*
 * Returns fixed attribution strings for one HTTP request and response tracing library through
 * OpenSourceLicenseInfo property overrides, covering its description, addresses and license name.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    class OpenSourceLicenseHttpTracer : OpenSourceLicenseInfo
    {
        public override string Blurb
        {
            get { return @"A simple http tracing library to write request and response information to your output window. Making your life easier when debugging http calls!"; }
        }
            
        public override string ProjectUrl
        {
            get { return @"https://github.com/BSiLabs/HttpTracer"; }
        }

        public override string LicenseName
        {
            get { return @"MIT"; }
        }

        public override string LicenseUrl
        {
            get { return @"https://raw.githubusercontent.com/BSiLabs/HttpTracer/master/LICENSE"; }
        }

        public override string Name
        {
            get { return @"HttpTracer"; }
        }

        /// <summary>
        /// The suffix duplicates Name as a separate literal rather than deriving from it, so a
        /// rename needs both changed.
        /// </summary>
        public override string LicenseResourceNameSuffix
        {
            get { return @"HttpTracer"; }
        }
    }
}
