/*
 * One process-wide instance mirrors the JadServ port string and the app-servers string. Its
 * constructor seeds both from NetworkServer.Instance, or from "" when that instance is null. After
 * a reported change, each setter pushes the value into NetworkServer.Instance and
 * StatusServerForm.Instance, then raises PropertyChanged.
 */
using BrasaTec.Common.Settings.JADE;
using BrasaTec.Common.UI;

namespace BrasaTec.Server.Common.UI
{
	public class UIUpdate : NotifyPropertyChangedBase
	{
		private static readonly UIUpdate _instance;

		static UIUpdate()
		{
			_instance = new UIUpdate();
		}

		public static UIUpdate Instance
		{
			get { return _instance; }
		}

		private string _port = "";
		private string _appServers = "";

		public UIUpdate()
		{
			// These assignments go through the setters, so a seeded value that counts as a change
			// is also written back to both targets.
			PortJadServString = NetworkServer.Instance?.PortJadServString ?? "";
			AppServersString = NetworkServer.Instance?.AppServersString ?? "";
		}

		public string PortJadServString
		{
			get { return _port; }
			set
			{
				if (!CheckPropertyChanged("PortJadServString", ref _port, ref value))
				{
					return;
				}

				NetworkServer.Instance.PortJadServString = _port;
				StatusServerForm.Instance.NetworkStringJadServPort = _port;

				RaiseEventPropertyChanged("PortJadServString");
			}
		}

		public string AppServersString
		{
			get { return _appServers; }
			set
			{
				if (!CheckPropertyChanged("AppServersString", ref _appServers, ref value))
				{
					return;
				}

				NetworkServer.Instance.AppServersString = _appServers;
				StatusServerForm.Instance.AppServersString = _appServers;

				RaiseEventPropertyChanged("AppServersString");
			}
		}
	}
}
