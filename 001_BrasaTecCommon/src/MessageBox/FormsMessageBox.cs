/*
 * Adapts the library's message box enums to System.Windows.Forms. Each ToForms overload converts
 * one setting, Show passes those values and null-safe text to MessageBox.Show, then maps the
 * returned DialogResult back to BrasaTecDialogResult.
 */
using System.Windows.Forms;
using BrasaTec.Common.MessageBox;

namespace BrasaTec.Common.MessageBoxForms
{
	/// <summary>
	/// Shows a BrasaTecMessageBox with the WinForms MessageBox, mapping the enums both ways.
	/// </summary>
	public static class FormsMessageBox
	{
		public static BrasaTecDialogResult Show(string text, string caption, BrasaTecMessageBoxButtons buttons,
			BrasaTecMessageBoxIcon icon, BrasaTecMessageBoxDefaultButton defaultButton)
		{
			// Null text or caption become empty strings, so WinForms always receives a string.
			var result = System.Windows.Forms.MessageBox.Show(text ?? string.Empty, caption ?? string.Empty,
				ToForms(buttons), ToForms(icon), ToForms(defaultButton));
			switch (result)
			{
				case DialogResult.OK: return BrasaTecDialogResult.OK;
				case DialogResult.Cancel: return BrasaTecDialogResult.Cancel;
				case DialogResult.Yes: return BrasaTecDialogResult.Yes;
				case DialogResult.No: return BrasaTecDialogResult.No;
				// Any other DialogResult, including DialogResult.None, maps to
				// BrasaTecDialogResult.None.
				default: return BrasaTecDialogResult.None;
			}
		}

		static MessageBoxButtons ToForms(BrasaTecMessageBoxButtons buttons)
		{
			switch (buttons)
			{
				case BrasaTecMessageBoxButtons.OKCancel: return MessageBoxButtons.OKCancel;
				case BrasaTecMessageBoxButtons.YesNo: return MessageBoxButtons.YesNo;
				case BrasaTecMessageBoxButtons.YesNoCancel: return MessageBoxButtons.YesNoCancel;
				// OK and any undefined enum value, such as a cast integer, fall back to a single
				// OK button.
				default: return MessageBoxButtons.OK;
			}
		}

		static MessageBoxIcon ToForms(BrasaTecMessageBoxIcon icon)
		{
			switch (icon)
			{
				case BrasaTecMessageBoxIcon.Asterisk: return MessageBoxIcon.Asterisk;
				case BrasaTecMessageBoxIcon.Error: return MessageBoxIcon.Error;
				case BrasaTecMessageBoxIcon.Exclamation: return MessageBoxIcon.Exclamation;
				case BrasaTecMessageBoxIcon.Question: return MessageBoxIcon.Question;
				// None and unknown values give a box without an icon.
				default: return MessageBoxIcon.None;
			}
		}

		static MessageBoxDefaultButton ToForms(BrasaTecMessageBoxDefaultButton button)
		{
			switch (button)
			{
				case BrasaTecMessageBoxDefaultButton.Button2: return MessageBoxDefaultButton.Button2;
				case BrasaTecMessageBoxDefaultButton.Button3: return MessageBoxDefaultButton.Button3;
				// Button1 and unknown values select the first button.
				default: return MessageBoxDefaultButton.Button1;
			}
		}
	}
}
