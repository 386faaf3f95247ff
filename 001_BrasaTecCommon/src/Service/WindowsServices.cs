/*
 * Keeps a dictionary of ServiceControllerX wrappers, keyed by name, for all installed services,
 * and raises OnChange when the list is reloaded or any polled status changes. StartUpdateTimer
 * starts a System.Timers timer whose ticks call UpdateAllServiceStatus on thread-pool threads.
 * Each tick reloads everything when ServiceUtil.GetServicesCount differs from the count at the
 * last load; otherwise it refreshes either the entries matched against the executable list given
 * to the constructor or, when there is no list, every entry. _servicesLock serializes reloads and
 * refreshes, and OnChange handlers run on whichever thread made the change.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;

using TimersTimer = System.Timers.Timer;

using SystemTimersElapsedEventArgs = System.Timers.ElapsedEventArgs;
using SystemTimersElapsedEventHandler = System.Timers.ElapsedEventHandler;

#endregion

namespace BrasaTec.Common.Service
{
	public class WindowsServices
	{
		public event Action OnChange;
		public readonly Dictionary<string, ServiceControllerX> Services;
		/// <summary>
		/// The count from the last LoadServices, compared on each tick with a fresh count to detect
		/// installs and removals.
		/// </summary>
		internal int _serviceCount;
		internal TimersTimer _timer;
		/// <summary>
		/// Null when the parameterless constructor is used; it is passed to every
		/// ServiceControllerX and, when non-empty, limits polling to matched entries.
		/// </summary>
		internal readonly List<string> _serviceExeList;
		/// <summary>
		/// Guards Services during reloads and polling; Monitor is re-entrant, so
		/// UpdateAllServiceStatus can call LoadServices while holding it.
		/// </summary>
		private readonly object _servicesLock = new object();

		public WindowsServices()
		{
			_serviceCount = 0;
			Services = Services = new Dictionary<string, ServiceControllerX>();
		}

		/// <summary>
		/// Copies the list, so later changes by the caller do not affect matching.
		/// </summary>
		public WindowsServices(List<string> serviceExeList) : this() =>
			_serviceExeList = new List<string>(serviceExeList);

		~WindowsServices()
		{
			// Stops the timer and unhooks the handler when this object is finalized.
			if (_timer != null)
			{
				_timer.Stop();
				try
				{
					_timer.Elapsed -= OnTimedEvent;
				}
				catch
				{
					// ignored
				}
			}
		}

		public void NotifyStateChanged()
		{
			#pragma warning disable IDE1005
			OnChange?.Invoke();
			#pragma warning restore IDE1005
		}

		/// <summary>
		/// The handler is attached only once, so a repeat call just changes the interval and
		/// restarts the timer. With AutoReset, ticks can overlap when an update takes longer than
		/// the interval, and the lock makes them run one after another.
		/// </summary>
		public void StartUpdateTimer(int interval = 1000)
		{
			if (_timer == null)
			{
				_timer = new TimersTimer();
				_timer.Elapsed += OnTimedEvent;
			}

			_timer.Interval = interval;
			_timer.AutoReset = true;
			_timer.Start();
		}

		public void StopUpdateTimer()
		{
			_timer?.Stop();
		}

		internal void OnTimedEvent(object sender, SystemTimersElapsedEventArgs e) => UpdateAllServiceStatus();

		public void LoadServices()
		{
			lock (_servicesLock)
			{
				// Existing controllers are disposed before the dictionary is cleared.
				foreach (KeyValuePair<string, ServiceControllerX> serviceControllerx in Services)
					serviceControllerx.Value?.ServiceController?.Dispose();
				Services.Clear();

				// Mono has no service list (GetServices): it lists none there.
				ServiceController[] serviceControllers = Machine.Arch.IsRunningOnMono ? new ServiceController[0] : ServiceController.GetServices();
				_serviceCount = serviceControllers.Length;

				foreach (ServiceController svc in serviceControllers)
					Services.Add(svc.ServiceName, new ServiceControllerX(svc, _serviceExeList));
			}
			NotifyStateChanged();
		}

		/// <summary>
		/// Takes no lock and does not check the key, so an unknown name throws
		/// KeyNotFoundException.
		/// </summary>
		public void UpdateServiceStatus(string serviceName) =>	Services[serviceName].UpdateStatus();

		public void UpdateAllServiceStatus()
		{
			bool updated = false;
			lock (_servicesLock)
			{
				// A changed count means the dictionary no longer matches the machine, so a full
				// reload replaces the per-entry refresh. LoadServices raises OnChange itself,
				// which is why the method returns straight after it.
				if (_serviceCount != ServiceUtil.GetServicesCount())
				{
					LoadServices();
					return;
				}

				if ((_serviceExeList != null) && (_serviceExeList.Count > 0))
				{
					// |= still runs every UpdateStatus call; a short-circuit || would skip the
					// remaining entries after the first change.
					foreach (KeyValuePair<string, ServiceControllerX> serviceControllerx in Services.Where(x => x.Value.IsMatchedService))
						updated |= serviceControllerx.Value.UpdateStatus();
				}
				else
				{
					foreach (KeyValuePair<string, ServiceControllerX> serviceControllerx in Services)
						updated |= serviceControllerx.Value.UpdateStatus();
				}
			}
			// OnChange is raised after the lock is released, at most once per tick.
			if (updated)
				NotifyStateChanged();
		}
	}
}
