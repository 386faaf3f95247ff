using System;
using SelroVel.Joob.Internals.Utility;

namespace SelroVel.Joob.Management.Environment
{
    /// <summary>
    /// A Joob environment of this machine, named "[host/]environmentId[-instanceName]". The services
    /// of the environment are registered under Software\SelroVel\JADE\&lt;version&gt;\Environment\&lt;id&gt;,
    /// the keys RegisteredEnvironment reads.
    /// </summary>
    public class Environment
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The environment name, "[host/]environmentId[-instanceName]".</param>
        /// <param name="installation">The installation running the services; by default the one the environment is registered in.</param>
        public Environment(string name, Installation installation = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }
            Name = name;
            string id = name.Substring(name.IndexOf('/') + 1);
            int dash = id.IndexOf('-');
            EnvironmentId = dash < 0 ? id : id.Substring(0, dash);
            InstanceName = dash < 0 ? null : id.Substring(dash + 1);
            RegisteredEnvironment = RegisteredSoftware.GetEnvironment(name);
            Installation = installation ?? (RegisteredEnvironment == null ? null : new Installation(RegisteredEnvironment.InstallationDirectory() ?? RegisteredEnvironment.DefaultInstallationDirectory()));
        }

        /// <summary>
        /// The name the environment was opened with.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The environment id (the registry key of the environment).
        /// </summary>
        public string EnvironmentId { get; private set; }

        /// <summary>
        /// The instance name, null for the default instance.
        /// </summary>
        public string InstanceName { get; private set; }

        /// <summary>
        /// The installation whose executables run the services.
        /// </summary>
        public Installation Installation { get; private set; }

        /// <summary>
        /// The registry entry of the environment, null when it is not registered.
        /// </summary>
        internal RegisteredEnvironment RegisteredEnvironment { get; private set; }
    }
}
