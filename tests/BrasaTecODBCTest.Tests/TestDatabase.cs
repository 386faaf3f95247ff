/*
 * Prepares, once per test process, what the main form tests need. It points a registry path of the
 * process's own at two system DSNs and fills a table with two known rows through the PostgreSQL
 * DSN. Ensure triggers this static constructor before any form reads the registry. WithMainForm
 * runs each body on a new STA thread with the form shown, closes every window afterwards and
 * rethrows any failure on the test thread. Connect and MessageOf drive the connect button and the
 * message boxes.
 */
using System;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using ODBCTest;

/// <summary>
/// The PostgreSQL database behind the unixODBC DSN that .ci/run sets up (/etc/odbc.ini), listed in a
/// Mono registry of the tests' own (MONO_REGISTRY_PATH) the way the README's DSN setup lists it, beside a
/// thin client DSN of the JADE driver, which the program preselects.
/// </summary>
static class TestDatabase
{
    internal const string Dsn = "BrasaTecTest";
    internal const string JadeDsn = "JadeThinTest";
    internal const string User = "odbctest";
    internal const string Password = "odbctest";
    internal const string Table = "odbctest_items";

    static TestDatabase()
    {
        var registry = Path.Combine(Path.GetTempPath(), "odbctest-registry-" + Guid.NewGuid().ToString("N"));
        // This must be set before the AddSystemDsn calls below, so that the DSNs land in this
        // folder.
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
        AddSystemDsn(Dsn, "PostgreSQL Unicode", "psqlodbcw.so");
        // The tests connect only through Dsn. This entry exists to be listed and preselected by
        // the form.
        AddSystemDsn(JadeDsn, "JADE Thin Client ODBC", @"C:\thin64\bin\jadodbc_c.dll");

        OdbcMetaDataResource.Register();
        using (var connection = Open(Password))
        {
            Execute(connection, "CREATE TABLE IF NOT EXISTS " + Table + " (id integer PRIMARY KEY, name varchar(40))");
            // Clearing the table and inserting again leaves exactly ids 1 and 2, whatever an
            // earlier run left in it.
            Execute(connection, "DELETE FROM " + Table);
            foreach (var (id, name) in new[] { (1, "alpha"), (2, "beta") })
                Execute(connection, "INSERT INTO " + Table + " (id, name) VALUES (?, ?)", id, name);
        }
    }

    /// <summary>
    /// Has no body; calling it makes the runtime run the static constructor if it has not run yet.
    /// </summary>
    internal static void Ensure() { }

    static void AddSystemDsn(string dsn, string driver, string driverPath)
    {
        // The data-sources key maps each DSN name to its driver description. The key named after
        // the DSN holds the path of the driver library.
        Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources").SetValue(dsn, driver);
        Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ODBC\ODBC.INI\" + dsn).SetValue("Driver", driverPath);
    }

    internal static OdbcConnection Open(string password)
    {
        var connection = new OdbcConnection($"DSN={Dsn};uid={User};pwd={password}");
        connection.Open();
        return connection;
    }

    internal static void Execute(OdbcConnection connection, string sql, params object[] values)
    {
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql;
            foreach (var value in values)
                command.Parameters.AddWithValue("p" + command.Parameters.Count, value);
            command.ExecuteNonQuery();
        }
    }

    /// <summary>Runs a test body on a UI thread of its own, with the main window shown.</summary>
    internal static void WithMainForm(Action<MainForm> body)
    {
        Ensure();
        Exception error = null;
        // A new thread for each call gives each test its own message loop. The apartment state is
        // set to STA before Start, which Windows Forms requires.
        var thread = new Thread(() =>
        {
            try
            {
                using (var form = new MainForm())
                {
                    form.Show();
                    // Processes the messages left pending by showing the form before the body
                    // inspects it.
                    Application.DoEvents();
                    body(form);
                    // The open forms are copied to a list first, because closing a form changes
                    // Application.OpenForms while it is being enumerated.
                    foreach (var other in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                        other.Close();
                    form.Close();
                }
            }
            catch (Exception e)
            {
                // The exception is kept here because a failure on this thread would not fail the
                // test on its own. ExceptionDispatchInfo rethrows it with its original stack
                // trace.
                error = e;
            }
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        thread.Join();
        if (error != null)
            ExceptionDispatchInfo.Capture(error).Throw();
    }

    internal static void Connect(MainForm form, string password)
    {
        form.cbDSN.SelectedItem = Dsn;
        form.tbUser.Text = User;
        form.tbPass.Text = password;
        form.btConnect.PerformClick();
        Application.DoEvents();
    }

    /// <summary>Runs an action that shows a message box, closes the box and returns its text.</summary>
    internal static string MessageOf(Action action)
    {
        string text = null;
        // A Windows Forms timer ticks on this thread's message loop, which the modal box keeps
        // running. That lets it find and close the box while action is still blocked inside it.
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (sender, args) =>
        {
            var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
            if (box == null)
                return;
            // The timer stops at the first box it finds, so later ticks cannot close a second box.
            timer.Stop();
            // Reads the text from a private field of Mono's MessageBoxForm through reflection.
            text = (string) box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            box.Close();
        };
        timer.Start();
        action();
        timer.Dispose();
        // The result is null when the action showed no box.
        return text;
    }
}
