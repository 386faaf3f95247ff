/*
 * Provides constant license details for one image-processing library. Each value is a hard-coded
 * string returned by an overridden OpenSourceLicenseInfo property.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    class OpenSourceLicenseImageResizer : OpenSourceLicenseInfo
    {
        public override string Blurb
        {
            get { return @"ImageResizer provides incredible quality and highly-optimized image processing"; }
        }
            
        public override string ProjectUrl
        {
            get { return @"https://github.com/imazen/resizer/tree/v4.2.5"; }
        }

        public override string LicenseName
        {
            get { return @"Apache"; }
        }

        public override string LicenseUrl
        {
            get { return @"https://raw.githubusercontent.com/imazen/resizer/v4.2.5/LICENSE.md"; }
        }

        public override string Name
        {
            get { return @"ImageResizer"; }
        }

        /// <summary>
        /// Same text as Name, repeated as its own literal, so the two must be changed together.
        /// </summary>
        public override string LicenseResourceNameSuffix
        {
            get { return @"ImageResizer"; }
        }
    }
}
