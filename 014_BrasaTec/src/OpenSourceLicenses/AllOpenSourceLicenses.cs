using System.Collections.Generic;

namespace BrasaTec.Common.OpenSourceLicenses
{
	/// <summary>
	/// One open-source library that the server manager ships with, as the About form lists it.
	/// </summary>
	public class OpenSourceLibrary
	{
		public OpenSourceLibrary(string libraryName, string projectUrl, string license, string licenseUrl)
		{
			LibraryName = libraryName;
			ProjectUrl = projectUrl;
			License = license;
			LicenseUrl = licenseUrl;
		}

		public string LibraryName { get; }
		public string ProjectUrl { get; }
		public string License { get; }
		public string LicenseUrl { get; }
	}

	/// <summary>
	/// The libraries that the server manager and BrasaTec.Common use, in the order the About form
	/// shows them.
	/// </summary>
	public class AllOpenSourceLicenses
	{
		public List<OpenSourceLibrary> AllLibraryLicensesDictionary { get; } = new List<OpenSourceLibrary>
		{
			new OpenSourceLibrary("Serilog", "https://github.com/serilog/serilog", "Apache-2.0", "https://github.com/serilog/serilog/blob/dev/LICENSE"),
			new OpenSourceLibrary("Bouncy Castle", "https://www.bouncycastle.org/csharp/", "MIT", "https://www.bouncycastle.org/licence.html"),
			new OpenSourceLibrary("DnsClient.NET", "https://github.com/MichaCo/DnsClient.NET", "Apache-2.0", "https://github.com/MichaCo/DnsClient.NET/blob/dev/LICENSE"),
			new OpenSourceLibrary("JetBrains.Annotations", "https://github.com/JetBrains/JetBrains.Annotations", "MIT", "https://github.com/JetBrains/JetBrains.Annotations/blob/main/license.md")
		};
	}
}
