using BrasaTec.Common.Crypto.Certificate;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Service;
using BrasaTec.Common.Settings.JADE;
using BrasaTec.Common.UI;

namespace BrasaTec.Server.Common.UI
{
	/// <summary>
	/// Status shown by the server window (and the TLS configuration window): the JADE version, the
	/// network port and app servers, connection balancing, whether the server and client PEM files
	/// hold their keys, and the state of the server's Windows service. Bound through a
	/// BindingSource; LoadForm reads everything once and TimerTick refreshes what changes while
	/// the window is open.
	/// </summary>
	public class StatusServerForm : NotifyPropertyChangedBase
	{
		private const string BalancingSection = "ConnectionBalancing";

		private static readonly StatusServerForm _instance;

		static StatusServerForm()
		{
			_instance = new StatusServerForm();
		}

		public static StatusServerForm Instance
		{
			get { return _instance; }
		}

		private bool _tlsHasAppServerCertificates;
		private bool _serverPemContainsKey;
		private bool _clientPemContainsKey;
		private string _networkStringJadServPort = "";
		private string _appServersString = "";
		private bool _connectionBalancingEnabled;
		private string _connectionBalanceAppServer = "";
		private int _jadeVersionMajor;
		private int _jadeVersionMinor;
		private int _jadeVersionPatch;
		private int _jadeVersionHotfix;
		private bool _serviceInstalled;
		private bool _serviceRunning;
		private string _serviceStatusString = "";

		public bool TlsHasAppServerCertificates
		{
			get { return _tlsHasAppServerCertificates; }
			set { SetField(ref _tlsHasAppServerCertificates, value); }
		}

		public bool ServerPemContainsKey
		{
			get { return _serverPemContainsKey; }
			set { SetField(ref _serverPemContainsKey, value); }
		}

		public bool ClientPemContainsKey
		{
			get { return _clientPemContainsKey; }
			set { SetField(ref _clientPemContainsKey, value); }
		}

		public string NetworkStringJadServPort
		{
			get { return _networkStringJadServPort; }
			set { SetField(ref _networkStringJadServPort, value ?? ""); }
		}

		public string AppServersString
		{
			get { return _appServersString; }
			set { SetField(ref _appServersString, value ?? ""); }
		}

		/// <summary>
		/// Kept in the BrasaTec ini; the TLS certificate setup names the server certificate after
		/// the balancing app server when this is on.
		/// </summary>
		public bool ConnectionBalancingEnabled
		{
			get { return _connectionBalancingEnabled; }
			set
			{
				if (SetField(ref _connectionBalancingEnabled, value))
					IniStatic.IniWriteValue(BalancingSection, "Enabled", value, JadeServerIO.GetJadeServerBrasaTecIniPath);
			}
		}

		public string ConnectionBalanceAppServer
		{
			get { return _connectionBalanceAppServer; }
			set
			{
				if (SetField(ref _connectionBalanceAppServer, value ?? ""))
					IniStatic.IniWriteValue(BalancingSection, "AppServer", _connectionBalanceAppServer, JadeServerIO.GetJadeServerBrasaTecIniPath);
			}
		}

		public int JadeVersionMajor
		{
			get { return _jadeVersionMajor; }
			set { if (SetField(ref _jadeVersionMajor, value)) RaiseEventPropertyChanged("JadeVersionString"); }
		}

		public int JadeVersionMinor
		{
			get { return _jadeVersionMinor; }
			set { if (SetField(ref _jadeVersionMinor, value)) RaiseEventPropertyChanged("JadeVersionString"); }
		}

		public int JadeVersionPatch
		{
			get { return _jadeVersionPatch; }
			set { if (SetField(ref _jadeVersionPatch, value)) RaiseEventPropertyChanged("JadeVersionString"); }
		}

		public int JadeVersionHotfix
		{
			get { return _jadeVersionHotfix; }
			set { if (SetField(ref _jadeVersionHotfix, value)) RaiseEventPropertyChanged("JadeVersionString"); }
		}

		/// <summary>
		/// "Not found" when bin\jade.exe gave no version.
		/// </summary>
		public string JadeVersionString => JadeVersionMajor == 0
			? "Not found"
			: $"{JadeVersionMajor}.{JadeVersionMinor}.{JadeVersionPatch}.{JadeVersionHotfix}";

		public bool ServiceInstalled
		{
			get { return _serviceInstalled; }
			private set
			{
				if (SetField(ref _serviceInstalled, value))
				{
					RaiseEventPropertyChanged("ServiceNotInstalled");
					RaiseEventPropertyChanged("ServiceCanStart");
				}
			}
		}

		public bool ServiceRunning
		{
			get { return _serviceRunning; }
			private set
			{
				if (SetField(ref _serviceRunning, value))
					RaiseEventPropertyChanged("ServiceCanStart");
			}
		}

		public bool ServiceNotInstalled => !ServiceInstalled;

		public bool ServiceCanStart => ServiceInstalled && !ServiceRunning;

		public string ServiceStatusString
		{
			get { return _serviceStatusString; }
			private set { SetField(ref _serviceStatusString, value ?? ""); }
		}

		/// <summary>
		/// Reads the settings shown in the status once, when the window loads.
		/// </summary>
		public void LoadForm()
		{
			NetworkStringJadServPort = NetworkServer.Instance.PortJadServString;
			AppServersString = NetworkServer.Instance.AppServersString;
			_connectionBalancingEnabled = IniStatic.IniReadValue(BalancingSection, "Enabled", false, JadeServerIO.GetJadeServerBrasaTecIniPath);
			_connectionBalanceAppServer = IniStatic.IniReadValue(BalancingSection, "AppServer", "", JadeServerIO.GetJadeServerBrasaTecIniPath);
			RaiseEventPropertyChanged("ConnectionBalancingEnabled");
			RaiseEventPropertyChanged("ConnectionBalanceAppServer");
			TimerTick();
		}

		/// <summary>
		/// Refreshes the PEM key flags and the service state.
		/// </summary>
		public void TimerTick()
		{
			var serverPem = Tls.Instance.ServerCertPemFilePath;
			var clientPem = TlsThin.Instance.ClientCertPemFilePath;
			ServerPemContainsKey = IoUtil.CheckExistsFile(serverPem) && CertificateUtil.PemHasPrivateKey(serverPem, "");
			ClientPemContainsKey = IoUtil.CheckExistsFile(clientPem) && CertificateUtil.PemHasPrivateKey(clientPem, "");

			var service = JADEServiceStatus.Instance;
			ServiceInstalled = service.Installed;
			ServiceRunning = ServiceInstalled && service.StatusIsRunning;
			ServiceStatusString = ServiceInstalled
				? ServiceUtil.GetServiceStatusString(service.Status)
				: "Not installed";
		}
	}
}
