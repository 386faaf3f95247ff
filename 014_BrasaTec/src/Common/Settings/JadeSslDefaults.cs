/*
 * Holds SSL-related defaults at version 1. Construction turns encryption and client authentication
 * off in NoSslConfiguration and removes its certificate name and thumbprint keys. It adds no rules
 * and overrides no lists, so GetUpdatedBaseValues yields nothing, and only RequiresUpdates can
 * report work, through the file's version.
 */
using System.Collections.Generic;
using BrasaTec.Common.FileIO;

namespace BrasaTec.Common.Settings
{
    public class JADESslDefaults : JadeDefaultsAbstract
    {
        public const int MyIniVersion = 1;
        public JADESslDefaults(string jadeIniPath) : base(jadeIniPath, MyIniVersion)
        {
            WriteDefaults();
        }

        /// <summary>
        /// Always empty, so NeedsIniUpdate is always false for this class.
        /// </summary>
        public override List<IniEntry> GetUpdatedValues()
        {
            return new List<IniEntry>();
        }

        public void WriteDefaults()
        {
            IniStatic.IniWriteValue("NoSslConfiguration", "UseEncryption",
                                    false, _iniPath);
            IniStatic.IniWriteValue("NoSslConfiguration", "RequireClientAuthentication",
                                    false, _iniPath);
            IniStatic.IniDeleteValue("NoSslConfiguration", "ServerCertificateToSendName", _iniPath);
            IniStatic.IniDeleteValue("NoSslConfiguration", "AcceptableClientCertificateToReceiveNames", _iniPath);
            IniStatic.IniDeleteValue("NoSslConfiguration", "ClientCertificateToSendName", _iniPath);
            IniStatic.IniDeleteValue("NoSslConfiguration", "BrasaTec.ServerCertificateThumbprint", _iniPath);
            IniStatic.IniDeleteValue("NoSslConfiguration", "BrasaTec.ClientCertificateThumbprint", _iniPath);
        }
    }
}
