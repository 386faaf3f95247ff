/*
 * Tracks whether a Windows service named after the server node exists and what state it is in,
 * through a cached ServiceController. Update rebuilds the name, reuses or recreates the
 * controller, reads its status and sets Installed, which stamps the time. The Installed and
 * Controller getters rerun Update once that stamp is more than a second old. Any failure inside
 * Update disposes the controller and reports the service as stopped and not installed. Every
 * constructed instance, including the shared one built by the static constructor, runs Update at
 * once.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using BrasaTec.Common.Extension;

namespace BrasaTec.Common.Settings.JADE
{
	public class JADEServiceStatus
	{
		/// <summary>
		/// Update creates every new controller through this delegate, so assigning it changes how
		/// later lookups build their controller.
		/// </summary>
		internal static Func<string, ServiceController> CreateServiceControllerOperation = (name) => new ServiceController(name);

		internal static readonly JADEServiceStatus _instance;
		static JADEServiceStatus()
		{ _instance = new JADEServiceStatus(); }
		public static JADEServiceStatus Instance => _instance;

		/// <summary>
		/// This initialiser runs before the constructor's Update, which recomputes the same value
		/// through UpdateName.
		/// </summary>
		public string Name = Server.Instance.NodeName.StripToLetterOrDigit();
		internal DateTime _updated;
		internal bool _installed;
		internal ServiceController _controller;
		internal ServiceControllerStatus _status;

		public JADEServiceStatus()
		{ Update(); }

		public void Uninstall() { Update(); }
		public void Install() { Update(); }
		public void UpdateName() { Name = Server.Instance.NodeName.StripToLetterOrDigit(); }

		public bool StatusIsRunning => Status == ServiceControllerStatus.Running;
		
		public string ServiceName => _controller != null ? _controller.ServiceName : "";
		internal bool HasName => !string.IsNullOrEmpty(Name);

		public ServiceController Controller
		{
			get
			{
				// Reads within one second of the last Update return the stored controller without
				// querying the service again.
				if (DateTime.Now.Subtract(_updated) > TimeSpan.FromSeconds(1))
					Update();
				return _controller;
			}
		}

		public ServiceControllerStatus Status
		{
			get
			{
				try
				{
					// Reading Installed may itself call Update, which refreshes _status before it
					// is returned.
					return Installed ? _status : ServiceControllerStatus.Stopped;
				}
				catch (Exception)
				{
					return ServiceControllerStatus.Stopped;
				}
			}
		}

		internal void Update()
		{
			bool foundService = false;

			try
			{
				UpdateName();
				if (HasName)
				{
					// The controller is reused only while its service name still matches, ignoring
					// case. For example, "Node1" against "NODE1" keeps and refreshes it, while a
					// different name disposes it and creates a new one.
					if (_controller == null || !string.Equals(_controller.ServiceName,Name, StringComparison.OrdinalIgnoreCase))
					{
						_controller?.Dispose();  // ReSharper disable once AssignNullToNotNullAttribute
						_controller = CreateServiceControllerOperation(Name);  // InvalidOperationException, ComponentModel.Win32Exception
					}
					else
						_controller.Refresh();

					_status = _controller.Status;  // InvalidOperationException
					foundService = true;
				}
			}
			catch (InvalidOperationException)
			{
				foundService = false;
			}
			catch (Win32Exception)
			{
				foundService = false;
			}
			catch
			{
				foundService = false;
			}
			finally
			{
				// On failure the controller is released and set to null, so ServiceName returns an
				// empty string and Status reads Stopped.
				if (!foundService)
				{
					_controller?.Dispose();
					_controller = null;
					_status = ServiceControllerStatus.Stopped;
				}
				// The Installed setter stamps _updated even on failure, so a missing service is
				// not looked up again for another second.
				Installed = foundService;
			}
		}

		public void UpdateForce()
		{
			Update();
		}

		public bool Installed
		{
			get
			{
				if (DateTime.Now.Subtract(_updated) > TimeSpan.FromSeconds(1))
					Update();
				return _installed;
			}
			internal set
			{
				_updated = DateTime.Now;
				_installed = value;
			}
		}
	}
}
