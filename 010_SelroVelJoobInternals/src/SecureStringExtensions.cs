/*
 * Converts between SecureString and plain string. Null passes through as null in one direction and
 * becomes an empty SecureString in the other.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace SelroVel.Joob.Internals;

internal static class SecureStringExtensions
{
    internal static string ToStandardString(this SecureString s)
    {
        if (s is null)
        {
            return null;
        }
        if (s.Length == 0)
        {
            return string.Empty;
        }

        // The BSTR copy of the text is zeroed before it is freed, and this happens in the finally
        // block so it runs even if the read throws.
        var ptrToBSTR = Marshal.SecureStringToBSTR(s);
        try
        {
            return Marshal.PtrToStringUni(ptrToBSTR);
        }
        finally
        {
            Marshal.ZeroFreeBSTR(ptrToBSTR);
        }
    }

    internal static SecureString ToSecureString(this string s, bool makeReadOnly)
    {
        var secureString = new SecureString();
        if (s is not null)
        {
            foreach (var c in s.ToCharArray())
            {
                secureString.AppendChar(c);
            }
        }
        if (makeReadOnly)
        {
            secureString.MakeReadOnly();
        }

        return secureString;
    }
}
