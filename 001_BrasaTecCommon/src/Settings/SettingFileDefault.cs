/*
 * Writes a jade_config XML file describing a schema's web applications. It lists those found by
 * JADE.WebApplications.GetWebApps or, when there are none, two placeholder REST entries.
 */
using System.IO;
using System.Linq;

namespace BrasaTec.Common.Settings
{
    public class SettingFileDefault
    {
        public static void GenerateSslConfigBlank(string xmlPath, string schema)
        {
        }
        /// <summary>
        /// Each app adds its own GetConfigXml fragment between the XML declaration and the closing
        /// jade_config tag. The file at xmlPath is overwritten. Any exception, from the lookup or
        /// the write, is swallowed, so callers get no signal of failure.
        /// </summary>
        public static void GenerateWebConfigBlank(string xmlPath, string schema)
        {
            try
            {
                var apps = JADE.WebApplications.GetWebApps(schema);
                string strXml;

                if (apps.Count > 0)
                {
                    strXml = apps.Cast<JADE.WebApp>().Aggregate("<?xml version=\"1.0\"?>\r\n<jade_config>\r\n", (current, app) => current + app.GetConfigXml());
                    strXml += "</jade_config>\r\n";
                }
                else
                {
                    var webApp1 = new JADE.WebApp(schema, "RestServiceXX", "RestServices", true);
                    var webApp2 = new JADE.WebApp(schema, "RestfulJsonServiceXX", "WebServices", true);
                    strXml = "<?xml version=\"1.0\"?>\r\n<jade_config>\r\n";
                    strXml += webApp1.GetConfigXml();
                    strXml += webApp2.GetConfigXml();
                    strXml += "</jade_config>\r\n";
                }
                var writer = new StreamWriter(xmlPath);
                writer.Write(strXml);
                writer.Close();
            }
            catch
            { }
        }
    }
}
