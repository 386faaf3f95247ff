/*
 * Gives index-based read access to a list of FluentFTP profiles, turning each profile's encoding,
 * encryption mode, data connection type and TLS versions into strings, project enums or booleans.
 * The list passed to the internal constructor is kept by reference, so later changes to it show
 * through GetCount and the getters.
 */
using System.Collections.Generic;
using System.Security.Authentication;
using System.Text;
using FluentFTP;
using BrasaTec.Common.Extension;

namespace BrasaTec.Server.FTP
{
    public class DNFtpProfiles
    {
        private readonly List<FtpProfile> _profiles;

        internal DNFtpProfiles()
        {
            _profiles = new List<FtpProfile>();
        }

        internal DNFtpProfiles(List<FtpProfile> profiles)
        {
            _profiles = profiles;
        }

        public int GetCount()
        {
            return _profiles.Count;
        }

        /// <summary>
        /// An index outside 0 to GetCount()-1 makes the list indexer throw
        /// ArgumentOutOfRangeException, here and in every getter.
        /// </summary>
        public string GetEncoding(int index)
        {
            var encoding = _profiles[index].Encoding;
            // EncodingName is the display name, such as 'Unicode (UTF-8)', not the web name.
            return encoding.EncodingName;
        }

        public DNEnumFtpEncryptionMode GetEncryption(int index)
        {
            var source = _profiles[index].Encryption;
            return source.ConvertEnumToEnum<FtpEncryptionMode, DNEnumFtpEncryptionMode>();
        }

        public DNEnumFtpDataConnectionType GetDataConnection(int index)
        {
            var source = _profiles[index].DataConnection;
            return source.ConvertEnumToEnum<FtpDataConnectionType, DNEnumFtpDataConnectionType>();
        }

        public bool GetProtocolTls10(int index)
        {
            var protocol = _profiles[index].Protocols;
            // Protocols is a flag set; for Tls12|Tls13, the TLS 1.2 and 1.3 getters return true
            // and this one returns false.
            return protocol.HasFlag(SslProtocols.Tls);
        }

        public bool GetProtocolTls11(int index)
        {
            var protocol = _profiles[index].Protocols;
            return protocol.HasFlag(SslProtocols.Tls11);
        }

        public bool GetProtocolTls12(int index)
        {
            var protocol = _profiles[index].Protocols;
            return protocol.HasFlag(SslProtocols.Tls12);
        }

        public bool GetProtocolTls13(int index)
        {
            var protocol = _profiles[index].Protocols;
            return protocol.HasFlag(SslProtocols.Tls13);
        }
    }
}
