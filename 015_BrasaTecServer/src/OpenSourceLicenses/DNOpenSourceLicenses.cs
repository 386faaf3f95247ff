/*
 * Exposes the open-source license list to callers by index, loading it through
 * OpenSourceLicenseUtil and caching it in _openSourceLicenses. GetLicenseDetails unpacks one entry
 * into out parameters.
 */
using System.Collections.Generic;

namespace BrasaTec.Server.OpenSourceLicenses
{
    public class DNOpenSourceLicenses
    {
        List<OpenSourceLicenseInfo> _openSourceLicenses;

        public void GetLicenseDetails(int index, out string blurb, out string licenseName, out string licenseText, out string licenseUrl, out string name, out string projectUrl)
        {
            var openSourceLicenseInfo = GetOpenSourceLicenseInfo(index);

            blurb = openSourceLicenseInfo.Blurb;
            licenseName = openSourceLicenseInfo.LicenseName;
            licenseText = openSourceLicenseInfo.LicenseText;
            licenseUrl = openSourceLicenseInfo.LicenseUrl;
            name = openSourceLicenseInfo.Name;
            projectUrl = openSourceLicenseInfo.ProjectUrl;
        }

        public int GetLicenseCount()
        {
            // A null or empty cache triggers a reload, so an empty list is fetched again on every
            // count.
            if (_openSourceLicenses == null || !(_openSourceLicenses.Count > 0))
                _openSourceLicenses = OpenSourceLicenseUtil.GetOpenSourceLicenses();

            return _openSourceLicenses?.Count ?? 0;
        }
        
        OpenSourceLicenseInfo GetOpenSourceLicenseInfo(int index)
        {
            if ((_openSourceLicenses == null) && (GetLicenseCount() <= 0))
                return null;

            // An index outside the list makes the indexer throw, and the empty catch turns that
            // into a null result.
            try
            {
                return _openSourceLicenses[index];
            }
            catch
            {
            }

            return null;
        }
    }
}
