/*
 * Gathers the local host name, IPv4 and IPv6 addresses, the external address and reverse-DNS
 * names, lets the user edit them as a certificate subject and subject alternative names (SANs),
 * and then runs generated PowerShell scripts that create certificates and export them to PEM. The
 * constructor collects the network data, Load merges it into the two SAN text boxes, and the
 * generate button turns those boxes into a GeneralNameX list through FormToSAN2 and passes it to
 * CertificateBuilder2. In server-only mode only a server certificate is made and placed in the
 * trusted root store; otherwise a CA, a server and a client certificate are made in that order.
 * The outcome reaches the caller through DialogResult and AutoTls, and names, addresses and file
 * paths are written to the TlsBrasaTec and Tls singletons.
 */
#region Imports

using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using BrasaTec.Common;
using BrasaTec.Common.Crypto.Certificate;
using BrasaTec.Common.Extension;
using BrasaTec.Common.MessageBox;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Network;
using BrasaTec.Common.Network.Dns;
using BrasaTec.Common.Icons;
using BrasaTec.Common.Settings.JADE;
using BrasaTec.Common.UI;
using DnsClient.Protocol;
using BrasaTec.Server.Common.UI;
using System.Collections.Generic;

#endregion Imports


namespace BrasaTec.Server.Common.Forms
{

	public class TlsCertificateSetupForm : Form
	{
		private readonly string Hostname;
		private readonly string CACertificateName;
		private readonly string ServerCertificateName;
		private readonly string ClientCertificateName;
		/// <summary>
		/// Set to a PTR name of the first IPv4 address when that name starts with the IP host name
		/// plus a dot, with the trailing dot removed; stays null when nothing matches or the lookup
		/// fails. Load puts it first in the SAN DNS list.
		/// </summary>
		private readonly string dnsAddressString;
		/// <summary>
		/// First local IPv4 address, or empty when there is none, which skips its reverse lookup.
		/// </summary>
		private readonly string IpAddressString;
		private readonly string ExternalIpAddressString;

		/// <summary>
		/// Filled once in the constructor. Load copies these lists into the editable text boxes,
		/// and only the text boxes feed certificate generation from then on.
		/// </summary>
		private readonly List<string> dnsServersList;
		private readonly CustomLookupClient resolver;
		private readonly List<string> sanDnsAddressesList;
		private readonly List<string> sanIp4AddressesList;
		private readonly List<string> sanIp6AddressesList;
		/// <summary>
		/// When true, Load starts generation itself instead of waiting for a click.
		/// </summary>
		private readonly bool _silent;
		/// <summary>
		/// Chooses between the server-only path and the CA, server and client path, both in
		/// GenerateCertPS and in the clipboard script.
		/// </summary>
		private readonly bool _serverOnly;

		public decimal windowsVersion;

		public int jadeVersionMajor;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button btGenerateCertificates;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBoxServerDnsAddress;
		private System.Windows.Forms.Label lblNetworking;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxServerSanDns;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox textBoxServerSanIp;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label labelCertificateSubject;
		private System.Windows.Forms.Label lblGenerating;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox cbAutoTlsSettings;
		private System.Windows.Forms.Button btDisableTls;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox tbServiceName;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btCopyPS;

		/// <summary>
		/// Taken from the checkbox when generation starts, so it holds the user's choice even if
		/// the SAN list is then rejected.
		/// </summary>
		public bool AutoTls { get; private set; }

		#region Costructors

		public TlsCertificateSetupForm(decimal windowsVersion, int jadeVersionMajor, bool silent = false, bool autoSetTls = true, bool serverOnly = true)
		{
			// Must run first, because the lines below write to the checkbox, text boxes and label
			// that it creates.
			this.InitializeComponent();

			this.windowsVersion = windowsVersion;
			this.jadeVersionMajor = jadeVersionMajor;

			_silent = silent;

			_serverOnly = serverOnly;

			cbAutoTlsSettings.Checked = autoSetTls;

			ExternalIpAddressString = NetworkUtil.GetExternalIPAddress();

			string FQDN = NetworkUtil.GetFQDN();
			string hostname = NetworkUtil.GetIPHostName();

			// A stored ServerHostname takes precedence over the IP host name.
			var hn = hostname;
			if (!string.IsNullOrEmpty(TlsBrasaTec.Instance.ServerHostname))
			{
				hn = TlsBrasaTec.Instance.ServerHostname;
			}

			Hostname = hn.ReplaceI(" ", "").UppercaseFirst();
			CACertificateName = "BrasaTecCA";
			ServerCertificateName = "BrasaTecServer";
			ClientCertificateName = "BrasaTecClient";

			sanDnsAddressesList = new List<string>();
			sanIp4AddressesList = NetworkUtil.GetAllUpDnsGatewayUnicastAddresses(true, false);
			sanIp6AddressesList = NetworkUtil.GetAllUpDnsGatewayUnicastAddresses(false, true);

			// With a null or empty IPv4 list, ?. and ?? leave this empty, so the second reverse
			// lookup below is skipped.
			IpAddressString = sanIp4AddressesList?.FirstOrDefault() ?? string.Empty;

			dnsServersList = NetworkUtil.GetAllUpDnsServers();

			resolver = new CustomLookupClient();
			// Points reverse lookups at the machine's own DNS servers.
			resolver.Setup(dnsServersList);

			// Reverse-resolves the external address only when it is known and is not already a
			// local IPv4 address; a null IPv4 list counts as not containing it, because null ==
			// true is false.
			if (!ExternalIpAddressString.IsNullOrEmpty() && !(sanIp4AddressesList?.Contains(ExternalIpAddressString, StringComparer.InvariantCultureIgnoreCase) == true))
			{
				// Lookup errors are swallowed, so an unreachable DNS server only leaves fewer SAN
				// names and does not stop the dialog.
				try
				{
					foreach (var record in resolver.QueryReverse(ExternalIpAddressString).Answers.PtrRecords())
					{
						// PTR names end with a root dot in DNS notation, and it is trimmed before
						// the name is used as a DNS SAN.
						sanDnsAddressesList.Add(record.PtrDomainName.ToString().TrimEnd("."));
					}
				}
				catch
				{ }
			}

			if (!IpAddressString.IsNullOrEmpty())
			{
				try
				{
					foreach (var record in resolver.QueryReverse(IpAddressString).Answers.PtrRecords())
					{
						sanDnsAddressesList.Add(record.PtrDomainName.ToString().TrimEnd("."));
						// Matches against the raw IP host name, not Hostname, so the
						// ServerHostname override has no effect here. Example: host srv1 and PTR
						// "srv1.corp.lan." give "srv1.corp.lan". If several records match, the
						// last one wins.
						if (record.PtrDomainName.ToString().StartsWithI(hostname + "."))
						{
							dnsAddressString = record.PtrDomainName.ToString().TrimEnd(".");
							FQDN = dnsAddressString;
						}
					}
				}
				catch { }
			}

			// Subject name precedence from lowest to highest: GetFQDN, the matching PTR name, the
			// connection-balance app server, and then a stored ServerDnsAddress.
			if (StatusServerForm.Instance.ConnectionBalancingEnabled && StatusServerForm.Instance.ConnectionBalanceAppServer?.Length > 0)
			{
				FQDN = StatusServerForm.Instance.ConnectionBalanceAppServer;
			}

			if (TlsBrasaTec.Instance.ServerDnsAddress?.Length > 0)
			{
				FQDN = TlsBrasaTec.Instance.ServerDnsAddress;
			}

			this.textBoxServerDnsAddress.Text = FQDN;
			this.labelCertificateSubject.Text = ("CN=" + FQDN);
			// Starts at Abort, the same value btDisableTls sets. Successful generation replaces it
			// with OK, and the cancel handlers replace it with Ignore.
			this.DialogResult = DialogResult.Abort;

			//Set the icon
			IconUtil.Instance.SetIcon(this, ApplicationX.ExecutablePath);

			// The NodeName from the JADE server ini becomes the service name that prefixes every
			// friendly name. The text box is read-only, so this is its only source; the default
			// marker or an empty value leaves the designer text.
			string jsphServiceName = IniStatic.IniReadValue("JadeServer", "NodeName", "<default>", JadeServerIO.GetJadeServerIniPath);

			if (!jsphServiceName.IsDefault() && !string.IsNullOrEmpty(jsphServiceName))
			{
				tbServiceName.Text = jsphServiceName;
			}

		}

		#endregion Constructors

		/// <summary>
		/// Runs after the constructor, so the fields and the subject text box are already filled
		/// when the SAN boxes are built.
		/// </summary>
		private void TlsSetupForm_Load(object sender, EventArgs e)
		{
			// DNS SAN candidates in order: matching PTR name, FQDN, lower-case machine name,
			// machine name plus .local, then every PTR name found.
			List<string> combined = new List<string>();
			if (!dnsAddressString.IsNullOrEmpty())
			{
				combined.Add(dnsAddressString);
			}
			var FQDN = NetworkUtil.GetFQDN();
			if (!FQDN.IsNullOrEmpty())
			{
				combined.Add(FQDN);
			}
			var hostname = System.Environment.MachineName.ToLowerInvariant();
			// Example: machine SRV1 with FQDN srv1.corp.lan adds srv1.corp.lan, srv1 and
			// srv1.local. The machine name is dropped only when it equals the FQDN, ignoring case.
			if (!FQDN.EqualsI(hostname))
			{
				combined.Add(hostname);
			}
			combined.Add(hostname + ".local");
			
			combined.AddRange(sanDnsAddressesList);

			StringBuilder builder = new StringBuilder();
			// Distinct removes exact duplicates, and the current subject name is left out because
			// FormToSAN2 always adds it as the first SAN.
			foreach (string s in combined.Distinct())
			{
				if (!this.textBoxServerDnsAddress.Text.EqualsI(s.Trim()))
				{
					builder.AppendLine(s.Trim());
				}
			}
			this.textBoxServerSanDns.Text = builder.ToString().Trim();

			builder = new StringBuilder();
			// The external address is listed first unless it is already one of the local IPv4
			// addresses.
			if (!ExternalIpAddressString.IsNullOrEmpty() && !sanIp4AddressesList.Contains(ExternalIpAddressString, StringComparer.InvariantCultureIgnoreCase))
			{
				builder.AppendLine(ExternalIpAddressString);
			}

			foreach (var ip in sanIp4AddressesList)
			{
				builder.AppendLine(ip ?? "");
			}
			foreach (var ip in sanIp6AddressesList)
			{
				// IPv6 addresses are kept only when valid and not reserved; IPv4 addresses are
				// listed without those checks.
				if (NetworkUtil.IsValidAddress(ip ?? "") && !ip.IsIPv6Reserved())
				{
					builder.AppendLine(ip ?? "");
				}
			}
			this.textBoxServerSanIp.Text = builder.ToString().Trim();

			// Silent mode starts generation during Load. The handler does not read its sender or
			// args, so null is passed for both.
			if (_silent)
			{
				this.btGenerateCertificates_Click(null, null);
			}
		}

		private void textBoxServerDnsAddress_TextChanged(object sender, EventArgs e)
		{
			this.labelCertificateSubject.Text = ("CN=" + this.textBoxServerDnsAddress.Text);
		}

		private void btDisableTls_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Abort;
			this.Close();
		}

		/// <summary>
		/// Disables every control, then runs the certificate steps on the calling thread.
		/// DialogResult is set to OK afterwards, only when GenerateCertPS went through. When the
		/// SAN list is rejected, GenerateCertPS returns false and re-enables the controls, so the
		/// dialog stays open.
		/// </summary>
		private void btGenerateCertificates_Click(object sender, EventArgs e)
		{
			// Every control is a direct child of the form, so this disables all of them and blocks
			// a second click while the scripts run on the UI thread.
			foreach (Control control in this.Controls)
			{
				control.Enabled = false;
			}

			// The status label was disabled with everything else, and is enabled again here so it
			// draws normally.
			this.lblGenerating.Visible = true;
			this.lblGenerating.Enabled = true;

			AutoTls = this.cbAutoTlsSettings.Checked;

			if (GenerateCertPS())
			{
				DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// Appends only when SubjectAlternativeNamesContains reports the name absent, so the first
		/// occurrence keeps its place in the list.
		/// </summary>
		private void GeneralNameListAdd(ref List<GeneralName> list, GeneralName toAdd)
		{
			if (!list.SubjectAlternativeNamesContains(toAdd))
			{
				list.Add(toAdd);
			}
		}

		private void GeneralNameXListAdd(ref List<GeneralNameX> list, GeneralNameX toAdd)
		{
			if (!SubjectAlternativeNamesContainsX(list, toAdd))
			{
				list.Add(toAdd);
			}
		}

		/// <summary>
		/// string.Equals with no comparer is ordinal and case-sensitive, so names whose ToString
		/// texts differ only in case are both kept.
		/// </summary>
		public static bool SubjectAlternativeNamesContainsX(List<GeneralNameX> subjectAlternativeNames, GeneralNameX generalName)
		{
			string gnString = generalName.ToString();

			return subjectAlternativeNames.Select(x => x.ToString()).Any(name => string.Equals(name, gnString));
		}

		public List<GeneralNameX> FormToSAN2()
		{
			List<GeneralNameX> subjectAlternativeNamesList = new List<GeneralNameX>();
			if (!this.textBoxServerDnsAddress.Text.IsNullOrEmpty())
			{
				GeneralNameXListAdd(ref subjectAlternativeNamesList, new GeneralNameX(GeneralNameXType.DnsName, textBoxServerDnsAddress.Text));
			}
			GeneralNameXListAdd(ref subjectAlternativeNamesList, new GeneralNameX(GeneralNameXType.DnsName, "localhost"));
			GeneralNameXListAdd(ref subjectAlternativeNamesList, new GeneralNameX(GeneralNameXType.IPAddress, "127.0.0.1"));
			GeneralNameXListAdd(ref subjectAlternativeNamesList, new GeneralNameX(GeneralNameXType.IPAddress, "::1"));

			if (!this.textBoxServerSanDns.Text.Trim().IsNullOrEmpty())
			{
				// Lines are trimmed and blank ones dropped, so text with empty lines or padded
				// names still yields one clean entry per name.
				foreach (var line in textBoxServerSanDns.Text.Trim().SplitLines())
				{
					var toAdd = line.Trim();
					if (!toAdd.IsNullOrEmpty())
					{
						GeneralNameXListAdd(ref subjectAlternativeNamesList, new GeneralNameX(GeneralNameXType.DnsName, toAdd));
					}
				}
			}

			if (!this.textBoxServerSanIp.Text.Trim().IsNullOrEmpty())
			{
				foreach (var line in textBoxServerSanIp.Text.Trim().SplitLines())
				{
					var toAdd = line.Trim();
					if (!toAdd.IsNullOrEmpty())
					{
						// Only IP lines are validated, and the first invalid one abandons the
						// whole list.
						if (!NetworkUtil.IsValidAddress(toAdd))
						{
							BrasaTecMessageBox.Show("Invalid IP address: " + toAdd + ".\r\nPlease correct this before continuing.", "",
								BrasaTecMessageBoxButtons.OK,
								BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);

							return null;
						}
						GeneralNameXListAdd(ref subjectAlternativeNamesList, new GeneralNameX(GeneralNameXType.IPAddress, toAdd));
					}
				}
			}

			return subjectAlternativeNamesList;
		}


		/// <summary>
		/// Each certificate step sets the PFX path and password on the builder, runs the script,
		/// converts the PFX to PEM, and then reloads details through Tls.Instance. Returns false
		/// only when FormToSAN2 rejects the SAN list.
		/// </summary>
		public bool GenerateCertPS()
		{
			CertificateBuilder2 builderPS = new CertificateBuilder2();

			// The same LocalMachine\My store path is passed to every script.
			string caStore = @"Cert:\LocalMachine\My";
			string DN2;

			if (!_serverOnly)
			{
				//Generate CA Certificate

				CrossThread.SetControlPropertyValue(this.lblGenerating, "Text", "Generating CA Certificate");
				
				TlsBrasaTec.Instance.CaFriendlyName = this.tbServiceName.Text + "CA";
				var DN = @"CN=" + TlsBrasaTec.Instance.CaFriendlyName;

				// The PEM path is reset to its default before export, so PfxExportToPem and later
				// loads use the default location.
				Tls.Instance.CaCertPemFilePath = Tls.Instance.DefaultCaCertPemFilePath;
				builderPS.CaPfxPassword = TlsBrasaTec.Instance.CaPfxPassword;
				builderPS.CaPfxFilePath = Tls.Instance.CaCertPfxFilePath;

				string outputCARootCert;
				CertificateBuilder2.RunPSCommand(CertificateBuilder2.GetEncodedCommand(builderPS.GetPowerShellCreateCA(caStore, TlsBrasaTec.Instance.CaFriendlyName, DN)), out outputCARootCert);
				
				CertificateUtil.PfxExportToPem(Tls.Instance.CaCertPfxFilePath, Tls.Instance.CaCertPemFilePath, TlsBrasaTec.Instance.CaPfxPassword, true);

				// Reloaded after export, so the trusted-root check and CaCertificate below
				// describe the newly created CA.
				Tls.Instance.LoadCaCertificateDetails();
				
				CrossThread.SetControlPropertyValue(this.lblGenerating, "Text", "Installing CA Certificate");
				if (!Tls.Instance.CaCertInTrustedRootsStore)
				{
					CertificateUtil.InstallCertificateCrtInStore(Tls.Instance.CaCertificate?.Certificate, StoreName.Root, StoreLocation.LocalMachine, TlsBrasaTec.Instance.CaFriendlyName);
				}
			}

			//Generate Server Certificate
			CrossThread.SetControlPropertyValue(this.lblGenerating, "Text", "Generating Server Certificate");

			TlsBrasaTec.Instance.ServerFriendlyName = this.tbServiceName.Text + "Server";
			TlsBrasaTec.Instance.ServerDnsAddress = this.textBoxServerDnsAddress.Text;

			// The server subject uses the DNS address, not the friendly name. For example,
			// srv1.corp.lan gives CN=srv1.corp.lan, while the friendly name is the service name
			// plus Server.
			DN2 = @"CN=" + TlsBrasaTec.Instance.ServerDnsAddress;

			Tls.Instance.ServerCertPemFilePath = Tls.Instance.DefaultServerCertPemFilePath;
			builderPS.ServerPfxPassword = TlsBrasaTec.Instance.ServerPfxPassword;
			builderPS.ServerPfxFilePath = Tls.Instance.ServerCertPfxFilePath;

			// FormToSAN2 returns null after it shows the invalid-address message. By that point
			// ServerFriendlyName and ServerDnsAddress on TlsBrasaTec.Instance have already been
			// overwritten, and in CA mode the CA has already been created and installed.
			List<GeneralNameX> serverSan = FormToSAN2();
			if (serverSan == null)
			{
				CrossThread.SetControlPropertyValue(this.lblGenerating, "Visible", false);
				foreach (Control c in this.Controls)
				{
					CrossThread.SetControlPropertyValue(c, "Enabled", true);
				}
				return false;
			}

			string outputRootCertServer = "";

			// Both script builders receive the same store, friendly name, subject and SAN list;
			// only the mode decides which one is used.
			if (_serverOnly)
			{
				outputRootCertServer = builderPS.GetPowerShellCreateServerOnlyCert(caStore, TlsBrasaTec.Instance.ServerFriendlyName, DN2, serverSan);
			}
			else
			{
				outputRootCertServer = builderPS.GetPowerShellCreateServerCert(caStore, TlsBrasaTec.Instance.ServerFriendlyName, DN2, serverSan);
			}

			string outputCommand;
			CertificateBuilder2.RunPSCommand(CertificateBuilder2.GetEncodedCommand(outputRootCertServer), out outputCommand);

			CertificateUtil.PfxExportToPem(Tls.Instance.ServerCertPfxFilePath, Tls.Instance.ServerCertPemFilePath, TlsBrasaTec.Instance.ServerPfxPassword, false);

			Tls.Instance.LoadServerCertificateDetails();
			// No CA is created in server-only mode, so the server certificate itself is added to
			// the LocalMachine root store if it is not already there.
			if (_serverOnly && !Tls.Instance.ServerCertInTrustedRootsStore)
			{
				CertificateUtil.InstallCertificateCrtInStore(Tls.Instance.ServerCertificate?.Certificate, StoreName.Root, StoreLocation.LocalMachine, TlsBrasaTec.Instance.ServerFriendlyName);
			}

			if (!_serverOnly)
			{
				//Generate Client Certificate
				
				CrossThread.SetControlPropertyValue(this.lblGenerating, "Text", "Generating Client Certificate");

				TlsBrasaTec.Instance.ClientFriendlyName = this.tbServiceName.Text + "Client";

				// Unlike the server certificate, the client subject is built from its friendly
				// name.
				DN2 = @"CN=" + TlsBrasaTec.Instance.ClientFriendlyName;

				Tls.Instance.ClientCertPemFilePath = Tls.Instance.DefaultClientCertPemFilePath;
				builderPS.ClientPfxPassword = TlsBrasaTec.Instance.ClientPfxPassword;
				builderPS.ClientPfxFilePath = Tls.Instance.ClientCertPfxFilePath;

				string outputRootCertClient = builderPS.GetPowerShellCreateClientCert(caStore, TlsBrasaTec.Instance.ClientFriendlyName, DN2);

				string outputCommandclient;

				CertificateBuilder2.RunPSCommand(CertificateBuilder2.GetEncodedCommand(outputRootCertClient), out outputCommandclient);
				
				CertificateUtil.PfxExportToPem(Tls.Instance.ClientCertPfxFilePath, Tls.Instance.ClientCertPemFilePath, TlsBrasaTec.Instance.ClientPfxPassword, false);

				Tls.Instance.LoadClientCertificateDetails();
			}

			// Mirrors the failure path: the status label is hidden and every control is enabled
			// again before returning.
			CrossThread.SetControlPropertyValue(this.lblGenerating, "Text", "Complete");
			CrossThread.SetControlPropertyValue(this.lblGenerating, "Visible", false);

			foreach (Control c in this.Controls)
			{
				CrossThread.SetControlPropertyValue(c, "Enabled", true);
			}

			return true;
		}

		/// <summary>
		/// Adds a list of subject alternative names (SAN's) to the builder.
		/// </summary>
		public void FormToSAN(CertificateBuilder builderServer)
		{
			if (!this.textBoxServerDnsAddress.Text.IsNullOrEmpty())
			{
				GeneralNameListAdd(ref builderServer.SubjectAlternativeNamesList, new GeneralName(GeneralName.DnsName, textBoxServerDnsAddress.Text));
			}
			GeneralNameListAdd(ref builderServer.SubjectAlternativeNamesList, new GeneralName(GeneralName.DnsName, "localhost"));
			GeneralNameListAdd(ref builderServer.SubjectAlternativeNamesList, new GeneralName(GeneralName.IPAddress, "127.0.0.1"));
			GeneralNameListAdd(ref builderServer.SubjectAlternativeNamesList, new GeneralName(GeneralName.IPAddress, "::1"));

			if (!this.textBoxServerSanDns.Text.Trim().IsNullOrEmpty())
			{
				foreach (var line in textBoxServerSanDns.Text.Trim().SplitLines())
				{
					var toAdd = line.Trim();
					if (!toAdd.IsNullOrEmpty())
					{
						GeneralNameListAdd(ref builderServer.SubjectAlternativeNamesList, new GeneralName(GeneralName.DnsName, toAdd));
					}
				}
			}

			if (!this.textBoxServerSanIp.Text.Trim().IsNullOrEmpty())
			{
				foreach (var line in textBoxServerSanIp.Text.Trim().SplitLines())
				{
					var toAdd = line.Trim();
					if (!toAdd.IsNullOrEmpty())
					{
						if (!NetworkUtil.IsValidAddress(toAdd))
						{
							BrasaTecMessageBox.Show("Invalid IP address: " + toAdd + ".\r\nPlease correct this before continuing.", "",
								BrasaTecMessageBoxButtons.OK,
								BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);
							
							return;
						}
						GeneralNameListAdd(ref builderServer.SubjectAlternativeNamesList, new GeneralName(GeneralName.IPAddress, toAdd));
					}
				}
			}

			return;
		}


		private void btCustomTls_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Ignore;
			this.Close();
		}

		/// <summary>
		/// Button clicks apply the button's own DialogResult (Cancel here) before raising Click, so
		/// this handler's Ignore is what the caller sees. Escape reaches this handler too, because
		/// btCancel is the CancelButton.
		/// </summary>
		private void btCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Ignore;
			Close();
		}

		/// <summary>
		/// Builds the same scripts as generation, without running them, and puts them on the
		/// clipboard. The CA and client scripts are always built, but they are only emitted when
		/// not in server-only mode. The friendly names and server address on TlsBrasaTec.Instance
		/// are updated even though nothing is generated.
		/// </summary>
		private void btCopyPS_Click(object sender, EventArgs e)
		{
			// The button's designer result of Cancel has already been applied at this point, and
			// setting None keeps the modal dialog open after copying.
			this.DialogResult = System.Windows.Forms.DialogResult.None;

			CertificateBuilder2 builderPS = new CertificateBuilder2();

			string caStore = @"Cert:\LocalMachine\My";

			// The friendly names and address written here persist on TlsBrasaTec.Instance, just as
			// they do when certificates are generated.
			TlsBrasaTec.Instance.CaFriendlyName = this.tbServiceName.Text + "CA";
			var subject = @"CN=" + TlsBrasaTec.Instance.CaFriendlyName;
			builderPS.CaPfxPassword = TlsBrasaTec.Instance.CaPfxPassword;
			builderPS.CaPfxFilePath = Tls.Instance.CaCertPfxFilePath;

			var CARoot = builderPS.GetPowerShellCreateCA(caStore, TlsBrasaTec.Instance.CaFriendlyName, subject);

			TlsBrasaTec.Instance.ServerFriendlyName = this.tbServiceName.Text + "Server";
			TlsBrasaTec.Instance.ServerDnsAddress = this.textBoxServerDnsAddress.Text;
			subject = @"CN=" + TlsBrasaTec.Instance.ServerDnsAddress;

			builderPS.ServerPfxPassword = TlsBrasaTec.Instance.ServerPfxPassword;
			builderPS.ServerPfxFilePath = Tls.Instance.ServerCertPfxFilePath;

			// A rejected SAN list leaves the clipboard unchanged.
			List<GeneralNameX> serverSan = FormToSAN2();
			if (serverSan == null)
			{
				return;
			}
			var serverCert = "";
			if (_serverOnly)
			{
				serverCert = builderPS.GetPowerShellCreateServerOnlyCert(caStore, TlsBrasaTec.Instance.ServerFriendlyName, subject, serverSan);
			}
			else
			{
				serverCert = builderPS.GetPowerShellCreateServerCert(caStore, TlsBrasaTec.Instance.ServerFriendlyName, subject, serverSan);
			}

			TlsBrasaTec.Instance.ClientFriendlyName = this.tbServiceName.Text + "Client";
			subject = @"CN=" + TlsBrasaTec.Instance.ClientFriendlyName;

			builderPS.ClientPfxPassword = TlsBrasaTec.Instance.ClientPfxPassword;
			builderPS.ClientPfxFilePath = Tls.Instance.ClientCertPfxFilePath;

			var clientCert = builderPS.GetPowerShellCreateClientCert(caStore, TlsBrasaTec.Instance.ClientFriendlyName, subject);

			var text = "";
			// In server-only mode only the server script is copied; otherwise the CA, server and
			// client scripts are copied in generation order, each under a heading line.
			if (_serverOnly)
			{
				text = "#Cert Server Cert" + Environment.NewLine + serverCert + Environment.NewLine + Environment.NewLine;
			}
			else
			{
				text = "#Cert CA Cert" + Environment.NewLine + CARoot + Environment.NewLine + Environment.NewLine +
				"#Cert Server Cert" + Environment.NewLine + serverCert + Environment.NewLine + Environment.NewLine +
				"#Cert Client Cert" + Environment.NewLine + clientCert + Environment.NewLine + Environment.NewLine;
			}

			Clipboard.SetText(text);
			return;
		}

		#region Designer

		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never creates components, so it stays null and only the base
			// disposal runs.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Wires the Load and button handlers, makes Enter run generation through AcceptButton, and
		/// makes Escape run btCancel_Click through CancelButton.
		/// </summary>
		private void InitializeComponent()
		{
			this.btGenerateCertificates = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxServerDnsAddress = new System.Windows.Forms.TextBox();
			this.lblNetworking = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxServerSanDns = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.textBoxServerSanIp = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.labelCertificateSubject = new System.Windows.Forms.Label();
			this.lblGenerating = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.cbAutoTlsSettings = new System.Windows.Forms.CheckBox();
			this.btDisableTls = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.tbServiceName = new System.Windows.Forms.TextBox();
			this.btCancel = new System.Windows.Forms.Button();
			this.btCopyPS = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btGenerateCertificates
			// 
			this.btGenerateCertificates.Location = new System.Drawing.Point(403, 556);
			this.btGenerateCertificates.Name = "btGenerateCertificates";
			this.btGenerateCertificates.Size = new System.Drawing.Size(149, 23);
			this.btGenerateCertificates.TabIndex = 4;
			this.btGenerateCertificates.Text = "Generate Certificates";
			this.btGenerateCertificates.UseVisualStyleBackColor = true;
			this.btGenerateCertificates.Click += new System.EventHandler(this.btGenerateCertificates_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(75, 90);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(74, 13);
			this.label2.TabIndex = 7;
			this.label2.Text = "DNS Address:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxServerDnsAddress
			// 
			this.textBoxServerDnsAddress.Location = new System.Drawing.Point(155, 87);
			this.textBoxServerDnsAddress.Name = "textBoxServerDnsAddress";
			this.textBoxServerDnsAddress.Size = new System.Drawing.Size(397, 20);
			this.textBoxServerDnsAddress.TabIndex = 6;
			this.textBoxServerDnsAddress.TextChanged += new System.EventHandler(this.textBoxServerDnsAddress_TextChanged);
			// 
			// lblNetworking
			// 
			this.lblNetworking.BackColor = System.Drawing.Color.FromArgb(255, 255, 210);
			this.lblNetworking.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblNetworking.Location = new System.Drawing.Point(0, 0);
			this.lblNetworking.Margin = new System.Windows.Forms.Padding(0);
			this.lblNetworking.Name = "lblNetworking";
			this.lblNetworking.Size = new System.Drawing.Size(565, 24);
			this.lblNetworking.TabIndex = 8;
			this.lblNetworking.Text = "   Server:";
			this.lblNetworking.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(19, 154);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(130, 13);
			this.label1.TabIndex = 12;
			this.label1.Text = "Alternate DNS Addresses:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxServerSanDns
			// 
			this.textBoxServerSanDns.Location = new System.Drawing.Point(155, 154);
			this.textBoxServerSanDns.Multiline = true;
			this.textBoxServerSanDns.Name = "textBoxServerSanDns";
			this.textBoxServerSanDns.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxServerSanDns.Size = new System.Drawing.Size(397, 236);
			this.textBoxServerSanDns.TabIndex = 11;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(77, 396);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(72, 13);
			this.label6.TabIndex = 16;
			this.label6.Text = "IP Addresses:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxServerSanIp
			// 
			this.textBoxServerSanIp.Location = new System.Drawing.Point(155, 396);
			this.textBoxServerSanIp.Multiline = true;
			this.textBoxServerSanIp.Name = "textBoxServerSanIp";
			this.textBoxServerSanIp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxServerSanIp.Size = new System.Drawing.Size(397, 84);
			this.textBoxServerSanIp.TabIndex = 15;
			// 
			// label9
			// 
			this.label9.BackColor = System.Drawing.Color.FromArgb(255, 255, 210);
			this.label9.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label9.Location = new System.Drawing.Point(0, 118);
			this.label9.Margin = new System.Windows.Forms.Padding(0);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(565, 24);
			this.label9.TabIndex = 21;
			this.label9.Text = "   Server Advanced:";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(53, 64);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(96, 13);
			this.label4.TabIndex = 24;
			this.label4.Text = "Certificate Subject:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelCertificateSubject
			// 
			this.labelCertificateSubject.Location = new System.Drawing.Point(155, 64);
			this.labelCertificateSubject.Name = "labelCertificateSubject";
			this.labelCertificateSubject.Size = new System.Drawing.Size(397, 13);
			this.labelCertificateSubject.TabIndex = 25;
			this.labelCertificateSubject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblGenerating
			// 
			this.lblGenerating.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblGenerating.Location = new System.Drawing.Point(12, 504);
			this.lblGenerating.Name = "lblGenerating";
			this.lblGenerating.Size = new System.Drawing.Size(540, 26);
			this.lblGenerating.TabIndex = 27;
			this.lblGenerating.Text = "Generating Certificates...";
			this.lblGenerating.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblGenerating.Visible = false;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(152, 486);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(303, 13);
			this.label3.TabIndex = 28;
			this.label3.Text = "Note: localhost, 127.0.0.1 and ::1 are all automatically included";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cbAutoTlsSettings
			// 
			this.cbAutoTlsSettings.AutoSize = true;
			this.cbAutoTlsSettings.Location = new System.Drawing.Point(418, 533);
			this.cbAutoTlsSettings.Name = "cbAutoTlsSettings";
			this.cbAutoTlsSettings.Size = new System.Drawing.Size(134, 17);
			this.cbAutoTlsSettings.TabIndex = 30;
			this.cbAutoTlsSettings.Text = "Use Auto TLS Settings";
			this.cbAutoTlsSettings.UseVisualStyleBackColor = true;
			// 
			// btDisableTls
			// 
			this.btDisableTls.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btDisableTls.Location = new System.Drawing.Point(155, 556);
			this.btDisableTls.Name = "btDisableTls";
			this.btDisableTls.Size = new System.Drawing.Size(90, 23);
			this.btDisableTls.TabIndex = 29;
			this.btDisableTls.Text = "Disable TLS";
			this.btDisableTls.UseVisualStyleBackColor = true;
			this.btDisableTls.Click += new System.EventHandler(this.btDisableTls_Click);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(65, 32);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(84, 23);
			this.label5.TabIndex = 243;
			this.label5.Text = "Service Name:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tbServiceName
			// 
			this.tbServiceName.Location = new System.Drawing.Point(153, 34);
			this.tbServiceName.MaxLength = 30;
			this.tbServiceName.Name = "tbServiceName";
			this.tbServiceName.ReadOnly = true;
			this.tbServiceName.Size = new System.Drawing.Size(399, 20);
			this.tbServiceName.TabIndex = 242;
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(15, 556);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(134, 23);
			this.btCancel.TabIndex = 244;
			this.btCancel.Text = "Cancel (Manual Setup)";
			this.btCancel.UseVisualStyleBackColor = true;
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// btCopyPS
			// 
			this.btCopyPS.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCopyPS.Location = new System.Drawing.Point(251, 556);
			this.btCopyPS.Name = "btCopyPS";
			this.btCopyPS.Size = new System.Drawing.Size(80, 23);
			this.btCopyPS.TabIndex = 245;
			this.btCopyPS.Text = "Copy PS";
			this.btCopyPS.UseVisualStyleBackColor = true;
			this.btCopyPS.Click += new System.EventHandler(this.btCopyPS_Click);
			// 
			// TlsCertificateSetupForm
			// 
			this.AcceptButton = this.btGenerateCertificates;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(564, 598);
			this.Controls.Add(this.btCopyPS);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.tbServiceName);
			this.Controls.Add(this.cbAutoTlsSettings);
			this.Controls.Add(this.btDisableTls);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lblGenerating);
			this.Controls.Add(this.labelCertificateSubject);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.textBoxServerSanIp);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxServerSanDns);
			this.Controls.Add(this.lblNetworking);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBoxServerDnsAddress);
			this.Controls.Add(this.btGenerateCertificates);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TlsCertificateSetupForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "TLS Certificate Setup";
			this.Load += new System.EventHandler(this.TlsSetupForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion Designer

	}
}
