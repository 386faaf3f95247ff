/*
 * Adds an extension that runs string.Format with the current culture, so formatted numbers and
 * dates follow user settings.
 */
using System.Globalization;

namespace SelroVel.Joob
{
    public static class StringExtensions
    {
        public static string FormatCurrentCulture(this string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }
    }
}
