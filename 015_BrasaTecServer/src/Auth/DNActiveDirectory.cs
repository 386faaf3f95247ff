/*
 * Connects to an LDAP directory over plain, SSL or StartTLS transports to test connectivity, read
 * RootDSE data, capture the server certificate, validate credentials and look up one user's
 * attributes. Each public connection method opens its own LdapConnection through
 * CreateLdapConnection and runs the same sequence: connect, check SSL, then optionally start TLS.
 * In a finally block it then stops TLS and disconnects, so no connection outlives a call. The
 * public fields configure every call and must be set beforehand. Two pieces of state survive
 * between calls: the RootDSE data cached by LoadRootDseInfo and the certificate the validation
 * callbacks capture during a handshake.
 */
using Novell.Directory.Ldap;
using Novell.Directory.Ldap.Controls;

using BrasaTec.Common.Crypto;
using BrasaTec.Common.Extension;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace BrasaTec.Server.Auth
{
	public class DNActiveDirectory  
	{
		/// <summary>
		/// Non-positive values become Timeout.Infinite (-1). The LDAP TimeLimit constraint is then
		/// left unset and the CancellationTokenSource never cancels. Example: 30000 limits both to
		/// 30 s, while 0 removes both limits.
		/// </summary>
		public void SetOperationTimeout(int milliseconds)
		{
			_operationTimeoutMilliseconds = milliseconds > 0 ? milliseconds : Timeout.Infinite;
		}

		/// <summary>
		/// Every RootDSE getter returns an empty string until LoadRootDseInfo has succeeded, and
		/// multi-valued results are joined with CRLF.
		/// </summary>
		public string GetRootDseDefaultNamingContext()
		{
			if (_rootDseInfo == null)
				return "";
			
			return _rootDseInfo.DefaultNamingContext;
		}

		public string GetRootDseNamingContexts()
		{
			if (_rootDseInfo == null)
				return "";

			return string.Join("\r\n", _rootDseInfo.NamingContexts);
		}

		public string GetRootDseOtherAttributeKeys()
		{
			if (_rootDseInfo == null)
				return "";

			var otherAttributes = _rootDseInfo.OtherAttributes;

			var keyList = otherAttributes.Keys;
			
			return string.Join("\r\n", keyList);
		}

		public string GetRootDseOtherAttributeValues(string keyName)
		{
			if (_rootDseInfo == null)
				return "";

			IReadOnlyList<string> valueList ;
			// TryGetValue leaves valueList null for an unknown key, which gives an empty string
			// below.
			_rootDseInfo.OtherAttributes.TryGetValue(keyName, out valueList);
			if (valueList != null)
				return string.Join("\r\n", valueList);

			return "";
		}

		public string GetRootDseServerName()
		{
			if (_rootDseInfo == null)
				return "";

			return _rootDseInfo.ServerName;
		}

		public string GetSupportedSaslMechanisms()
		{
			if (_rootDseInfo == null)
				return "";

			return string.Join("\r\n", _rootDseInfo.SupportedSaslMechanisms);
		}

		public string GetSupportedSupportedExtensions()
		{
			if (_rootDseInfo == null)
				return "";

			return string.Join("\r\n", _rootDseInfo.SupportedExtensions);
		}

		/// <summary>
		/// _connectionCertificate is set only by a validation callback during a TLS handshake.
		/// Issuer and Subject return null before that, but the export and raw-data getters
		/// dereference it directly. They therefore need an earlier TLS connection made with
		/// CertificateAcceptMode other than None.
		/// </summary>
		public byte[] GetTLSCertificateAsCert()
		{
			return _connectionCertificate.Export(X509ContentType.Cert);
		}

		public byte[] GetTLSCertificateAsPkcs12()
		{
			return _connectionCertificate.Export(X509ContentType.Pfx);
		}

		public string GetTLSCertificateIssuer()
		{
			return _connectionCertificate?.Issuer;
		}

		public byte[] GetTLSCertificateRawData()
		{
			return _connectionCertificate.RawData;
		}

		public string GetTLSCertificateSubject()
		{
			return _connectionCertificate?.Subject;
		}

		/// <summary>
		/// Returns the first search result that passes, or null when connecting, TLS, the first
		/// bind or every entry fails. The search bind uses BindUsername and BindPassword when both
		/// are set, otherwise username and password. With testBind, each found DN is re-bound with
		/// password and entries whose bind fails are skipped, so the result is both found and
		/// authenticated.
		/// </summary>
		public DNActiveDirectoryUser GetUserDetails(string username, string password, string searchBase, DNEnumActiveDirectoryScope scope, string filter, bool testBind)
		{
			// The attribute names go through a CRLF join and a later split with
			// RemoveEmptyEntries, so any attribute field set to an empty string is dropped from
			// the request.
			string attrs = string.Join("\r\n", new string[] {MemberOfAttribute, DisplayNameAttribute, SAMAccountNameAttribute, UPNAccountNameAttribute, EmailAddressAttribute});
								
			var constraints = new LdapConstraints();
			if (_operationTimeoutMilliseconds > 0)
			{
				constraints.TimeLimit = _operationTimeoutMilliseconds;
			}

			using (var connection = CreateLdapConnection(constraints))
			{
				// One token bounds the connect, StartTLS, binds, search and the StopTLS in
				// finally, so it limits the whole call rather than each step.
				using (var cts = new CancellationTokenSource(_operationTimeoutMilliseconds))
				{
					try
					{
						connection.SecureSocketLayer = UseSecureSocketLayer;

						AsyncHelpers.RunSync(connection.ConnectAsync(ServerAddresses, Port, cts.Token));
						if (!connection.Connected)
						{
							return null;
						}

						// An SSL connection that was requested but did not come up as SSL is
						// rejected instead of being used without it.
						if (UseSecureSocketLayer && !connection.SecureSocketLayer)
						{
							return null;
						}

						if (UseStartTls)
						{
							AsyncHelpers.RunSync(connection.StartTlsAsync(cts.Token));

							if (!connection.Tls)
							{
								return null;
							}
						}

						// Bind exceptions are written to the console and swallowed, and the Bound
						// check below decides the outcome.
						try
						{
							if (!string.IsNullOrEmpty(BindUsername) && !string.IsNullOrEmpty(BindPassword))
							{
								AsyncHelpers.RunSync(connection.BindAsync(LdapConnection.LdapV3, BindUsername, BindPassword, cts.Token));
							}
							else
							{
								AsyncHelpers.RunSync(connection.BindAsync(LdapConnection.LdapV3, username, password, cts.Token));
							}
						}
						catch (Exception e)
						{
							Console.WriteLine(e);
						}

						if (!connection.Bound)
						{
							return null;
						}

						string[] attrArr = null;
						if (!string.IsNullOrEmpty(attrs))
						{
							var arr = new List<string>();
							arr.AddRange(attrs.SplitLines(StringSplitOptions.RemoveEmptyEntries));
							attrArr = arr.ToArray();
						}

						// scope is cast to the LDAP scope integer, and typesOnly false asks for
						// attribute values.
						var results = AsyncHelpers.RunSync(connection.SearchAsync(searchBase, (int)scope, filter, attrArr, false, cts.Token));

						var enumerable = results.ToEnumerable();

						foreach (var ldapEntry in enumerable)
						{
							if (testBind)
							{
								try
								{
									// A failed re-bind leaves connection.Bound false, so the loop
									// moves on to the next entry.
									AsyncHelpers.RunSync(connection.BindAsync(LdapConnection.LdapV3, ldapEntry.Dn, password, cts.Token));
								}
								catch (Exception e)
								{
									Console.WriteLine(e);
								}

								if (!connection.Bound)
								{
									continue;
								}
							}
							
							var user = new DNActiveDirectoryUser()
							           {
								           DistinguishedName = ldapEntry.Dn,
							           };

							// Each attribute is copied only when the returned set contains it, so
							// an absent attribute leaves its user field null.
							var ldapAttributeSet = ldapEntry.GetAttributeSet();
							if (ldapAttributeSet?.ContainsKey(SAMAccountNameAttribute) ?? false)
							{
								user.SAMAccountName = ldapEntry.GetStringValueOrDefault(SAMAccountNameAttribute);
							}

							if (ldapAttributeSet?.ContainsKey(UPNAccountNameAttribute) ?? false)
							{
								user.UPNAccountName = ldapEntry.GetStringValueOrDefault(UPNAccountNameAttribute);
							}

							if (ldapAttributeSet?.ContainsKey(DisplayNameAttribute) ?? false)
							{
								user.DisplayName = ldapEntry.GetStringValueOrDefault(DisplayNameAttribute);
							}

							if (ldapAttributeSet?.ContainsKey(EmailAddressAttribute) ?? false)
							{
								user.EmailAddress = ldapEntry.GetStringValueOrDefault(EmailAddressAttribute);
							}
							
							if (ldapAttributeSet?.ContainsKey(MemberOfAttribute) ?? false)
							{
								// A null value array gives an empty member list through
								// SetMemberOf.
								user.SetMemberOf(ldapEntry.GetOrDefault(MemberOfAttribute)?.StringValueArray);
							}

							return user;
						}
					}
					finally
					{
						// This cleanup runs on every return path. StopTLS and Disconnect errors
						// are ignored so they cannot replace the method's result or its original
						// exception.
						if (connection.Tls)
						{
							try
							{
								AsyncHelpers.RunSync(connection.StopTlsAsync(cts.Token));
							}
							catch
							{
							}
						}

						try
						{
							connection.Disconnect();
						}
						catch
						{
						}
					}
				}
			}

			// Reached when the search returns no entry that passes.
			return null;
		}

		public bool HasRootDseInfo()
		{
			return _rootDseInfo != null;
		}
		
		/// <summary>
		/// Performs the same handshake as TestConnect. Its purpose is the validation callback
		/// storing the server certificate for the GetTLSCertificate getters, which happens only
		/// when a TLS handshake runs and CertificateAcceptMode is not None.
		/// </summary>
		public DNActiveDirectoryConnectStatus LoadCertificateInfo()
		{
			var connectStatus = new DNActiveDirectoryConnectStatus();

			var constraints = new LdapConstraints();
			if (_operationTimeoutMilliseconds > 0)
			{
				constraints.TimeLimit = _operationTimeoutMilliseconds;
			}

			using (var connection = CreateLdapConnection(constraints))
			{
				using (var cts = new CancellationTokenSource(_operationTimeoutMilliseconds))
				{
					try
					{
						connection.SecureSocketLayer = UseSecureSocketLayer;

						AsyncHelpers.RunSync(connection.ConnectAsync(ServerAddresses, Port, cts.Token));
						// Status flags are filled step by step, so a failed result shows how far
						// the connection got: IsConnected, then IsUsingTls, then IsUsingStartTls.
						// Success is set only after every requested step.
						connectStatus.IsConnected = connection.Connected;
						if (!connection.Connected)
						{
							return connectStatus;
						}

						if (UseSecureSocketLayer)
						{
							if (connection.SecureSocketLayer)
								connectStatus.IsUsingTls = connection.SecureSocketLayer;
							else
								return connectStatus;
						}

						if (UseStartTls)
						{
							AsyncHelpers.RunSync(connection.StartTlsAsync(cts.Token));

							if (!connection.Tls)
							{
								return connectStatus;
							}

							connectStatus.IsUsingStartTls = connection.Tls;
						}

						connectStatus.Success = true;

						return connectStatus;
					}
					finally
					{
						if (connection.Tls)
						{
							try
							{
								AsyncHelpers.RunSync(connection.StopTlsAsync(cts.Token));
							}
							catch
							{
							}
						}

						try
						{
							connection.Disconnect();
						}
						catch
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Connects without binding and caches the RootDSE in _rootDseInfo, replacing any earlier
		/// value, for the GetRootDse and GetSupported getters.
		/// </summary>
		public DNActiveDirectoryConnectStatus LoadRootDseInfo()
		{
			var connectStatus = new DNActiveDirectoryConnectStatus();

			var constraints = new LdapConstraints();
			if (_operationTimeoutMilliseconds > 0)
			{
				constraints.TimeLimit = _operationTimeoutMilliseconds;
			}

			using (var connection = CreateLdapConnection(constraints))
			{
				using (var cts = new CancellationTokenSource(_operationTimeoutMilliseconds))
				{
					try
					{
						connection.SecureSocketLayer = UseSecureSocketLayer;

						AsyncHelpers.RunSync(connection.ConnectAsync(ServerAddresses, Port, cts.Token));
						connectStatus.IsConnected = connection.Connected;
						if (!connection.Connected)
						{
							return connectStatus;
						}

						if (UseSecureSocketLayer)
						{
							if (connection.SecureSocketLayer)
								connectStatus.IsUsingTls = connection.SecureSocketLayer;
							else
								return connectStatus;
						}

						if (UseStartTls)
						{
							AsyncHelpers.RunSync(connection.StartTlsAsync(cts.Token));

							if (!connection.Tls)
							{
								return connectStatus;
							}

							connectStatus.IsUsingStartTls = connection.Tls;
						}

						_rootDseInfo = AsyncHelpers.RunSync(connection.GetRootDseInfoAsync(cts.Token));

						connectStatus.Success = true;

						return connectStatus;
					}
					finally
					{
						if (connection.Tls)
						{
							try
							{
								AsyncHelpers.RunSync(connection.StopTlsAsync(cts.Token));
							}
							catch
							{
							}
						}

						try
						{
							connection.Disconnect();
						}
						catch
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns true only when the RootDSE, read without binding, lists the fixed extension OID
		/// below, compared after trimming and case-insensitively. Any connect, SSL or StartTLS
		/// failure returns false.
		/// </summary>
		public bool SupportsStartTls()
		{
			var connectStatus = new DNActiveDirectoryConnectStatus();

			var constraints = new LdapConstraints();
			if (_operationTimeoutMilliseconds > 0)
			{
				constraints.TimeLimit = _operationTimeoutMilliseconds;
			}

			using (var connection = CreateLdapConnection(constraints))
			{
				using (var cts = new CancellationTokenSource(_operationTimeoutMilliseconds))
				{
					try
					{
						connection.SecureSocketLayer = UseSecureSocketLayer;

						AsyncHelpers.RunSync(connection.ConnectAsync(ServerAddresses, Port, cts.Token));
						connectStatus.IsConnected = connection.Connected;
						if (!connection.Connected)
						{
							return false;
						}

						if (UseSecureSocketLayer)
						{
							if (connection.SecureSocketLayer)
								connectStatus.IsUsingTls = connection.SecureSocketLayer;
							else
								return false;
						}

						if (UseStartTls)
						{
							AsyncHelpers.RunSync(connection.StartTlsAsync(cts.Token));

							if (!connection.Tls)
							{
								return false;
							}

							connectStatus.IsUsingStartTls = connection.Tls;
						}

						var rootDseInfo = AsyncHelpers.RunSync(connection.GetRootDseInfoAsync(cts.Token));
						foreach (var arrItem in rootDseInfo.SupportedExtensions)
						{
							if (arrItem.Trim().EqualsI("1.3.6.1.4.1.1466.20037"))
							{
								return true;
							}
						}
					}
					finally
					{
						if (connection.Tls)
						{
							try
							{
								AsyncHelpers.RunSync(connection.StopTlsAsync(cts.Token));
							}
							catch
							{
							}
						}

						try
						{
							connection.Disconnect();
						}
						catch
						{
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Checks only the transport (connect, optional SSL, optional StartTLS) and never binds.
		/// </summary>
		public DNActiveDirectoryConnectStatus TestConnect()
		{
			var connectStatus = new DNActiveDirectoryConnectStatus();

			var constraints = new LdapConstraints();
			if (_operationTimeoutMilliseconds > 0)
			{
				constraints.TimeLimit = _operationTimeoutMilliseconds;
			}

			using (var connection = CreateLdapConnection(constraints))
			{
				using (var cts = new CancellationTokenSource(_operationTimeoutMilliseconds))
				{
					try
					{
						connection.SecureSocketLayer = UseSecureSocketLayer;

						AsyncHelpers.RunSync(connection.ConnectAsync(ServerAddresses, Port, cts.Token));
						connectStatus.IsConnected = connection.Connected;
						if (!connection.Connected)
						{
							return connectStatus;
						}

						if (UseSecureSocketLayer)
						{
							if (connection.SecureSocketLayer)
								connectStatus.IsUsingTls = connection.SecureSocketLayer;
							else
								return connectStatus;
						}

						if (UseStartTls)
						{
							AsyncHelpers.RunSync(connection.StartTlsAsync(cts.Token));

							if (!connection.Tls)
							{
								return connectStatus;
							}

							connectStatus.IsUsingStartTls = connection.Tls;
						}

						connectStatus.Success = true;

						return connectStatus;
					}
					finally
					{
						if (connection.Tls)
						{
							try
							{
								AsyncHelpers.RunSync(connection.StopTlsAsync(cts.Token));
							}
							catch
							{
							}
						}

						try
						{
							connection.Disconnect();
						}
						catch
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Binds with user and password exactly as given, with no search for a DN. A bind exception
		/// is logged to the console and ends as IsBound false, and Success requires IsBound.
		/// </summary>
		public DNActiveDirectoryConnectStatus ValidateUser(string user, string password)
		{
			var connectStatus = new DNActiveDirectoryConnectStatus();

			var constraints = new LdapConstraints();
			if (_operationTimeoutMilliseconds > 0)
			{
				constraints.TimeLimit = _operationTimeoutMilliseconds;
			}
			
			using (var connection = CreateLdapConnection(constraints))
			{
				using (var cts = new CancellationTokenSource(_operationTimeoutMilliseconds))
				{
					try
					{
						connection.SecureSocketLayer = UseSecureSocketLayer;

						AsyncHelpers.RunSync(connection.ConnectAsync(ServerAddresses, Port, cts.Token));
						connectStatus.IsConnected = connection.Connected;
						if (!connection.Connected)
						{
							return connectStatus;
						}

						if (UseSecureSocketLayer)
						{
							if (connection.SecureSocketLayer)
								connectStatus.IsUsingTls = connection.SecureSocketLayer;
							else
								return connectStatus;
						}

						if (UseStartTls)
						{
							AsyncHelpers.RunSync(connection.StartTlsAsync(cts.Token));

							if (!connection.Tls)
							{
								return connectStatus;
							}

							connectStatus.IsUsingStartTls = connection.Tls;
						}

						try
						{
							AsyncHelpers.RunSync(connection.BindAsync(LdapConnection.LdapV3, user, password, cts.Token));
						}
						catch (Exception e)
						{
							Console.WriteLine(e);
						}

						connectStatus.IsBound = connection.Bound;
						if (!connectStatus.IsBound)
						{
							return connectStatus;
						}

						connectStatus.Success = true;

						return connectStatus;
					}
					finally
					{
						if (connection.Tls)
						{
							try
							{
								AsyncHelpers.RunSync(connection.StopTlsAsync(cts.Token));
							}
							catch
							{
							}
						}

						try
						{
							connection.Disconnect();
						}
						catch
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// When GetCertificateValidationCallback returns null, no callback is configured on the
		/// options.
		/// </summary>
		private LdapConnection CreateLdapConnection(LdapConstraints constraints)
		{
			var options = new LdapConnectionOptions();
			
			var certValidationCallback = GetCertificateValidationCallback();
			if (certValidationCallback != null)
			{
				options.ConfigureRemoteCertificateValidationCallback(certValidationCallback);
			}

			return new LdapConnection(options) { Constraints = constraints };
		}

		/// <summary>
		/// DefaultAccept, VerifyServer and AcceptAny map to the callbacks below. None and unknown
		/// values give null.
		/// </summary>
		private RemoteCertificateValidationCallback GetCertificateValidationCallback()
		{
			switch (CertificateAcceptMode)
			{
				case DNEnumCertificateAcceptMode.DefaultAccept:
					return CertificateDefaultAccept;

				case DNEnumCertificateAcceptMode.VerifyServer:
					return CertificateVerifyServer;

				case DNEnumCertificateAcceptMode.AcceptAny:
					return CertificateAcceptAny;

				case DNEnumCertificateAcceptMode.None:
					break;
				
				default:
					break;
			}

			return null;
		}
		/// <summary>
		/// Stores the certificate and accepts it whatever the policy errors, so
		/// CertificateValidated ends true.
		/// </summary>
		private bool CertificateAcceptAny(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			CertificateValidated = false;

			var tlsCertificateCert2 = new X509Certificate2(certificate);
			this._connectionCertificate = tlsCertificateCert2;

			CertificateValidated = true;

			return CertificateValidated;
		}

		/// <summary>
		/// Accepts when there are no policy errors or when the errors equal AllowedSslPolicyErrors
		/// exactly; a subset does not match. Example: allowed RemoteCertificateNameMismatch and
		/// actual RemoteCertificateNameMismatch | RemoteCertificateChainErrors is rejected.
		/// </summary>
		private bool CertificateDefaultAccept(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			CertificateValidated = false;

			var tlsCertificateCert2 = new X509Certificate2(certificate);
			this._connectionCertificate = tlsCertificateCert2;

			CertificateValidated = sslPolicyErrors == SslPolicyErrors.None || sslPolicyErrors == AllowedSslPolicyErrors.ConvertEnumToEnum<DNEnumSslPolicyErrors, SslPolicyErrors>();

			return CertificateValidated;
		}

		/// <summary>
		/// Builds the chain again with the configured revocation mode and verification flags and
		/// rejects a name mismatch unless it is allowed. Other incoming policy errors count only
		/// through this chain build. On failure it throws an exception carrying the name and
		/// chain-status messages instead of returning false.
		/// </summary>
		private bool CertificateVerifyServer(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			CertificateValidated = false;

			var tlsCertificateCert2 = new X509Certificate2(certificate);
			this._connectionCertificate = tlsCertificateCert2;

			var revocationMode = X509RevocationMode.ConvertEnumToEnum<DNEnumX509RevocationMode, X509RevocationMode>();
			var verificationFlags = X509VerificationFlags.ConvertEnumToEnum<DNEnumX509VerificationFlags, X509VerificationFlags>();
			chain.ChainPolicy.RevocationMode = revocationMode;
			chain.ChainPolicy.VerificationFlags = verificationFlags;

			// The value is in seconds: 15 gives a 15 s URL retrieval limit, and 0 or less keeps
			// the chain default.
			if (CertificateUrlRetrievalTimeout > 0)
			{
				chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 0, CertificateUrlRetrievalTimeout);
			}

			// True only when the handshake reported a name mismatch and that bit is not in
			// AllowedSslPolicyErrors.
			var nameMismatch = (sslPolicyErrors & SslPolicyErrors.RemoteCertificateNameMismatch & ~AllowedSslPolicyErrors.ConvertEnumToEnum<DNEnumSslPolicyErrors, SslPolicyErrors>()) != 0;
			var errStr = "";
			try
			{
				var res = chain.Build(tlsCertificateCert2);
				if (res && !nameMismatch)
				{
					CertificateValidated = true;
					return true;
				}
				else
				{
					if (nameMismatch)
						errStr += $"Name error: {SslPolicyErrors.RemoteCertificateNameMismatch}\r\n";
					foreach (var chainStatus in chain.ChainStatus)
						errStr += $"Chain error: {chainStatus.Status} {chainStatus.StatusInformation}\r\n";
				}
			}
			catch (Exception e)
			{
				errStr += e.ToString();
			}
			finally
			{
				// Reset runs on success, failure and exception alike.
				chain.Reset();
			}

			throw new Exception(errStr.Trim());
		}

		private bool CertificateVerifyServerX(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			CertificateValidated = false;

			var tlsCertificateCert2 = new X509Certificate2(certificate);
			this._connectionCertificate = tlsCertificateCert2;

			var revocationMode = X509RevocationMode.ConvertEnumToEnum<DNEnumX509RevocationMode, X509RevocationMode>();
			var verificationFlags = X509VerificationFlags.ConvertEnumToEnum<DNEnumX509VerificationFlags, X509VerificationFlags>();
			var errStr = "";
			CertificateValidated = JADE.Certificate.VerifyCertificate.VerifyServerCertificate(tlsCertificateCert2, ref chain, revocationMode, verificationFlags, ref sslPolicyErrors, out errStr, CertificateUrlRetrievalTimeout);
			return CertificateValidated;
		}

		/// <summary>
		/// These configuration fields are read on every call. The attribute-name fields choose what
		/// GetUserDetails requests and copies.
		/// </summary>
		public DNEnumSslPolicyErrors AllowedSslPolicyErrors = DNEnumSslPolicyErrors.None;
		public DNEnumCertificateAcceptMode CertificateAcceptMode = DNEnumCertificateAcceptMode.DefaultAccept;
		public string DisplayNameAttribute = "displayName";
		public string EmailAddressAttribute = "mail";
		public string MemberOfAttribute = "memberOf";
		public string SAMAccountNameAttribute = "sAMAccountName";
		public string UPNAccountNameAttribute = "userPrincipalName";
		public DNEnumX509RevocationMode X509RevocationMode = DNEnumX509RevocationMode.Online;
		public DNEnumX509VerificationFlags X509VerificationFlags = DNEnumX509VerificationFlags.NoFlag;

		public string BindPassword;
		public string BindUsername;
		public int CertificateUrlRetrievalTimeout;
		/// <summary>
		/// Written by the validation callbacks: reset to false at the start of each and so
		/// reflecting the most recent handshake.
		/// </summary>
		public bool CertificateValidated;
		public int Port;
		public string ServerAddresses;
		public bool SkipDNSLookupForServerAddresses;
		public bool UseSecureSocketLayer;
		public bool UseStartTls;

		private X509Certificate2 _connectionCertificate;
		private RootDseInfo _rootDseInfo;
		private int _operationTimeoutMilliseconds = 300_000; // 5 min

	}
}
