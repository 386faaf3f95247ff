using System;

namespace SelroVel.Joob.Management.Environment
{
    /// <summary>
    /// The Joob Sde Admin Service for the environment.
    /// </summary>
    public class JoobSDEAdminService : JoobBaseService
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="environment">The Joob environment the service controls.</param>
        public JoobSDEAdminService(Environment environment)
            : base(environment, serviceName: "SDEAdminService")
        {
            _executableName = "JoobDatabaseServer.exe";
            // This switch distinguishes the SDE admin service from the database service, which
            // uses the same executable.
            CommandLine = new[] { "/sdeAdminServiceUrl" };
        }
    }
}
