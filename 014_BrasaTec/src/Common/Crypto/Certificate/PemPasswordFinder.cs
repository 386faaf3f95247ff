/*
 * Supplies a fixed password to BouncyCastle's PEM reader for encrypted blocks, returning a new
 * char array on each call.
 */
using Org.BouncyCastle.OpenSsl;

namespace BrasaTec.Common.Crypto.Certificate
{
    internal class PemPasswordFinder : IPasswordFinder
    {
        private readonly string _password;

        public PemPasswordFinder(string password)
        {
            _password = password;
        }

        public char[] GetPassword()
        {
            return _password.ToCharArray();
        }
    }
}
