/*
 * Answers true for any TLS client version string it is given.
 */
namespace BrasaTec.Server.Windows
{
    internal class DNTlsInfo
    {
        public bool TlsClientVersionEnabled(string version)
        {
            return true;
        }
    }
}
