/*
 * Tracks whether a Windows service named after the server node is installed and what state it is
 * in, caching the answer for one second. The Installed and Controller getters call Update when the
 * last refresh is more than a second old. Update rebuilds the ServiceController, reads its status
 * and stamps the time through the Installed setter. Status and StatusIsRunning return the status
 * captured at that refresh.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using BrasaTec.Common.Extension;

namespace BrasaTec.Common.Settings.JADE
{
    public class JADEServiceStatus
    {
        private static readonly JADEServiceStatus _instance = new JADEServiceStatus();

        public static JADEServiceStatus Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The field initialiser runs before the constructor, but Update recomputes Name anyway, so
        /// a changed node name is picked up on the next refresh.
        /// </summary>
        public string Name = Server.Instance.NodeName.StripToLetterOrDigit();

        DateTime _updated;
        bool _installed;
        ServiceController _controller;
        ServiceControllerStatus _status;

        public JADEServiceStatus()
        {
            Update();
        }

        /// <summary>
        /// Install and Uninstall only refresh the cached state; neither changes the service.
        /// </summary>
        public void Uninstall()
        {
            Update();
        }

        public void Install()
        {
            Update();
        }

        public void UpdateName()
        {
            Name = Server.Instance.NodeName.StripToLetterOrDigit();
        }

        public bool StatusIsRunning
        {
            get
            {
                return Status == ServiceControllerStatus.Running;
            }
        }

        public string ServiceName
        {
            // Reads the cached controller without triggering a refresh.
            get { return _controller != null ? _controller.ServiceName : string.Empty; }
        }

        private bool HasName
        {
            get
            {
                return !string.IsNullOrEmpty(Name);
            }
        }

        public ServiceController Controller
        {
            get
            {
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
                    // Reading Installed may refresh _status; a service that is not installed is
                    // reported as Stopped.
                    if (Installed)
                        return _status;
                }
                catch (Exception)
                {
                    return ServiceControllerStatus.Stopped;
                }

                return ServiceControllerStatus.Stopped;
            }
        }

        private void Update()
        {
            var serviceInstalled = false;
            try
            {
                UpdateName();

                // Returning here still runs finally, which clears the controller and marks the
                // service as not installed.
                if (!HasName)
                    return;

                _controller = new ServiceController(Name);
                // Reading Status for a service that does not exist throws
                // InvalidOperationException, which is how absence is detected.
                _status = _controller.Status;
                serviceInstalled = true;
            }
            catch (InvalidOperationException)
            {
                serviceInstalled = false;
            }
            catch (Win32Exception)
            {
                serviceInstalled = false;
            }
            catch
            {
                serviceInstalled = false;
            }
            finally
            {
                if(!serviceInstalled)
                {
                    _controller = null;
                    _status = ServiceControllerStatus.Stopped;
                }
                // Setting Installed stamps _updated, restarting the one-second cache window on
                // success and failure alike.
                Installed = serviceInstalled;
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
            private set
            {
                _updated = DateTime.Now;
                _installed = value;
            }
        }
    }
}
