/*
 * Lists the ODBC data source names found in the current user's and local machine's registry, opens
 * a connection to the chosen one with the typed user and password, and browses its tables. The
 * buttons and inputs are enabled from two flags that the connection's StateChange handler keeps in
 * step, and from the table currently selected in the list. Once the connection is open, the list
 * is bound to the connection's Tables schema. Double-clicking a table loads all its rows into a
 * DataForm, and Show Columns passes the table's Columns schema to a TableForm.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using BrasaTec.Common.Extension;
using BrasaTec.Common.Icons;
using BrasaTec.Common.ODBC;

// ReSharper disable LocalizableElement
// ReSharper disable UseStringInterpolation

namespace ODBCTest
{
  public partial class MainForm : Form
  {
    /// <summary>
    /// One connection object lives for the whole form; its connection string is replaced before
    /// each Open.
    /// </summary>
    internal readonly OdbcConnection _odbcConnection;
    /// <summary>
    /// Set only by the StateChange handler; any state other than Open and Connecting leaves both
    /// flags false.
    /// </summary>
    private bool _odbcConnectionOpen;
    private bool _odbcConnectionConnecting;

    /// <summary>
    /// TABLE_NAME of the row selected in the list, or null; Show Columns is enabled only while this
    /// is set and the connection is open.
    /// </summary>
    private string selectedTable;

    internal string _connectionString = string.Empty;

    public MainForm()
    {
      InitializeComponent();

      _odbcConnection = new OdbcConnection();
      // Subscribing here means every later Open or Close updates the controls through the handler.
      _odbcConnection.StateChange += ODBCConnectionOnStateChange;

      // With both flags false, the form starts with Connect, Refresh and the inputs enabled, and
      // Disconnect, Refresh Tables and Show Columns disabled.
      UpdateButtonState();

      IconUtil.Instance.SetIcon(this, ApplicationX.ExecutablePath);

      RefreshDSNs();
    }

    /// <summary>
    /// Records which registry hive a DSN name came from, so IsJadeDSN can choose the matching
    /// ODBCManager lookup.
    /// </summary>
    internal enum DataSourceType
    {
      System,
      User
    }

    /// <summary>
    /// Fills the combo box anew on each refresh. The last matching source in sorted order wins the
    /// preselection.
    /// </summary>
    internal void RefreshDSNs()
    {
      // Stays -1 when no source matches, which leaves the combo box without a selection.
      var jadeDSNIndex = -1;
      var dataSources = GetAllDataSourceNames();
      cbDSN.Items.Clear();
      for (var dataSourceIndex = 0; dataSourceIndex < dataSources.Count; dataSourceIndex++)
      {
        // Items are added in the SortedList's key order, so a list index is also the combo box
        // index used below.
        var dataSourceName = (string) dataSources.GetKey(dataSourceIndex);
        var type = (DataSourceType) dataSources.GetByIndex(dataSourceIndex);
        cbDSN.Items.Add(dataSourceName);

        if (IsJadeDSN(dataSourceName, type))
        {
          jadeDSNIndex = dataSourceIndex;
        }
      }

      if (jadeDSNIndex >= 0)
      {
        try
        {
          cbDSN.SelectedIndex = jadeDSNIndex;
        }
        catch
        {
          // Ignored
        }
      }
    }

    /// <summary>
    /// Looks up the DSN in its own hive and checks the end of its driver path against the two
    /// driver file names; a source the lookup cannot find gives false.
    /// </summary>
    internal bool IsJadeDSN(string dsnName, DataSourceType type)
    {
      ODBCDSN odbcDSN = null;
      if (type == DataSourceType.System)
      {
        odbcDSN = ODBCManager.GetSystemDSN(dsnName);
      }

      if (type == DataSourceType.User)
      {
        odbcDSN = ODBCManager.GetUserDSN(dsnName);
      }

      if (odbcDSN == null)
      {
        return false;
      }

      var path = odbcDSN.GetDSNDriverPath();
      return path.EndsWithI("jadodbc_c.dll") || path.EndsWithI("jadodbc.dll");
    }

    internal void ODBCConnectionOnStateChange(object sender, StateChangeEventArgs stateChangeEventArgs)
    {
      _odbcConnectionOpen = stateChangeEventArgs.CurrentState == ConnectionState.Open;
      _odbcConnectionConnecting = stateChangeEventArgs.CurrentState == ConnectionState.Connecting;
      UpdateButtonState();
    }

    /// <summary>
    /// Connect, Refresh, the DSN list and the credentials are usable only while the connection is
    /// neither open nor connecting; Disconnect and Refresh Tables are usable only while it is open.
    /// </summary>
    private void UpdateButtonState()
    {
      var isClosed = !_odbcConnectionOpen && !_odbcConnectionConnecting;
      btConnect.Enabled = isClosed;
      btDisconnect.Enabled = _odbcConnectionOpen;

      btRefresh.Enabled = isClosed;
      btRefreshTables.Enabled = _odbcConnectionOpen;
      cbDSN.Enabled = isClosed;
      tbUser.Enabled = isClosed;
      tbPass.Enabled = isClosed;

      btShowColumns.Enabled = _odbcConnectionOpen && selectedTable != null;
    }

    [SuppressMessage("ReSharper", "InconsistentNaming")]
    private void RefreshTables()
    {
      // Clearing the selection first keeps Show Columns from acting on a table from the previous
      // list.
      selectedTable = null;

      // Unbinding before the new schema is set lets DisplayMember and ValueMember change without
      // being checked against the old data source.
      tables.DataSource = null;
      var tablesTable = _odbcConnection.GetSchema(OdbcMetaDataCollectionNames.Tables);

      // TABLE_NAME serves as both the shown text and the SelectedValue that the selection handler
      // reads back as a string.
      tables.DisplayMember = tablesTable.Columns["TABLE_NAME"].ColumnName;
      tables.ValueMember = tablesTable.Columns["TABLE_NAME"].ColumnName;
      tables.DataSource = tablesTable;
    }

    /// <summary>
    /// Wraps the name in double quotes and doubles any embedded quote, so a name like my"tab
    /// becomes "my""tab" and stays one identifier in the SELECT.
    /// </summary>
    private static string QuoteIdentifier(string identifier)
    {
      return "\"" + identifier.Replace("\"", "\"\"") + "\"";
    }

    internal void btConnect_Click(object sender, EventArgs e)
    {
      try
      {
        _connectionString = $"DSN={cbDSN.Text};uid={tbUser.Text};pwd={tbPass.Text}";
        _odbcConnection.ConnectionString = _connectionString;
        _odbcConnection.Open();
        // If the state after Open is not Open, the controls and the table list are left as they
        // were.
        if (_odbcConnection.State != ConnectionState.Open)
        {
          return;
        }

        btConnect.Enabled = false;
        cbDSN.Enabled = false;
        btRefresh.Enabled = false;
        tbUser.Enabled = false;
        tbPass.Enabled = false;

        RefreshTables();
      }
      catch (Exception ex)
      {
        MessageBox.Show("Can not open connection!\r\n" + ex.Message);
      }
    }

    internal void tables_DoubleClick(object sender, EventArgs e)
    {
      // The list is bound to a DataTable, so a selected item is a DataRowView; without a selection
      // nothing happens.
      var tablesSelectedItem = tables.SelectedItem as DataRowView;
      if (tablesSelectedItem == null)
      {
        return;
      }

      var table = (string) tablesSelectedItem["TABLE_NAME"];
      if (_odbcConnection.State != ConnectionState.Open)
      {
        return;
      }

      try
      {
        var cmd = _odbcConnection.CreateCommand();
        // Ten minutes, in seconds, for reading a whole table.
        cmd.CommandTimeout = 600;

        cmd.CommandText = "SELECT * FROM " + QuoteIdentifier(table);

        var dataTable = new DataTable();
        using (var reader = cmd.ExecuteReader())
        {
          dataTable.Load(reader);

          // Load has read every row by this point, so the title can carry the row count, for
          // example ORDERS - 42.
          var title = string.Format("{0} - {1}", table, dataTable.Rows.Count);

          var dataForm = new DataForm(dataTable, title);
          // Show is modeless, so several result forms can stay open while the main form remains
          // usable.
          dataForm.Show();
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show("Error:\r\n" + ex.Message);
      }
    }

    internal void MainForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      tables.DataSource = null;

      _odbcConnection.Close();
    }

    /// <summary>
    /// Walks down to Software\ODBC\ODBC.INI\ODBC Data Sources one key at a time; a missing key at
    /// any level yields an empty list.
    /// </summary>
    internal SortedList GetSystemDataSourceNames()
    {
      var sourceNames = new SortedList();

      {
        var hklm = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software");
        if (hklm == null)
        {
          return sourceNames;
        }

        hklm = hklm.OpenSubKey("ODBC");
        if (hklm == null)
        {
          return sourceNames;
        }

        hklm = hklm.OpenSubKey("ODBC.INI");
        if (hklm == null)
        {
          return sourceNames;
        }

        hklm = hklm.OpenSubKey("ODBC Data Sources");
        if (hklm == null)
        {
          return sourceNames;
        }

        // Each value name under this key is one DSN name, tagged as System.
        foreach (var name in hklm.GetValueNames())
        {
          sourceNames.Add(name, DataSourceType.System);
        }

        {
          try
          {
            hklm.Close();
          }
          catch
          { }
        }
      }

      return sourceNames;
    }

    /// <summary>
    /// Same walk as the system lookup, but under the current user's hive, and each name is tagged
    /// as User.
    /// </summary>
    internal SortedList GetUserDataSourceNames()
    {
      var sourceNames = new SortedList();

      {
        var hklm = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software");
        if (hklm == null)
        {
          return sourceNames;
        }

        hklm = hklm.OpenSubKey("ODBC");
        if (hklm == null)
        {
          return sourceNames;
        }

        hklm = hklm.OpenSubKey("ODBC.INI");
        if (hklm == null)
        {
          return sourceNames;
        }

        hklm = hklm.OpenSubKey("ODBC Data Sources");
        if (hklm == null)
        {
          return sourceNames;
        }

        foreach (var name in hklm.GetValueNames())
        {
          sourceNames.Add(name, DataSourceType.User);
        }

        {
          try
          {
            hklm?.Close();
          }
          catch
          { }
        }
      }

      return sourceNames;
    }

    /// <summary>
    /// Starts from the user names and adds each system name to them. When a name is already
    /// present, SortedList.Add throws, the catch skips that name, and the entry keeps its User tag.
    /// For example, user A and B plus system B and C give A and B as User and C as System.
    /// </summary>
    public SortedList GetAllDataSourceNames()
    {
      var userSources = GetUserDataSourceNames();
      var sysSources = GetSystemDataSourceNames();

      for (var index = 0; index < sysSources.Count; index++)
      {
        var curKey = sysSources.GetKey(index) as string;

        var type = (DataSourceType) sysSources.GetByIndex(index);

        try
        {
          if (curKey != null)
          {
            userSources.Add(curKey, type);
          }
        }
        catch
        { }
      }

      return userSources;
    }

    internal void btShowColumns_Click(object sender, EventArgs e)
    {
      var tablesSelectedItem = tables.SelectedItem as DataRowView;
      if (tablesSelectedItem == null)
      {
        return;
      }

      var table = (string) tablesSelectedItem["TABLE_NAME"];
      if (_odbcConnection.State != ConnectionState.Open)
      {
        return;
      }

      try
      {
        // The restrictions are catalog, schema and table; the two nulls leave catalog and schema
        // unfiltered.
        var cols = _odbcConnection.GetSchema(OdbcMetaDataCollectionNames.Columns, new[] { null, null, table });

        // The table's columns are the rows of the result.
        var title = string.Format("{0} - {1}", table, cols.Rows.Count);

        var tableForm = new TableForm(cols, title);
        tableForm.Show();
      }
      catch (Exception ex)
      {
        MessageBox.Show("Error:\r\n" + ex.Message);
      }
    }

    private void btRefresh_Click(object sender, EventArgs e)
    {
      RefreshDSNs();
    }

    [SuppressMessage("ReSharper", "SuggestBaseTypeForParameter")]
    private List<string> GetSchemaObjectNames(DataTable schema, string nameColumn, Predicate<DataRow> includeRow = null)
    {
      var names = new List<string>(schema.Rows.Count);
      var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
      foreach (DataRow row in schema.Rows)
      {
        if (includeRow == null || includeRow(row))
        {
          var name = row[nameColumn] as string;
          if (name != null && seen.Add(name))
          {
            names.Add(name);
          }
        }
      }

      return names;
    }

    private static bool IsView(DataRow row)
    {
      return row.Table.Columns.Contains("TABLE_TYPE") &&
             string.Equals(row["TABLE_TYPE"] as string, "VIEW", StringComparison.OrdinalIgnoreCase);
    }

    private void tables_SelectedValueChanged(object sender, EventArgs e)
    {
      // SelectedValue is the TABLE_NAME of the chosen row, or null when nothing is selected or the
      // list is unbound.
      selectedTable = tables.SelectedValue as string;
      UpdateButtonState();
    }

    private void tbPass_KeyPress(object sender, KeyPressEventArgs e)
    {
      if ((e.KeyChar != '\r') && (e.KeyChar != '\r'))
      {
        return;
      }

      // Marking the key as handled stops it from reaching the text box, and Connect then runs as
      // if it had been clicked.
      e.Handled = true;
      btConnect.PerformClick();
    }

    private void btRefreshTables_Click(object sender, EventArgs e)
    {
      if (_odbcConnection.State != ConnectionState.Open)
      {
        return;
      }

      try
      {
        RefreshTables();
      }
      catch (Exception ex)
      {
        MessageBox.Show("Error:\r\n" + ex.Message);
      }
    }

    /// <summary>
    /// Clears the selection and the list before closing; Close raises StateChange, and the direct
    /// UpdateButtonState call afterwards repeats the same refresh.
    /// </summary>
    private void btDisconnect_Click(object sender, EventArgs e)
    {
      if (_odbcConnection.State == ConnectionState.Closed)
      {
        return;
      }

      selectedTable = null;
      tables.DataSource = null;

      _odbcConnection.Close();

      UpdateButtonState();
    }
  }
}
