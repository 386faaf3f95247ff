using System;
using System.Drawing;
using System.Windows.Forms;

namespace BrasaTec.Common.Icons
{
	/// <summary>
	/// Gives a form the icon of the program that shows it.
	/// </summary>
	public class IconUtil
	{
		public static readonly IconUtil Instance = new IconUtil();

		Icon _icon;
		string _iconPath;

		IconUtil()
		{
		}

		/// <summary>
		/// Sets the form's icon to the one stored in exePath; a file without one leaves the form as it is.
		/// </summary>
		public void SetIcon(Form form, string exePath)
		{
			if (form == null || string.IsNullOrEmpty(exePath))
				return;
			try
			{
				if (_icon == null || !string.Equals(_iconPath, exePath, StringComparison.OrdinalIgnoreCase))
				{
					_icon = Icon.ExtractAssociatedIcon(exePath);
					_iconPath = exePath;
				}
				if (_icon != null)
					form.Icon = _icon;
			}
			catch (Exception)
			{
				// no icon in the file: keep the form's own
			}
		}
	}
}
