using System;
using System.Reflection;

[System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.4.240.38484")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
internal static class ThisAssembly {
    /// <summary>
    /// The version of the assembly
    /// </summary>
    internal const string AssemblyVersion = "1.9.0";

    /// <summary>
    /// The file version of the assembly
    /// </summary>
    internal const string AssemblyFileVersion = "1.9.0.1";

    /// <summary>
    /// The informational version of the assembly
    /// </summary>
    internal const string AssemblyInformationalVersion = "1.9.0+0f827cc3e7";

    /// <summary>
    /// The commit ID for this build
    /// </summary>
    internal const string GitCommitId = "0f827cc3e74a8f45669fba5c525adacd6b897503";

    /// <summary>
    /// The date of the commit for this build
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(637702394600000000L, DateTimeKind.Utc);

    /// <summary>
    /// A value indicating whether this release was built in a public context
    /// </summary>
    internal const bool IsPublicRelease = true;

    /// <summary>
    /// A value indicating whether this release is a prerelease
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// The assembly configuration of this assembly
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The root namespace of this project (e.g. MyProject.SubNamespace)
    /// </summary>
    internal const string RootNamespace = "Org.BouncyCastle";

    /// <summary>
    /// The name of this assembly
    /// </summary>
    internal const string AssemblyName = "BouncyCastle.Crypto";

    /// <summary>
    /// The title of this assembly
    /// </summary>
    internal const string AssemblyTitle = "BouncyCastle.Crypto";

    /// <summary>
    /// The public key of the assembly, as a string.
    /// </summary>
    /// <remarks>
    /// This is useful when generating InternalsVisibleTo attributes.
    /// </remarks>
    internal const string PublicKey = "002400000480000094000000060200000024000052534131000400000100010083a6a1d0d41b8a0fd3061c8dd2ba14da98f9bf53576ad386a4d021abd235ee41bc5416683314816908765fac4951301e159153cf02bf1b31bec8a2ce6c0110c30cc7bef54e514d530b703d37629078ab3ecce1afa5ed3f9d63f3b50398188a811ada59827b9e1a4eeeb87d05e4afe45befd69bf2cdfd37f38334b748c8cb7fbc";

    /// <summary>
    /// The public key token of the assembly, as a string. 
    /// </summary>
    /// <remarks>
    /// This is useful when generating InternalsVisibleTo attributes.
    /// </remarks>
    internal const string PublicKeyToken = "0e99375e54769942";
}
