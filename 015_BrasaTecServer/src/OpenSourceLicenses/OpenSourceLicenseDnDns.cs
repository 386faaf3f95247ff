/*
 * Provides constant attribution strings for one DNS client library, read through the overridden
 * OpenSourceLicenseInfo properties.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    class OpenSourceLicenseDnDns : OpenSourceLicenseInfo
    {
        public override string Blurb
        {
            get { return @"jmonty's DnDns and PocketDnDns - A .NET DNS Client Resolver Library"; }
        }
            
        public override string ProjectUrl
        {
            get { return @"https://github.com/nachocove/DnDns"; }
        }

        public override string LicenseName
        {
            get { return @"BSD 3-Clause"; }
        }

        public override string LicenseUrl
        {
            get { return @"https://github.com/nachocove/DnDns/blob/master/LICENSE"; }
        }

        public override string Name
        {
            get { return @"DnDns"; }
        }

        /// <summary>
        /// Equal to Name but written separately, so a rename must touch both properties.
        /// </summary>
        public override string LicenseResourceNameSuffix
        {
            get { return @"DnDns"; }
        }
    }
}
