/*
 * Base for the per-library license descriptions: each subclass supplies display text and a
 * resource suffix, and the license text is loaded from a text resource embedded in the executing
 * assembly. ResourceName builds the expected name from the assembly name and suffix, and
 * GetResourceContents looks it up and returns an empty string when nothing is found.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace BrasaTec.Server.OpenSourceLicenses
{
    internal abstract class OpenSourceLicenseInfo : IOpenSourceLicenseInfo
    {
        public virtual string Blurb { get; internal set; }
        public virtual string ProjectUrl { get; internal set; }
        public virtual string LicenseName { get; internal set; }
        public virtual string LicenseUrl { get; internal set; }

        public virtual string Name { get; internal set; }

        public string LicenseText => GetResourceContents(ResourceName);

        public string GetResourceNames()
        {
            var assembly = Assembly.GetExecutingAssembly();

            return string.Join("\r\n", assembly.GetManifestResourceNames().ToArray());
        }

        public string GetResourceContents(string resourceName)
        {
            var contents = "";

            var assembly = Assembly.GetExecutingAssembly();

            var manifestNames = assembly.GetManifestResourceNames();

            var resourceNameToTry = resourceName;
            try
            {
                // Matches by suffix ignoring case, so a resource whose prefix differs from the
                // assembly name is still found; First throws when none matches, and that is
                // swallowed to fall back to the exact name.
                var newResourceName = manifestNames.First(s => s.EndsWith(resourceName, StringComparison.InvariantCultureIgnoreCase));
                if (!string.IsNullOrEmpty(newResourceName))
                    resourceNameToTry = newResourceName;
            }
            catch (Exception)
            {
                // ignored
            }

            using var stream = assembly.GetManifestResourceStream(resourceNameToTry);
            if (stream == null) return contents;
            using var reader = new StreamReader(stream);
            contents = reader.ReadToEnd();
            return contents;
        }

        public virtual string LicenseResourceNameSuffix { get; internal set; }

        public string ResourceName
        {
            get
            {
                var t = GetType();
                var projectNameSpace = t.Assembly.GetName().Name;
                // For an assembly named A and suffix RestSharp this gives
                // A.OpenSourceLicenses.LICENSE-RestSharp.txt.
                return projectNameSpace + ".OpenSourceLicenses.LICENSE-" + LicenseResourceNameSuffix + ".txt";
            }
        }
    }
}
