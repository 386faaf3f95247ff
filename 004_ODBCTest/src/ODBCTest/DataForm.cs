using System.Data;
using System.Windows.Forms;
using BrasaTec.Common.Extension;
using BrasaTec.Common.Icons;

namespace ODBCTest
{
  /// <summary>
  /// Shows the rows of one table, as MainForm reads them with SELECT *, in a read-only grid.
  /// </summary>
  public partial class DataForm : Form
  {
    public DataForm(DataTable dataTable, string title)
    {
      InitializeComponent();

      Text = title;
      dgData.DataSource = dataTable;

      IconUtil.Instance.SetIcon(this, ApplicationX.ExecutablePath);
    }
  }
}
