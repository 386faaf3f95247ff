/*
 * Lists the INI setting changes that JadeDefaults computes for the given INI file path, and writes
 * them to that file when the user confirms. Load fills the dataset table "JADEIniEntry" one row
 * per entry, and Shown shows a message asking the user to review them. The update button then
 * walks the same table, writing or deleting each key, and stamps an IniVersion value. DoUpdates
 * applies the computed entries straight to the file without the grid.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;

using BrasaTec.Common;
using BrasaTec.Common.Extension;
using BrasaTec.Common.MessageBox;
using BrasaTec.Common.Settings;

namespace BrasaTec.Forms
{
	public partial class IniDefaultsForm : Form
	{
		readonly string _jadeIniPath;

		public IniDefaultsForm(string jadeIniPath)
		{
			InitializeComponent();
			_jadeIniPath = jadeIniPath;
			BrasaTec.Common.Icons.IconUtil.Instance.SetIcon(this, ApplicationX.ExecutablePath);
		}

		/// <summary>
		/// Entries flagged ToDelete show the "&lt;Removed&gt;" marker in place of their new value,
		/// and btUpdate_Click relies on that marker to tell deletions from writes.
		/// </summary>
		private void AddIniChangeRow(IniEntry entry)
		{
			DataRow iniDefaultsDataRow = _iniDefaultsDataSet.Tables["JADEIniEntry"].NewRow();
			iniDefaultsDataRow["Section"] = entry.Section;
			iniDefaultsDataRow["Key"] = entry.Key;
			iniDefaultsDataRow["ExistingValue"] = entry.ExistingValue;
			iniDefaultsDataRow["NewValue"] = entry.NewValue;
			if (entry.ToDelete)
			{
				iniDefaultsDataRow["NewValue"] = "<Removed>";
			}
			_iniDefaultsDataSet.Tables["JADEIniEntry"].Rows.Add(iniDefaultsDataRow);
		}

		private void btUpdate_Click(object sender, EventArgs e)
		{
			// The parent directory and the file are created first, so the writes below target an
			// existing file.
			if (BrasaTec.Common.FileIO.IoUtil.CheckExistsFile(_jadeIniPath) == false)
			{
				if (BrasaTec.Common.FileIO.IoUtil.CheckExistsDirectory(BrasaTec.Common.FileIO.IoUtil.GetParentDirectory(_jadeIniPath)) == false)
				{
					BrasaTec.Common.FileIO.IoUtil.CreateDirectory(BrasaTec.Common.FileIO.IoUtil.GetParentDirectory(_jadeIniPath));
				}
				BrasaTec.Common.FileIO.IoUtil.CreateFile(_jadeIniPath);
			}

			bool madeChanges = false;
			foreach (DataRow dataRow in _iniDefaultsDataSet.Tables["JADEIniEntry"].Rows)
			{
				string section = (string)dataRow["Section"];
				string key = (string)dataRow["Key"];
				string newValue = (string)dataRow["NewValue"];
				// Any row at all sets the flag, whether or not its value differs, so an empty
				// table leaves IniVersion unwritten.
				madeChanges = true;
				// Rows carrying the marker from AddIniChangeRow delete the key, and every other
				// row writes its NewValue.
				if (newValue.EqualsI("<Removed>"))
				{
					BrasaTec.Common.FileIO.IniStatic.IniDeleteValue(section, key, _jadeIniPath);
				}
				else
				{
					BrasaTec.Common.FileIO.IniStatic.IniWriteValue(section, key, newValue, _jadeIniPath);
				}
			}

			if (madeChanges) // Update the details to indicate it has been updated
			{
				BrasaTec.Common.FileIO.IniStatic.IniWriteValue<int>("BrasaTec", "IniVersion", 10, _jadeIniPath);
			}

			// The form is hidden rather than closed, so it is not disposed here.
			this.Hide();
		}

		private void IniDefaultsForm_Load(object sender, EventArgs e)
		{
			JadeDefaults jadeDefaults = new JadeDefaults(_jadeIniPath);
			foreach (IniEntry iniEntry in jadeDefaults.GetUpdatedValues())
			{
				AddIniChangeRow(iniEntry);
			}
			// Column 0 is Section, so rows are grouped by section.
			iniDefaultsDataGridView.Sort(iniDefaultsDataGridView.Columns[0], ListSortDirection.Ascending);
		}

		private void IniDefaultsForm_Shown(object sender, EventArgs e)
		{
			BrasaTecMessageBox.Show("There are setting updates pending.\nPlease review them before you continue." , "", BrasaTec.Common.MessageBox.BrasaTecMessageBoxButtons.OK, BrasaTec.Common.MessageBox.BrasaTecMessageBoxIcon.Asterisk, BrasaTec.Common.MessageBox.BrasaTecMessageBoxDefaultButton.Button1);
		}

		internal void DoUpdates()
		{
			JadeDefaults jadeDefaults = new JadeDefaults(_jadeIniPath);
			var actualIniVersion = jadeDefaults.FileIniVersion;
			foreach (IniEntry iniEntry in jadeDefaults.GetUpdatedValues())
			{
				// Each entry is written with its NewValue; unlike btUpdate_Click, there is no
				// delete branch and no IniVersion write.
				BrasaTec.Common.FileIO.IniStatic.IniWriteValue(iniEntry.Section, iniEntry.Key, iniEntry.NewValue, _jadeIniPath);
			}
		}
	}
}
