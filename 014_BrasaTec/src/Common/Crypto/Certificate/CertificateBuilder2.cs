/*
 * Builds PowerShell scripts that create certificates with New-SelfSignedCertificate in a
 * certificate store and export each one as a password-protected PFX plus a .crt file, and runs
 * such scripts through powershell.exe. The path and password fields tie the scripts together. The
 * CA script writes CaPfxFilePath, and the server and client scripts load that same PFX with
 * CaPfxPassword to sign with it, so the CA script has to run first. Every caller-supplied value
 * inside double quotes passes through EscapeForPowerShell. A script goes through GetEncodedCommand
 * into RunPSCommand. Its own exit calls return 1 when no certificate object came back and 0 after
 * the exports.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace BrasaTec.Common.Crypto.Certificate
{
    public class CertificateBuilder2
    {
        /// <summary>
        /// Certificate-provider paths suitable as the certStoreLocation argument of the script
        /// builders.
        /// </summary>
        public const string CertStoreLocalMachineMy = @"Cert:\LocalMachine\My";
        public const string CertStoreCurrentUserMy = @"Cert:\CurrentUser\My";

        /// <summary>
        /// Extended key usage OIDs. The server scripts write the ServerAuthentication value
        /// literally, and the client script writes the ClientAuthentication value.
        /// </summary>
        public const string ServerAuthentication = "1.3.6.1.5.5.7.3.1";
        public const string ClientAuthentication = "1.3.6.1.5.5.7.3.2";
        public const string SecureEmail = "1.3.6.1.5.5.7.3.4";
        public const string CodeSigning = "1.3.6.1.5.5.7.3.3";
        public const string TimestampSigning = "1.3.6.1.5.5.7.3.8";

        /// <summary>
        /// Extension OIDs in the form that -TextExtension takes. Of these, the scripts interpolate
        /// only EnhancedKeyUsage; the SAN OID is written literally.
        /// </summary>
        public const string BasicConstraints = "2.5.29.19";
        public const string CertificatePolicies = "2.5.29.32";
        public const string EnhancedKeyUsage = "2.5.29.37";
        public const string NameConstraints = "2.5.29.30";
        public const string PolicyMappings = "2.5.29.33";
        public const string SubjectAlternativeName = "2.5.29.17";

        public const string BasicConstraintsEndEntity = "2.5.29.19={text}";

        public string CaPfxFilePath = "";
        public string CaPfxPassword = "password";
        /// <summary>
        /// Derived from the PFX path by swapping the extension, so C:\certs\ca.pfx gives
        /// C:\certs\ca.crt. Export-Certificate writes the public certificate there.
        /// </summary>
        public string CaCerFilePath
        {
            get { return Path.ChangeExtension(CaPfxFilePath, ".crt"); }
        }

        public string ServerPfxFilePath = "";
        public string ServerPfxPassword = "password";
        public string ServerCerFilePath
        {
            get { return Path.ChangeExtension(ServerPfxFilePath, ".crt"); }
        }

        public string ClientPfxFilePath = "";
        public string ClientPfxPassword = "password";
        public string ClientCerFilePath
        {
            get { return Path.ChangeExtension(ClientPfxFilePath, ".crt"); }
        }

        /// <summary>
        /// -EncodedCommand expects Base64 of UTF-16LE text, which Encoding.Unicode produces. This
        /// lets a multi-line script pass as one command-line argument without any quoting.
        /// </summary>
        public static string GetEncodedCommand(string script)
        {
            return Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(script));
        }

        /// <summary>
        /// Puts a backtick, PowerShell's escape character, before each backtick, dollar sign, and
        /// ASCII or typographic double quote. Inside a double-quoted PowerShell string those
        /// characters would otherwise end the string or start variable expansion. Example: a$b"c
        /// becomes a`$b`"c. Null is returned as null, which the callers' interpolation then writes
        /// as an empty string.
        /// </summary>
        private static string EscapeForPowerShell(string value)
        {
            if (value == null)
            {
                return value;
            }

            var escaped = new StringBuilder();
            foreach (char ch in value)
            {
                if (ch == '`' || ch == '$' || ch == '"' || ch == '\u201C' || ch == '\u201D' || ch == '\u201E')
                {
                    escaped.Append('`');
                }
                escaped.Append(ch);
            }
            return escaped.ToString();
        }

        /// <summary>
        /// The CA is self-signed, since no -Signer is passed, and gets CertSign and CRLSign key
        /// usage so it can sign certificates and CRLs. It stays in certStoreLocation and is also
        /// exported to CaPfxFilePath and CaCerFilePath.
        /// </summary>
        public string GetPowerShellCreateCA(string certStoreLocation, string friendlyName, string subject)
        {
            var command = $"$certificate = New-SelfSignedCertificate" +
                $" -FriendlyName \"{EscapeForPowerShell(friendlyName)}\"" +
                " -KeyLength 4096 -HashAlgorithm sha256 -KeyExportPolicy Exportable" +
                $" -Subject \"{EscapeForPowerShell(subject)}\"" +
                " -NotAfter (Get-Date).AddYears(20)" +
                $" -CertStoreLocation \"{EscapeForPowerShell(certStoreLocation)}\"" +
                " -KeyUsageProperty All -KeyUsage CertSign, CRLSign, DigitalSignature" +
                " \r\n";

            // The null check ends the script with exit code 1 before any export.
            // ConvertTo-SecureString needs -Force whenever -AsPlainText is used.
            command +=
                "if ($null -eq $certificate) {\r\n    [Environment]::Exit(1)\r\n}" +
                $"\r\n$password = ConvertTo-SecureString -String \"{EscapeForPowerShell(CaPfxPassword)}\" -Force -AsPlainText" +
                $"\r\nExport-PfxCertificate -Cert $certificate -Password $password -FilePath \"{EscapeForPowerShell(CaPfxFilePath)}\"" +
                $"\r\nExport-Certificate -Cert $certificate -FilePath \"{EscapeForPowerShell(CaCerFilePath)}\"" +
                $"\r\n[Environment]::Exit(0)\r\n";

            return command;
        }

        /// <summary>
        /// Creates a powershell script to create a server certificate.
        /// </summary>
        public string GetPowerShellCreateServerOnlyCert(string certStoreLocation, string friendlyName, string subject, List<GeneralNameX> SubjectAlternativeNamesList)
        {
            var SubjectAlternativeNamesList2 = new List<string>();
            foreach (var item in SubjectAlternativeNamesList)
            {
                SubjectAlternativeNamesList2.Add(item.GetSanEntry());
            }
            var subjectAlternativeNames = EscapeForPowerShell(String.Join("&", SubjectAlternativeNamesList2));

            var command = $"$certificate = New-SelfSignedCertificate" +
                $" -Subject \"{EscapeForPowerShell(subject)}\"" +
                $" -FriendlyName \"{EscapeForPowerShell(friendlyName)}\"" +
                " -KeyLength 4096" +
                " -HashAlgorithm sha256" +
                $" -CertStoreLocation \"{EscapeForPowerShell(certStoreLocation)}\"" +
                " -NotAfter (Get-Date).AddYears(20)" +
                " -KeyExportPolicy Exportable" +
                " -KeyUsage DigitalSignature" +
                $" -TextExtension @(\"2.5.29.17" + "={text}" + $"{subjectAlternativeNames}\"," +
                $" \"{EnhancedKeyUsage}" + "={text}1.3.6.1.5.5.7.3.1\")"
                + "\r\n";

            command +=
                "if ($null -eq $certificate) {\r\n    [Environment]::Exit(1)\r\n}" +
                $"\r\n$password = ConvertTo-SecureString -String \"{EscapeForPowerShell(ServerPfxPassword)}\" -Force -AsPlainText" +
                $"\r\nExport-PfxCertificate -Cert $certificate -Password $password -FilePath \"{EscapeForPowerShell(ServerPfxFilePath)}\"" +
                $"\r\nExport-Certificate -Cert $certificate -FilePath \"{EscapeForPowerShell(ServerCerFilePath)}\"" +
                $"\r\n[Environment]::Exit(0)\r\n";

            return command;
        }

        /// <summary>
        /// Same certificate options as GetPowerShellCreateServerOnlyCert, except that the
        /// certificate is signed by the CA loaded from CaPfxFilePath.
        /// </summary>
        public string GetPowerShellCreateServerCert(string certStoreLocation, string friendlyName, string subject, List<GeneralNameX> SubjectAlternativeNamesList)
        {
            var SubjectAlternativeNamesList2 = new List<string>();
            foreach (var item in SubjectAlternativeNamesList)
            {
                SubjectAlternativeNamesList2.Add(item.GetSanEntry());
            }
            var subjectAlternativeNames = EscapeForPowerShell(String.Join("&", SubjectAlternativeNamesList2));

            // EphemeralKeySet keeps the loaded CA private key in memory instead of writing it to a
            // key store. The CA object lives only for the run of this script.
            var command =
                $"$caPassword = ConvertTo-SecureString -String \"{EscapeForPowerShell(CaPfxPassword)}\" -Force -AsPlainText" +
                $"\r\n$keyStorageFlags = [System.Security.Cryptography.X509Certificates.X509KeyStorageFlags]::EphemeralKeySet" +
                $"\r\n$caCertificate = New-Object System.Security.Cryptography.X509Certificates.X509Certificate2 \"{EscapeForPowerShell(CaPfxFilePath)}\", $caPassword, $keyStorageFlags" +
                "\r\nif ($null -eq $caCertificate) {\r\n    [Environment]::Exit(1)\r\n}" +
                "\r\n";

            // -Signer $caCertificate makes New-SelfSignedCertificate issue the certificate under
            // the CA rather than self-sign it.
            command += $"$certificate = New-SelfSignedCertificate" +
                $" -Subject \"{EscapeForPowerShell(subject)}\"" +
                $" -FriendlyName \"{EscapeForPowerShell(friendlyName)}\"" +
                " -KeyLength 4096" +
                " -HashAlgorithm sha256" +
                $" -CertStoreLocation \"{EscapeForPowerShell(certStoreLocation)}\"" +
                " -NotAfter (Get-Date).AddYears(20)" +
                " -KeyExportPolicy Exportable" +
                " -Signer $caCertificate" +
                " -KeyUsage DigitalSignature" +
                $" -TextExtension @(\"2.5.29.17" + "={text}" + $"{subjectAlternativeNames}\", \"{EnhancedKeyUsage}" + "={text}1.3.6.1.5.5.7.3.1\")"
                + "\r\n";

            command +=
                "if ($null -eq $certificate) {\r\n    [Environment]::Exit(1)\r\n}" +
                $"\r\n$password = ConvertTo-SecureString -String \"{EscapeForPowerShell(ServerPfxPassword)}\" -Force -AsPlainText" +
                $"\r\nExport-PfxCertificate -Cert $certificate -Password $password -FilePath \"{EscapeForPowerShell(ServerPfxFilePath)}\"" +
                $"\r\nExport-Certificate -Cert $certificate -FilePath \"{EscapeForPowerShell(ServerCerFilePath)}\"" +
                "\r\n[Environment]::Exit(0)\r\n";

            return command;
        }

        /// <summary>
        /// CA-signed like the server certificate, but with no SANs and no explicit -KeyUsage. Its
        /// enhanced key usage is client authentication, and its output goes to the Client* paths.
        /// </summary>
        public string GetPowerShellCreateClientCert(string certStoreLocation, string friendlyName, string subject)
        {
            var command =
                $"$caPassword = ConvertTo-SecureString -String \"{EscapeForPowerShell(CaPfxPassword)}\" -Force -AsPlainText" +
                $"\r\n$keyStorageFlags = [System.Security.Cryptography.X509Certificates.X509KeyStorageFlags]::EphemeralKeySet" +
                $"\r\n$caCertificate = New-Object System.Security.Cryptography.X509Certificates.X509Certificate2 \"{EscapeForPowerShell(CaPfxFilePath)}\", $caPassword, $keyStorageFlags" +
                "\r\nif ($null -eq $caCertificate) {\r\n    [Environment]::Exit(1)\r\n}" +
                "\r\n";

            command += $"$certificate = New-SelfSignedCertificate" +
                $" -Subject \"{EscapeForPowerShell(subject)}\"" +
                $" -FriendlyName \"{EscapeForPowerShell(friendlyName)}\"" +
                " -KeyLength 4096" +
                " -HashAlgorithm sha256" +
                $" -CertStoreLocation \"{EscapeForPowerShell(certStoreLocation)}\"" +
                " -NotAfter (Get-Date).AddYears(20)" +
                " -KeyExportPolicy Exportable" +
                " -Signer $caCertificate" +
                $" -TextExtension @(\"{EnhancedKeyUsage}" + "={text}1.3.6.1.5.5.7.3.2\")"
                + "\r\n";

            command +=
                "if ($null -eq $certificate) {\r\n    [Environment]::Exit(1)\r\n}" +
                $"\r\n$password = ConvertTo-SecureString -String \"{EscapeForPowerShell(ClientPfxPassword)}\" -Force -AsPlainText" +
                $"\r\nExport-PfxCertificate -Cert $certificate -Password $password -FilePath \"{EscapeForPowerShell(ClientPfxFilePath)}\"" +
                $"\r\nExport-Certificate -Cert $certificate -FilePath \"{EscapeForPowerShell(ClientCerFilePath)}\"" +
                "\r\n[Environment]::Exit(0)\r\n";
            return command;
        }

        /// <summary>
        /// Starts powershell.exe with the Base64 script from GetEncodedCommand and captures
        /// standard output. It returns the process exit code boxed as an object; standard error is
        /// not redirected.
        /// </summary>
        public static object RunPSCommand(string encodedCommand, out string output)
        {
            Process process = new Process();
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.FileName = "powershell.exe";
            process.StartInfo.Arguments = $"-EncodedCommand {encodedCommand}";

            process.Start();
            // Standard output is read to the end before WaitForExit, so a full output pipe cannot
            // stall the child process while this thread waits on it.
            output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}
