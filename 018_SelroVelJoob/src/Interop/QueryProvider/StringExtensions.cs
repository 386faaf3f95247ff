/*
 * Adds extension methods that change the case of a string's first character with invariant-culture
 * rules. Null and empty strings come back unchanged.
 */
using System;

namespace SelroVel.Joob.Interop.QueryProvider {
    internal static class StringExtensions
    {
       internal static string FirstCharToLower(this String value)
       {
          if (String.IsNullOrEmpty(value))
             return value;
          return Char.ToLowerInvariant(value[0]) + value.Substring(1);
       }
       internal static string FirstCharToUpper(this String value)
       {
          if (String.IsNullOrEmpty(value))
             return value;
          // "name" becomes "Name". The rest of the string is kept exactly.
          return Char.ToUpperInvariant(value[0]) + value.Substring(1);
       }
    }
}
