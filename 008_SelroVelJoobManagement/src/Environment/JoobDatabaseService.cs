using System;

namespace SelroVel.Joob.Management.Environment
{
    /// <summary>
    /// The Joob Database Service for the environment.
    /// </summary>
    public class JoobDatabaseService : JoobBaseService
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="environment">The Joob environment the service controls.</param>
        public JoobDatabaseService(Environment environment)
            : base(environment, serviceName: "DatabaseService")
        {
            // Database and SDE admin services share this executable; only the command-line switch
            // differs.
            _executableName = "JoobDatabaseServer.exe";
        }
    }
}
