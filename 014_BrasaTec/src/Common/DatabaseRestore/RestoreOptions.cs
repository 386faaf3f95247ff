namespace BrasaTec.Common.DatabaseRestore
{
    /// <summary>
    /// Choices for one restore run. Each RestoreType field decides how one group of files is taken
    /// from the backup.
    /// </summary>
    public class RestoreOptions
    {
        /// <summary>
        ///     Stop the service from running
        /// </summary>
        public bool StopService;

        /// <summary>
        ///     Restore from the backup folder
        /// </summary>
        public RestoreType RestoreINIJade;

        /// <summary>
        ///     Restore from the backup folder
        /// </summary>
        public RestoreType RestoreINISSi;

        /// <summary>
        ///     Restore from the backup folder
        /// </summary>
        public RestoreType RestoreXMLWeb;

        /// <summary>
        ///     Restore from the backup folder
        /// </summary>
        public RestoreType RestoreXMLODBC;

        /// <summary>
        ///     Restore from the backup folder
        /// </summary>
        public RestoreType RestoreIcons;

        /// <summary>
        ///     Mark the system as a demo system so we dont run schedule tasks
        /// </summary>
        public bool MakeDemo;

        /// <summary>
        ///     Set Syncing DB Service to Secondary
        /// </summary>
        public bool SDSSecondary;

        /// <summary>
        ///     Start the service exe just after the setup has completed
        /// </summary>
        public bool StartServerExe;

        /// <summary>
        ///     Install the service windows client as a service
        /// </summary>
        public bool InstallService;

        /// <summary>
        ///     Start the service on as a service as an option
        /// </summary>
        public bool StartService;
    }
}
