/*
 * Identifies the kind of JADE web configuration an XML file holds by checking for a jade_config
 * root with a given child element.
 */
using System;
using System.Xml;

namespace BrasaTec.Common.Util
{
    public static class WebUtil
    {
        public static bool IsJadeWebApplicationConfig(string path)
        {
            return IsJadeWebConfig(path, "application");
        }

        public static bool IsJadeWebConsumerConfig(string path)
        {
            return IsJadeWebConfig(path, "web_services_consumer");
        }

        private static bool IsJadeWebConfig(string path, string type)
        {
            var doc = new XmlDocument();
            // Clearing XmlResolver stops external resources named in the file from being loaded;
            // Load errors, such as a missing file, reach the caller.
            doc.XmlResolver = null;
            doc.Load(path);

            var nma = doc.SelectNodes("/jade_config");
            if (nma == null || nma.Count <= 0) return false;

            // Only elements directly under the root count, e.g. /jade_config/application.
            var nmb = doc.SelectNodes($"/jade_config/{type}");
            return nmb != null && nmb.Count > 0;
        }
    }
}
