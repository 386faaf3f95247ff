/*
 * Describes the ReflectionHelper library, MIT licensed, for the license listing.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    internal class OpenSourceLicenseReflectionHelper : OpenSourceLicenseInfo
    {
        public override string Blurb => "Makes the process of Reflection in .NET much easier to cod";

        public override string ProjectUrl => "https://github.com/ministryotech/reflectionhelper";

        public override string LicenseName => "MIT";

        public override string LicenseUrl => "https://github.com/ministryotech/reflectionhelper/blob/master/LICENSE";

        public override string Name => "ReflectionHelper";

        /// <summary>
        /// Fixed suffix equal to Name here; changing Name alone leaves the lookup of
        /// LICENSE-ReflectionHelper.txt unchanged.
        /// </summary>
        public override string LicenseResourceNameSuffix => "ReflectionHelper";
    }
}
