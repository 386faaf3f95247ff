/*
 * Keeps the list of JADE web applications configured for this server, as a shared instance built
 * once by the static constructor. Construction generates a blank web XML for the server's schema
 * when none exists, deletes two WebOptions ini keys, then loads each application element of the
 * jade_config XML into WebAppList. A built-in table of known applications per schema supplies each
 * loaded entry's application type and enable-by-default flag, while copies and connection name
 * come from the XML. The same table answers schema lookups, and names missing from it fall back to
 * a type chosen from the application name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;

namespace BrasaTec.Common.Settings.JADE
{
    public class WebApplications
    {
        /// <summary>
        /// Created once by the static constructor; the instance constructor stays public, so
        /// further instances can be built, each loading the XML again.
        /// </summary>
        private static readonly WebApplications _instance;

        #region singleton and constructors
        static WebApplications()
        {
            WebApplications._instance = new WebApplications();
        }
        public static WebApplications Instance
        {
            get { return WebApplications._instance; }
        }

        #endregion

        #region constructors
        public WebApplications()
        {
            // Runs only when the web XML file is absent; an existing file is not regenerated here.
            if (IoUtil.CheckExistsFile(JadeServerIO.GetJadeServerWebXmlPath) == false)
            {
                SettingFileDefault.GenerateWebConfigBlank(JadeServerIO.GetJadeServerWebXmlDefaultPath, Server.Instance.Schema);
            }

            //we are no longer using this option
            IniStatic.IniDeleteValue("WebOptions", "XMLBlank", JadeServerIO.GetJadeServerIniPath);

            //we are no longer using this option
            IniStatic.IniDeleteValue("WebOptions", "SettingsConverted", JadeServerIO.GetJadeServerIniPath);

            // Checked again after generation, so loading is attempted only if the web XML now
            // exists; otherwise WebAppList stays empty.
            if (IoUtil.CheckExistsFile(JadeServerIO.GetJadeServerWebXmlPath))
            {
                this.LoadWebApps();
            }
        }

        #endregion

        #region WebAppList property

        /// <summary>
        /// Private and filled only by LoadWebApps; empty until a load succeeds.
        /// </summary>
        private List<WebApp> WebAppList { get; } = new List<WebApp>();

        #endregion

        #region LoadWebApps

        public void LoadWebApps()
        {
            var configFile = JadeServerIO.GetJadeServerWebXmlPath;

            // A missing file returns before Clear, so entries from an earlier load are kept.
            if (!IoUtil.CheckExistsFile(configFile))
            {
                return;
            }

            // Failures while reading or deserialising are swallowed; because Clear runs first, a
            // failure part-way through the loop leaves only the entries added before it.
            try
            {
                WebAppList.Clear();

                var xml = File.ReadAllText(configFile);

                using (var stringReader = new StringReader(xml))
                {
                    var xmlSerializer = new XmlSerializer(typeof(jade_config));

                    foreach (var app in ((jade_config) xmlSerializer.Deserialize(stringReader)).application)
                    {
                        var webApp = GetWebAppDetails(app.schema, app.name);
                        // Applications absent from the built-in table get an empty type and are
                        // not enabled by default; e.g. Baker with WebOrder gives WebEnabledForms
                        // and false, while an unlisted name gives "" and false.
                        var type = webApp?.ApplicationType ?? "";

                        // ApplicationCopies comes from the XML, not from the table, so the table's
                        // copy counts do not apply to loaded entries.
                        WebAppList.Add(new WebApp(app.schema, app.name, type, webApp?.EnableByDefault ?? false)
                        {
                            ApplicationCopies = app.web_config.application_copies,
                            ConnectionName = app.web_config.connection_name,
                        });
                    }
                }
            }
            catch(Exception)
            {
                //reading this data is not critical
            }
        }

        #endregion

        #region PopulateWebAppsArray

        /// <summary>
        /// Builds a new list on every call, so callers may change what they receive. Each entry
        /// gives schema, application name, application type and enable-by-default; entries without
        /// an ApplicationCopies initializer keep WebApp's own default. WebServices appears as a
        /// name under Baker, OKgiftShop and TLsystem, so lookups must match schema as well as name.
        /// </summary>
        private static ArrayList PopulateWebAppsArray()
        {
            return new ArrayList
            {
                new WebApp("Baker", "RestServiceBK", "RestServices", true)
                {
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

        #endregion


        #region GetWebApps
        public static ArrayList GetWebApps(string schema)
        {
            var list = new ArrayList();

            // Matches on schema alone using EqualsI; e.g. GWTS returns GWTSWebServices and
            // RestfulJsonServiceGW, and a schema not in the table returns an empty list.
            foreach (WebApp webApp in WebApplications.PopulateWebAppsArray())
            {
                if (webApp.Schema.EqualsI(schema))
                {
                    list.Add(webApp);
                }
            }

            return list;
        }

        #endregion

        #region GetWebAppDetails
        /// <summary>
        /// Returns the first entry whose schema and application both match via EqualsI, or null,
        /// which LoadWebApps treats as an unknown application.
        /// </summary>
        private static WebApp GetWebAppDetails(string schema, string application)
        {
            foreach (WebApp webApp in WebApplications.PopulateWebAppsArray())
            {
                if (webApp.Schema.EqualsI(schema) && webApp.Application.EqualsI(application))
                {
                    return webApp;
                }
            }

            return null;
        }
        #endregion
        
        #region GetWebApp
        //only used by AppendWebApp
        private static WebApp GetWebApp(string schema, string application)
        {
            foreach (WebApp webApp in WebApplications.PopulateWebAppsArray())
            {
                if (webApp.Schema.EqualsI(schema) && webApp.Application.EqualsI(application))
                {
                    return webApp;
                }
            }

            // Unlisted names in which ContainsI finds Rest become RestServices, all others
            // WebServices, both enabled; e.g. MyRestApi gives RestServices and OrdersApi gives
            // WebServices.
            if (application.ContainsI("Rest"))
            {
                return new WebApp(schema, application, "RestServices", true);
            }

            return new WebApp(schema, application, "WebServices", true);
        }
        #endregion


        #region GetWebOptionsEntries
        /// <summary>
        /// Returns the key names found in a section's text. Splitting on CR and LF as separate
        /// characters turns each CRLF into an empty entry, skipped because it has no '='. The name
        /// is taken before the first '=' of the untrimmed line, so leading spaces stay; e.g.
        /// "[WebOptions]\r\nWebOrder=1\r\n" yields only WebOrder.
        /// </summary>
        internal ArrayList GetWebOptionsEntries(string sectionContents)
        {
            var arrayList = new ArrayList();

            var lines = sectionContents.Split("\r\n".ToCharArray());

            foreach (var line in lines)
            {
                var trimmedLine = line.Trim();

                if (trimmedLine.StartsWith("[")) continue;
                if (!trimmedLine.Contains("=")) continue;

                var name = line.Split("=".ToCharArray())[0];

                arrayList.Add(name);
            }

            return arrayList;
        }
        #endregion

        #region GetAndDisableEntry
        private string GetAndDisableEntry(string app, string type, string defaultStr)
        {
            // The key is the application alone when type is null or empty, else application_type;
            // e.g. WebOrder and copies give WebOrder_copies, and a null app with no type gives an
            // empty key.
            var searchFor = (string.IsNullOrEmpty(type)) ? app ?? "" : app + "_" + type;


            var val = IniStatic.IniReadValue("WebOptions", searchFor, "<default>", JadeServerIO.GetJadeServerIniPath);

            // When IsDefault holds for the value read, defaultStr is returned and the ini file is
            // left unchanged.
            if (val.IsDefault())
            {
                val = defaultStr;
            }
            else
            {
                // The value is rewritten under the key prefixed with // before the original key is
                // deleted, so it is kept in the file but no longer found under its own name.
                IniStatic.IniWriteValue("WebOptions", "//" + searchFor, val, JadeServerIO.GetJadeServerIniPath);

                IniStatic.IniDeleteValue("WebOptions", searchFor, JadeServerIO.GetJadeServerIniPath);
            }

            return val;
        }
        #endregion

        #region AppendWebApp
        private WebApp AppendWebApp(ref ArrayList apps, string application,
            string connectionName, string applicationCopies, string virtualDirectory)
        {
            // Existing entries are matched by exact, case-sensitive application name, without
            // checking schema.
            var webApp = apps.Cast<WebApp>().FirstOrDefault(app => app.Application == application);

            if (webApp == null)
            {
                // A new entry is based on GetWebApp for the server's schema, so an unlisted name
                // still gets a type before being appended to the caller's list.
                webApp = new WebApp(WebApplications.GetWebApp(Server.Instance.Schema, application));

                apps.Add(webApp);
            }

            // Each of the three values replaces the entry's value only when non-empty; null or
            // empty arguments keep what the entry already has.
            if (string.IsNullOrEmpty(connectionName) == false)
            {
                webApp.ConnectionName = connectionName;
            }

            if (string.IsNullOrEmpty(applicationCopies) == false)
            {
                webApp.ApplicationCopies = applicationCopies;
            }

            if (string.IsNullOrEmpty(virtualDirectory) == false)
            {
                webApp.VirtualDirectory = virtualDirectory;
            }

            return webApp;
        }
        #endregion
    }
}
