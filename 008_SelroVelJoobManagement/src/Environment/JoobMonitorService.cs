using System;

namespace SelroVel.Joob.Management.Environment
{
    /// <summary>
    /// The Joob Monitor Service for the environment.
    /// </summary>
    public class JoobMonitorService : JoobBaseService
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="environment">The Joob environment the service controls.</param>
        public JoobMonitorService(Environment environment)
            : base(environment, serviceName: "MonitorService")
        {
            // Monitor and schema deployment services share this executable; the switch selects the
            // role.
            _executableName = "JoobManagementServer.exe";
            // The switch is passed to InstallUtil ahead of the executable name.
            CommandLine = new[] { "/monitorServiceUrl" };
        }
    }
}
