/*
 * Writes a web configuration XML file for a schema by joining each web application's XML fragment
 * inside one jade_config root element. When the schema has no web applications, two default apps
 * are used instead.
 */
using System.IO;
using System.Linq;
using BrasaTec.Common.Settings.JADE;

namespace BrasaTec.Common.Settings
{
    public class SettingFileDefault
    {
        public static void GenerateSslConfigBlank(string xmlPath, string schema) {
        }

        public static void GenerateWebConfigBlank(string xmlPath, string schema) {
            try {
                var webApps = BrasaTec.Common.Settings.JADE.WebApplications.GetWebApps(schema);
                string file;
                if (webApps.Count > 0) {
                    // Aggregate starts from the XML header and the opening root tag, then appends
                    // each app's fragment in order.
                    file = webApps.Cast<WebApp>().Aggregate("<?xml version=\"1.0\"?>\r\n<jade_config>\r\n", (current, app) => current + app.GetConfigXml());
                    file = file + "</jade_config>\r\n";
                } else {
                    var restApp = new WebApp(schema, "RestServiceXX", "RestServices", true);
                    var restfulApp = new WebApp(schema, "RestfulJsonServiceXX", "WebServices", true);

                    file = "<?xml version=\"1.0\"?>\r\n<jade_config>\r\n";
                    file += restApp.GetConfigXml();
                    file += restfulApp.GetConfigXml();
                    file += "</jade_config>\r\n";
                }
                // Overwrites any existing file. Any exception in the try block is caught and
                // ignored, leaving the caller no signal.
                var writer = new StreamWriter(xmlPath);
                writer.Write(file);
                writer.Close();
            } catch {
            }
        }
    }
}
