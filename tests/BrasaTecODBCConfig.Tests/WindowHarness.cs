using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using ODBCConfig;

/// <summary>
/// Started by WindowJobsTests as "mono BrasaTecODBCConfig.Tests.exe yes|no [form]": runs the program's
/// Main without arguments, answers its message boxes (the first with yes or no, later ones with yes),
/// and, with "form", uses the buttons and fields of ODBCThinClientForm. Prints what it sees.
/// </summary>
static class WindowHarness
{
    static bool choiceMade, formSeen;

    [STAThread]
    static int Main(string[] args)
    {
        // two timers: the boxes that the form's buttons open come up while the form's timer is busy
        var boxTimer = new Timer { Interval = 100 };
        boxTimer.Tick += (sender, e) =>
        {
            foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                Console.WriteLine("box: " + box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box));
                box.DialogResult = choiceMade || args[0] == "yes" ? DialogResult.Yes : DialogResult.No;
                choiceMade = true;
            }
        };
        boxTimer.Start();
        var timer = new Timer { Interval = 100 };
        timer.Tick += (sender, e) =>
        {
            var form = Application.OpenForms.OfType<ODBCThinClientForm>().FirstOrDefault(f => f.Visible);
            if (form == null || formSeen)
                return;
            formSeen = true;
            Console.WriteLine("path: " + Find<Label>(form, "lblPath").Text);
            if (args.Length > 1)
                UseTheForm(form);
            form.Close();
        };
        timer.Start();
        var exit = typeof(ODBCThinClientForm).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
        Console.WriteLine("exit: " + exit);
        return 0;
    }

    static void UseTheForm(Form form)
    {
        Show(form, "lblDriverName", "btInstallThin", "btInstallThinDSN");
        Click(form, "btInstallThin");
        Show(form, "btInstallThinDSN", "btRemoveThin");

        Find<TextBox>(form, "tbDSN").Text = "JadeDsn";
        Find<TextBox>(form, "tbServerHostname").Text = "srv1";
        Find<TextBox>(form, "tbServerPort").Text = "7102";
        Find<TextBox>(form, "tbSchema").Text = "Schema1";
        Find<TextBox>(form, "tbViewName").Text = "View1";
        Find<TextBox>(form, "tbServerThinClientPort").Text = "1";
        Find<CheckBox>(form, "cbThinTLS").Checked = true;
        Click(form, "btInstallThinDSN");
        Show(form, "btInstallThinDSN", "btRemoveThinDSN", "btRemoveThin", "tbDSN");

        Click(form, "btThinClientSelfUpdate");
        Click(form, "btRemoveThinDSN");
        Show(form, "btRemoveThinDSN", "btRemoveThin");
        Click(form, "btRemoveThin");
        Show(form, "btInstallThin");
    }

    static T Find<T>(Form form, string name) where T : Control => (T) form.Controls.Find(name, true).Single();

    /// <summary>Clicks, then lets the form's one-second timer update the buttons.</summary>
    static void Click(Form form, string name)
    {
        Console.WriteLine("click: " + name);
        Find<Button>(form, name).PerformClick();
        var watch = Stopwatch.StartNew();
        while (watch.ElapsedMilliseconds < 2200)
            Application.DoEvents();
    }

    static void Show(Form form, params string[] names)
    {
        foreach (var name in names)
        {
            var control = form.Controls.Find(name, true).Single();
            Console.WriteLine(control is Label ? $"{name}: {control.Text}" : $"{name}: {(control.Enabled ? "enabled" : "disabled")}");
        }
    }
}
