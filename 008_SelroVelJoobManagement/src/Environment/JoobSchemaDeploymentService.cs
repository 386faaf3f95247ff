using System;

namespace SelroVel.Joob.Management.Environment
{
    /// <summary>
    /// The Joob Schema Deployment Service for the environment.
    /// </summary>
    public class JoobSchemaDeploymentService : JoobBaseService
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="environment">The Joob environment the service controls.</param>
        public JoobSchemaDeploymentService(Environment environment)
            : base(environment, serviceName: "SchemaDeploymentService")
        {
            _executableName = "JoobManagementServer.exe";
            // The switch is passed to InstallUtil ahead of the executable name to select this
            // service role.
            CommandLine = new[] { "/schemaDeploymentServiceUrl" };
        }
    }
}
