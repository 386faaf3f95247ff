/*
 * Defines the library's own button, icon, default-button and result enums. Show's defaults give an
 * untitled OK box with no icon and the first button as default, and the call goes straight to
 * FormsMessageBox.
 */
using BrasaTec.Common.MessageBoxForms;

namespace BrasaTec.Common.MessageBox
{
	public enum BrasaTecMessageBoxButtons
	{
		OK,
		OKCancel,
		YesNo,
		YesNoCancel
	}

	public enum BrasaTecMessageBoxIcon
	{
		None,
		Asterisk,
		Error,
		Exclamation,
		Question
	}

	public enum BrasaTecMessageBoxDefaultButton
	{
		Button1,
		Button2,
		Button3
	}

	public enum BrasaTecDialogResult
	{
		/// <summary>
		/// Returned for any WinForms result that has no match here.
		/// </summary>
		None,
		OK,
		Cancel,
		Yes,
		No
	}

	/// <summary>
	/// The message box every BrasaTec program shows; the WinForms box does the showing.
	/// </summary>
	public static class BrasaTecMessageBox
	{
		public static BrasaTecDialogResult Show(string text, string caption = "",
			BrasaTecMessageBoxButtons buttons = BrasaTecMessageBoxButtons.OK,
			BrasaTecMessageBoxIcon icon = BrasaTecMessageBoxIcon.None,
			BrasaTecMessageBoxDefaultButton defaultButton = BrasaTecMessageBoxDefaultButton.Button1) =>
			FormsMessageBox.Show(text, caption, buttons, icon, defaultButton);
	}
}
