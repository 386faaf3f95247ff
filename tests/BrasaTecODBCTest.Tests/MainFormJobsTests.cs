/*
 * Exercises the main window of the ODBC test program against the test database: listing DSNs,
 * connecting with a good and a bad password, disconnecting, refreshing the tables and opening the
 * row and column views. Each body runs through TestDatabase.WithMainForm, on its own UI thread,
 * and every window it opens is closed afterwards. The tests reach the form's controls and handlers
 * directly, so those members must stay accessible to this assembly.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ODBCTest;
using Xunit;

public class MainFormJobsTests
{
    [Fact]
    public void ListsTheDsnsAndPreselectsTheJadeOneOnEachRefresh()
    {
        TestDatabase.WithMainForm(form =>
        {
            var items = form.cbDSN.Items.Cast<string>().ToList();
            Assert.Contains(TestDatabase.Dsn, items);
            // The thin client DSN is preselected even though the PostgreSQL DSN is listed as well.
            Assert.Equal(TestDatabase.JadeDsn, form.cbDSN.SelectedItem);

            form.btRefresh.PerformClick();
            // A refresh must rebuild the same list, without added duplicates, and select the same
            // entry again.
            Assert.Equal(items, form.cbDSN.Items.Cast<string>().ToList());
            Assert.Equal(TestDatabase.JadeDsn, form.cbDSN.SelectedItem);
        });
    }

    [Fact]
    public void ConnectsAndListsTheTables()
    {
        TestDatabase.WithMainForm(form =>
        {
            TestDatabase.Connect(form, TestDatabase.Password);

            Assert.Equal(ConnectionState.Open, form._odbcConnection.State);
            Assert.False(form.btConnect.Enabled);
            Assert.True(form.btDisconnect.Enabled);
            Assert.Contains(TableNames(form), n => n == TestDatabase.Table);
        });
    }

    [Fact]
    public void WrongPasswordShowsWhyTheConnectionFailed()
    {
        TestDatabase.WithMainForm(form =>
        {
            // MessageOf captures the error box that the failed connect shows. Its text must hold
            // the server's reason after the program's own prefix.
            var message = TestDatabase.MessageOf(() => TestDatabase.Connect(form, "wrong"));

            Assert.StartsWith("Can not open connection!", message);
            Assert.Contains("password authentication failed", message);
            Assert.Equal(ConnectionState.Closed, form._odbcConnection.State);
            Assert.True(form.btConnect.Enabled);
        });
    }

    [Fact]
    public void DisconnectClosesAndClearsTheTables()
    {
        TestDatabase.WithMainForm(form =>
        {
            TestDatabase.Connect(form, TestDatabase.Password);
            form.btDisconnect.PerformClick();

            Assert.Equal(ConnectionState.Closed, form._odbcConnection.State);
            Assert.Null(form.tables.DataSource);
            Assert.True(form.btConnect.Enabled && form.cbDSN.Enabled);
            Assert.False(form.btRefreshTables.Enabled || form.btShowColumns.Enabled);
        });
    }

    [Fact]
    public void RefreshTablesShowsATableMadeSinceConnecting()
    {
        TestDatabase.WithMainForm(form =>
        {
            TestDatabase.Connect(form, TestDatabase.Password);
            const string added = "odbctest_added";
            // A second, independent connection creates the table, so the form can only see it
            // after its table list is refreshed.
            using (var other = TestDatabase.Open(TestDatabase.Password))
            {
                // Dropping first removes any table left behind by an earlier run that stopped
                // early.
                TestDatabase.Execute(other, "DROP TABLE IF EXISTS " + added);
                TestDatabase.Execute(other, "CREATE TABLE " + added + " (id integer)");
                Assert.DoesNotContain(added, TableNames(form));

                form.btRefreshTables.PerformClick();

                Assert.Contains(added, TableNames(form));
                // The table is dropped inside the using block. If an assert fails before this
                // line, the DROP TABLE IF EXISTS of the next run removes it.
                TestDatabase.Execute(other, "DROP TABLE " + added);
            }
        });
    }

    [Fact]
    public void DoubleClickShowsTheRowsOfTheTable()
    {
        TestDatabase.WithMainForm(form =>
        {
            TestDatabase.Connect(form, TestDatabase.Password);
            form.tables.SelectedValue = TestDatabase.Table;

            // The double-click handler is called directly, after the table has been chosen through
            // SelectedValue.
            form.tables_DoubleClick(form.tables, System.EventArgs.Empty);

            var dataForm = Application.OpenForms.OfType<DataForm>().Single();
            // The expected suffix 2 matches the two rows, alpha and beta, that TestDatabase
            // inserts.
            Assert.Equal(TestDatabase.Table + " - 2", dataForm.Text);
            var rows = ((DataTable) dataForm.dgData.DataSource).Rows.Cast<DataRow>();
            // Sorting the names makes the check independent of the order in which the rows come
            // back.
            Assert.Equal(new[] { "alpha", "beta" }, rows.Select(r => (string) r["name"]).OrderBy(n => n));
        });
    }

    [Fact]
    public void ShowColumnsListsTheColumnsOfTheTable()
    {
        TestDatabase.WithMainForm(form =>
        {
            TestDatabase.Connect(form, TestDatabase.Password);
            form.tables.SelectedValue = TestDatabase.Table;
            Assert.True(form.btShowColumns.Enabled);

            form.btShowColumns.PerformClick();

            var tableForm = Application.OpenForms.OfType<TableForm>().Single();
            Assert.Equal(TestDatabase.Table + " - 2", tableForm.Text);
            var lines = tableForm.tbData.Lines.Where(l => l.Length > 0).ToList();
            Assert.Equal(2, lines.Count);
            // Each line shows the column name, the driver's type name and the size. int4 with size
            // 10 and varchar with size 40 correspond to the id integer and name varchar(40)
            // columns.
            Assert.Matches(@"^id\s+int4\s+SIZE: 10$", lines[0]);
            Assert.Matches(@"^name\s+varchar\s+SIZE: 40$", lines[1]);
        });
    }

    static string[] TableNames(MainForm form)
    {
        // Throws if the list has no DataTable bound to it, which is the state after a disconnect.
        return ((DataTable) form.tables.DataSource).Rows.Cast<DataRow>().Select(r => (string) r["TABLE_NAME"]).ToArray();
    }
}
