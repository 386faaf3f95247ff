using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceProcess;

namespace BrasaTec.Common.Service
{
	/// <summary>
	/// A snapshot of one service: what the service list grid shows.
	/// </summary>
	public class ServiceControllerXValues
	{
		public string GUID { get; set; }
		public string ServiceName { get; set; }
		public ServiceControllerStatus? Status { get; set; }
		public ServiceStartModeX StartType { get; set; }
		/// <summary>The service's executable path.</summary>
		public string Path { get; set; }
	}

	/// <summary>
	/// Wraps a ServiceController for WindowsServices: keeps the last read values and raises
	/// OnChange when a refresh finds them changed.
	/// </summary>
	public class ServiceControllerX
	{
		public event Action<ServiceControllerX> OnChange;
		public readonly ServiceController ServiceController;
		public readonly bool IsMatchedService;
		public ServiceControllerXValues Current { get; private set; }

		public ServiceControllerX(ServiceController serviceController, List<string> serviceExeList)
		{
			ServiceController = serviceController;
			Current = new ServiceControllerXValues
			{
				GUID = Guid.NewGuid().ToString(),
				ServiceName = serviceController.ServiceName
			};
			ReadValues(Current);

			var exeName = System.IO.Path.GetFileName(Current.Path ?? string.Empty);
			IsMatchedService = serviceExeList != null &&
				serviceExeList.Any(exe => string.Equals(exe, exeName, StringComparison.OrdinalIgnoreCase));
		}

		void ReadValues(ServiceControllerXValues values)
		{
			ServiceControllerStatus? status;
			values.Status = ServiceUtil.TryGetServiceStatus(values.ServiceName, out status) ? status : null;
			values.StartType = ServiceUtil.GetServiceStartX(values.ServiceName);
			values.Path = ServiceUtil.GetServiceBinaryPath(values.ServiceName);
		}

		/// <summary>
		/// Reads the service again; true (and OnChange raised) when status, start mode or path changed.
		/// </summary>
		public bool UpdateStatus()
		{
			var next = new ServiceControllerXValues { GUID = Current.GUID, ServiceName = Current.ServiceName };
			ReadValues(next);
			if (next.Status == Current.Status && next.StartType == Current.StartType && next.Path == Current.Path)
				return false;
			Current = next;
			OnChange?.Invoke(this);
			return true;
		}
	}
}
