/*
 * Reads the JADE server's web application settings and answers questions about them. It loads each
 * application entry from the server's web XML file into a list of WebApp objects, and takes each
 * one's type and enabled-by-default flag from a catalogue built in code. A single shared instance
 * is created once. Its constructor makes sure the web XML exists, clears two INI WebOptions keys
 * and then loads the list. Port helpers read host:port connection names, from the loaded list or
 * from any XML file, and return sorted, distinct port lists. Other helpers move old INI WebOptions
 * values into an application list and disable them in the INI.
 */
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace BrasaTec.Common.Settings.JADE
{
    /// <summary>
    /// Class for serving as an interface to the JADE Server "application.xml".
    /// </summary>
    public class WebApplications
    {
        // Singleton pattern: http://msdn.microsoft.com/en-us/library/ff650316.aspx
        internal static readonly WebApplications _instance = new WebApplications(); // Lazy binding ensures thread-safe instantiation
        public static WebApplications Instance { get { return _instance; } } // Singleton instance getter

        // DYNAMIC VARIABLES
        internal List<WebApp> WebAppList { get; } = new List<WebApp>();

        /// <summary>
        /// If the web XML file is missing, a blank configuration for the server's schema is
        /// generated before anything is loaded; the load below runs only if a file is then present.
        /// </summary>
        public WebApplications()
        {
            if (!IoUtil.CheckExistsFile(JadeServerIO.GetJadeServerWebXmlPath))
                SettingFileDefault.GenerateWebConfigBlank(JadeServerIO.GetJadeServerWebXmlDefaultPath, Server.Instance.Schema);

            // Delete all blank entries
            IniStatic.IniDeleteValue("WebOptions", "XMLBlank", JadeServerIO.GetJadeServerIniPath);
            // Both WebOptions keys are removed every time the instance is constructed, whether or
            // not they held a value.
            IniStatic.IniDeleteValue("WebOptions", "SettingsConverted", JadeServerIO.GetJadeServerIniPath);

            // Load
            if (IoUtil.CheckExistsFile(JadeServerIO.GetJadeServerWebXmlPath)) LoadWebApps();
        }

        /// <summary>
        /// Rebuilds WebAppList from the web XML. Every failure is logged and swallowed, so callers
        /// never see an exception, only a shorter or empty list.
        /// </summary>
        public void LoadWebApps()
        {
            string path = JadeServerIO.GetJadeServerWebXmlPath;
            if (!IoUtil.CheckExistsFile(path)) return;

            try
            {
                // The list is cleared before parsing, so an unreadable or unparsable file leaves
                // it empty rather than holding stale entries. If a later entry fails, the entries
                // added before it stay in the list.
                WebAppList.Clear(); // Clear List

                dynamic webXml = null;

                try
                {
                    string text = File.ReadAllText(path);
                    webXml = DynamicXml.Parse(text);
                }
                catch (Exception e)
                {
                    Serilog.Log.Logger.Warning($"WebXml Exception: {e}");
                }

                if (webXml != null)
                {
                    // Entries are read only when the application node is reported as a list by
                    // IsGenericList; otherwise nothing is added.
                    if (webXml.application != null && ((object)webXml.application).IsGenericList())
                    {
                        foreach (dynamic application in webXml.application)
                        {
                        // Applications missing from the built-in catalogue get a null details
                        // object, so their type becomes "" and the comparison with true makes them
                        // not enabled by default.
                        var details = GetWebAppDetails(application.schema, application.name);
                        var applicationType = details?.ApplicationType ?? "";

                        WebAppList.Add(new WebApp(application.schema, application.name, applicationType, details?.EnableByDefault == true)
                        {
                            // Dynamic Parameters (Can be modified by JadeServer.exe.config and JadeClient.exe.config)
                            ApplicationCopies = application.web_config.application_copies,
                            ConnectionName = application.web_config.connection_name,
                        });
                        }
                    }
                    
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Logger.Warning($"WebXml Exception: {e}");
            }
        }

        /// <summary>
        /// Checks only the connection names of the applications currently loaded, so LoadWebApps
        /// must have run for the result to be current.
        /// </summary>
        public List<int> GetExternallyBoundPorts() => GetExternallyBoundPorts(WebAppList.Select(webApp => webApp.ConnectionName));

        /// <summary>
        /// Matches every element named connection_name at any depth, comparing only the local name
        /// and ignoring case, so namespaced elements also count. A blank or missing path, or a load
        /// error, gives an empty list.
        /// </summary>
        public static List<int> GetConfiguredPorts(string xmlPath)
        {
            if (string.IsNullOrWhiteSpace(xmlPath) || !File.Exists(xmlPath))
                return new List<int>();

            try
            {
                return GetConfiguredPorts(XDocument.Load(xmlPath)
                    .Descendants()
                    .Where(element => element.Name.LocalName.Equals("connection_name", StringComparison.OrdinalIgnoreCase))
                    .Select(element => element.Value));
            }
            catch (Exception e)
            {
                Serilog.Log.Logger.Warning($"WebXml Exception: {e}");
                return new List<int>();
            }
        }

        internal static List<int> GetConfiguredPorts(IEnumerable<string> connectionNames)
        {
            List<int> configuredPorts = new List<int>();

            foreach (string connectionName in connectionNames)
            {
                if (string.IsNullOrWhiteSpace(connectionName)) continue;

                string trimmedConnectionName = connectionName.Trim();
                int separatorIndex = trimmedConnectionName.LastIndexOf(':');
                if (separatorIndex <= 0 || separatorIndex == trimmedConnectionName.Length - 1) continue;

                if (int.TryParse(trimmedConnectionName.Substring(separatorIndex + 1), out int port) && port > 0 && port <= 65535)
                    configuredPorts.Add(port);
            }

            return configuredPorts.Distinct().OrderBy(port => port).ToList();
        }

        internal static List<int> GetExternallyBoundPorts(IEnumerable<string> connectionNames)
        {
            List<int> externallyBoundPorts = new List<int>();

            foreach (string connectionName in connectionNames)
            {
                if (string.IsNullOrWhiteSpace(connectionName)) continue;

                int separatorIndex = connectionName.LastIndexOf(':');
                if (separatorIndex <= 0 || separatorIndex == connectionName.Length - 1) continue;

                string host = connectionName.Substring(0, separatorIndex);
                string portText = connectionName.Substring(separatorIndex + 1);
                if (IPAddress.TryParse(host, out IPAddress bindAddress) && bindAddress.Equals(IPAddress.Any) &&
                    int.TryParse(portText, out int port) && port > 0 && port <= 65535)
                    externallyBoundPorts.Add(port);
            }

            return externallyBoundPorts.Distinct().OrderBy(port => port).ToList();
        }

        /// <summary>
        /// A new list with new WebApp objects is built on every call, so callers can change what
        /// they get without affecting later lookups. Application names such as "WebServices" repeat
        /// under several schemas, so lookups must match the schema as well.
        /// </summary>
        internal static ArrayList PopulateWebAppsArray()
        {
            // First Arg:   Schema
            // Second Arg:  Application
            // Third Arg:   Application Type
            // Fourth Arg:  Enabled by default
            return new ArrayList()
            {
                new WebApp("Baker", "RestServiceBK", "RestServices", true)
                {
                    // ApplicationCopies is held as a string. Entries without an initializer leave
                    // it unset here.
                    ApplicationCopies = "3"
                },
                new WebApp("Baker", "RestfulJsonServiceBK", "WebServices", true)
                {
                    ApplicationCopies = "3"
                },
                new WebApp("Baker", "WebServices", "WebServices", true)
                {
                    ApplicationCopies = "1"
                },
                new WebApp("Baker", "WebOrder", "WebEnabledForms", false),
                new WebApp("Baker", "WebNIP", "WebEnabledForms", false),
                new WebApp("Baker", "BakerServices", "WebServices", false),
                new WebApp("Charolais", "SireSelector", "WebEnabledForms", true),
                new WebApp("StockAgent", "WebSale", "WebEnabledForms", true),
                new WebApp("SSIlive", "RestfulJsonServiceLV", "WebServices", true)
                {
                    ApplicationCopies = "3"
                },
                new WebApp("SSIlive", "RestServiceLV", "RestServices", true)
                {
                    ApplicationCopies = "3"
                },
                new WebApp("SSIlive", "LiveUpdateWebService", "WebServices", true)
                {
                    ApplicationCopies = "3"
                },
                new WebApp("SSIlive", "LiveUpdate", "WebEnabledForms", true)
                {
                    ApplicationCopies = "3"
                },
                new WebApp("SSIlive", "LivePDF", "WebEnabledForms", true)
                {
                    ApplicationCopies = "3"
                },
                new WebApp("GWTS", "GWTSWebServices", "WebServices", true),
                new WebApp("GWTS", "RestfulJsonServiceGW", "WebServices", true)
                {
                    ApplicationCopies = "3"
                },
                new WebApp("GeoTech", "GeoTechWeb", "WebEnabledForms", true),
                new WebApp("GeoTech", "RestfulJsonServiceGO", "WebServices", true),
                new WebApp("OKgiftShop", "WebServices", "WebServices", true)
                {
                    ApplicationCopies = "3"
                },
                new WebApp("TLsystem", "WebServices", "WebServices", true)
                {
                    ApplicationCopies = "3"
                },
                new WebApp("WorkShop", "RestfulJsonServiceWS", "WebServices", true)
                {
                    ApplicationCopies = "3"
                },
                new WebApp("WorkShop", "WorkshopServices", "WebServices", true)
                {
                    ApplicationCopies = "3"
                },
                new WebApp("Warehouse", "RestfulJsonServiceWH", "WebServices", true)
                {
                    ApplicationCopies = "3"
                },
            };
        }

        /// <param name="schema"> LS or AU </param>
        /// <returns> The list of Web Applications associated to specified schema </returns>
        public static ArrayList GetWebApps(string schema)
        {
            // Keeps catalogue order. A schema that matches no entry gives an empty list.
            ArrayList result = new ArrayList();
            foreach (WebApp webApp in PopulateWebAppsArray())
            {
                if (webApp.Schema.EqualsI(schema))
                    result.Add(webApp);
            }
            return result;
        }

        /// <param name="schema">LS or AU</param>
        /// <param name="application"> Web Application name to lookup </param>
        /// <returns>The index application and its details</returns>
        internal static WebApp GetWebAppDetails(string schema, string application)
        {
            // Returns the first entry matching both schema and application, or null. LoadWebApps
            // handles the null with its null-conditional reads.
            foreach (WebApp webApp in PopulateWebAppsArray())
            {
                if (webApp.Schema.EqualsI(schema) && webApp.Application.EqualsI(application))
                    return webApp;
            }

            return null;
        }

        /// <summary>
        /// Does the same lookup as GetWebAppDetails but never returns null. For an unknown name it
        /// builds an enabled entry whose type depends only on the name. For example, "MyRestApi"
        /// becomes RestServices and "Orders" becomes WebServices.
        /// </summary>
        internal static WebApp GetWebApp(string schema, string application)
        {
            foreach (WebApp webApp in PopulateWebAppsArray())
            {
                if (webApp.Schema.EqualsI(schema) && webApp.Application.EqualsI(application))
                    return webApp;
            }

            //Only LS Apps present here, so this logic is just as correct as anything else
            if (application.ContainsI("Rest"))
                return new WebApp(schema, application, "RestServices", true);
            return new WebApp(schema, application, "WebServices", true);
        }

        /// <summary>
        /// Splits on CR and LF separately, so each "\r\n" leaves an empty string between lines;
        /// these fail the "=" test. Section headers starting with "[" are skipped, and the text
        /// before the first "=" is returned untrimmed. For example, "Foo=1" gives "Foo". A null
        /// argument throws.
        /// </summary>
        internal ArrayList GetWebOptionsEntries(string sectionContents)
        {
            string[] strArray1 = sectionContents.Split("\r\n".ToCharArray());
            ArrayList aList = new ArrayList();
            foreach (string str in strArray1)
            {
                if (!str.Trim().StartsWith("[") && str.Trim().Contains("="))
                {
                    string[] strArray2 = str.Split("=".ToCharArray());
                    string strEntry = strArray2[0];
                    aList.Add(strEntry);
                }
            }
            return aList;
        }

        internal string GetAndDisableEntry(string app, string type, string defaultStr)
        {
            // The key is app_type, or app alone when type is empty. A null app with no type gives
            // an empty key.
            string entry = !string.IsNullOrEmpty(type) ? app + "_" + type : app ?? "";
            string prevValue = IniStatic.IniReadValue("WebOptions", entry, "<default>", JadeServerIO.GetJadeServerIniPath);

            // "<default>" is the fallback passed to the INI read. When IsDefault accepts the
            // result, defaultStr is returned and the INI is left unchanged.
            if (prevValue.IsDefault())
                prevValue = defaultStr;
            else
            {
                // A found value is first copied under the same key with a "//" prefix and then
                // deleted. For example, WebOrder_Port=8080 becomes //WebOrder_Port=8080 and "8080"
                // is returned, so later calls fall back to defaultStr.
                IniStatic.IniWriteValue("WebOptions", $"//{entry}", prevValue, JadeServerIO.GetJadeServerIniPath);
                IniStatic.IniDeleteValue("WebOptions", entry, JadeServerIO.GetJadeServerIniPath);
            }

            return prevValue;
        }

        /// <summary>
        /// Finds an entry by exact, case-sensitive application name, ignoring schema, unlike the
        /// catalogue lookups. If none is found, it adds a copy of the catalogue or fallback entry
        /// for the server's schema. Null or empty arguments keep the existing values. The returned
        /// object is the one held in the list, so further changes to it show in apps.
        /// </summary>
        internal WebApp AppendWebApp(ref ArrayList apps, string application, string connectionName, string applicationCopies, string virtualDirectory)
        {
            WebApp app = apps.Cast<WebApp>().FirstOrDefault(webApp => webApp.Application == application);

            if (app == null)
            {
                app = new WebApp(GetWebApp(Server.Instance.Schema, application));
                apps.Add(app);
            }

            if (!string.IsNullOrEmpty(connectionName))  app.ConnectionName      = connectionName;
            if (!string.IsNullOrEmpty(applicationCopies)) app.ApplicationCopies = applicationCopies;
            if (!string.IsNullOrEmpty(virtualDirectory)) app.VirtualDirectory   = virtualDirectory;

            return app;
        }
    }
}
