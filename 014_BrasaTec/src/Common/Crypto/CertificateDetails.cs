/*
 * Wraps a single X509Certificate2 so that loading and inspecting it report failure through return
 * values and fallback text instead of exceptions. A LoadCertificate overload takes either a
 * certificate object or a file path with a password, checks that it has a non-empty public key,
 * and only then stores it. Every property reads that stored certificate and returns a fixed text,
 * an empty string or false when nothing is loaded. GetDetails builds the full multi-line report,
 * and the smaller getters give single values for display or validity checks.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace BrasaTec.Common.Crypto
{
    /// <summary>
    /// This is a wrapper class for <see cref="X509Certificate2"/> to make it not throw exceptions and to make it easier to use.
    /// </summary>
    public class CertificateDetails
    {
        #region Private Variables

        /// <summary>
        /// The loaded certificate, null until a load succeeds; a failed load leaves any previously
        /// loaded certificate in place.
        /// </summary>
        private X509Certificate2 _myCert;

        #endregion //Private Variables

        #region Private Methods

        private static bool IsAbsoluteLocalPath(string path)
        {
            // Paths of three characters or fewer are rejected outright, so "C:\" gives false while
            // "C:\a" goes on to the check.
            if (string.IsNullOrEmpty(path) || path.Length <= 3) { return false; }
            // Takes the second and third characters, so "D:/certs" yields ":/" and counts as a
            // drive-rooted path.
            string subPath = path.Substring(1, 2);
            return subPath.Equals(@":\", StringComparison.OrdinalIgnoreCase) || subPath.Equals(@":/", StringComparison.OrdinalIgnoreCase);
        }

        private static bool Exists(string path)
        {
            // A directory counts as existing here too, so a folder path passes this test and only
            // fails later when it is opened as a certificate.
            return (CheckExistsFile(path) || CheckExistsDirectory(path));
        }

        private static bool CheckExistsFile(string path)
        {
            return (!string.IsNullOrEmpty(path) && File.Exists(path));
        }

        private static bool CheckExistsDirectory(string path)
        {
            if (string.IsNullOrEmpty(path)) { return false; }
            // The DirectoryInfo constructor throws on malformed paths, for example ones with
            // invalid characters; such paths are treated as not existing.
            try
            {
                DirectoryInfo dInfo = new DirectoryInfo(path);
                return dInfo.Exists;
            }
            catch
            {
            }
            return false;
        }

        #endregion //Private Methods

        #region Public Properties

        public X509Certificate2 Certificate { get { return _myCert; } }

        #endregion //Public Properties

        #region Public "Load Certificate" Methods

        /// <summary>
        /// Attempts to Load a Certificate.
        /// </summary>
        /// <param name="cert">Cert to load.</param>
        /// <returns>True to indicate if the Certificate loaded.</returns>
        public bool LoadCertificate(X509Certificate2 cert)
        {
            if (cert == null) return false;

            try
            {
                // A certificate whose encoded public key is empty is rejected before it replaces
                // the stored one; any exception thrown while reading the key also ends in false.
                if (cert.GetPublicKey().Length == 0) return false;

                _myCert = cert;
                var p = GetDetails;
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Attempts to Load a Certificate.
        /// </summary>
        /// <param name="certPath">Path to Certificate.</param>
        /// <param name="password">Password for Certificate. Required if its a X509Certificate2.</param>
        /// <returns>True to indicate if the Certificate loaded.</returns>
        public bool LoadCertificate(string certPath, string password = "")
        {
            if (string.IsNullOrEmpty(certPath)) return false;

            IsAbsoluteLocalPath(certPath);
            var exists = Exists(certPath);

            if (exists == false) return false;

            try
            {
                // The constructor throws on a wrong password, an unreadable file or a directory
                // path; the catch turns each of these into false.
                var testCert = new X509Certificate2(certPath, password);
                if (testCert.GetPublicKey().Length == 0) return false;

                _myCert = testCert;
                var p = GetDetails;
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        #endregion //Public "Load Certificate" Methods

        #region Public Properties/Methods

        /// <summary>
        /// Builds three blocks separated by blank lines: subject with its optional names, then
        /// signature algorithm, validity dates and key, then issuer with its optional names. Name
        /// lines are indented by "row", a newline plus four spaces. A CryptographicException
        /// anywhere outside the key section replaces the whole report with a fixed message, and any
        /// other exception returns its message text.
        /// </summary>
        public string GetDetails
        {
            get
            {
                if (_myCert == null)
                    return "The certificate is not set or the file(s) do not exist.";
                try
                {
                    var builder = new StringBuilder();
                    var newLine = Environment.NewLine;
                    var doubleLine = newLine + newLine;
                    var row = newLine + "    ";

                    builder.Append("Subject:");
                    builder.Append(row);
                    builder.Append(_myCert.SubjectName.Name);

                    // The false argument asks for names from the subject; the issuer block below
                    // passes true. An empty result drops the line instead of printing an empty
                    // label.
                    var simpleName = _myCert.GetNameInfo(X509NameType.SimpleName, false);
                    if (!string.IsNullOrEmpty(simpleName))
                    {
                        builder.Append(row);
                        builder.Append("Simple Name: ");
                        builder.Append(simpleName);
                    }
                    var emailName = _myCert.GetNameInfo(X509NameType.EmailName, false);
                    if (!string.IsNullOrEmpty(emailName))
                    {
                        builder.Append(row);
                        builder.Append("Email Name: ");
                        builder.Append(emailName);
                    }
                    var upnName = _myCert.GetNameInfo(X509NameType.UpnName, false);
                    if (!string.IsNullOrEmpty(upnName))
                    {
                        builder.Append(row);
                        builder.Append("UPN Name: ");
                        builder.Append(upnName);
                    }
                    var dnsName = _myCert.GetNameInfo(X509NameType.DnsName, false);
                    if (!string.IsNullOrEmpty(dnsName))
                    {
                        builder.Append(row);
                        builder.Append("DNS Name: ");
                        builder.Append(dnsName);
                    }

                    builder.Append(doubleLine);
                    builder.Append("Signature Algorithm: ");
                    builder.Append(_myCert.SignatureAlgorithm.FriendlyName);

                    builder.Append(newLine);
                    builder.Append("Not Before: ");
                    builder.Append(FormatDate(_myCert.NotBefore));

                    builder.Append(newLine);
                    builder.Append("Not After: ");
                    builder.Append(FormatDate(_myCert.NotAfter));

                    builder.Append(newLine);
                    builder.Append("Public Key: ");

                    // Only this key section is abandoned when the key cannot be read, so the
                    // issuer block is still written after a partial "Public Key: " line.
                    try
                    {
                        var x509Key = _myCert.PublicKey;
                        var keyAlgOid = x509Key.Oid.FriendlyName;

                        builder.Append("Algorithm: ");
                        builder.Append(keyAlgOid);
                        try
                        {
                            // Building the key object throws NotSupportedException for key types
                            // the provider cannot create, and then only the length is left out.
                            string keyLength = x509Key.Key.KeySize.ToString();
                            builder.Append(", Length: ");
                            builder.Append(keyLength);
                        }
                        catch (NotSupportedException)
                        {
                            // Cryptographic provider doesn't support ECC.
                        }

                        // Format(true) renders the encoded key parameters over several lines.
                        var keyParameters = x509Key.EncodedParameters.Format(true);

                        builder.Append(", Parameters: ");
                        builder.Append(keyParameters);
                    }
                    catch (CryptographicException)
                    {
                        // Not enough information to get the key.
                    }

                    builder.Append(doubleLine);
                    builder.Append("Issuer:");
                    builder.Append(row);
                    builder.Append(_myCert.IssuerName.Name);

                    var issuerSimpleName = _myCert.GetNameInfo(X509NameType.SimpleName, true);
                    if (!string.IsNullOrEmpty(issuerSimpleName))
                    {
                        builder.Append(row);
                        builder.Append("Simple Name: ");
                        builder.Append(issuerSimpleName);
                    }

                    var issuerEmailName = _myCert.GetNameInfo(X509NameType.EmailName, true);
                    if (!string.IsNullOrEmpty(issuerEmailName))
                    {
                        builder.Append(row);
                        builder.Append("Email Name: ");
                        builder.Append(issuerEmailName);
                    }
                    var issuerUpnName = _myCert.GetNameInfo(X509NameType.UpnName, true);
                    if (!string.IsNullOrEmpty(issuerUpnName))
                    {
                        builder.Append(row);
                        builder.Append("UPN Name: ");
                        builder.Append(issuerUpnName);
                    }
                    var issuerDnsName = _myCert.GetNameInfo(X509NameType.DnsName, true);
                    if (!string.IsNullOrEmpty(issuerDnsName))
                    {
                        builder.Append(row);
                        builder.Append("DNS Name: ");
                        builder.Append(issuerDnsName);
                    }
                    return builder.ToString();
                }
                catch (CryptographicException)
                {
                    return "Information could not be extracted for this certificate.";
                }
                catch (Exception ex)
                {
                    return "Exception: " + ex.Message;
                }
            }
        }

        /// <summary>
        /// Falls back to the invariant culture if formatting with the current culture throws.
        /// </summary>
        private static string FormatDate(DateTime date)
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                return date.ToString(culture);
            }
            catch
            {
                return date.ToString(CultureInfo.InvariantCulture);
            }
        }

        public void ShowX509Certificate2UI()
        {
            if (_myCert == null)
                return;
            // Mono has no certificate dialog (cryptui): the certificate's own text in a message box instead.
            if (Machine.Arch.IsRunningOnMono)
                System.Windows.Forms.MessageBox.Show(_myCert.ToString(true), "Certificate");
            else
                X509Certificate2UI.DisplayCertificate(_myCert);
        }

        /// <summary>
        /// The start date is inclusive and the end date exclusive, compared with local time: a
        /// certificate whose NotAfter equals the current time is already invalid.
        /// </summary>
        public bool IsValidDate
        {
            get
            {
                return (_myCert != null && _myCert.NotBefore <= DateTime.Now && DateTime.Now < _myCert.NotAfter);
            }
        }

        public bool IsVerified
        {
            get
            {
                // Verify runs chain validation against the machine's trust settings, so the result
                // can differ between machines for the same certificate.
                return (_myCert != null && _myCert.Verify());
            }
        }

        /// <summary>
        /// Only the dates are checked; a certificate whose dates are current but which fails for
        /// another reason, such as chain verification, gets the generic "Invalid Certificate" text.
        /// </summary>
        public string GetReasonForBeingInvalid
        {
            get
            {
                if (_myCert == null)
                    return "Certificate not set.";

                // The not-yet-valid check comes first. A certificate cannot fail both checks at
                // once unless NotBefore is later than NotAfter, so the order only matters in that
                // case.
                if (_myCert.NotBefore > DateTime.Now)
                    return "Certificate valid after: " + _myCert.GetEffectiveDateString();

                if (DateTime.Now > _myCert.NotAfter)
                    return "Certificate has expired.";

                return "Invalid Certificate";
            }
        }

        public string GetExpiry
        {
            get
            {
                if (_myCert == null)
                    return "";

                return _myCert.GetExpirationDateString();
            }
        }

        public string GetCommonName
        {
            get
            {
                // With no certificate this returns "Certificate not set." from
                // GetReasonForBeingInvalid rather than an empty string.
                if (_myCert == null) return GetReasonForBeingInvalid;

                return _myCert.GetNameInfo(X509NameType.SimpleName, false) ?? "Unable to get CommonName";
            }
        }

        public string GetStrength
        {
            get
            {
                if (_myCert == null) return string.Empty;

                var encKey = _myCert.PublicKey;
                // As in GetDetails, a key type the provider cannot build (such as ECC) gives no
                // length.
                try
                {
                    var key = encKey.Key;
                    // Formats the key size alone, so a 2048-bit RSA key gives "2048 Bits".
                    return string.Format("{0} Bits", key.KeySize);
                }
                catch (NotSupportedException)
                {
                    return string.Empty;
                }
            }
        }

        public string GetSignatureAlgorithm
        {
            get
            {
                if (_myCert == null) return string.Empty;
                // Reads the public key's algorithm OID, the same value GetDetails prints after
                // "Algorithm:", for example "RSA"; an OID without a friendly name gives an empty
                // string.
                return _myCert.PublicKey.Oid.FriendlyName ?? "";
            }
        }

        #endregion //Public Properties/Methods
    }
}
