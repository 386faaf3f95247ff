/*
 * Keeps a live table of all Windows services keyed by name, each wrapped in a ServiceControllerX
 * built with an optional executable list. LoadServices fills the table, then a System.Timers timer
 * calls UpdateAllServiceStatus at a fixed interval, rebuilding when the service count changes and
 * otherwise refreshing statuses. OnChange fires after a rebuild or when any refresh reports a
 * change, on the timer's thread-pool thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Timers;

namespace BrasaTec.Common.Service
{
    public class WindowsServices
    {
        /// <summary>
        /// Null after the parameterless constructor, in which case every service is refreshed
        /// instead of only matched ones.
        /// </summary>
        private readonly List<string> _serviceExeList;
        /// <summary>
        /// Name-to-wrapper table refilled in place by LoadServices and guarded by _servicesLock
        /// there and in UpdateAllServiceStatus.
        /// </summary>
        public readonly Dictionary<string, ServiceControllerX> Services;
        /// <summary>
        /// Service count at the last load, compared with ServiceUtil.GetServicesCount on each tick
        /// to detect added or removed services.
        /// </summary>
        private int _serviceCount;
        private Timer _timer;
        private readonly object _servicesLock = new object();

        public WindowsServices()
        {
            _serviceCount = 0;
            Services = Services = new Dictionary<string, ServiceControllerX>();
        }

        public WindowsServices(List<string> serviceExeList) : this()
        {
            // The list is copied, so later changes to the caller's list do not affect matching.
            _serviceExeList = new List<string>(serviceExeList);
        }

        ~WindowsServices()
        {
            if (_timer == null)
            {
                return;
            }

            _timer.Stop();
            try
            {
                _timer.Elapsed -= OnTimedEvent;
            }
            catch { /* ignored */ }
        }

        public event Action OnChange;

        public void NotifyStateChanged() => OnChange?.Invoke();

        /// <summary>
        /// The timer and its handler are created only once; later calls only change the interval
        /// and restart, so the handler is never attached twice.
        /// </summary>
        public void StartUpdateTimer(int interval = 1000)
        {
            if (_timer == null)
            {
                _timer = new Timer();
                _timer.Elapsed += OnTimedEvent;
            }

            _timer.Interval = interval;
            _timer.AutoReset = true;
            _timer.Start();
        }

        public void StopUpdateTimer()
        {
            // Requires a prior StartUpdateTimer call, because _timer is created there.
            _timer.Stop();
        }

        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            UpdateAllServiceStatus(); // for auto-update of status
        }

        public void LoadServices()
        {
            lock (_servicesLock)
            {
                // Clearing and refilling under the lock keeps UpdateAllServiceStatus from walking
                // a half-built table.
                Services.Clear();
                var controllers = ServiceController.GetServices();

                _serviceCount = controllers.Length;
                foreach (var controller in controllers)
                {
                    Services.Add(controller.ServiceName, new ServiceControllerX(controller, _serviceExeList));
                }
            }

            // When called from UpdateAllServiceStatus this still runs under the outer lock, which
            // the same thread may re-enter.
            NotifyStateChanged();
        }

        public void UpdateServiceStatus(string serviceName)
        {
            // Throws KeyNotFoundException for a name not in the table, e.g. before LoadServices or
            // after the service was removed.
            Services[serviceName].UpdateStatus();
        }

        public void UpdateAllServiceStatus()
        {
            var isUpdated = false;
            lock (_servicesLock)
            {
                // A changed count means services were installed or removed, so the whole table is
                // rebuilt and LoadServices raises OnChange itself; no status refresh follows on
                // this tick.
                if (_serviceCount != ServiceUtil.GetServicesCount())
                {
                    LoadServices();
                    return;
                }

                // With an executable list, only services flagged by IsMatchedService are
                // refreshed; UpdateStatus results are OR'd, so one change is enough to raise
                // OnChange.
                if (_serviceExeList?.Count > 0)
                {
                    foreach (var item in Services.Where(x => x.Value.IsMatchedService))
                    {
                        isUpdated |= item.Value.UpdateStatus();
                    }
                }
                else
                {
                    foreach (var item in Services)
                    {
                        isUpdated |= item.Value.UpdateStatus();
                    }
                }
            }

            // Raised after the lock is released, so handlers can call back into this class without
            // holding it.
            if (isUpdated) { NotifyStateChanged(); }
        }
    }
}
