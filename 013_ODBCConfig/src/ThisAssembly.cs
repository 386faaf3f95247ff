using System;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;

[ExcludeFromCodeCoverage]
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.4.240.38484")]
internal static class ThisAssembly
{
    internal const string AssemblyName = "BouncyCastle.Crypto";
    internal const string AssemblyVersion = "1.9.0";
    internal const string AssemblyFileVersion = "1.9.0.1";
    internal const string AssemblyInformationalVersion = "1.9.0+0f827cc3e7";
    internal const string AssemblyTitle = "BouncyCastle.Crypto";
    internal const string RootNamespace = "Org.BouncyCastle";
    internal const string AssemblyConfiguration = "Release";
    internal const bool IsPublicRelease = true;
    internal const string GitCommitId = "0f827cc3e74a8f45669fba5c525adacd6b897503";
    internal static readonly DateTime GitCommitDate = new DateTime(637702394600000000, DateTimeKind.Utc);
    internal const bool IsPrerelease = false;
    internal const string PublicKey = "002400000480000094000000060200000024000052534131000400000100010083a6a1d0d41b8a0fd3061c8dd2ba14da98f9bf53576ad386a4d021abd235ee41bc5416683314816908765fac4951301e159153cf02bf1b31bec8a2ce6c0110c30cc7bef54e514d530b703d37629078ab3ecce1afa5ed3f9d63f3b50398188a811ada59827b9e1a4eeeb87d05e4afe45befd69bf2cdfd37f38334b748c8cb7fbc";
    internal const string PublicKeyToken = "0e99375e54769942";
}
