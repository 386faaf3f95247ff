using System.Data;

namespace BrasaTec.Forms
{
	/// <summary>
	/// The pending ini changes listed by IniDefaultsForm: one table, JADEIniEntry, with the
	/// section, key, value in the file and value to write (all text).
	/// </summary>
	public class IniDefaultsDataSet : DataSet
	{
		public IniDefaultsDataSet()
		{
			DataSetName = "IniDefaultsDataSet";
			var table = Tables.Add("JADEIniEntry");
			table.Columns.Add("Section", typeof(string));
			table.Columns.Add("Key", typeof(string));
			table.Columns.Add("ExistingValue", typeof(string));
			table.Columns.Add("NewValue", typeof(string));
		}
	}
}
