using SelroVel.Joob.Client;
using SelroVel.Joob.Internals.Utility;
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Text;
using SelroVel.Joob.Interop;
using System.Security;

namespace SelroVel.Joob.Internals
{
	/// <summary>
	/// Conversions between the engine's packed long values and .NET types, plus the name and path
	/// checks used before anything reaches the engine.
	/// </summary>
	static class Helpers
	{
		#region Public members

		/// <summary>
		/// This treats the incoming long as though it represents a time span
		/// </summary>
		/// <param name="timeStampInterval">The incoming value that represents a time span</param>
		/// <returns>The time span, as a C# TimeSpan structure</returns>
		internal static TimeSpan Long2TimeSpan(long timeStampInterval)
		{
			// The incoming long is a count of milliseconds. For example, 90,061,001 splits into 1
			// day, 1 hour, 1 minute, 1 second and 1 millisecond.
			const long msPerDay = 1000L * 3600L * 24L;
			const long msPerHour = 1000L * 3600L;
			const long msPerMinute = 1000L * 60L;
			const long msPerSecond = 1000L;

			// C# remainders keep the sign of the dividend, so for a negative input every component
			// comes out zero or negative. For example, -1500 gives seconds -1 and milliseconds
			// -500, which the TimeSpan constructor adds up to -1.5 seconds.
			int days=(int)(timeStampInterval / msPerDay);
			int hours=(int)((timeStampInterval % msPerDay)/msPerHour);
			// The cast applies to the remainder before the division. A remainder below one hour
			// always fits in an int.
			int minutes=(int)((timeStampInterval % msPerDay)%msPerHour)/((int)msPerMinute);
			int seconds=(int)(((timeStampInterval % msPerDay)%msPerHour)%msPerMinute)/((int)msPerSecond);
			int milliseconds=(int)(((timeStampInterval % msPerDay)%msPerHour)%msPerMinute%msPerSecond);

			return new TimeSpan(days, hours, minutes, seconds, milliseconds);
		}

		/// <summary>
		/// The high 32 bits carry the date, and any time part their conversion yields is dropped.
		/// The low 32 bits are milliseconds since midnight, so a low half of 3,723,000 gives
		/// 01:02:03.
		/// </summary>
		internal static DateTime Long2DateTime(long timeStamp)
		{
			uint high=(uint)((timeStamp >> 32) & 0xFFFFFFFF);
			var dt=high.ToDateTime().Date; // Drop HH:MM:SS
			uint low=(uint)(timeStamp & 0xFFFFFFFF);
			return dt.AddMilliseconds(low); // Add HH:MM:SS back in as milliseconds
		}

		/// <summary>
		/// x comes from the upper 32 bits and y from the lower. Both are reinterpreted as signed
		/// under unchecked arithmetic, so a low half of 0xFFFFFFFF gives y = -1.
		/// </summary>
		internal static Point Long2Point(long point)
		{
			int xHigh=(int)((point >> 32) & 0xFFFFFFFF);
			int yLow=(int)(point & 0xFFFFFFFF);
			return new Point(xHigh, yLow);
		}

		/// <summary>
		/// Inverse of Long2TimeSpan. Ticks below one millisecond are dropped, and 1.5 days gives
		/// 129,600,000. The components of a negative span all carry its sign, so the round trip
		/// holds.
		/// </summary>
		internal static long TimeSpan2Long(TimeSpan ts)
		{
			return (((((((long)ts.Days * 24L)+ts.Hours) * 60L)+ts.Minutes) * 60L)+ts.Seconds) * 1000L + ts.Milliseconds;
		}

		/// <summary>
		/// Gets the message text for a given message number. If the message text cannot be located
		/// a standardized failure string is returned.
		/// </summary>
		/// <param name="msgNumber">The message number to be interpreted</param>
		/// <returns>The message text - should the text not be available a base string returned.</returns>
		internal static string GetMessageText(int msgNumber)
		{
            // The managed table is tried first; the native lookup runs only when it yields null or
            // empty text.
            string messageText=JoobJomException.GetMessageText(msgNumber);

			if(string.IsNullOrEmpty(messageText))
			{
				var msgBuff = new StringBuilder(1024);

				// The capacity passes through ushort, so the buffer must stay at or below 65535
				// characters to reach the native call unchanged.
				JomutilNativeMethods.jomGetMessageText(msgNumber, msgBuff, (uint)(ushort)msgBuff.Capacity);

				messageText=msgBuff.ToString();
			}

			return messageText;
		}

        /// <summary>
        /// Verify the data source and return various server mode and choose the server mode to run.
        /// </summary>
        /// <param name="dataSource">Full path to the full dataSource.</param>
        /// <param name="configFile">Full path to the configuration file.</param>
        /// <param name="isSingleUser">To know that server mode is multi user or single user.</param>
        /// <param name="serverSide">True if connecting to a local database</param>
        /// <param name="serverMode">Out value for the server mode. (isSingleUser value)</param>
        /// <param name="dbPath">Out value for the database path. Full dataSource is split up into a database path which is server specific (the data source without the interim component). This is intended to be supplied to jadS1 (single user),jadS (using TCP/IP) and others. </param>
        /// <param name="schemeAndServer">Out value for tcpip://hostname[:portNo or :port]/environmentUuid[/serverUuid]</param>
        /// <returns>Returns true if dataSource is matching with the configuration file.</returns>
        internal static bool TryVerifyDataSource(string dataSource, string configFile, bool isSingleUser, bool serverSide,
			out string serverMode, out string dbPath, out string schemeAndServer)
		{
			// Convenience overload for callers that do not need the parsed environment and server
			// GUIDs.
			Guid serverUuid, environmentUuid;
			return TryVerifyDataSource(dataSource, configFile, isSingleUser, serverSide,
				out serverMode, out dbPath, out serverUuid, out environmentUuid, out schemeAndServer);
		}

		/// <summary>
		/// Verify the data source and return various server mode and choose the server mode to run.
		/// </summary>
		/// <param name="dataSource">Full path to the full dataSource.</param>
		/// <param name="configFile">Full path to the configuration file.</param>
		/// <param name="isSingleUser">To know that server mode is multi user or single user.</param>
		/// <param name="serverSide">True if connecting to a local database</param>
		/// <param name="serverMode">Out value for the server mode. (isSingleUser value)</param>
		/// <param name="dbPath">Out value for the database path. Full dataSource is split up into a database path which is server specific (the data source without the interim component). This is intended to be supplied to jadS1 (single user),jadS (using TCP/IP) and others. </param>
		/// <param name="serverUuid">Out value for the schema file Uuid.</param>
		/// <param name="environmentUuid">Out value for the environment Uuid</param>
		/// <param name="schemeAndServer">Out value for tcpip://hostname</param>
		/// <returns>Returns true if dataSource is matching with the configuration file.</returns>
		internal static bool TryVerifyDataSource(string dataSource, string configFile, bool isSingleUser, bool serverSide,
            out string serverMode, out string dbPath, out Guid serverUuid, out Guid environmentUuid,
            out string schemeAndServer)
		{
			// All outputs start empty. A false return from the network branch can still leave
			// schemeAndServer and dbPath partly filled.
			serverMode=string.Empty;
			dbPath=string.Empty;
			schemeAndServer=string.Empty;
			environmentUuid=Guid.Empty;
			serverUuid=Guid.Empty;

            string[] parts=dataSource.Split(new string[] { "://" }, 2, StringSplitOptions.RemoveEmptyEntries);

            if(parts.Length == 2)
            {
                string scheme=parts[0].Trim().ToLowerInvariant();
                switch(scheme)
                {
                    case "file":
                        string[] dataSourceExtensionParts=parts[1].ToLowerInvariant().Replace(@"\", @"/")
                            .Split(new string[] { "/" }, 500, StringSplitOptions.RemoveEmptyEntries);

                        dbPath=dataSourceExtensionParts.Aggregate(dbPath, (current, dirPart) => current+(current == string.Empty ? dirPart : "/"+dirPart));

                        schemeAndServer=GetSchemeAndServerViaConfigFile(configFile);
                        // isSingleUser is not consulted for the file scheme; only serverSide
                        // decides the mode.
                        serverMode=serverSide ? "multiUser" : "file://"+dbPath;
                        return true;
                    case "tcpip":
                    case "tcpipv4":
                    case "tcpipv6":
                    case "hpsm":
                    case "jadelocal":
                        // At most four pieces are kept: host, environment GUID, optional server
                        // GUID. A fourth piece holds everything after the third slash, so its
                        // presence fails the length check.
                        string[] schemeExtensionParts=parts[1].ToLowerInvariant().Split(new string[] { "/" }, 4, StringSplitOptions.RemoveEmptyEntries);
                        if(schemeExtensionParts.Length < 2 || schemeExtensionParts.Length > 3) return false;

                        schemeAndServer=scheme+"://"+schemeExtensionParts[0].Trim();
                        dbPath=schemeAndServer;

                        // Any query string is cut off the last segment before the GUID parse and
                        // appended to dbPath again after the GUIDs.
                        string[] queryParts=schemeExtensionParts[schemeExtensionParts.Length-1].Split(new string[] { "?" }, 2, StringSplitOptions.RemoveEmptyEntries);
                        if(queryParts.Length > 1)
                            schemeExtensionParts[schemeExtensionParts.Length-1]=queryParts[0];

                        if(!Guid.TryParse(schemeExtensionParts[1], out environmentUuid)) return false;
                        // Guid.ToString writes the lowercase hyphenated form, so braces or
                        // uppercase in the input do not survive into dbPath.
                        dbPath+="/"+environmentUuid.ToString();

                        if(schemeExtensionParts.Length == 3)
                        {
                            if(!Guid.TryParse(schemeExtensionParts[2], out serverUuid)) return false;
                            dbPath+="/"+serverUuid.ToString();
                        }

                        if(queryParts.Length == 2)
                            dbPath+="?"+queryParts[1];

                        // serverMode keeps the caller's original text, not the lowercased form
                        // used for dbPath.
                        serverMode=dataSource;
                        return true;
                    default:
                        return false;
                }
            }

            // Local path: lowercased, with slashes turned into backslashes and empty segments
            // dropped. A leading "\\" or "//" is therefore lost, and "//server/share" becomes
            // "server\share".
            string[] dbPaths=dataSource.ToLowerInvariant().Replace(@"/", @"\").Split(new string[] { "\\" }, 500, StringSplitOptions.RemoveEmptyEntries);
            dbPath=dbPaths.Aggregate(dbPath, (current, dirPart) => current+(current == string.Empty ? dirPart : @"\"+dirPart));

            // The configuration file is read only for a client-side connection; the mode comes
            // from isSingleUser.
            if(!serverSide) schemeAndServer=GetSchemeAndServerViaConfigFile(configFile);
            serverMode=isSingleUser ? "singleUser" : "multiUser";
            return true;
        }

        /// <summary>
		/// Delegate method for reading the schema and server via ini file.
		/// </summary>
		/// <returns>Returns the schema and server string using the configuration file.</returns>
		[SecuritySafeCritical]
		internal static string GetSchemeAndServerViaConfigFile(string configFile)
        {
            var serverNodeSpecifications=new StringBuilder(128);

            // The value is expected as comma-separated "scheme,host,port", or "scheme,path" for
            // hpsm and jadelocal. A value longer than the 128-character buffer does not fit.
            int jomResult=JomutilNativeMethods.ReadIniFile(configFile, Constants.ConfigurationSectionNameClient,
                Constants.ConfigurationKeyNameServerNodeSpecifications,
                string.Empty, serverNodeSpecifications, serverNodeSpecifications.Capacity);

            // A native read failure throws here instead of returning an empty string.
            ExceptionHelper.CheckJomResult(jomResult); 

            string server=serverNodeSpecifications.ToString();

            if(string.IsNullOrWhiteSpace(server)) return string.Empty;

            try
            {
                string[] parts=server.ToLowerInvariant().Split(new string[] { "," }, 10, StringSplitOptions.RemoveEmptyEntries);
                if(parts.Length < 2) return string.Empty;

                var uriBuilder=new UriBuilder() { Scheme=parts[0].Trim() };
                if(uriBuilder.Scheme == "hpsm" || uriBuilder.Scheme == "jadelocal")
                {
                    uriBuilder.Host="localhost";
                    uriBuilder.Path=parts[1].Trim();
                }
                else
                {
                    uriBuilder.Host=parts[1].Trim();
                    // With only scheme and host given, parts[2] throws and the catch below returns
                    // an empty string. A port that does not parse becomes 0.
                    if(!int.TryParse(parts[2].Trim(), out int portNo)) portNo=0;
                    uriBuilder.Port=portNo;
                }

                return uriBuilder.Uri.ToString();
            }
            catch(Exception)
            {
                return string.Empty;
            }
		}


		/// <summary>
		/// Pass an environment name - which may be empty or null - to ensure that it is of the correct form.
		/// </summary>
		/// <param name="environmentName"></param>
		/// <exception cref="ArgumentNullException">The supplied environment name is empty and therefore invalid</exception>
		/// <exception cref="ArgumentException">The supplied environment name contains invalid characters or is too long</exception>
		/// <remarks>This method used to be marked with a DebuggerStepThrough attribute. We now use a
		/// no-code breakpoint in the codebase instead because, in VB.NET, this attribute makes the
		/// parameters of parent methods invisible in the debugger's autos and locals windows.
		/// </remarks>
		internal static void ValidateEnvironmentName(string environmentName, string instanceName=null)
		{
            // Whitespace-only input counts as missing and raises ArgumentNullException even though
            // the argument is not null.
            if(string.IsNullOrWhiteSpace(environmentName))
            {
                throw new ArgumentNullException("environmentName", InternalsMessages.EnvironmentName_Missing);
            }

            if(environmentName.Length > 49)
            {
                throw new ArgumentException(string.Format(InternalsMessages.EnvironmentName_TooLong, environmentName, 49), "environmentName");
            }

            for(int i=0; i < environmentName.Length; i++)
            {
                // Letters, digits, space, underscore and period are allowed. A hyphen is rejected,
                // which keeps '-' free as the separator that MakeFullEnvironmentId inserts and
                // SplitFillEnvironmentName splits on. The reported position is 1-based.
                if(!char.IsLetterOrDigit(environmentName, i) && environmentName[i] != ' ' && environmentName[i] != '_' && environmentName[i] != '.')
                {
                    throw new ArgumentException(string.Format(InternalsMessages.EnvironmentName_InvalidCharacter, environmentName, i+1, environmentName[i]), "environmentName");
                }
            }

            // The instance name is checked only after the environment name passes; null is
            // accepted.
            ValidateInstanceName(instanceName);
		}

        internal static void ValidateInstanceName(string instanceName)
        {
            // A null or blank instance name means no instance, not an error.
            if(string.IsNullOrWhiteSpace(instanceName)) return;

            if(instanceName.Length > 49)
            {
                throw new ArgumentException(string.Format(InternalsMessages.InstanceName_TooLong, instanceName, 49), "instanceName");
            }

            for(int i=0; i < instanceName.Length; i++)
            {
                if(!char.IsLetterOrDigit(instanceName, i) && instanceName[i] != ' ' && instanceName[i] != '_' && instanceName[i] != '.')
                {
                    throw new ArgumentException(string.Format(InternalsMessages.InstanceName_InvalidCharacter, instanceName, i+1, instanceName[i]), "instanceName");
                }
            }

        }

        internal static string MakeValidatedFullEnvironmentId(string environmentName, string instanceName)
		{
            ValidateEnvironmentName(environmentName, instanceName);

            string environmentId=MakeFullEnvironmentId(environmentName, instanceName);

			// Each part may be up to 49 characters, so the joined form can reach 99 and needs its
			// own limit. For example, 40 + "-" + 40 gives 81, which is rejected.
			if(environmentId.Length > 80)
			{
				throw new ValidationException(string.Format(InternalsMessages.FullEnvironmentName_TooLong, environmentId, 80));
			}

			return environmentId;
		}

		internal static void CheckForDuplicateEnvironmentId(string environmentId)
		{
			// Both registry objects are disposed when the block ends, including when the duplicate
			// check throws.
			using(var registeredUser=new RegisteredSoftware())
			using(var currentInstall=registeredUser.GetCurrentInstallation())
			{
				var currentEnv=currentInstall.GetEnvironment(environmentId);

                foreach(var env in RegisteredSoftware.AllEnvironments())
                {
                    // The comparison is ordinal and case-sensitive, so "Prod" and "prod" count as
                    // different ids.
                    if(env.EnvironmentId != environmentId) continue;

                    // A match throws unless the current installation returned an environment whose
                    // id equals it.
                    if(currentEnv == null || env.EnvironmentId != currentEnv.EnvironmentId)
                    {
                        throw new ValidationException(string.Format(InternalsMessages.FullEnvironmentName_DuplicateFound, environmentId, env.InstallationMajorVersion, env.InstallationMinorVersion, env.InstallationBuildVersion));
                    }
                }
			}
		}

		/// <summary>
		/// Pass a data source - which may be empty or null - to ensure that it is of the correct form.
		/// </summary>
		/// <param name="dataSource"></param>
		/// <exception cref="ArgumentNullException">The supplied data source is empty and therefore invalid</exception>
		/// <exception cref="ArgumentException">The supplied environment data source contains invalid characters</exception>
		/// <remarks>This method used to be marked with a DebuggerStepThrough attribute. We now use a
		/// no-code breakpoint in the codebase instead because, in VB.NET, this attribute makes the
		/// parameters of parent methods invisible in the debugger's autos and locals windows.
		/// </remarks>
		internal static void ValidateDataSource(string dataSource)
		{
			if(string.IsNullOrWhiteSpace(dataSource))
			{
				throw new ArgumentNullException("dataSource", InternalsMessages.DataSource_Missing);
			}

			// The set of invalid path characters depends on the platform, so a value accepted on
			// one OS can be rejected on another.
			var invalidChars=Path.GetInvalidPathChars();
			for(int i=0; i < dataSource.Length; i++)
			{
				if(invalidChars.Any(t => dataSource[i] == t))
				{
					throw new ArgumentException(string.Format(InternalsMessages.DataSource_InvalidCharacter, dataSource, i+1, dataSource[i]), "dataSource");
				}
			}
		}

		/// <summary>
		/// Pass a config file name - which may be empty or null - to ensure that it is of the correct form.
		/// </summary>
		/// <param name="configFile"></param>
		/// <exception cref="ArgumentNullException">The supplied config file name is empty and therefore invalid</exception>
		/// <exception cref="ArgumentException">The supplied config file name contains invalid characters</exception>
		/// <remarks>This method used to be marked with a DebuggerStepThrough attribute. We now use a
		/// no-code breakpoint in the codebase instead because, in VB.NET, this attribute makes the
		/// parameters of parent methods invisible in the debugger's autos and locals windows.
		/// </remarks>
		internal static void ValidateConfigFilename(string configFile)
		{
			if(string.IsNullOrWhiteSpace(configFile))
			{
				throw new ArgumentNullException("configFile", InternalsMessages.ConfigFile_Missing);
			}

			var invalidChars=Path.GetInvalidPathChars();
			for(int i=0; i < configFile.Length; i++)
			{
				if(invalidChars.Any(t => configFile[i] == t))
				{
					throw new ArgumentException(string.Format(InternalsMessages.ConfigFile_InvalidCharacter, configFile, i+1, configFile[i]), "configFile");
				}
			}
		}

		/// <summary>
		/// Pass a service name - which may be empty or null - to ensure that it is of the correct form.
		/// </summary>
		/// <param name="serviceName"></param>
		/// <exception cref="ArgumentNullException">The supplied service name is empty and therefore invalid</exception>
		/// <exception cref="ArgumentException">The supplied service name contains invalid characters</exception>
		/// <remarks>This method used to be marked with a DebuggerStepThrough attribute. We now use a
		/// no-code breakpoint in the codebase instead because, in VB.NET, this attribute makes the
		/// parameters of parent methods invisible in the debugger's autos and locals windows.
		/// </remarks>
		internal static void ValidateServiceName(string serviceName)
		{
			if(string.IsNullOrWhiteSpace(serviceName))
			{
				throw new ArgumentNullException("serviceName", InternalsMessages.ServiceName_Missing);
			}
			// The bound is exclusive, so at most 79 characters are allowed, while the message
			// quotes 80. A full environment id, by contrast, may reach exactly 80.
			if(serviceName.Length >= 80)
			{
				throw new ArgumentException(string.Format(InternalsMessages.ServiceName_TooLong, serviceName, 80), "serviceName");
			}

			var invalidChars=Path.GetInvalidPathChars();
			for(int i=0; i < serviceName.Length; i++)
			{
				if(invalidChars.Any(t => serviceName[i] == t))
				{
					throw new ArgumentException(string.Format(InternalsMessages.ServiceName_InvalidCharacter, serviceName, i+1, serviceName[i]), "serviceName");
				}
			}
		}

        internal static string MakeFullEnvironmentId(string environmentName, string instanceName)
        {
            // A blank environment name gives "Global" and ignores the instance; "Prod" with "A"
            // gives "Prod-A".
            return string.IsNullOrWhiteSpace(environmentName) ? "Global" :
                string.IsNullOrWhiteSpace(instanceName) ? environmentName : environmentName+'-'+instanceName;
        }

        /// <summary>
        /// Splits the incoming full environment name into the environment name and the instance name.
        /// </summary>
        /// <param name="fullEnvironmentName">The name to be split.</param>
        /// <param name="environmentName">The first component of the name. It should always be the environment name.</param>
        /// <param name="instanceName">The second component of the name. If empty/null then the environment name is returned.</param>
        internal static void SplitFillEnvironmentName(string fullEnvironmentName, out string environmentName, out string instanceName)
        {
            // Splits at every hyphen. Any count other than two keeps only the first part, so
            // "Prod-A-B" gives "Prod" with an empty instance, and a null argument throws.
            string[] parts=fullEnvironmentName.Split('-');

            if(parts[0] == "Global" || parts.Length != 2)
            {
                environmentName=parts[0];
                instanceName=string.Empty;
            }else
            {
                environmentName=parts[0];
                instanceName=parts[1];
            }
        }

        /// <summary>
        /// Convert string to camel case
        /// </summary>
        /// <param name="value">string presumably starting with a capital</param>
        /// <returns>camel case string</returns>
        internal static string MakeCamelCase(string value)
        {
            // Lowercases only the first character of each dot-separated segment, so
            // "MySchema.AppX" becomes "mySchema.appX". An empty segment, as in "A..B" or a
            // trailing dot, makes [0] throw.
            if (string.IsNullOrWhiteSpace(value)) return value;

            string[] schemaNameParts=value.Split('.');

            if (schemaNameParts.Length==1)
            {
                if (char.IsUpper(value[0]))
                {
                    value=char.ToLowerInvariant(value[0])+value.Substring(1);
                }
            }
            else
            {
                for (int i=0; i<schemaNameParts.Length; i++)
                {
                    if (char.IsUpper(schemaNameParts[i][0]))
                    {
                        schemaNameParts[i]=char.ToLowerInvariant(schemaNameParts[i][0])+schemaNameParts[i].Substring(1);
                    }
                    
                    // value is rebuilt from the parts, starting over at the first segment.
                    value=(i == 0) ? schemaNameParts[0] : value+'.'+schemaNameParts[i];
                }
            }
            
            return value;
        }
		#endregion
	}
}
