/*
 * Holds the separators the WMI classes share: ";" joins lists of returned ids and "/" joins the
 * parts of composite ids.
 */
using System.Management.Instrumentation;
using System.Security;

namespace SelroVel.Joob.Management.WmiProvider
{
    public static class Helper
    {
        public static readonly string ItemsSeparator =";";
        public static readonly string IdPathSeparator = "/";
    }
}
