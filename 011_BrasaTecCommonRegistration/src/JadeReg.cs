using System;
using Serilog;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Network;
using BrasaTec.Common.Processes;
using BrasaTec.Common.Service;

namespace BrasaTec.Common.Registration
{
	public static class JadeReg
	{
		/// <summary>
		/// Will do a jadregb.exe to the path JadeServerIO.GetJadeServerBasePath() and will use
		/// the param name and key.
		/// </summary>
		/// <param name="name">Format [Organization]:[UserId] e.g. BRASATEC:ADMIN</param>
		/// <param name="key">16 or 20 Char Key</param>
		/// <param name="forceOnline">Will do a online registration regardless</param>
		/// <param name="errorMessage">message if it fails</param>
		/// <param name="forceOffline">useful for environments with no jadserv, e.g. minimongo server</param>
		/// <returns>True if pass else false</returns>
		public static bool DoJadeRegistration(string name, string key, bool forceOnline, out string errorMessage, bool forceOffline = false)
		{
			Log.ForContext(typeof(JadeReg)).Debug("Starting JADE registration; " +
												"force online: {ForceOnline}, force offline: {ForceOffline}"
												, forceOnline, forceOffline);
			errorMessage = "";

			// The two modes exclude each other, so asking for both is rejected before any file or
			// service check.
			if (forceOnline && forceOffline)
			{
				errorMessage = "Unable to DoJadeRegistration as both forced offline and online";
				return false;
			}

			var jadeReg = JadeServerIO.GetJadeServerBinChildPath("jadregb.exe");
			if (!IoUtil.CheckExistsFile(jadeReg))
			{
				errorMessage = "Missing jadregb.exe.";
				return false;
			}

			// Name and key are wrapped in double quotes on the command line, so a quote or control
			// character in either would end the quoted value early and change the arguments
			// jadregb.exe receives.
			if (!IsSafeCommandLineValue(name) || !IsSafeCommandLineValue(key))
			{
				errorMessage = "The license name or key contains characters that are not valid for registration.";
				return false;
			}

			string arguments = JadeServerIO.GetJadeServerDeployPathCommand;

			string nodeName = "";
			// When offline is forced, nodeName stays empty, so a -111 message ends with no service
			// name.
			if (forceOffline == false)
			{
				nodeName = IniStatic.IniReadValue("JadeServer", "NodeName", "JadeService", JadeServerIO.GetJadeServerIniPath);
				bool nodeNameExists = ServiceUtil.IsServiceInstalled(nodeName);
				bool nodeNameRunning = ServiceUtil.IsServiceRunning(nodeName);

				int port = JadeServerIO.GetJadServPort;
				bool isPort = false;
				if (port > 0)
				{
					isPort = NetworkUtil.IsValidPort(port) && NetworkUtil.TestLocalhost4Port(port + "");
				}

				// A port that answers or a forced online run still needs a usable port number,
				// because the online arguments include the client TCP connection string.
				if (nodeNameExists || forceOnline || isPort)
				{
					// Checked only after choosing online, so an offline install without a
					// configured port can still register offline.
					if (port <= 0)
					{
						errorMessage = string.Format("The jadserv port could not be detected.\nIt was loaded as: {0}",
							JadeServerIO.GetJadServPort);
						return false;
					}
					var matches = ServicePathMatches(nodeName);
					// Online mode is used when the service is running from this install's
					// jadserv.exe, when online is forced, or when the port answers; otherwise the
					// arguments stay offline even though the service exists.
					if ((nodeNameRunning && matches) || forceOnline || isPort)
					{
						// is online - registration.
						arguments = arguments
								  + " online " + JadeServerIO.GetJadeServerIniPathCommand
								  + " " + JadeServerIO.GetClientTcpConnectionString;
					}
				}
			}

			arguments += " name=\"" + name + "\"";
			arguments += " key=\"" + key + "\"";

			// check and do command
			string resultData;
			var returned = ProcessRun.RunProcess(jadeReg,
						   JadeServerIO.GetJadeServerBasePath,
						   arguments, out resultData, true, false, true, true);
			// jadregb.exe returns zero on success; any other exit code is mapped to a message
			// below.
			var success = returned == 0;

			if (success) // success
			{
				return true;
			}

			switch (returned)
			{
				// -111 comes from an online attempt that could not reach the jadserv port.
				case -111:
					errorMessage = "Online JADE registration update failed.\nCan't connect to the jadserv port for service " + nodeName;
					break;
				case 5500:
					errorMessage = "The license name is invalid.";
					break;
				case 5501:
					errorMessage = "The license key is invalid.";
					break;
				case 5502:
					errorMessage = "License key is incomplete.";
					break;
				case 5512:
					errorMessage = "An unknown error occurred while trying to register the database.";
					break;
				case 5513:
					errorMessage = "One or more of the parameters specified was invalid.";
					break;
				case 5517:
					errorMessage = "The license does not match this _version of Jade.";
					break;
				case 5520:
					errorMessage = "Invalid Licence Type.";
					break;
				default:
					errorMessage = "The JADE registration is incorrect or a jadregb error." +
								   "\nPlease check the details. Returned: " + returned;
					break;
			}

			return false;
		}

		/// <summary>
		/// checks to see if value is safe to pass as a quoted command line value (no quotes or control characters)
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		internal static bool IsSafeCommandLineValue(string value)
		{
			// An empty or null value has nothing that can break out of the quotes, so it passes
			// here and is left for jadregb.exe to reject.
			if (value == null || value.Length == 0)
			{
				return true;
			}

			foreach (var c in value)
			{
				if (c == '"' || char.IsControl(c))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Checks to see if the path name matches the service name requested.
		/// </summary>
		/// <param name="nodeName"></param>
		/// <returns></returns>
		internal static bool ServicePathMatches(string nodeName)
		{
			if (nodeName.IsDefault() || string.IsNullOrEmpty(nodeName))
			{
				return false;
			}

			if (!ServiceUtil.ServiceIsInstalled(nodeName))
			{
				return false;
			}

			string path = ServiceUtil.GetServiceBinaryPath(nodeName);
			if (path == null)
			{
				return false;
			}

			// Service binary paths are often stored quoted; one leading and one trailing quote are
			// removed so the path can be compared with the jadserv.exe path.
			if (path.StartsWith("\"", StringComparison.OrdinalIgnoreCase))
			{
				path = path.Substring(1, path.Length - 1);
			}
			if (path.EndsWith("\"", StringComparison.OrdinalIgnoreCase))
			{
				path = path.Substring(0, path.Length - 1);
			}

			var serviceJadeServExe = JadeServerIO.GetJadeServerBinChildPath("jadserv.exe");
			// This is a plain ordinal, case-sensitive comparison, so a path that differs only in
			// letter case or has trailing arguments does not match.
			return path == serviceJadeServExe;
		}

		/// <summary>
		/// Returns JadeControlVersionInfo for the registration & version details from the local jadereg.exe non
		/// online node.
		/// </summary>
		/// <param name="forceOnline">Will use the online report to check against</param>
		/// <returns></returns>
		public static JadeControlVersionInfo GetJadeRegistrationDetails(bool forceOnline = false)
		{
			return GetJadeRegistrationDetails(JadeServerIO.GetJadeServerBasePath, forceOnline);
		}

		/// <summary>
		/// Returns JadeControlVersionInfo for the registration & version details from the local jadereg.exe non
		/// online node.
		/// </summary>
		/// <param name="forceOnline">Will use the online report to check against</param>
		/// <returns></returns>
		internal static JadeControlVersionInfo GetJadeRegistrationDetails(string basePath, bool forceOnline = false)
		{
			var isOnline = false;
			// don't show details if not tcp
			int port = JadeServerIO.GetJadServPort;
			// Online reporting is used only when the local jadserv port accepts a connection;
			// otherwise the report is read from the local offline node.
			if (NetworkUtil.IsValidPort(port) && NetworkUtil.TestLocalhost4Port(port + ""))
			{
				isOnline = true;
			}

			var bin = JadeServerIO.GetJadeServerBinChildPathFromBase(basePath, "jadregb.exe");
			var arguments = JadeServerIO.GetJadeServerDeployPathCommandFromBase(basePath) + " report";
			if (isOnline || forceOnline)
			{
				arguments = JadeServerIO.GetJadeServerDeployPathCommandFromBase(basePath)
						  + " online " + JadeServerIO.GetJadeServerIniPathCommandFromBase(basePath)
						  + " " + JadeServerIO.GetClientTcpConnectionStringFromBase(basePath) + " report";
			}

			var cmd = new Cmd(bin, arguments);

			var result = cmd.Run();
			// A non-zero exit or empty output gives null, so callers must handle a missing result.
			if (result != 0)
			{
				return null;
			}

			var arrCmdResult = cmd.GetOutputArray;
			if (arrCmdResult.Length == 0)
			{
				return null;
			}

			return new JadeControlVersionInfo(arrCmdResult);
		}
	}
}
