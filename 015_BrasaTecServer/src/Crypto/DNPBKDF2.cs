/*
 * Derives PBKDF2 password hashes and stores them as one self-describing string that carries the
 * hash function, salt size, key size, iteration count, salt and derived key. GenerateHash fills
 * Hash64 and returns that string. Setting HashString parses a stored string back into the fields,
 * after which VerifyPasswordMatches re-derives the key from a password and compares the two.
 * Salt64 creates and caches a random salt on first read, so a hash that is made and then
 * serialised uses one salt throughout.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Cryptography.KeyDerivation;

namespace BrasaTec.Server.Crypto
{
    public class DNPBKDF2
    {
        #region Properties

        private KeyDerivationPrf _prf;
        private string _salt64;

        /// <summary>
        /// SaltLength and SubKeyLength are in bits and are divided by 8 to get byte counts, so the
        /// default 512 gives 64 bytes.
        /// </summary>
        public int SaltLength;
        public int SubKeyLength;
        public int Iterations;
        public string Hash64;

        private int NumBytesRequested => SubKeyLength / 8;

        #endregion

        public DNPBKDF2()
        {
            _salt64 = "";
            Hash64 = "";
            SaltLength = 512;
            SubKeyLength = 512;
            Iterations = 50000;
            _prf = KeyDerivationPrf.HMACSHA512;
        }

        public string GenerateHash(string password)
        {
            var saltBytes = Convert.FromBase64String(Salt64);
            var subKeyBytes = KeyDerivation.Pbkdf2(password, saltBytes, _prf, Iterations, NumBytesRequested);
            Hash64 = Convert.ToBase64String(subKeyBytes);

            return HashString;
        }

        public bool VerifyPasswordMatches(string password)
        {
            // Salt64 and Hash64 must be loaded first, usually by setting HashString; if no salt is
            // set, a new random one is generated and the derived key will not match.
            var saltBytes = Convert.FromBase64String(Salt64);
            var subKeyBytes = KeyDerivation.Pbkdf2(password, saltBytes, _prf, Iterations, NumBytesRequested);
            var hashBytes = Convert.FromBase64String(Hash64);

            // Compares the arrays element by element, so a length difference caused by another
            // SubKeyLength also yields false.
            return subKeyBytes.SequenceEqual(hashBytes);
        }

        public string Salt64
        {
            get
            {
                // A non-empty salt is reused, so assigning an empty string forces a new random
                // salt on the next read.
                if (_salt64.Length > 0) return _salt64;

                var saltBytes = new byte[SaltLength / 8];

                using (RandomNumberGenerator randomNumberGenerator = RandomNumberGenerator.Create())
                {
                    randomNumberGenerator.GetBytes(saltBytes);
                }

                _salt64 = Convert.ToBase64String(saltBytes);
                return _salt64;
            }
            set => _salt64 = value;
        }

        private void ParseHash(string hash)
        {
            //{PBKDF2-HMACSHA512}[SaltLength=512,SubKeyLength=512,Iterations=50000,Salt=...]...

            var pattern = @"{.*?}";
            // The lazy pattern takes the first brace pair, e.g. {PBKDF2-HMACSHA512}, which becomes
            // HMACSHA512 and is parsed into KeyDerivationPrf by name.
            var reg = new Regex(pattern);
            var m = reg.Match(hash);
            if (m.Groups.Count >= 1)
            {
                //{PBKDF2-HMACSHA512}
                var b = m.Groups[0].Value;
                b = b.TrimStart('{');
                b = b.TrimEnd('}');

                b = b.Replace("PBKDF2-", "");
                _prf = (KeyDerivationPrf)System.Enum.Parse(typeof(KeyDerivationPrf), (b ?? "").Trim());
            }

            pattern = @"\[.*?\]";
            reg = new Regex(pattern);
            m = reg.Match(hash);
            if (m.Groups.Count >= 1)
            {
                //[SaltLength=512,SubKeyLength=512,Iterations=50000,Salt=...]
                var b = m.Groups[0].Value;
                b = b.TrimStart('[');
                b = b.TrimEnd(']');

                var f = b.Split(',');
                foreach (var fs in f)
                {
                    //*SaltLength
                    if (fs.StartsWith("SaltLength", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var v = fs.Substring(fs.IndexOf("=", StringComparison.InvariantCultureIgnoreCase) + 1);
                        // Numbers that fail to parse or are not positive are ignored, and the
                        // current value stays.
                        if (int.TryParse(v, out var n))
                            if (n > 0) SaltLength = n;
                    }

                    //*SubKeyLength
                    if (fs.StartsWith("SubKeyLength", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var v = fs.Substring(fs.IndexOf("=", StringComparison.InvariantCultureIgnoreCase) + 1);
                        if (int.TryParse(v, out var n))
                            if (n > 0) SubKeyLength = n;
                    }

                    //*Iterations
                    if (fs.StartsWith("Iterations", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var v = fs.Substring(fs.IndexOf("=", StringComparison.InvariantCultureIgnoreCase) + 1);
                        if (int.TryParse(v, out var n))
                            if (n > 0) Iterations = n;
                    }

                    //*Salt
                    if (fs.StartsWith("Salt", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Taking everything after the first '=' keeps Base64 padding, such as a
                        // trailing '==', in the salt.
                        var v = fs.Substring(fs.IndexOf("=", StringComparison.InvariantCultureIgnoreCase) + 1);
                        Salt64 = v;
                    }
                }
            }

            var pBrace = hash.IndexOf("}", StringComparison.InvariantCultureIgnoreCase);
            var pBracket = hash.IndexOf("]", StringComparison.InvariantCultureIgnoreCase);
            // The Base64 key follows whichever of '}' or ']' comes later; Base64 has none of these
            // characters and no commas, so the delimiters cannot clash. Example: '{...}[...]abc='
            // leaves Hash64 as 'abc='. If nothing follows, Hash64 keeps its earlier value.
            var p = 1 + Math.Max(pBrace, pBracket);
            if (p < hash.Length)
            {
                Hash64 = hash.Substring(p);
            }
        }

        #region Hash

        public string HashString
        {
            get => "{"
                   + $"PBKDF2-{_prf}"
                   + "}"
                   + $"[SaltLength={SaltLength},SubKeyLength={SubKeyLength},Iterations={Iterations},Salt={Salt64}]"
                   + $"{Hash64}";
            // Setting the string parses it into the fields instead of storing it, so reading it
            // back rebuilds the text from those fields.
            set => ParseHash(value);
        }

        #endregion

        #region HMAC

        public void SetHMACToSHA1() => _prf = KeyDerivationPrf.HMACSHA1;

        public void SetHMACToSHA256() => _prf = KeyDerivationPrf.HMACSHA256;

        public void SetHMACToSHA512() => _prf = KeyDerivationPrf.HMACSHA512;

        #endregion

        public override string ToString()
        {
            var ret = @"Type: PBKDF2-" + _prf + "\r\n"
                      + $"SaltLength: {SaltLength}" + "\r\n"
                      + $"SubKeyLength: {SubKeyLength}" + "\r\n"
                      + $"Iterations: {Iterations}" + "\r\n"
                      + "Salt: " + Salt64 + "\r\n"
                      + "Hash: " + Hash64;
            return ret;
        }
    }
}
