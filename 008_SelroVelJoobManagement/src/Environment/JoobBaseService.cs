using System;
using System.ServiceProcess;
using System.Security;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Internals.Utility;

namespace SelroVel.Joob.Management.Environment
{
    /// <summary>
    /// Base class for Joob services.
    /// </summary>
    public abstract class JoobBaseService
    {
        protected string _executableName;
        protected string[] _commandLine;
        /// <summary>
        /// The Joob environment controlling this service.
        /// </summary>
        public Environment Environment { get; protected set; }
        /// <summary>
        /// The name of the service.
        /// </summary>
        public string ServiceName { get; protected set; }
        /// <summary>
        /// The result from running the Install / Unistall command, a non-zero value indicates an error.
        /// </summary>
        public int InstallerResult { get; protected set; }
        /// <summary>
        /// The std output from running the Install / Unistall command, this will include detailed information from the command.
        /// </summary>
        public string InstallerStdout { get; protected set; }
        /// <summary>
        /// The std error output from running the Install / Unistall command, this will include detailed information from the command.
        /// </summary>
        public string InstallerStderr { get; protected set; }

        /// <summary>
        /// Command line to be used for the service launch.
        /// </summary>
        public string[] CommandLine
        {
            get
            {
                return _commandLine;
            }
            internal set
            {
                _commandLine = value;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="environment">The Joob environment the services are controlling.</param>
        /// <param name="serviceName">The short name of the servive.</param>
        protected JoobBaseService(Environment environment, string serviceName)
        {
            this.Environment = environment;
            ServiceName = serviceName;
        }

        /// <summary>
        /// Indicates whether the service is installed as a Windows NT Service.
        /// </summary>
        /// <returns>True if the service is installed.</returns>
        public bool IsInstalled()
        {
            return CheckServiceInstalled();
        }

        /// <summary>
        /// Installs the service.
        /// </summary>
        /// <returns>True if the service was installed.</returns>
        public bool Install()
        {
            return RunInstallUtil(isInstall: true) == 0;
        }

        /// <summary>
        /// Indicates whether the service has been started.
        /// </summary>
        /// <returns>True if the service has been started.</returns>
        [SecuritySafeCritical]
        public bool IsRunning()
        {
            return CheckServiceState(ServiceControllerStatus.Running);
        }

        /// <summary>
        /// Starts the service.
        /// </summary>
        /// <param name="waitTimeout">Time to wait for the service to execute the start action.</param>
        /// <returns>True if the service was started.</returns>
        [SecuritySafeCritical]
        public bool Start(TimeSpan waitTimeout)
        {
            return ChangeServiceState(ServiceControllerStatus.Running, waitTimeout);
        }

        /// <summary>
        /// Indicates whether the service has been paused.
        /// </summary>
        /// <returns>True if the service has been paused.</returns>
        [SecuritySafeCritical]
        public bool IsPaused()
        {
            return CheckServiceState(ServiceControllerStatus.Paused);
        }

        /// <summary>
        /// Pauses the service.
        /// </summary>
        /// <param name="waitTimeout">Time to wait for the service to execute the pause action.</param>
        /// <returns>True if the service was paused.</returns>
        [SecuritySafeCritical]
        public bool Pause(TimeSpan waitTimeout)
        {
            return ChangeServiceState(ServiceControllerStatus.Paused, waitTimeout);
        }

        /// <summary>
        /// Continues the paused service.
        /// </summary>
        /// <param name="waitTimeout">Time to wait for the service to execute the continue action.</param>
        /// <returns>True if the service continued.</returns>
        [SecuritySafeCritical]
        public bool Continue(TimeSpan waitTimeout)
        {
            // Continue shares Start's target state; ChangeServiceState picks Continue over Start
            // from the current Paused status.
            return ChangeServiceState(ServiceControllerStatus.Running, waitTimeout);
        }

        /// <summary>
        /// Indicates whether the service has been stopped.
        /// </summary>
        /// <returns>True if the service has been stopped.</returns>
        [SecuritySafeCritical]
        public bool IsStopped()
        {
            return CheckServiceState(ServiceControllerStatus.Stopped);
        }

        /// <summary>
        /// Stops the service.
        /// </summary>
        /// <param name="waitTimeout">Time to wait for the service to execute the stop action.</param>
        /// <returns>True of the service is stopped.</returns>
        [SecuritySafeCritical]
        public bool Stop(TimeSpan waitTimeout)
        {
            return ChangeServiceState(ServiceControllerStatus.Stopped, waitTimeout);
        }

        /// <summary>
        /// Removes / uninstalls the service.
        /// </summary>
        /// <returns>True if the service is not installed.</returns>
        public bool Remove()
        {
            // Removing a service that is not installed counts as success and launches nothing.
            if (!IsInstalled())
            {
                return true;
            }

            return RunInstallUtil(isInstall: false) == 0;
        }

        /// <summary>
        /// Runs the InstallUtil command for the service.
        /// </summary>
        /// <param name="isInstall">True if the command is being used to install the service, false if it is being used to uninstall it.</param>
        /// <returns>The return code from the InstallUtil command.</returns>
        [SecuritySafeCritical]
        protected int RunInstallUtil(bool isInstall)
        {
            // The array is sized for the optional "/u", environment and instance switches plus the
            // executable name, so four extra slots always fit; unused trailing slots stay null.
            string[] installUtilCommandLine = new string[_commandLine == null ? 4 : _commandLine.Length + 4];
            int index = 0;
            if (!isInstall)
            {
                // "/u" must come first so InstallUtil treats the whole run as an uninstall.
                installUtilCommandLine[index++] = "/u";
            }
            // An empty environment id adds no switch, leaving its slot null at the end of the
            // array.
            if (!String.IsNullOrEmpty(Environment.EnvironmentId))
            {
                installUtilCommandLine[index++] = String.Format(@"/joobEnvironment={0}", Environment.EnvironmentId);
            }
            // Unlike the environment id, a whitespace-only instance name is also skipped.
            if (!String.IsNullOrWhiteSpace(Environment.InstanceName))
            {
                installUtilCommandLine[index++] = String.Format(@"/instanceName={0}", Environment.InstanceName);
            }
            if (_commandLine != null)
            {
                foreach (string argument in _commandLine)
                {
                    installUtilCommandLine[index++] = argument;
                }
            }
            // The executable name always goes after every switch, as InstallUtil expects the
            // assembly after its options.
            installUtilCommandLine[index++] = _executableName;
            using (ProcessLauncher launcher = new ProcessLauncher(@"C:\Windows\Microsoft.NET\Framework64\v4.0.30319\InstallUtil.exe", installUtilCommandLine))
            {
                // The working directory is the installation directory, so the bare executable name
                // resolves there.
                launcher.WorkingDirectory = Environment.Installation.Directory.FullName;
                launcher.OutputReceived += OnProcessOutputReceived;
                // Output events fire while the process runs and append to InstallerStdout and
                // InstallerStderr; these are never cleared, so repeated runs accumulate text.
                InstallerResult = launcher.Run();
            }
            return InstallerResult;
        }

        /// <summary>
        /// Event handler for process output.
        /// </summary>
        /// <param name="sender">The object sending the message.</param>
        /// <param name="args">Output data.</param>
        [SecuritySafeCritical]
        protected void OnProcessOutputReceived(object sender, ProcessOutputEventArgs args)
        {
            // Only output raised by a ProcessLauncher with non-null data is kept.
            if (sender is ProcessLauncher && args != null)
            {
                if (args.Error)
                {
                    InstallerStderr += args.Data;
                }
                else
                {
                    InstallerStdout += args.Data;
                }
            }
        }

        /// <summary>
        /// Wrapper to start the service.
        /// </summary>
        /// <param name="controller">The service controller.</param>
        [SecuritySafeCritical]
        private static void ControllerStart(ServiceController controller)
        {
            controller.Start();
        }

        /// <summary>
        /// Wrapper to pause the service.
        /// </summary>
        /// <param name="controller">The service controller.</param>
        [SecuritySafeCritical]
        private static void ControllerPause(ServiceController controller)
        {
            controller.Pause();
        }

        /// <summary>
        /// Wrapper to continue the service.
        /// </summary>
        /// <param name="controller">The service controller.</param>
        [SecuritySafeCritical]
        private static void ControllerContinue(ServiceController controller)
        {
            controller.Continue();
        }

        /// <summary>
        /// Wrapper to stop the service.
        /// </summary>
        /// <param name="controller">The service controller.</param>
        [SecuritySafeCritical]
        private static void ControllerStop(ServiceController controller)
        {
            controller.Stop();
        }

        /// <summary>
        /// Changes the service state.
        /// </summary>
        /// <param name="desiredState">The desired state.</param>
        /// <param name="waitTimeout">Time to wait for the service to acknowledge the control action.</param>
        /// <returns>True if the service is changed to the desired state.</returns>
        [SecuritySafeCritical]
        protected bool ChangeServiceState(ServiceControllerStatus desiredState, TimeSpan waitTimeout)
        {
            // A null controller means the service is not registered, so no state change is
            // possible.
            var controller = GetServiceController();
            if (controller == null)
            {
                return false;
            }
            // Refresh first so the status check below does not use stale data.
            controller.Refresh();
            // Already being in the desired state counts as success, so repeated calls are
            // harmless.
            if (controller.Status == desiredState)
            {
                return true;
            }
            Action<ServiceController> serviceAction;
            ServiceControllerStatus allowedStatus1;
            ServiceControllerStatus allowedStatus2;
            ServiceControllerStatus pendingState1;
            ServiceControllerStatus pendingState2;
            switch(desiredState)
            {
                case ServiceControllerStatus.Running:
                    allowedStatus1 = ServiceControllerStatus.Paused;
                    allowedStatus2 = ServiceControllerStatus.Stopped;
                    pendingState1 = ServiceControllerStatus.StartPending;
                    pendingState2 = ServiceControllerStatus.ContinuePending;
                    // Running is reached by Start from Stopped or by Continue from Paused; any
                    // other current status, such as a pending state, throws instead of returning
                    // false.
                    if (controller.Status == ServiceControllerStatus.Stopped)
                    {
                        serviceAction = ControllerStart;
                    }
                    else if (controller.Status == ServiceControllerStatus.Paused)
                    {
                        serviceAction = ControllerContinue;
                    }
                    else
                    {
                        throw new ArgumentException(String.Format("Service in unexpected state '{0}', expecting one of 'Stopped', or 'Paused'", controller.Status.ToString()), "desiredState");
                    }
                    break;
                case ServiceControllerStatus.Paused:
                    // A service that cannot pause returns false rather than throwing.
                    if (!controller.CanPauseAndContinue)
                    {
                        return false;
                    }
                    allowedStatus1 = ServiceControllerStatus.Running;
                    // Both allowed and both pending slots hold the same value when only one source
                    // state applies.
                    allowedStatus2 = ServiceControllerStatus.Running;
                    pendingState1 = ServiceControllerStatus.PausePending;
                    pendingState2 = ServiceControllerStatus.PausePending;
                    serviceAction = ControllerPause;
                    break;
                case ServiceControllerStatus.Stopped:
                    if (!controller.CanStop)
                    {
                        return false;
                    }
                    allowedStatus1 = ServiceControllerStatus.Running;
                    allowedStatus2 = ServiceControllerStatus.Paused;
                    pendingState1 = ServiceControllerStatus.StopPending;
                    pendingState2 = ServiceControllerStatus.StopPending;
                    serviceAction = ControllerStop;
                    break;
                default:
                    throw new ArgumentException(String.Format("Unknown desiredState '{0}', expecting one of 'Running', 'Paused', or 'Stopped'", desiredState.ToString()), "desiredState");
            }
            // Guards transitions from states outside the allowed pair, such as stopping a service
            // that is still StartPending.
            if (controller.Status != allowedStatus1 && controller.Status != allowedStatus2)
            {
                return false;
            }
            serviceAction(controller);
            // The deadline uses local time, so a clock change during the wait can shorten or
            // lengthen it.
            DateTime endTime = DateTime.Now + waitTimeout;
            do
            {
                // Polls every 500 ms; a 2-second timeout gives about four checks, and at least one
                // check runs even with a zero timeout.
                System.Threading.Thread.Sleep(millisecondsTimeout: 500);
                controller.Refresh();
                if (controller.Status == desiredState)
                {
                    return true;
                }
                // Any status that is neither the target nor an expected pending state ends the
                // wait early as a failure.
                if (controller.Status != pendingState1 && controller.Status != pendingState2)
                {
                    break;
                }
            }
            while (DateTime.Now < endTime);
            return false;
        }

        /// <summary>
        /// Internal method to check is the service is installed.
        /// </summary>
        /// <returns>True if the service is installed.</returns>
        [SecuritySafeCritical]
        protected bool CheckServiceInstalled()
        {
            // No registered environment means the service cannot be installed, so this returns
            // false instead of throwing.
            RegisteredEnvironment registeredEnvironment = Environment.RegisteredEnvironment;
            if (registeredEnvironment == null)
            {
                return false;
            }
            return !String.IsNullOrEmpty(registeredEnvironment.GetNTServiceName(ServiceName));
        }

        /// <summary>
        /// Internal method to check services state.
        /// </summary>
        /// <param name="desiredState">The desired state for the service.</param>
        /// <returns>True if the service is in the desired state.</returns>
        [SecuritySafeCritical]
        protected bool CheckServiceState(ServiceControllerStatus desiredState)
        {
            ServiceController controller = GetServiceController();
            return controller != null && controller.Status == desiredState;
        }

        /// <summary>
        /// Gets the ServiceController for the service controlled by the Joob environment.
        /// </summary>
        /// <returns>The ServiceController for the service.</returns>
        [SecuritySafeCritical]
        protected ServiceController GetServiceController()
        {
            // Unlike CheckServiceInstalled, a missing registered environment throws here, so state
            // queries on an unknown environment raise ArgumentException.
            RegisteredEnvironment registeredEnvironment = Environment.RegisteredEnvironment;
            if (registeredEnvironment == null)
            {
                throw new ArgumentException($"Environment name '{Environment.Name}' does not exists", "environmentName");
            }
            string serviceName = registeredEnvironment.GetNTServiceName(ServiceName);
            if (!String.IsNullOrEmpty(serviceName))
            {
                // The controller targets the environment's host, so services on a remote machine
                // are controlled too.
                return new ServiceController(name: serviceName, machineName: registeredEnvironment.HostName);
            }
            return null;
        }
    }
}
