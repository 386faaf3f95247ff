using System;

namespace SelroVel.Joob.Management.Environment
{
    /// <summary>
    /// The Joob Odbc Service for the environment.
    /// </summary>
    public class JoobOdbcService : JoobBaseService
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="environment">The Joob environment the service controls.</param>
        public JoobOdbcService(Environment environment)
            : base(environment, serviceName: "JoobOdbcServer")
        {
            // The service name here follows the executable name rather than the "...Service"
            // pattern of the others.
            _executableName = "JoobOdbcServer.exe";
        }
    }
}
