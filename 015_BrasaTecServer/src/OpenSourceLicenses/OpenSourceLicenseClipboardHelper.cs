/*
 * Holds constant license details for one helper component, returned by overrides of the
 * OpenSourceLicenseInfo properties.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    class OpenSourceLicenseClipboardHelper : OpenSourceLicenseInfo
    {
        public override string Blurb
        {
            get { return @"Helper to encode and set HTML fragment to clipboard"; }
        }
            
        public override string ProjectUrl
        {
            get { return @"http://theartofdev.com/2014/06/12/setting-htmltext-to-clipboard-revisited/"; }
        }

        public override string LicenseName
        {
            get { return @"MIT"; }
        }

        public override string LicenseUrl
        {
            get { return @"https://opensource.org/licenses/MIT"; }
        }

        public override string Name
        {
            get { return @"ClipboardHelper"; }
        }

        /// <summary>
        /// Derived from Name, with an empty string if Name were null, so renaming the component
        /// also changes the resource suffix.
        /// </summary>
        public override string LicenseResourceNameSuffix
        {
            get { return (Name ?? ""); }
        }
    }
}
