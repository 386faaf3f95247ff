/*
 * Registers a JADE licence by running jadregb.exe. It chooses online mode when the JADE node
 * service or a listening jadserv port indicates a live server, and otherwise registers offline;
 * known exit codes become readable messages. It also reads registration details by running jadregb
 * with "report" and parsing the output. Paths, ini values and connection strings come from
 * JadeServerIO.
 */
namespace BrasaTec.Common.Registration
{
   using System;
   using Extension;
   using FileIO;
   using Network;
   using Processes;
   using Service;

   public static class JadeReg
   {
      /// <summary>
      /// Returns true only when jadregb exits with 0. forceOnline and forceOffline exclude each
      /// other. forceOffline skips every service and port check, so the command carries name and
      /// key without "online".
      /// </summary>
      public static bool DoJadeRegistration(string name, string key, bool forceOnline, out string errorMessage, bool forceOffline = false)
      {
         errorMessage = "";
         if (forceOnline & forceOffline)
         {
            errorMessage = "Unable to DoJadeRegistration as both forced offline and online";
            return false;
         }

         string jadregBExePath = JadeServerIO.GetJadeServerBinChildPath("jadregb.exe");
         if (!IoUtil.CheckExistsFile(jadregBExePath))
         {
            errorMessage = "Missing jadregb.exe.";
            return false;
         }

         string command = JadeServerIO.GetJadeServerDeployPathCommand;
         var nodeName = string.Empty;

         if (!forceOffline)
         {
            // Reads the node name from the JadeServer section of the server ini, defaulting to
            // "JadeService". The same name is used as the Windows service name below.
            nodeName = IniStatic.IniReadValue("JadeServer", "NodeName", "JadeService", JadeServerIO.GetJadeServerIniPath);

            bool nodeIsInstalled = ServiceUtil.IsServiceInstalled(nodeName);
            bool nodeIsRunning = ServiceUtil.IsServiceRunning(nodeName);

            int jadeServerPort = JadeServerIO.GetJadServPort;
            bool hasListeningJadServPort = false;
            // A port of 0 or less is treated as not configured and is never probed.
            if (jadeServerPort > 0)
            {
               hasListeningJadServPort = NetworkUtil.IsValidPort(jadeServerPort) && NetworkUtil.TestLocalhost4Port("" + jadeServerPort);
            }

            if (nodeIsInstalled | forceOnline | hasListeningJadServPort)
            {
               // Once online mode is in view, a missing port fails outright instead of falling
               // back to offline registration.
               if (jadeServerPort <= 0)
               {
                  errorMessage = $"The jadserv port could not be detected.\nIt was loaded as: {JadeServerIO.GetJadServPort}";
                  return false;
               }

               bool pathsMatch = ServicePathMatches(nodeName);
               // Online mode is chosen when the service is running from this installation's
               // jadserv.exe, when forced, or when the port is listening. For example, an
               // installed but stopped service with a closed port still registers offline.
               if ((nodeIsRunning & pathsMatch) | forceOnline | hasListeningJadServPort)
               {
                  command = command + " online " + JadeServerIO.GetJadeServerIniPathCommand + " " + JadeServerIO.GetClientTcpConnectionString;
               }
            }
         }

         command = command + " name=\"" + name + "\"";
         command = command + " key=\"" + key + "\"";

         string runException;
         // showMessageBox is not set, so missing paths make RunProcess return -1 with no text.
         // That -1 lands in the default case, giving "Returned: -1".
         int exitCode = ProcessRun.RunProcess(jadregBExePath, JadeServerIO.GetJadeServerBasePath, command, out runException, true);
         if (exitCode == 0)
            return true;

         switch (exitCode)
         {
            case -111: // Can't contact JadeService. no service running, or still being initialized.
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
               errorMessage = string.Format("The JADE registration is incorrect or a jadregb error.\nPlease check the details. Returned: {0}", exitCode);
               break;
         }
         return false;
      }

      /// <summary>
      /// Compares the service binary path, with surrounding quotes removed, against jadserv.exe in
      /// this installation's bin folder using exact ordinal equality. A stored path with trailing
      /// arguments or different letter case does not match.
      /// </summary>
      private static bool ServicePathMatches(string nodeName)
      {
         if (nodeName.IsDefault() || string.IsNullOrEmpty(nodeName))
            return false;

         if (!ServiceUtil.ServiceIsInstalled(nodeName))
            return false;

         string imagePathJade = ServiceUtil.GetServiceBinaryPath(nodeName);
         if (string.IsNullOrEmpty(imagePathJade))
            return false;

         // Each quote is stripped separately, so a path quoted at only one end still loses that
         // quote.
         if (imagePathJade.StartsWith("\"", System.StringComparison.OrdinalIgnoreCase))
            imagePathJade = imagePathJade.Substring(1, imagePathJade.Length - 1);
         if (imagePathJade.EndsWith("\"", System.StringComparison.OrdinalIgnoreCase))
            imagePathJade = imagePathJade.Substring(0, imagePathJade.Length - 1);

         string imagePathRoot = JadeServerIO.GetJadeServerBinChildPath("jadserv.exe");
         return imagePathJade == imagePathRoot;
      }

      public static JadeControlVersionInfo GetJadeRegistrationDetails(bool forceOnline = false)
      {
         return GetJadeRegistrationDetails(JadeServerIO.GetJadeServerBasePath, forceOnline);
      }

      /// <summary>
      /// Requests an online report when the jadserv port answers on localhost or when forced, and a
      /// plain "report" otherwise. Returns null when jadregb exits with a non-zero code or prints
      /// nothing.
      /// </summary>
      private static JadeControlVersionInfo GetJadeRegistrationDetails(string basePath, bool forceOnline = false)
      {
         bool runOnline = false;
         int jadeServerPort = JadeServerIO.GetJadServPort;
         if (NetworkUtil.IsValidPort(jadeServerPort) &&
             NetworkUtil.TestLocalhost4Port("" + jadeServerPort))
            runOnline = true;

         string jadregBExePath = JadeServerIO.GetJadeServerBinChildPathFromBase(basePath, "jadregb.exe");
         string command = JadeServerIO.GetJadeServerDeployPathCommandFromBase(basePath) + " report";
         if (runOnline | forceOnline)
            command = JadeServerIO.GetJadeServerDeployPathCommandFromBase(basePath) + " online " + JadeServerIO.GetJadeServerIniPathCommandFromBase(basePath) + " " + JadeServerIO.GetClientTcpConnectionStringFromBase(basePath) + " report";

         var cmd = new Cmd(jadregBExePath, command);
         if (cmd.Run() != 0)
            return null;

         string[] output = cmd.GetOutputArray;
         if (output.Length == 0)
            return null;

         return new JadeControlVersionInfo(output);
      }
   }
}
