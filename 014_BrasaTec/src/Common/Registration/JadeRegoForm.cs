/*
 * A WinForms dialog collects a licence name and a 32-character key split across four 8-character
 * boxes, then passes them to JadeReg.DoJadeRegistration. Text-change handlers read the clipboard
 * and can fill the boxes from it. A two-line block, or lines labelled "Licence Name:" and "Licence
 * Key:", fill the name and key boxes. Clipboard text that begins with what was typed into a key
 * box is spread over all four key boxes. After each change, Continue is enabled only when the name
 * is non-empty and every key box holds exactly 8 characters.
 */
using System;
using System.Windows.Forms;
using BrasaTec.Common.Machine;

namespace BrasaTec.Common.Registration
{
	public partial class JadeRegoForm : Form
	{
		/// <summary>
		/// Passed as the last argument to DoJadeRegistration; callers set it before showing the
		/// form.
		/// </summary>
		public bool ForceOffline = false;

		private System.ComponentModel.IContainer components;
		private Label label2;
		private Panel panel1;
		private TextBox tbName;
		private TextBox tbKey4;
		private TextBox tbKey1;
		private TextBox tbKey3;
		private TextBox tbKey2;
		private Label label1;
		private Label label3;
		private Button btContinue;

		public JadeRegoForm()
		{
			InitializeComponent();
		}

		#region Form Events

		#region Clipboard Functions

		/// <summary>
		/// Returns the first CRLF-separated line containing the label, with the label removed and
		/// the rest trimmed; for example "Licence Name: Sample" gives "Sample". If no line matches,
		/// the result is empty.
		/// </summary>
		private static string GetDetail(string clipboardData, string detail)
		{
			var clipboardDataStrings = clipboardData.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

			foreach (var clipboardDataString in clipboardDataStrings)
			{
				if (clipboardDataString.Contains(detail))
				{
					return clipboardDataString.Replace(detail, "").Trim();
				}
			}

			return string.Empty;
		}

		private static string GetLicenseName(string clipboardData)
		{
			return GetDetail(clipboardData, "Licence Name:");
		}

		private static string GetLicenseKey(string clipboardData)
		{
			return GetDetail(clipboardData, "Licence Key:");
		}

		/// <summary>
		/// Spaces and hyphens are stripped first, so "AAAAAAAA-BBBBBBBB-CCCCCCCC-DDDDDDDD" becomes
		/// 32 characters split evenly over the four boxes. Under 32 characters leaves the boxes
		/// untouched, and anything past 32 is dropped.
		/// </summary>
		private void FillKeyTextBox(string keyString)
		{
			string fixedString = keyString
				.Replace(@" ", @"")
				.Replace(@"-", @"")
				.Trim();

			if (fixedString.Length < 32)
			{
				// No valid key.
				return;
			}

			tbKey1.Text = fixedString.Substring(0, 8);
			tbKey2.Text = fixedString.Substring(8, 8);
			tbKey3.Text = fixedString.Substring(16, 8);
			tbKey4.Text = fixedString.Substring(24, 8);

			// Puts the caret at the end of the last key box after a fill.
			tbKey4.Focus();
			tbKey4.SelectionStart = tbKey4.Text.Length;
		}

		private void ProcessClipboard(string clipboardData)
		{
			// Check there is the EXPECTED "\r\n"
			//
			// Works with the licence key only, or with all details
			// (lines prefixed "Licence Name:" and "Licence Key:").
			if (clipboardData.Contains("\r\n"))
			{
				// Multi line, so whole document detected
				string[] clipboardDataRows = clipboardData.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

				// With exactly two non-empty rows, the second row is taken as the key. Only the
				// all-uppercase "LICENCE KEY:" prefix is removed here.
				if (clipboardDataRows.Length == 2)
				{
					// If Licence Key prefix exists, remove it.
					string licenceKey = clipboardDataRows[1];
					if (licenceKey.Contains("Licence Key:".ToUpper()))
					{
						licenceKey = licenceKey.Replace("Licence Key:".ToUpper(), "");
					}

					if (licenceKey.Length > 0)
					{
						FillKeyTextBox(licenceKey); // This will detect whether this is a license key.
					}
				}

				// Multi line, so check for detail string.
				if (clipboardData.Contains("Licence Name:") &&
					 clipboardData.Contains("Licence Key:"))
				{
					string licenseName = GetLicenseName(clipboardData);
					string licenseKey = GetLicenseKey(clipboardData);

					if (!string.IsNullOrEmpty(licenseName) &&
						 !string.IsNullOrEmpty(licenseKey))
					{
						tbName.Text = licenseName;
						FillKeyTextBox(licenseKey);
					}
				}
			}

			// Removes a label left in the name box, such as when a whole labelled line was pasted
			// into it.
			if (tbName.Text.Contains(@"Licence Name:"))
			{
				tbName.Text = tbName.Text
					.Replace(@"Licence Name:", "")
					.Trim();
			}
		}

		#endregion Clipboard Functions

		/// <summary>
		/// Reads the clipboard on every change to the name, not only on paste, and then
		/// re-evaluates the Continue button.
		/// </summary>
		private void TextChangedtbName(object sender, EventArgs e)
		{

			IDataObject iData = Clipboard.GetDataObject();
			if (iData != null)
			{
				if (iData.GetDataPresent(DataFormats.Text))
				{
					if (Clipboard.ContainsText(TextDataFormat.Text))
					{
						var clipboardData = Clipboard.GetText(TextDataFormat.Text);

						// Requires the exact TextBox type, so a null sender or a subclass skips
						// parsing.
						if (sender.GetType() == typeof(TextBox))
						{
							if (clipboardData.Length > 0)
							{
								ProcessClipboard(clipboardData);
							}
						}
					}
				}
			}

			TextChangedtb(null, null);
		}

		private void TextChangedtbKey1(object sender, EventArgs e)
		{
			// Check if clipboard has something in it and its text.
			IDataObject iData = Clipboard.GetDataObject();
			if (iData != null)
			{
				if (iData.GetDataPresent(DataFormats.Text))
				{
					if (Clipboard.ContainsText(TextDataFormat.Text))
					{
						var clipboardData = Clipboard.GetText(TextDataFormat.Text);

						if (clipboardData.Length > 0)
						{
							// Uppercasing here means the key boxes receive uppercase text even if
							// the clipboard held lowercase.
							clipboardData = clipboardData.ToUpper().Trim();

							if (sender.GetType() == typeof(TextBox))
							{
								var textBox = (TextBox)sender;

								var textBoxText = textBox.Text;

								if (textBoxText.Length > 0)
								{
									// See if the clipboard text starts with this key.
									if (clipboardData.StartsWith(textBoxText, StringComparison.OrdinalIgnoreCase))
									{
										// Paste all details to form
										var fixedClipboardData = clipboardData
												.Replace(@" ", @"")
												.Replace(@"-", @"");

										if (fixedClipboardData.Length >= 32)
										{
											tbKey1.Text = fixedClipboardData.Substring(0, 8);
											tbKey2.Text = fixedClipboardData.Substring(8, 8);
											tbKey3.Text = fixedClipboardData.Substring(16, 8);
											tbKey4.Text = fixedClipboardData.Substring(24, 8);
										}
									}
								}
							}
						}
					}
				}
			}

			TextChangedtb(null, null);
		}

		/// <summary>
		/// Also called directly with null arguments after the clipboard handlers, so it must not
		/// use sender or e.
		/// </summary>
		private void TextChangedtb(object sender, EventArgs e)
		{
			//Enable the continue button only if the name and all the keys are entered.

			if (tbName.Text.Equals(@"") == false
				 && tbKey1.Text.Length == 8
				 && tbKey2.Text.Length == 8
				 && tbKey3.Text.Length == 8
				 && tbKey4.Text.Length == 8)
			{
				btContinue.Enabled = true;
			}
			else
			{
				btContinue.Enabled = false;
			}
		}

		private void ClickbtContinue(object sender, EventArgs e)
		{
			// The value of Keyboard.CheckModifierKeyDown is passed as forceOnline.
			DoUpdateReg(Keyboard.CheckModifierKeyDown);
		}
		#endregion Form Events

		/// <summary>
		/// Each box is trimmed and the parts are concatenated into one key. On failure, the
		/// response text is shown and the form stays open. On success, answering Yes clears every
		/// field and returns focus to the name box. The default No closes the form.
		/// </summary>
		private void DoUpdateReg(bool forceOnline)
		{
			var regName = ((tbName.Text.Equals(@"") == false) ? tbName.Text : "");

			string regKey1 = ((tbKey1.Text.Equals(@"") == false) ? tbKey1.Text : "");
			string regKey2 = ((tbKey2.Text.Equals(@"") == false) ? tbKey2.Text : "");
			string regKey3 = ((tbKey3.Text.Equals(@"") == false) ? tbKey3.Text : "");
			string regKey4 = ((tbKey4.Text.Equals(@"") == false) ? tbKey4.Text : "");

			var orgName = regName.Trim();
			var orgKey = regKey1.Trim() + regKey2.Trim() + regKey3.Trim() + regKey4.Trim();

			string strResponse;
			if (JadeReg.DoJadeRegistration(orgName, orgKey, forceOnline, out strResponse, ForceOffline) == false)
			{
				MessageBox.Show(strResponse, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				if (MessageBox.Show("JADE registration loaded successfully.\nWould you like to load another registration?",
					 "Complete", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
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
					Close();
				}
			}
		}
	}
}
