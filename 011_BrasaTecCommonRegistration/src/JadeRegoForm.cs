/*
 * A Windows Forms dialog collects a licence name and a 32-character key split over four
 * 8-character boxes, then passes them, with ForceOffline, to JadeReg.DoJadeRegistration. When the
 * name box or the first key box changes, its handler reads the clipboard and tries to parse pasted
 * licence text, so that one paste fills several boxes. Both handlers then call TextChangedtb,
 * which enables Continue only for a complete entry. Continue registers and reports any error, then
 * either clears the form for another licence or closes it.
 */
namespace BrasaTec.Common.Registration
{
	using System;
	using System.Windows.Forms;
	using BrasaTec.Common.Machine;

	/// <summary>
	/// Summary description for JadeRegoForm.
	/// </summary>
	public partial class JadeRegoForm : Form
	{
		internal System.ComponentModel.IContainer components;
		internal System.Windows.Forms.Label label2;
		internal System.Windows.Forms.Panel panel1;
		internal System.Windows.Forms.TextBox tbName;
		internal System.Windows.Forms.TextBox tbKey4;
		internal System.Windows.Forms.TextBox tbKey1;
		internal System.Windows.Forms.TextBox tbKey3;
		internal System.Windows.Forms.TextBox tbKey2;
		internal System.Windows.Forms.Label label1;
		internal System.Windows.Forms.Label label3;
		internal System.Windows.Forms.Button btContinue;

		public JadeRegoForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		public bool ForceOffline = false;

		/// <summary>
		/// Splits on CRLF and returns the first line containing the label, with the label removed
		/// and the rest trimmed. For example, "Licence Name:  Lab 7" gives "Lab 7". Returns an
		/// empty string when no line matches.
		/// </summary>
		static internal string GetDetail(string clipboardData, string detail)
		{
			string[] lines = clipboardData.Split(new string [] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var l in lines)
			{
				if (l.Contains(detail))
				{
					return l.Replace(detail, "").Trim();
				}
			}
			return string.Empty;
		}
		static internal string GetLicenseName(string clipboardData)
		{
			return GetDetail(clipboardData, "Licence Name:");
		}
		static internal string GetLicenseKey(string clipboardData)
		{
			return GetDetail(clipboardData, "Licence Key:");
		}

		/// <summary>
		/// Spaces and dashes are removed first, so "ABCD1234-EFGH5678-..." still yields four
		/// 8-character parts. With fewer than 32 characters left, the boxes are not changed, and
		/// characters after the 32nd are dropped.
		/// </summary>
		internal void FillKeyTextBox(string keyString)
		{
			string txt = keyString.Replace(" ", "").Replace("-", "").Trim();
			if (txt.Length < 32)
			{
				// Not enough characters to update all text boxes
				return;
			}

			tbKey1.Text = txt.Substring( 0,8);
			tbKey2.Text = txt.Substring( 8,8);
			tbKey3.Text = txt.Substring(16,8);
			tbKey4.Text = txt.Substring(24,8);

			// The caret is placed at the end of the last box.
			tbKey4.Focus();
			tbKey4.SelectionStart = tbKey4.Text.Length;
		}

		internal void ProcessClipboard(string clipboardData)
		{
			if (clipboardData.Contains("\r\n"))
			{
				// Lines format
				string[] lines = clipboardData.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
				// In the two-line format, the second line is taken as the key. Only the upper-case
				// "LICENCE KEY:" label is stripped from it.
				if (lines.Length == 2)
				{
					string keyString = lines[1];
					if (keyString.Contains("Licence Key:".ToUpper()))
					{
						keyString = keyString.Replace("Licence Key:".ToUpper(), "");
					}

					if (keyString.Length > 0)
					{
						FillKeyTextBox(keyString);
					}
				}

				// In the labelled format, both labels must be present and both values non-empty
				// before the name and key are overwritten. When these labels are on separate
				// lines, this runs after the two-line branch and takes precedence.
				if (clipboardData.Contains("Licence Name:") && clipboardData.Contains("Licence Key:"))
				{
					string licenseName = GetLicenseName(clipboardData);
					string licenseKey  = GetLicenseKey(clipboardData);

					if (!string.IsNullOrEmpty(licenseName) &&
						!string.IsNullOrEmpty(licenseKey)  )
					{
						tbName.Text = licenseName;
						FillKeyTextBox(licenseKey);
					}
				}
			}

			// Strips the label when a whole "Licence Name:" line lands in the name box.
			if (tbName.Text.Contains("Licence Name:"))
			{
				tbName.Text = tbName.Text.Replace("Licence Name:", "").Trim();
			}
		}

		internal void TextChangedtbName (object sender, System.EventArgs e)
		{
			// We want to update all form fields with a single call.

			IDataObject iData = Clipboard.GetDataObject();
			if ((iData != null) && (iData.GetDataPresent(DataFormats.Text)) && (Clipboard.ContainsText(TextDataFormat.Text)))
			{
				string clipboardData = Clipboard.GetText(TextDataFormat.Text);
				// The exact-type check means a TextBox subclass sender skips parsing.
				if (sender.GetType() == typeof(TextBox))
				{
					if (clipboardData.Length > 0) ProcessClipboard(clipboardData);
				}
			}
			TextChangedtb(null, null);
		}

		internal void TextChangedtbKey1(object sender, System.EventArgs e)
		{
			IDataObject iData = Clipboard.GetDataObject();
			if ((iData != null) && (iData.GetDataPresent(DataFormats.Text)) && Clipboard.ContainsText(TextDataFormat.Text))
			{
				string text = Clipboard.GetText(TextDataFormat.Text);
				if (text.Length > 0)
				{
					text = text.ToUpper().Trim();
					if (sender.GetType() == typeof(TextBox))
					{
						string t = ((TextBox)sender).Text;

						if (t.Length > 0)
						{
							// The clipboard is treated as the key only when the box's current text
							// is a prefix of it, which is true when the box was filled by pasting
							// it.
							if (text.StartsWith(t, StringComparison.OrdinalIgnoreCase))
							{
								string txt = text.Replace(" ", "").Replace("-", "");
								if (txt.Length >= 32)
								{
									tbKey1.Text = txt.Substring( 0,8);
									tbKey2.Text = txt.Substring( 8,8);
									tbKey3.Text = txt.Substring(16,8);
									tbKey4.Text = txt.Substring(24,8);
								}
							}
						}
					}
				}
			}				
			TextChangedtb(null, null);
		}

		internal void TextChangedtb(object sender, System.EventArgs e)
		{
			// Continue needs a non-empty name and exactly 8 characters in each key box.
			if ((! tbName.Text.Equals("")) &&
				(tbKey1.Text.Length == 8) &&
				(tbKey2.Text.Length == 8) &&
				(tbKey3.Text.Length == 8) &&
				(tbKey4.Text.Length == 8) )
			{
				btContinue.Enabled = true;
			}
			else
			{
				btContinue.Enabled = false;
			}
		}

		internal void ClickbtContinue(object sender, System.EventArgs e)
		{
			// Whether a modifier key is held is passed on as forceOnline.
			DoUpdateReg(Keyboard.CheckModifierKeyDown);
		}

		internal void DoUpdateReg(bool forceOnline)
		{
			string customerName = tbName.Text.Trim();
			string keyCode = tbKey1.Text.Trim() +
							   tbKey2.Text.Trim() +
							   tbKey3.Text.Trim() +
							   tbKey4.Text.Trim();

			string msg;
			// On failure, the message is shown and the fields are kept so the user can correct
			// them.
			if (!JadeReg.DoJadeRegistration(customerName, keyCode, forceOnline, out msg, ForceOffline))
			{
				MessageBox.Show(msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			DialogResult result;
			// The default button is No, so pressing Enter closes the form.
			result = MessageBox.Show("JADE registration loaded successfully.\nWould you like to load another registration?", "Complete", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			if (result == DialogResult.Yes)
			{
				tbName.Text = "";
				tbKey1.Text = "";
				tbKey2.Text = "";
				tbKey3.Text = "";
				tbKey4.Text = "";
				tbName.Focus();
				tbName.SelectionStart = 0;
			}
			else
			{
				this.Close();			
			}
		}
	}
}
