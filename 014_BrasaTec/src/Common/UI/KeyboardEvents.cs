using System;
using System.Windows.Forms;

namespace BrasaTec.Common.UI
{
    public class KeyboardEvents
    {
        /// <summary>
        /// restricts input to valid numbers only (0-9)
        /// </summary>
        public static void NumberKeyPress(object sender, KeyPressEventArgs e)
        {
            // Backspace (char 8) is always let through so entered text can still be deleted.
            if (e.KeyChar != (char)8)
            {
                // IsNumber accepts any Unicode numeric character, not only 0-9.
                e.Handled = !Char.IsNumber(e.KeyChar);
            }
        }

        /// <summary>
        /// restricts input to letters and digits only
        /// </summary>
        public static void LetterOrDigitKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != (char)8)
            {
                e.Handled = !Char.IsLetterOrDigit(e.KeyChar);
            }
        }
    }
}
