/*
 * Loads, inspects, converts and exports X.509 certificates and keys, bridging the .NET
 * X509Certificate2 and X509Store APIs with BouncyCastle's PKCS#12 and PEM types. The store helpers
 * open a store, scan it for a thumbprint with case ignored, and close it in a finally block. The
 * PFX and CRT loaders turn exceptions into null, and several Check and Has helpers turn failures
 * into false instead of throwing. The PEM parsers all read through PemLoadFile into PemLoadStream,
 * then pick the first suitable object from the list it returns. No state is shared between calls
 * apart from the two read-only OID fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using OidStringSA = System.Security.Cryptography.Oid;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;
using Org.BouncyCastle.X509.Extension;
using BrasaTec.Common.FileIO;

namespace BrasaTec.Common.Crypto.Certificate
{
	public static class CertificateUtil
	{
		/// <summary>
		/// Extended key usage OIDs for TLS server and client authentication, built from
		/// BouncyCastle's KeyPurposeID strings so that .NET code can compare against the same
		/// dotted values.
		/// </summary>
		public static readonly OidStringSA TlsServerAuth = new OidStringSA(KeyPurposeID.IdKPServerAuth.Id);
		public static readonly OidStringSA TlsClientAuth = new OidStringSA(KeyPurposeID.IdKPClientAuth.Id);

		#region Cert store functions

		public static bool InstallCertificateInStore(X509Certificate2 cert, StoreName storeName,
			StoreLocation storeLocation, string friendlyName = "")
		{
			if (cert == null) return false;
			X509Store store = new X509Store(storeName, storeLocation);

			// FriendlyName is set on the caller's object, before the store is opened, so it stays
			// changed even if Add fails.
			// Mono's stores keep no friendly name; its setter throws on Unix.
			if (!string.IsNullOrEmpty(friendlyName) && !Machine.Arch.IsRunningOnMono)
				cert.FriendlyName = friendlyName;

			// Any exception from Open or Add, such as missing write access to the store, becomes
			// false, and the finally block closes the store either way.
			try
			{
				store.Open(OpenFlags.ReadWrite);
				store.Add(cert);
				return true;
			}
			catch
			{
				return false;
			}
			finally
			{
				store?.Close();
			}
		}

		/// <summary>
		/// Installs a new X509Certificate2 rebuilt by CrtLoad from the bytes ExportCert returns,
		/// not the caller's object, so the friendly name is set on that copy. A null from either
		/// step returns false before any store is touched.
		/// </summary>
		public static bool InstallCertificateCrtInStore(X509Certificate2 cert, StoreName storeName,
			StoreLocation storeLocation, string friendlyName = "")
		{
			if (cert == null) return false;

			byte[] data = cert?.ExportCert();
			if (data == null) return false;

			X509Certificate2 cert2 = CrtLoad(data);
			if (cert2 == null) return false;

			return InstallCertificateInStore(cert2, storeName, storeLocation, friendlyName);
		}

		/// <summary>
		/// Copies the store's certificates into a new list. Exceptions from constructing or opening
		/// the store reach the caller; only an error while closing it is ignored.
		/// </summary>
		public static List<X509Certificate2> GetAllStoreCertificates(StoreName storeName, StoreLocation storeLocation)
		{
			X509Store store = null;
			try
			{
				store = new X509Store(storeName, storeLocation);
				store.Open(OpenFlags.ReadOnly);
				List<X509Certificate2> list = new List<X509Certificate2>();
				foreach (X509Certificate2 cert in store.Certificates)
				{
					list.Add(cert);
				}
				return list;
			}
			finally
			{
				try
				{
					store?.Close();
				}
				catch
				{
					// ignored
				}
			}
		}

		/// <summary>
		/// A thumbprint with no match gives a null certificate and an empty export gives no bytes;
		/// both return false without writing. File write errors reach the caller, and an existing
		/// file at pfxPath is overwritten.
		/// </summary>
		public static bool ExportStoreCertificateToPfx(StoreName storeName, StoreLocation storeLocation,
			string thumbprint, string pfxPath, string pfxPassword = "")
		{
			X509Certificate2 cert = GetStoreCertificate(storeName, storeLocation, thumbprint);
			byte[] data = cert?.ExportPfx(pfxPassword);

			if (data == null || data.Length == 0)
				return false;

			File.WriteAllBytes(pfxPath, data);
			return true;
		}

		/// <summary>
		/// Returns the first certificate whose thumbprint matches with case ignored, so "ab12"
		/// matches "AB12". It returns null when none does, while errors opening the store reach the
		/// caller.
		/// </summary>
		public static X509Certificate2 GetStoreCertificate(StoreName storeName, StoreLocation storeLocation,
			string thumbprint)
		{
			X509Store store = null;
			try
			{
				store = new X509Store(storeName, storeLocation);
				store.Open(OpenFlags.ReadOnly);
				foreach (X509Certificate2 cert in store.Certificates)
				{
					if (string.Equals(thumbprint, cert.Thumbprint, StringComparison.InvariantCultureIgnoreCase))
					{
						return cert;
					}
				}
			}
			finally
			{
				try
				{
					store?.Close();
				}
				catch
				{
					// ignored
				}
			}
			return null;
		}

		/// <summary>
		/// The out flag stays false when nothing matches; on a match it reports whether that store
		/// entry carries a private key.
		/// </summary>
		public static bool HasCertificateInstalled(StoreName storeName, StoreLocation storeLocation, string thumbprint, out bool HasPrivateKey)
		{
			HasPrivateKey = false;
			X509Store store = null;
			try
			{
				store = new X509Store(storeName, storeLocation);
				store.Open(OpenFlags.ReadOnly);
				foreach (X509Certificate2 cert in store.Certificates)
				{
					if (string.Equals(thumbprint, cert.Thumbprint, StringComparison.InvariantCultureIgnoreCase))
					{
						HasPrivateKey = cert.HasPrivateKey;
						return true;
					}
				}
			}
			finally
			{
				try
				{
					store?.Close();
				}
				catch
				{
					// ignored
				}
			}
			return false;
		}

		/// <summary>
		/// Checks only the Root store and discards the private-key flag.
		/// </summary>
		public static bool HasRootCertificateInstalled(StoreLocation storeLocation, string thumbprint)
		{
			return HasCertificateInstalled(StoreName.Root, storeLocation, thumbprint, out bool _);
		}

		public static bool HasMyCertificateInstalled(StoreLocation storeLocation, string thumbprint, out bool HasPrivateKey)
		{
			return HasCertificateInstalled(StoreName.My, storeLocation, thumbprint, out HasPrivateKey);
		}

		#endregion

		/// <summary>
		/// A missing file, a PFX that fails to load, or a certificate with an empty public key all
		/// give an empty string instead of a thumbprint.
		/// </summary>
		public static string GetPfxCertificateThumbprint(string pfxPath, string pfxPassword = "")
		{
			if (!IoUtil.Exists(pfxPath)) return "";
			X509Certificate2 cert = null;
			try
			{
				cert = CertificateUtil.PfxLoad(pfxPath, pfxPassword);
			}
			catch (Exception ex)
			{
			}

			if (cert == null)
			{
				return string.Empty;
			}

			return cert.GetPublicKey().Length == 0 ? "" : (cert?.Thumbprint ?? "");
		}


		/// <summary>
		/// Parses with no password. Any failure, including a missing file or a key that needs a
		/// password, ends up caught here and reports false.
		/// </summary>
		public static bool CheckPemHasPrivateKey(string privateKeyPath)
		{
			AsymmetricKeyParameter key = null;
			try
			{
				key = CertificateUtil.PemParsePrivateKey(privateKeyPath);
			}
			catch
			{
			}

			return key != null && key.IsPrivate;
		}


		/// <summary>
		/// Needs both a non-empty public key and an attached private key; load failures give false.
		/// </summary>
		public static bool CheckPfxHasPrivateKey(string pfxPath, string pfxPassword = "")
		{
			try
			{
				X509Certificate2 cert = CertificateUtil.PfxLoad(pfxPath, pfxPassword);
				if (cert == null) return false;
				return cert.GetPublicKey().Length != 0 && cert.HasPrivateKey;
			}
			catch
			{
			}

			return false;
		}

		/// <summary>
		/// Exportable lets the private key be exported again later. A wrong password or malformed
		/// data returns null instead of throwing.
		/// </summary>
		public static X509Certificate2 PfxLoad(byte[] pfxData, string pfxPassword = "")
		{

			try
			{
				return new X509Certificate2(pfxData, pfxPassword, X509KeyStorageFlags.Exportable);
			}
			catch
			{
			}

			return null;
		}

		public static X509Certificate2 PfxLoad(string pfxPath, string pfxPassword = "")
		{
			try
			{
				return new X509Certificate2(pfxPath, pfxPassword, X509KeyStorageFlags.Exportable);
			}
			catch
			{
			}

			return null;
		}

		/// <summary>
		/// Uses an empty password, so data that needs a password fails to load and returns null.
		/// </summary>
		public static X509Certificate2 CrtLoad(byte[] crtData)
		{
			try
			{
				return new X509Certificate2(crtData, "", X509KeyStorageFlags.Exportable);
			}
			catch
			{
			}

			return null;
		}

		public static X509Certificate2 CrtLoad(string crtPath)
		{
			try
			{
				return new X509Certificate2(crtPath, "", X509KeyStorageFlags.Exportable);
			}
			catch
			{
			}

			return null;
		}

		/// <summary>
		/// Opens the PFX for shared reading and returns the certificate stored under the first
		/// alias that is a key entry holding a private key. Exceptions from opening or parsing the
		/// file reach the caller; only closing the stream is guarded.
		/// </summary>
		public static X509Certificate PfxLoadX509Certificate(string pfxPath, string password = "")
		{
			FileStream fileStream = null;
			try
			{
				fileStream = File.Open(pfxPath, FileMode.Open, FileAccess.Read, FileShare.Read);
				Pkcs12Store store = new Pkcs12Store(fileStream, password.ToCharArray());
				IEnumerator aliases = store.Aliases.GetEnumerator();
				string alias = null;

				// search for the private key alias
				while (aliases.MoveNext())
				{
					alias = (aliases.Current as string) ?? string.Empty;

					if (string.IsNullOrEmpty(alias))
						continue;

					if (!store.IsKeyEntry(alias))
						continue;

					if (!store.GetKey(alias).Key.IsPrivate)
						continue;

					break;
				}

				// When no entry qualified, alias still holds the last alias enumerated. It is
				// empty only if the store had no aliases or that last one was skipped as empty.
				if (string.IsNullOrEmpty(alias))
					return null;

				return store.GetCertificate(alias).Certificate;
			}
			finally
			{
				try
				{
					fileStream?.Close();
				}
				catch
				{
				}
				try
				{
					fileStream?.Dispose();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Builds a PKCS#12 blob in memory. The main certificate and each extra certificate are
		/// filed under their own subject DN strings, so two certificates with the same subject get
		/// the same alias. Any failure returns null.
		/// </summary>
		public static byte[] ExportCertificateAsPfx(X509Certificate certificate, AsymmetricKeyParameter privateKey = null, List<X509Certificate> certificates = null, string password = "")
		{
			try
			{
				Pkcs12Store store = new Pkcs12Store();

				List<X509CertificateEntry> certEntries = new List<X509CertificateEntry>();

				string alias = "";
				if (certificate != null)
				{

					X509CertificateEntry certEntry = new X509CertificateEntry(certificate);
					certEntries.Add(certEntry);

					alias = certificate.SubjectDN.ToString();

					// put the certificate in the store
					store.SetCertificateEntry(alias, certEntry);
				}

				if (certificates != null)
				{
					foreach (X509Certificate c in certificates)
					{
						string aliasCa = c.SubjectDN.ToString();
						X509CertificateEntry certEntryCa = new X509CertificateEntry(c);
						store.SetCertificateEntry(aliasCa, certEntryCa);
					}
				}

				if (privateKey != null)
				{
					if (string.IsNullOrEmpty(alias))
						alias = "BouncyCastle-" + Guid.NewGuid().ToString().ToLowerInvariant();

					// put the private key in the store
					store.SetKeyEntry(alias, new AsymmetricKeyEntry(privateKey), certEntries.ToArray());
				}

				using (MemoryStream mem = new MemoryStream())
				{
					// An empty password becomes an empty char array, and a fresh SecureRandom
					// supplies the randomness for saving the store.
					store.Save(mem, password.ToCharArray(), new SecureRandom());

					return mem.ToArray();
				}
			}
			catch
			{
			}

			return null;
		}

		/// <summary>
		/// The same GUID serves as the password for the temporary PFX export and as the CSP key
		/// container name for the private key.
		/// </summary>
		public static X509Certificate2 X509CertificateToX509Certificate2(X509Certificate certificate,
			AsymmetricKeyParameter privateKey)
		{
			string alias = Guid.NewGuid().ToString();

			// first convert public key into .NET format


			X509Certificate2 certificate2 = new X509Certificate2(
				DotNetUtilities.ToX509Certificate(certificate).Export(X509ContentType.Pfx, alias), alias,
				X509KeyStorageFlags.Exportable);
			// Every call opens its own named key container, so a later call leaves the key held
			// by an earlier one in place.
			RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider(new CspParameters()
			{
				KeyContainerName = alias
			});
			// The key is cast with "as", so any type other than RsaPrivateCrtKeyParameters reaches
			// ToRSA as null.
			RSA rsaPrivKey = DotNetUtilities.ToRSA(privateKey as RsaPrivateCrtKeyParameters);

			// ExportParameters(true) includes the private exponent and CRT values, which the
			// provider needs before it can act as the certificate's private key.
			rsaProvider.ImportParameters(rsaPrivKey.ExportParameters(true));
			certificate2.PrivateKey = rsaProvider;
			return certificate2;
		}

		/// <summary>
		/// Writes the encoded bytes of the certificate held by BrasaTecPkcs12Store. A missing file,
		/// no certificate, empty bytes or any exception gives false.
		/// </summary>
		public static bool PfxExportToCrt(string pfxPath, string crtPath, string pfxPassword = "")
		{
			try
			{
				if (!File.Exists(pfxPath)) return false;
				BrasaTecPkcs12Store store = new BrasaTecPkcs12Store(pfxPath, pfxPassword);
				byte[] data = store.CertificateData.X509Certificate?.GetEncoded();
				if (data == null || data.Length == 0)
					return false;

				File.WriteAllBytes(crtPath, data);
				return true;
			}
			catch
			{
			}

			return false;
		}

		/// <summary>
		/// Both branches write only when ExportCertificateAsPem returns bytes, and any exception,
		/// including a failed write, gives false. An existing file at pemPath is replaced.
		/// </summary>
		public static bool PfxExportToPem(string pfxPath, string pemPath, string pfxPassword = "", bool publicKeyOnly = false)
		{
			try
			{
				if (!File.Exists(pfxPath)) return false;
				BrasaTecPkcs12Store store = new BrasaTecPkcs12Store(pfxPath, pfxPassword);

				if (publicKeyOnly)
				{
					byte[] pubData = store.CertificateData.ExportCertificateAsPem(true);
					if (pubData == null)
					{
						return false;
					}

					File.WriteAllBytes(pemPath, pubData);
					return true;
				}
				else
				{
					byte[] data = store.CertificateData.ExportCertificateAsPem(false);
					if (data != null)
					{
						File.WriteAllBytes(pemPath, data);
						return true;
					}
				}
			}
			catch
			{
			}

			return false;
		}

		/// <summary>
		/// Unlike CheckPfxHasPrivateKey, this loads with default key storage flags but applies the
		/// same test: non-empty public key and an attached private key.
		/// </summary>
		public static bool PfxHasPrivateKey(string pfxPath, string password = "")
		{
			try
			{
				X509Certificate2 cert = new X509Certificate2(pfxPath, password);
				return cert.GetPublicKey().Length != 0 && cert.HasPrivateKey;
			}
			catch (Exception ex)
			{
				return false;
			}
		}

		/// <summary>
		/// Judges self-signing only by comparing the Issuer and Subject strings; no signature is
		/// checked.
		/// </summary>
		public static bool PfxIsSelfSigned(string pfxPath, string password = "")
		{
			try
			{
				X509Certificate2 cert = new X509Certificate2(pfxPath, password);
				return cert.Issuer == cert.Subject;
			}
			catch (Exception ex)
			{
				return false;
			}
		}

		/// <summary>
		/// Unlike CheckPemHasPrivateKey, this passes a password. The FormatException thrown when no
		/// private key is found becomes false.
		/// </summary>
		public static bool PemHasPrivateKey(string pemPath, string password = "")
		{
			try
			{
				return PemParsePrivateKey(pemPath, password).IsPrivate;
			}
			catch (Exception ex)
			{
				return false;
			}
		}

		/// <summary>
		/// Walks the objects in file order and returns or throws on the first one that decides.
		/// Objects of other types are skipped, and if none decides, a FormatException follows.
		/// </summary>
		public static AsymmetricKeyParameter PemParsePublicKey(string filePath, string password = "")
		{
			List<object> result = PemLoadFile(filePath, password);
			if (result == null || result.Count <= 0)
				throw new FormatException("The file has an invalid PEM format. " + filePath);
			foreach (object key in result)
			{
				// Must come before the next test. An RSA CRT private key is itself a private
				// AsymmetricKeyParameter, so that test would throw instead of returning its public
				// half built from the modulus and public exponent.
				if (key is RsaPrivateCrtKeyParameters parameters)
				{
					return new RsaKeyParameters(false, parameters.Modulus, parameters.PublicExponent);
				}
				if (key is AsymmetricKeyParameter rParameters && rParameters.IsPrivate)
				{
					throw new FormatException("The file is a private key but a public key was expected. " + filePath);
				}
				if (key is AsymmetricKeyParameter keyParameter)
				{
					return keyParameter;
				}
				if (key is AsymmetricCipherKeyPair kp && kp.Public == null)
				{
					throw new FormatException(
						"The given key file was successfully parsed but didn't contain any public key. " + filePath);
				}
				if (key is AsymmetricCipherKeyPair parameterObject)
				{
					return parameterObject.Public;
				}
				if (key is X509Certificate certificate)
				{
					return certificate.GetPublicKey();
				}
			}
			throw new FormatException("The given key does not have the correct type.");
		}

		/// <summary>
		/// A public key only records an error message and the loop goes on. So a file holding a
		/// public key followed by a private key returns the private key, and the message is used
		/// only when no private key appears.
		/// </summary>
		public static AsymmetricKeyParameter PemParsePrivateKey(string filePath, string password = "")
		{
			List<object> result = PemLoadFile(filePath, password);
			if (result == null || result.Count <= 0)
				throw new FormatException("The file has an invalid PEM format. " + filePath);
			string wrongKeyTypeInformation = "";
			foreach (object key in result)
			{
				if (key is AsymmetricKeyParameter parameters && !parameters.IsPrivate)
				{
					wrongKeyTypeInformation = "The file is a public key but a private key was expected. " + filePath;
				}
				// Key pairs and bare private key parameters, such as an unencrypted PKCS#8 key,
				// give a private key here.
				if (key is AsymmetricKeyParameter privateParameters && privateParameters.IsPrivate)
				{
					return privateParameters;
				}
				if (key is AsymmetricCipherKeyPair parameterObject)
				{
					return parameterObject.Private;
				}
			}
			throw new FormatException(string.IsNullOrEmpty(wrongKeyTypeInformation)
				? "The given key does not have the correct type."
				: wrongKeyTypeInformation);
		}

		/// <summary>
		/// A pair is returned as it is. An RSA CRT private key is paired with a public key rebuilt
		/// from its modulus and public exponent. Any other object is skipped.
		/// </summary>
		public static AsymmetricCipherKeyPair PemParsePublicPrivateKeyPair(string filePath, string password = "")
		{
			List<object> result = PemLoadFile(filePath, password);
			if (result == null || result.Count <= 0)
				throw new FormatException("The file has an invalid PEM format. " + filePath);
			foreach (object key in result)
			{
				if (key is AsymmetricCipherKeyPair pair2)
				{
					return pair2;
				}
				if (key is RsaPrivateCrtKeyParameters parameters)
				{
					return new AsymmetricCipherKeyPair(new RsaKeyParameters(false, parameters.Modulus,
						parameters.PublicExponent), parameters);
				}
			}
			throw new FormatException(
				"The file does not have the correct type. The keyfile must include the private and public key in PEM format.");
		}

		/// <summary>
		/// File.OpenText throws for a missing file before any parsing, and PemLoadStream closes the
		/// reader it opens.
		/// </summary>
		public static List<object> PemLoadFile(string filePath, string password = "")
		{
			return PemLoadStream(File.OpenText(filePath), password);
		}

		public static List<object> PemLoadData(string pemData, string password = "")
		{
			return PemLoadStream(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(pemData))),
				password);
		}

		/// <summary>
		/// A password finder is attached only for a non-empty password. Any exception from
		/// ReadObject stops the loop and keeps only the objects read before it.
		/// </summary>
		public static List<object> PemLoadStream(StreamReader pemStream, string password = "")
		{
			List<object> loaded = new List<object>();

			PemReader reader = string.IsNullOrEmpty(password)
				? new PemReader(pemStream)
				: new PemReader(pemStream, new PemPasswordFinder(password));

			object obj;
			do
			{
				try
				{
					// At end of input ReadObject returns null, which is added too. A normal read
					// therefore leaves a trailing null, which callers skip through their type
					// tests, and the list is empty only if the first read throws.
					obj = reader.ReadObject();
					loaded.Add(obj);
				}
				catch (Exception exception)
				{
					obj = null;
				}
			} while (obj != null);

			// Closes the underlying reader, so the StreamReader passed in cannot be reused after
			// this returns.
			reader.Reader.Close();
			return loaded;
		}
	}
}
