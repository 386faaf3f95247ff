using System;
using System.Linq;
using System.Text;

namespace BrasaTec
{
    internal static class StringExtensions
    {
        private const string _newline = "\r\n";

        /// <summary>
        /// WordWrap a string
        /// </summary>
        /// <param name="theString">The string to WordWrap</param>
        /// <param name="width">the margin width; must be greater than zero</param>
        /// <returns>returns the WordWrapped string</returns>
        public static string WordWrap(this string theString, int width)
        {
            // Only "\r\n" counts as a hard return. Every output line, including the last, ends
            // with "\r\n". A width below 1 returns the input unchanged; otherwise a null string
            // throws. Example: "aaa bbb" at width 5 gives "aaa\r\nbbb\r\n".
            int pos, next;
            StringBuilder sb = new StringBuilder();

            // Quick check for tiny width
            if (width < 1)
                return theString;

            // Parse each hard return
            for (pos = 0; pos < theString.Length; pos = next)
            {
                int eol = theString.IndexOf(_newline, pos, StringComparison.InvariantCultureIgnoreCase);
                if (eol == -1)
                    next = eol = theString.Length;
                else
                    next = eol + _newline.Length;

                // Copy this line of text, breaking into smaller lines as needed
                if (eol > pos)
                {
                    do
                    {
                        int len = eol - pos;
                        // Only lines longer than width are broken, at the last whitespace that
                        // fits.
                        if (len > width)
                            len = BreakLine(theString, pos, width);
                        sb.Append(theString, pos, len);
                        sb.Append(_newline);

                        // Trim whitespace following break
                        for (pos += len; pos < eol && char.IsWhiteSpace(theString[pos]); pos++) ;
                    } while (eol > pos);
                }
                else sb.Append(_newline); // Empty line
            }
            return sb.ToString();
        }

        /// <summary>
        /// Locates position to break the given line so as to avoid
        /// breaking words.
        /// </summary>
        /// <param name="text">String that contains line of text</param>
        /// <param name="pos">Index where line of text starts</param>
        /// <param name="max">Maximum line length</param>
        /// <returns>The modified line length</returns>
        private static int BreakLine(string text, int pos, int max)
        {
            // Find last whitespace in line
            int i = max - 1;
            // The caller only calls this when more than max characters remain from pos, so
            // text[pos + max - 1] is in range.
            while (i >= 0 && !char.IsWhiteSpace(text[pos + i]))
                i--;
            // A word longer than max is cut at exactly max characters. Otherwise the returned
            // length leaves out trailing whitespace, which the caller then skips.
            if (i < 0)
                return max; // No whitespace found; break at maximum length
            // Find start of whitespace
            while (i >= 0 && char.IsWhiteSpace(text[pos + i]))
                i--;
            // Return length of text before whitespace
            return i + 1;
        }
    }
}
