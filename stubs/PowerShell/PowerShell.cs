// Stand-in for Windows' powershell.exe (a Windows host program that can't be had here). It runs the
// certificate scripts that BrasaTec.Common's CertificateBuilder2 writes and hands over with
// -EncodedCommand, used by the TLS certificate setup of the server manager (014) and of
// TlsCertificateConfig (021): "$x = …" variables, ConvertTo-SecureString, New-Object X509Certificate2
// (a PFX file), New-SelfSignedCertificate, Export-PfxCertificate, Export-Certificate,
// "if ($null -eq $x) { … }" and [Environment]::Exit(n). The certificates are made with BouncyCastle;
// the store that -CertStoreLocation names is Mono's X509Store. As PowerShell does, a statement that
// fails writes its error and the script goes on; the exit code is Exit's, else 1 when the last
// statement failed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.Utilities.Encoders;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Extension;
using SysX509 = System.Security.Cryptography.X509Certificates;

namespace PowerShellStandIn
{
    /// <summary>A certificate with its private key and the certificates that issued it.</summary>
    public class Certificate
    {
        public X509Certificate Cert;
        public AsymmetricKeyParameter PrivateKey;
        public string FriendlyName;
        public List<X509Certificate> Issuers = new List<X509Certificate>();
        public override string ToString() => Cert.SubjectDN.ToString();
    }

    public static class Program
    {
        private static readonly SecureRandom Random = new SecureRandom();
        private static readonly Dictionary<string, object> Variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public static int Main(string[] args)
        {
            var index = Array.FindIndex(args, a => a.Equals("-EncodedCommand", StringComparison.OrdinalIgnoreCase));
            if (index < 0 || index + 1 >= args.Length)
            {
                Console.Error.WriteLine("This stand-in runs scripts given with -EncodedCommand only.");
                return 1;
            }
            return Run(Encoding.Unicode.GetString(Convert.FromBase64String(args[index + 1])));
        }

        public static int Run(string script)
        {
            var lastOk = true;
            var skipping = false;
            foreach (var line in script.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None).Select(l => l.Trim()))
            {
                if (line.Length == 0)
                    continue;
                // A lone "}" ends skipping whatever opened it, so blocks cannot nest as they can
                // in PowerShell, there is no else, and each statement must stand on its own line.
                if (line == "}")
                {
                    skipping = false;
                    continue;
                }
                if (skipping)
                    continue;
                var exit = Regex.Match(line, @"^\[Environment\]::Exit\((-?\d+)\)$", RegexOptions.IgnoreCase);
                if (exit.Success)
                    return int.Parse(exit.Groups[1].Value);
                var condition = Regex.Match(line, @"^if \(\$null -eq \$(\w+)\) \{$", RegexOptions.IgnoreCase);
                if (condition.Success)
                {
                    skipping = Variables.TryGetValue(condition.Groups[1].Value, out var value) && value != null;
                    continue;
                }
                lastOk = Execute(line);
            }
            return lastOk ? 0 : 1;
        }

        private static bool Execute(string line)
        {
            var tokens = Tokenize(line);
            string target = null;
            if (tokens.Count > 2 && tokens[0].StartsWith("$") && tokens[1] == "=")
            {
                target = tokens[0].Substring(1);
                tokens.RemoveRange(0, 2);
                Variables[target] = null;
            }
            try
            {
                var result = tokens.Count == 1 ? Evaluate(tokens[0]) : Invoke(tokens[0], Parameters(tokens.Skip(1).ToList()));
                if (target != null)
                    Variables[target] = result;
                else if (result != null)
                    Console.WriteLine(result);
                return true;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(tokens[0] + " : " + e.Message);
                return false;
            }
        }

        /// <summary>Words, "strings" (a backtick escapes the next character), (…) and @(…) groups, commas.</summary>
        private static List<string> Tokenize(string text)
        {
            var tokens = new List<string>();
            var i = 0;
            while (i < text.Length)
            {
                if (char.IsWhiteSpace(text[i]))
                {
                    i++;
                    continue;
                }
                if (text[i] == ',')
                {
                    tokens.Add(",");
                    i++;
                    continue;
                }
                var start = i;
                var depth = 0;
                while (i < text.Length && (depth > 0 || (!char.IsWhiteSpace(text[i]) && text[i] != ',') || i == start))
                {
                    if (text[i] == '`')
                        i++;
                    else if (text[i] == '"')
                    {
                        for (i++; i < text.Length && text[i] != '"'; i++)
                            if (text[i] == '`')
                                i++;
                    }
                    else if (text[i] == '(')
                        depth++;
                    else if (text[i] == ')')
                        depth--;
                    i++;
                }
                tokens.Add(text.Substring(start, Math.Min(i, text.Length) - start));
            }
            return tokens;
        }

        /// <summary>
        /// "-Name value[, value…]" pairs (a switch gets true); the values without a name are listed
        /// in order under "".
        /// </summary>
        private static Dictionary<string, object> Parameters(List<string> tokens)
        {
            var positional = new List<object>();
            var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { [""] = positional };
            var name = "";
            var values = new List<object>();
            void Flush()
            {
                var value = values.Count == 0 ? true : values.Count == 1 ? values[0] : values.ToArray();
                if (name.Length > 0)
                    parameters[name] = value;
                else if (values.Count > 0)
                    positional.Add(value);
                values = new List<object>();
            }
            for (var i = 0; i < tokens.Count; i++)
            {
                // Parameter names must be written out in full here (case aside), whereas
                // PowerShell also accepts any unambiguous prefix of a name.
                if (Regex.IsMatch(tokens[i], @"^-[A-Za-z]"))
                {
                    Flush();
                    name = tokens[i].Substring(1);
                }
                else if (tokens[i] != ",")
                {
                    if (values.Count > 0 && tokens[i - 1] != ",")
                    {
                        Flush();
                        name = "";
                    }
                    values.Add(Evaluate(tokens[i]));
                }
            }
            Flush();
            return parameters;
        }

        private static object Evaluate(string token)
        {
            // Unlike PowerShell, a double-quoted string here expands no $variables or $(…), and a
            // backtick simply gives the next character, so `n yields n, not a newline.
            if (token.StartsWith("\""))
                return Regex.Replace(token.Substring(1, token.Length - 2), "`(.)", "$1");
            if (token.Equals("$null", StringComparison.OrdinalIgnoreCase))
                return null;
            if (token.StartsWith("$"))
                return Variables.TryGetValue(token.Substring(1), out var value) ? value : null;
            if (token.StartsWith("@("))
                return Tokenize(token.Substring(2, token.Length - 3)).Where(t => t != ",").Select(Evaluate).ToArray();
            var date = Regex.Match(token, @"^\(Get-Date\)(?:\.Add(Years|Months|Days)\((-?\d+)\))?$", RegexOptions.IgnoreCase);
            if (date.Success)
            {
                var n = date.Groups[2].Success ? int.Parse(date.Groups[2].Value) : 0;
                switch (date.Groups[1].Value.ToLowerInvariant())
                {
                    case "years": return DateTime.Now.AddYears(n);
                    case "months": return DateTime.Now.AddMonths(n);
                    default: return DateTime.Now.AddDays(n);
                }
            }
            // [Type]::Member gives the member's name as a string, not the static value PowerShell
            // would read; the cmdlet code below works on such names, for example "CertSign" for a
            // key usage.
            var member = Regex.Match(token, @"^\[[\w.]+\]::(\w+)$");
            return member.Success ? member.Groups[1].Value : token;
        }

        private static object Invoke(string command, Dictionary<string, object> p)
        {
            switch (command.ToLowerInvariant())
            {
                case "convertto-securestring":
                    return (string)p["String"];
                case "new-object":
                    var positional = (List<object>)p[""];
                    // New-Object builds only an X509Certificate2 from a PFX path and optional
                    // password, read with BouncyCastle from the first key entry; any other type
                    // throws, where PowerShell would construct it.
                    if (!positional[0].ToString().EndsWith("X509Certificate2", StringComparison.OrdinalIgnoreCase))
                        throw new NotSupportedException("Type " + positional[0] + " is not supported by this stand-in.");
                    var arguments = positional[1] as object[] ?? new[] { positional[1] };
                    return LoadPfx(arguments[0].ToString(), arguments.Length > 1 ? arguments[1] as string : "");
                case "new-selfsignedcertificate":
                    return NewSelfSignedCertificate(p);
                case "export-pfxcertificate":
                    return ExportPfx((Certificate)p["Cert"], (string)p["FilePath"], p.TryGetValue("Password", out var password) ? (string)password : "");
                case "export-certificate":
                    // PowerShell's Export-Certificate and Export-PfxCertificate return a FileInfo;
                    // here both return the path string, which is what gets printed when the result
                    // is not assigned.
                    var path = (string)p["FilePath"];
                    File.WriteAllBytes(path, ((Certificate)p["Cert"]).Cert.GetEncoded());
                    return path;
                default:
                    throw new NotSupportedException($"The term '{command}' is not recognized by this stand-in.");
            }
        }

        private static Certificate LoadPfx(string path, string password)
        {
            using (var stream = File.OpenRead(path))
            {
                var store = new Pkcs12Store(stream, (password ?? "").ToCharArray());
                var alias = store.Aliases.Cast<string>().First(store.IsKeyEntry);
                var chain = store.GetCertificateChain(alias).Select(c => c.Certificate).ToList();
                return new Certificate
                {
                    Cert = chain[0],
                    PrivateKey = store.GetKey(alias).Key,
                    FriendlyName = alias,
                    Issuers = chain.Skip(1).ToList()
                };
            }
        }

        private static string ExportPfx(Certificate certificate, string path, string password)
        {
            var store = new Pkcs12StoreBuilder().Build();
            var chain = new[] { certificate.Cert }.Concat(certificate.Issuers).Select(c => new X509CertificateEntry(c)).ToArray();
            store.SetKeyEntry(certificate.FriendlyName ?? certificate.Cert.SubjectDN.ToString(), new AsymmetricKeyEntry(certificate.PrivateKey), chain);
            using (var stream = File.Create(path))
                store.Save(stream, (password ?? "").ToCharArray(), Random);
            return path;
        }

        private static Certificate NewSelfSignedCertificate(Dictionary<string, object> p)
        {
            object value;
            var keyLength = p.TryGetValue("KeyLength", out value) ? int.Parse(value.ToString()) : 2048;
            var hash = p.TryGetValue("HashAlgorithm", out value) ? value.ToString().ToUpperInvariant() : "SHA256";
            var signer = p.TryGetValue("Signer", out value) ? (Certificate)value : null;
            var subject = new X509Name((string)p["Subject"]);

            var keyGenerator = new RsaKeyPairGenerator();
            keyGenerator.Init(new KeyGenerationParameters(Random, keyLength));
            var keys = keyGenerator.GenerateKeyPair();

            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigIntegers.CreateRandomInRange(BigInteger.One, BigInteger.One.ShiftLeft(127), Random));
            generator.SetSubjectDN(subject);
            generator.SetIssuerDN(signer?.Cert.SubjectDN ?? subject);
            generator.SetNotBefore(DateTime.UtcNow.AddMinutes(-10));
            generator.SetNotAfter(p.TryGetValue("NotAfter", out value) ? ((DateTime)value).ToUniversalTime() : DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(keys.Public);
            generator.AddExtension(X509Extensions.SubjectKeyIdentifier, false, new SubjectKeyIdentifierStructure(keys.Public));
            if (signer != null)
                generator.AddExtension(X509Extensions.AuthorityKeyIdentifier, false, new AuthorityKeyIdentifierStructure(signer.Cert));

            var usages = p.TryGetValue("KeyUsage", out value) ? (value as object[] ?? new[] { value }).Select(u => u.ToString()) : new[] { "DigitalSignature", "KeyEncipherment" };
            var keyUsage = 0;
            foreach (var usage in usages)
            {
                switch (usage.ToLowerInvariant())
                {
                    case "certsign": keyUsage |= KeyUsage.KeyCertSign; break;
                    case "crlsign": keyUsage |= KeyUsage.CrlSign; break;
                    case "digitalsignature": keyUsage |= KeyUsage.DigitalSignature; break;
                    case "keyencipherment": keyUsage |= KeyUsage.KeyEncipherment; break;
                    case "dataencipherment": keyUsage |= KeyUsage.DataEncipherment; break;
                    case "keyagreement": keyUsage |= KeyUsage.KeyAgreement; break;
                    case "nonrepudiation": keyUsage |= KeyUsage.NonRepudiation; break;
                    case "none": break;
                    default: throw new NotSupportedException("KeyUsage " + usage + " is not supported by this stand-in.");
                }
            }
            if (keyUsage != 0)
                generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(keyUsage));
            // A certificate that signs certificates is made a certification authority.
            if ((keyUsage & KeyUsage.KeyCertSign) != 0)
                generator.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(true));

            var extensions = p.TryGetValue("TextExtension", out value) ? (value as object[] ?? new[] { value }).Select(e => e.ToString()) : new string[0];
            foreach (var extension in extensions)
            {
                var parts = Regex.Match(extension, @"^([\d.]+)=\{text\}(.*)$");
                var text = parts.Groups[2].Value;
                switch (parts.Groups[1].Value)
                {
                    case "2.5.29.17":
                        // Only DNS= and IPAddress= entries are taken in a subject alternative name
                        // text extension; others that Windows accepts, such as Email= or URL=,
                        // throw here.
                        var names = text.Split('&').Where(n => n.Length > 0).Select(n =>
                            n.StartsWith("DNS=", StringComparison.OrdinalIgnoreCase) ? new GeneralName(GeneralName.DnsName, n.Substring(4))
                            : n.StartsWith("IPAddress=", StringComparison.OrdinalIgnoreCase) ? new GeneralName(GeneralName.IPAddress, n.Substring(10))
                            : throw new NotSupportedException("Subject alternative name " + n + " is not supported by this stand-in."));
                        generator.AddExtension(X509Extensions.SubjectAlternativeName, false, new GeneralNames(names.ToArray()));
                        break;
                    case "2.5.29.37":
                        generator.AddExtension(X509Extensions.ExtendedKeyUsage, false,
                            new ExtendedKeyUsage(text.Split(',').Select(o => KeyPurposeID.GetInstance(new DerObjectIdentifier(o.Trim())))));
                        break;
                    default:
                        throw new NotSupportedException("Text extension " + extension + " is not supported by this stand-in.");
                }
            }

            var certificate = new Certificate
            {
                Cert = generator.Generate(new Asn1SignatureFactory(hash + "WITHRSA", signer?.PrivateKey ?? keys.Private, Random)),
                PrivateKey = keys.Private,
                FriendlyName = p.TryGetValue("FriendlyName", out value) ? value.ToString() : null,
                Issuers = signer == null ? new List<X509Certificate>() : new[] { signer.Cert }.Concat(signer.Issuers).ToList()
            };
            if (p.TryGetValue("CertStoreLocation", out value))
                AddToStore(certificate, value.ToString());
            return certificate;
        }

        /// <summary>Cert:\LocalMachine\My or Cert:\CurrentUser\My: the certificate with its key.</summary>
        private static void AddToStore(Certificate certificate, string location)
        {
            var parts = location.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            var storeLocation = (SysX509.StoreLocation)Enum.Parse(typeof(SysX509.StoreLocation), parts[1], true);
            var pfx = Path.GetTempFileName();
            try
            {
                ExportPfx(certificate, pfx, "");
                var flags = SysX509.X509KeyStorageFlags.PersistKeySet | SysX509.X509KeyStorageFlags.Exportable |
                            (storeLocation == SysX509.StoreLocation.LocalMachine ? SysX509.X509KeyStorageFlags.MachineKeySet : SysX509.X509KeyStorageFlags.UserKeySet);
                var store = new SysX509.X509Store(parts[2], storeLocation);
                store.Open(SysX509.OpenFlags.ReadWrite);
                store.Add(new SysX509.X509Certificate2(pfx, "", flags));
                store.Close();
                // Mono's store keeps the certificate only: it reads a store certificate's key from the key
                // container named after the certificate's hash (its signature's digest of the signed part).
                var digest = Regex.Replace(certificate.Cert.SigAlgName, "with.*", "", RegexOptions.IgnoreCase);
                var container = new CspParameters { KeyContainerName = Hex.ToHexString(DigestUtilities.CalculateDigest(digest, certificate.Cert.GetTbsCertificate())).ToUpperInvariant() };
                if (storeLocation == SysX509.StoreLocation.LocalMachine)
                    container.Flags = CspProviderFlags.UseMachineKeyStore;
                using (var key = new RSACryptoServiceProvider(container) { PersistKeyInCsp = true })
                    key.ImportParameters(DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)certificate.PrivateKey));
            }
            finally
            {
                File.Delete(pfx);
            }
        }
    }
}
