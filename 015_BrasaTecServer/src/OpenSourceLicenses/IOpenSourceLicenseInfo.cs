namespace BrasaTec.Server.OpenSourceLicenses
{
    /// <summary>One library's entry in the open-source licence list.</summary>
    internal interface IOpenSourceLicenseInfo
    {
        string Blurb { get; }
        string ProjectUrl { get; }
        string LicenseName { get; }
        string LicenseUrl { get; }
        string Name { get; }
        string LicenseText { get; }
    }
}
