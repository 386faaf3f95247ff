/*
 * Makes names usable by dropping or replacing each character that IsInvalidFileNameChar flags. The
 * flagged set is a fixed list of character codes and does not depend on the operating system.
 */
using System.IO;

namespace BrasaTec.Support
{
    public class SpreadsheetUtil
    {
        /// <summary>
        /// Walks name one character at a time. A flagged character is dropped when
        /// invalidCharReplacement is null, otherwise replaced by it; other characters are copied in
        /// order. For example, one flagged character between "Q1" and "Q2" gives "Q1_Q2" with '_'
        /// and "Q1Q2" with null. An empty name gives "", and a null name throws in the foreach.
        /// </summary>
        public static string CleanSheetName(string name, char? invalidCharReplacement = null)
        {
            var newName = "";
            foreach (char c in name)
                if (IsInvalidFileNameChar(c))
                {
                    if (invalidCharReplacement != null)
                    {
                        newName += invalidCharReplacement;
                    }
                }
                else
                {
                    newName += c;
                }

            return newName;
        }

        /// <summary>
        /// Adapted from the source of Path.GetInvalidFileNameChars()
        /// Difference is this method does not have the additional checks of !Environment.IsRunningOnWindows
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsInvalidFileNameChar(char c)
        {
            // Codes 0 through 31 and nine further listed code points return true. Every other
            // character returns false, including all characters above the highest listed code.
            switch ((int) c)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                case 26:
                case 27:
                case 28:
                case 29:
                case 30:
                case 31:
                case 34:
                case 60:
                case 62:
                case 58:
                case 42:
                case 63:
                case 92:
                case 47:
                case 124:
                    return true;
                default:
                    return false;
            }
        }
    }
}
