/*
 * Creates Base32 secrets and computes or checks time-based and counter-based one-time codes with
 * OtpNet. Each method decodes the Base32 secret, maps the caller's hash mode to OtpNet's by name,
 * and builds a new Totp or Hotp object, so the random generator is the only state shared between
 * calls.
 */
using System.Security.Cryptography;
using OtpNet;

namespace BrasaTec.Server.Crypto
{
    public class DNOTP
    {
        private readonly RNGCryptoServiceProvider _rngCsp = new RNGCryptoServiceProvider();

        private byte[] GetRandom(int size)
        {
            var data = new byte[size];
            // Each byte is drawn from 1 to 255 and is never zero.
            _rngCsp.GetNonZeroBytes(data);

            return data;
        }

        public string CreateBase32Secret(int length)
        {
            var arr = GetRandom(length);

            // Example: 20 bytes are 160 bits, which Base32 writes as 32 characters of 5 bits each.
            return Base32Encoding.ToString(arr);
        }

        public string TOTPComputeValue(string secret, int totpSize, DNEnumOTPHashMode mode)
        {
            var arr = Base32Encoding.ToBytes(secret);
            // The enum member's name is parsed into OtpHashMode, so both enums need matching
            // names; an unmatched name makes Enum.Parse throw ArgumentException.
            var hashMode = (OtpHashMode)System.Enum.Parse(typeof(OtpHashMode), string.Format("{0}", mode).Trim());

            var totp = new Totp(arr, 30, hashMode, totpSize);
            return totp.ComputeTotp();
        }

        public bool TOTPVerify(string secret, int totpSize, DNEnumOTPHashMode mode, string totpCode
        , int previous, int future)
        {
            var arr = Base32Encoding.ToBytes(secret);
            var hashMode = (OtpHashMode)System.Enum.Parse(typeof(OtpHashMode), string.Format("{0}", mode).Trim());

            var totp = new Totp(arr, 30, hashMode, totpSize);

            // Allows that many 30-second steps before and after now; previous 1 and future 1
            // accept the previous, current or next code.
            var window = new VerificationWindow(previous, future);
            return totp.VerifyTotp(totpCode, out _, window);
        }

        public string HOTPComputeValue(string secret, int hotpSize, DNEnumOTPHashMode mode, long counter)
        {
            var arr = Base32Encoding.ToBytes(secret);
            var hashMode = (OtpHashMode)System.Enum.Parse(typeof(OtpHashMode), string.Format("{0}", mode).Trim());

            var hotp = new Hotp(arr, hashMode, hotpSize);
            return hotp.ComputeHOTP(counter);
        }

        public bool HOTPVerify(string secret, int hotpSize, DNEnumOTPHashMode mode, string hotpCode
        , long counter)
        {
            var arr = Base32Encoding.ToBytes(secret);
            var hashMode = (OtpHashMode)System.Enum.Parse(typeof(OtpHashMode), string.Format("{0}", mode).Trim());

            var hotp = new Hotp(arr, hashMode, hotpSize);
            return hotp.VerifyHotp(hotpCode, counter);
        }
    }
}
