/*
 * Extension methods that bridge BouncyCastle and .NET certificate types. They give string forms of
 * subject alternative names and match against them, and they convert between X509Certificate and
 * X509Certificate2. They also export PEM, PFX and DER, install a PFX into a Windows certificate
 * store with optional key access rules, and check basic constraints, extended key usage and
 * private keys. GetSubjectAlternativeNamesX relies on ParseIP to turn hex-encoded address entries
 * into readable addresses. Most export helpers report failure through a null result or a false
 * return instead of an exception, while InstallCert lets errors reach the caller after closing the
 * store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace BrasaTec.Common.Crypto.Certificate
{
    public static class Extensions
    {
        /// <summary>
        /// Dotted object identifiers of the RSA, DSA and elliptic-curve public key algorithms.
        /// </summary>
        private const string RSA = "1.2.840.113549.1.1.1";
        private const string DSA = "1.2.840.10040.4.1";
        private const string ECC = "1.2.840.10045.2.1";

        public static bool SubjectAlternativeNamesContains(this List<GeneralName> subjectAlternativeNames,
            GeneralName generalName)
        {
            // Both sides go through GetGeneralNameString, so matching is an ordinal,
            // case-sensitive comparison of string forms; the tag itself is not compared, so
            // entries of different kinds with equal text count as a match, and an empty list gives
            // false.
            var gnString = GetGeneralNameString(generalName);

            return subjectAlternativeNames
                .Select(GetGeneralNameString)
                .Any(name => string.Equals(name, gnString));
        }

        public static string GetGeneralNameString(this GeneralName obj)
        {
            var sb = new StringBuilder();
            // Tags 1, 2 and 6 are the rfc822Name, dNSName and uniformResourceIdentifier choices,
            // all IA5String values, so their text is read directly; tag 4 is a directoryName
            // rendered as an X509Name string such as CN=host,O=Org; any other tag, IP addresses
            // included, falls back to the name object's own ToString.
            switch (obj.TagNo)
            {
                case 1:
                case 2:
                case 6:
                    sb.Append(DerIA5String.GetInstance(obj.Name).GetString());
                    break;
                case 4:
                    sb.Append(X509Name.GetInstance(obj.Name).ToString());
                    break;
                default:
                    sb.Append(obj.Name.ToString());
                    break;
            }

            return sb.ToString();
        }


        public static bool SubjectAlternativeNamesContainsDns(this List<GeneralName> subjectAlternativeNames,
            string name)
        {
            // Wraps the host name as a dNSName entry so it goes through the same string form as
            // the list entries.
            return SubjectAlternativeNamesContains(subjectAlternativeNames, new GeneralName(GeneralName.DnsName, name));
        }

        public static bool SubjectAlternativeNamesContainsIp(this List<GeneralName> subjectAlternativeNames, string ip)
        {
            // The address text is encoded by the GeneralName constructor for the IPAddress tag and
            // then compared in the string form produced by the default branch of
            // GetGeneralNameString.
            return SubjectAlternativeNamesContains(subjectAlternativeNames, new GeneralName(GeneralName.IPAddress, ip));
        }

        public static List<string> GetSubjectAlternativeNamesX(this X509Certificate certificate,
            bool includeDNS = true,
            bool includeIP = true)
        {
            var names = new List<string>();
            // Any exception is swallowed and the names gathered so far are returned, so the result
            // is never null but may be partial or empty, for example when no alternative names can
            // be read.
            try
            {
                var altNames = certificate.GetSubjectAlternativeNames();
                // Each group is read as tag at index 0 and value at index 1; groups that are null
                // or short, carry a non-string value, or have a tag other than dNSName or
                // iPAddress are skipped.
                foreach (IList group in altNames)
                {
                    if (group == null || group.Count < 2)
                        continue;

                    var name = group[1] as string;
                    if (name == null)
                        continue;

                    var tag = (int)group[0];
                    if (tag != GeneralName.DnsName && tag != GeneralName.IPAddress)
                        continue;

                    if (includeDNS && tag == GeneralName.DnsName)
                        names.Add(name);

                    if (includeIP && tag == GeneralName.IPAddress)
                    {
                        // Addresses are expected in the "#hex" form that ParseIP accepts; an entry
                        // it cannot convert yields an empty string and is dropped.
                        var ip = ParseIP(name);
                        if (!string.IsNullOrEmpty(ip))
                            names.Add(ip);
                    }
                }
            }
            catch
            {
                // ignored
            }
            return names;
        }
        private static string ParseIP(string hexInputString)
        {
            if (!hexInputString.StartsWith("#", StringComparison.InvariantCultureIgnoreCase))
                return "";

            var inputString = hexInputString.TrimStart('#');

            //if it is ipv4
            if (inputString.Length == 8) //ipv4
            {
                // The pattern matches lower-case hex pairs; each pair is parsed base 16 into one
                // octet of the dotted address.
                var tupleValPattern = "[\\da-f]{2}";
                var tupleVals = new List<int>();
                foreach (Match m in Regex.Matches(inputString, tupleValPattern))
                    tupleVals.Add(Convert.ToInt32(m.Value, 16));

                if (IPAddress.TryParse(string.Format("{0}.{1}.{2}.{3}", tupleVals[0], tupleVals[1], tupleVals[2], tupleVals[3]), out var ipAddress))
                    return ipAddress.ToString();
            }

            if (inputString.Length == 32)
            {
                // Groups of four hex digits become the eight colon-separated fields;
                // IPAddress.ToString returns the compressed form, so
                // "20010db8000000000000000000000001" becomes "2001:db8::1".
                var tupleValPattern = "[\\da-f]{4}";
                var tupleVals = new List<string>();
                foreach (Match m in Regex.Matches(inputString, tupleValPattern))
                    tupleVals.Add(m.Value);

                if (IPAddress.TryParse(tupleVals[0] + ":" + tupleVals[1] + ":" + tupleVals[2] + ":" + tupleVals[3] + ":" + tupleVals[4] + ":" + tupleVals[5] + ":" + tupleVals[6] + ":" + tupleVals[7], out var ipAddress))
                    return ipAddress.ToString();
            }

            return "";
        }

        public static X509Certificate ToX509Certificate(this X509Certificate2 certificate)
        {
            // Reparses the DER encoding of the .NET certificate with BouncyCastle; only the
            // certificate travels, never a private key.
            return new X509CertificateParser().ReadCertificate(certificate.GetRawCertData());
        }

        public static X509Certificate2 ToX509Certificate2(this X509Certificate certificate)
        {
            // Built from the DER encoding with an empty password, so the result carries no private
            // key.
            return new X509Certificate2(certificate.GetEncoded(), "", X509KeyStorageFlags.Exportable);
        }

        /// <summary>
        /// Writes the certificate as a PEM block, then the private key block when one is given, and
        /// returns the bytes; any failure returns null instead of throwing.
        /// </summary>
        public static byte[] ExportAsPem(this X509Certificate certificate, Org.BouncyCastle.Crypto.ICipherParameters privateKey = null)
        {
            try
            {
                using (var outputStream = new MemoryStream())
                {
                    var pemWriter = new PemWriter(new StreamWriter(outputStream));
                    pemWriter.WriteObject(new MiscPemGenerator(certificate));
                    if (privateKey != null)
                        pemWriter.WriteObject(new MiscPemGenerator(privateKey));

                    // Flushing and closing move the StreamWriter's buffered text into the
                    // MemoryStream before ToArray, which still works on a closed MemoryStream.
                    pemWriter.Writer.Flush();
                    pemWriter.Writer.Close();

                    return outputStream.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Like the certificate-and-key form, but also appends a PEM block for every certificate in
        /// the list after the key; entries equal to the leading certificate are skipped so it is
        /// not written twice.
        /// </summary>
        public static byte[] ExportAsPem(this X509Certificate certificate, Org.BouncyCastle.Crypto.ICipherParameters privateKey = null, List<X509Certificate> certificates = null)
        {
            try
            {
                using (var outputStream = new MemoryStream())
                {
                    var pemWriter = new PemWriter(new StreamWriter(outputStream));
                    pemWriter.WriteObject(new MiscPemGenerator(certificate));
                    if (privateKey != null)
                        pemWriter.WriteObject(new MiscPemGenerator(privateKey));

                    if (certificates?.Count > 0)
                    {
                        foreach (var cert in certificates)
                        {
                            // The static object.Equals tolerates null entries and otherwise uses
                            // the certificate's own equality.
                            if (Equals(certificate, cert))
                                continue;
                            pemWriter.WriteObject(new MiscPemGenerator(cert));
                        }
                    }

                    pemWriter.Writer.Flush();
                    pemWriter.Writer.Close();

                    return outputStream.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Concatenates one PEM block per certificate in list order; a null or empty list gives an
        /// empty array rather than null, while a failure gives null.
        /// </summary>
        public static byte[] ExportAsPem(this List<X509Certificate> certificates)
        {
            try
            {
                using (var outputStream = new MemoryStream())
                {
                    var pemWriter = new PemWriter(new StreamWriter(outputStream));

                    if (certificates?.Count > 0)
                    {
                        foreach (var cert in certificates)
                        {
                            pemWriter.WriteObject(new MiscPemGenerator(cert));
                        }
                    }

                    pemWriter.Writer.Flush();
                    pemWriter.Writer.Close();

                    return outputStream.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Passes any object to MiscPemGenerator, so the accepted types are those BouncyCastle can
        /// PEM-encode; an unsupported object makes the write throw and the method return null.
        /// </summary>
        public static byte[] ExportAsPem(this object cert)
        {
            try
            {
                using (var outputStream = new MemoryStream())
                {
                    var pemWriter = new PemWriter(new StreamWriter(outputStream));
                    pemWriter.WriteObject(new MiscPemGenerator(cert));

                    pemWriter.Writer.Flush();
                    pemWriter.Writer.Close();

                    return outputStream.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Decodes PFX bytes with the password and adds the certificate to the chosen Windows
        /// store, persisting its key under user or machine key storage to match the location. For
        /// example, LocalMachine with exportable true gives MachineKeySet | Exportable |
        /// PersistKeySet. Only CurrentUser and LocalMachine are accepted; other values throw
        /// ArgumentOutOfRangeException before anything is decoded.
        /// </summary>
        public static void InstallCert(this byte[] certificateData, string password, StoreName storeName,
            StoreLocation storeLocation, bool exportable = true, List<SecurityIdentifier> securityIdentifiers = null)
        {
            X509Store certStore = null;
            try
            {
                X509KeyStorageFlags x509KeyStorageFlags;
                // Decode pfx byte[] into an X509Certificate2 object
                switch (storeLocation)
                {
                    case StoreLocation.CurrentUser:
                        x509KeyStorageFlags = X509KeyStorageFlags.UserKeySet;
                        break;
                    case StoreLocation.LocalMachine:
                        x509KeyStorageFlags = X509KeyStorageFlags.MachineKeySet;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("storeLocation", storeLocation, null);
                }

                var flags = x509KeyStorageFlags;
                if (exportable) flags |= X509KeyStorageFlags.Exportable;

                flags |= X509KeyStorageFlags.PersistKeySet;

                var certificate =
                    new X509Certificate2(certificateData, password, flags);

                // Access rules are applied only to CSP-backed RSA keys; a key from any other
                // provider is stored without them.
                if (securityIdentifiers?.Count > 0)
                {
                    if (certificate.PrivateKey is RSACryptoServiceProvider rsaKey)
                    {
                        // Exportable keys are reopened as archivable and others as existing keys;
                        // NoPrompt keeps the provider from showing UI, and machine keys need
                        // UseMachineKeyStore to find their container.
                        var privilege = exportable
                            ? CspProviderFlags.UseArchivableKey
                            : CspProviderFlags.UseExistingKey;

                        if (storeLocation == StoreLocation.LocalMachine)
                        {
                            privilege |= CspProviderFlags.UseMachineKeyStore;
                        }

                        privilege |= CspProviderFlags.NoPrompt;

                        // Reuses the provider type, provider name and container name of the key
                        // just imported, so the new provider opens that same container with the
                        // extended security descriptor.
                        var cspParameters = new CspParameters(rsaKey.CspKeyContainerInfo.ProviderType,
                            rsaKey.CspKeyContainerInfo.ProviderName,
                            rsaKey.CspKeyContainerInfo.KeyContainerName)
                        {
                            Flags = privilege,
                            CryptoKeySecurity = rsaKey.CspKeyContainerInfo.CryptoKeySecurity
                        };

                        foreach (var securityIdentifier in securityIdentifiers)
                        {
                            // Each identifier is granted GenericRead on top of the rules the
                            // container already has.
                            cspParameters.CryptoKeySecurity.AddAccessRule(new CryptoKeyAccessRule(securityIdentifier,
                                CryptoKeyRights.GenericRead,
                                AccessControlType.Allow));
                        }

                        var newKey = new RSACryptoServiceProvider(cspParameters);
                        // Replaces the certificate's key object with the provider opened on the
                        // updated parameters before the certificate is added to the store.
                        certificate.PrivateKey = newKey;
                    }
                }

                // Add it to the store
                certStore = new X509Store(storeName, storeLocation);
                // Errors while decoding, setting rules or adding reach the caller; the finally
                // block only makes sure the store is closed, and any error from Close is ignored.
                certStore.Open(OpenFlags.ReadWrite);
                certStore.Add(certificate);
            }
            finally
            {
                // Close the certStore if it was opened.
                try
                {
                    certStore?.Close();
                }
                catch
                {
                }
            }
        }

        public static byte[] ExportPfx(this X509Certificate2 certificate2, string password)
        {
            // Produces PKCS#12 bytes protected by the password, the same kind of input InstallCert
            // decodes.
            return certificate2.Export(X509ContentType.Pfx, password);
        }

        public static byte[] ExportCert(this X509Certificate2 certificate2)
        {
            // DER encoding of the certificate alone, without any private key.
            return certificate2.Export(X509ContentType.Cert);
        }

        /// <summary>
        /// Certificate Authority (CA) ?
        /// </summary>
        /// <param name="cert"></param>
        /// <returns></returns>
        public static bool IsCACert(this X509Certificate2 cert)
        {
            // Returns the CA flag of the first basic constraints extension found; a certificate
            // without that extension counts as not a CA.
            var enumerator = cert.Extensions.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current is X509BasicConstraintsExtension ext)
                    return ext.CertificateAuthority;
            }

            return false;
        }

        public static bool IsServerAuthCert(this X509Certificate2 cert)
        {
            // The OID comes from CertificateUtil.TlsServerAuth; the search itself is done by
            // HasEnhancedKeyUsage.
            return cert.HasEnhancedKeyUsage(CertificateUtil.TlsServerAuth);
        }

        public static bool IsClientAuthCert(this X509Certificate2 cert)
        {
            return cert.HasEnhancedKeyUsage(CertificateUtil.TlsClientAuth);
        }

        public static bool HasEnhancedKeyUsage(this X509Certificate2 cert, System.Security.Cryptography.Oid keyOid)
        {
            // Walks every extended key usage extension and compares each OID value
            // case-insensitively with keyOid; the first match returns true, and a certificate
            // without the extension returns false.
            var enumerator = cert.Extensions.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var enhancedKeyUsage = enumerator.Current as X509EnhancedKeyUsageExtension;
                if (enhancedKeyUsage != null)
                {
                    var oidEnumerator = enhancedKeyUsage.EnhancedKeyUsages.GetEnumerator();
                    while (oidEnumerator.MoveNext())
                    {
                        var oid = oidEnumerator.Current;
                        if (oid != null &&
                            string.Equals(oid.Value, keyOid.Value, StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        ///     Cert Private key ?
        /// </summary>
        /// <param name="cert"></param>
        /// <returns></returns>
        public static bool HasPrivateKey(this X509Certificate2 cert)
        {
            // A null certificate reports no private key instead of throwing; the member access
            // here reads the X509Certificate2 property.
            return cert?.HasPrivateKey ?? false;
        }

        public static bool HasPrivateKeyExportable(this X509Certificate2 cert)
        {
            // Unlike HasPrivateKey this does not accept null. Exportability is read from the CSP
            // container, so a key whose object does not implement ICspAsymmetricAlgorithm reports
            // false.
            if (!cert.HasPrivateKey)
            {
                return false;
            }

            if (cert.PrivateKey is ICspAsymmetricAlgorithm key)
            {
                return key.CspKeyContainerInfo.Exportable;
            }

            return false;
        }

        public static bool ExportPemPrivateKey(this X509Certificate2 cert, out byte[] pemData)
        {
            pemData = null;
            if (!HasPrivateKeyExportable(cert))
            {
                return false;
            }

            try
            {
                // Only CSP-backed RSA keys are handled: another key type casts to null, the
                // BouncyCastle conversion throws and the method returns false, with pemData left
                // null on every failure.
                var keyPair = DotNetUtilities.GetRsaKeyPair(cert.PrivateKey as RSACryptoServiceProvider);

                using (var ms = new MemoryStream())
                {
                    using (TextWriter tw = new StreamWriter(ms))
                    {
                        PemWriter pemWriter = new PemWriter(tw);
                        pemWriter.WriteObject(keyPair.Private);
                        // Flushing before ToArray moves the buffered PEM text into the stream;
                        // without it the array could come back empty.
                        tw.Flush();

                        pemData = ms.ToArray();
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        public static bool ExportPemPublicKey(this X509Certificate2 cert, out byte[] pemData)
        {
            pemData = null;

            try
            {
                // Needs no exportable key because only the public half is converted; a non-RSA
                // public key casts to null, the conversion throws, and the catch returns false.
                var publicKeyParameter = DotNetUtilities.GetRsaPublicKey(cert.PublicKey.Key as RSACryptoServiceProvider);

                using (var ms = new MemoryStream())
                {
                    using (TextWriter tw = new StreamWriter(ms))
                    {
                        var pemWriter = new PemWriter(tw);
                        pemWriter.WriteObject(publicKeyParameter);
                        tw.Flush();

                        pemData = ms.ToArray();
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
