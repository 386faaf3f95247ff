/*
 * Holds an empty certificate type with only a parameterless constructor.
 */
namespace BrasaTec.Server.Crypto
{
    internal class DNCertificate
    {
        public DNCertificate() { }
    }
}
