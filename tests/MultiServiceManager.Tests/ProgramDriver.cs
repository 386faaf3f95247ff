using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrasaTec.Tests
{
    /// <summary>
    /// A copy of the program in a temp folder with its MultiServiceManager.ini naming one search
    /// folder, and installs (copies of samples/ServerBase with a bin folder) in that folder.
    /// </summary>
    public sealed class ManagerFolder : IDisposable
    {
        public string Folder { get; } = TestUpdate.NewFolder("msm");
        public string SearchFolder { get; } = TestUpdate.NewFolder("search");
        public string ExePath => Path.Combine(Folder, "MultiServiceManager.exe");

        public ManagerFolder()
        {
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                if (Path.GetFileName(file) != "BrasaTecWrappers.exe")
                    File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            File.WriteAllText(Path.ChangeExtension(ExePath, ".ini"),
                "[AppSettings]\r\nIsSet=false\r\n[SearchPaths]\r\ncount=1\r\n1=" + SearchFolder + "\r\n");
        }

        /// <summary>An install with the server's bin (jade.exe stand-in as jade, jadserv and jadrap).</summary>
        public string AddInstall(string name)
        {
            var root = Path.Combine(SearchFolder, name);
            CopyDirectory(FindSample(), root);
            var bin = Path.Combine(root, "bin");
            Directory.CreateDirectory(bin);
            foreach (var exe in new[] { "jade.exe", "jadserv.exe", "jadrap.exe" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "jade.exe"), Path.Combine(bin, exe));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setup.ini"), Path.Combine(bin, "setup.ini"));
            return root;
        }

        private static string FindSample()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "samples", "ServerBase")))
                    return Path.Combine(dir.FullName, "samples", "ServerBase");
            throw new DirectoryNotFoundException("samples/ServerBase");
        }

        private static void CopyDirectory(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
            foreach (var dir in Directory.GetDirectories(source))
                CopyDirectory(dir, Path.Combine(target, Path.GetFileName(dir)));
        }

        /// <summary>
        /// Runs the program's Main in a new AppDomain based in the folder, and the scenario there
        /// while its window is open. The scenario must not capture variables: state reaches it as
        /// the driver's State.
        /// </summary>
        public T Run<T>(string state, Func<ProgramDriver, T> scenario, params string[] args)
        {
            var setup = new AppDomainSetup { ApplicationBase = Folder, ConfigurationFile = ExePath + ".config" };
            // The domain stays loaded: after Mono unloads a domain, assemblies it shared can fail to load again.
            var domain = AppDomain.CreateDomain("MultiServiceManager", null, setup);
            var runner = (DomainRunner)domain.CreateInstanceAndUnwrap(typeof(DomainRunner).Assembly.FullName, typeof(DomainRunner).FullName);
            return (T)runner.Run(ExePath, args, state, scenario);
        }

        public void Dispose()
        {
            foreach (var folder in new[] { Folder, SearchFolder })
                try { Directory.Delete(folder, true); } catch { }
        }
    }

    public class DomainRunner : MarshalByRefObject
    {
        public object Run<T>(string exePath, string[] args, string state, Func<ProgramDriver, T> scenario)
        {
            var driver = new ProgramDriver(exePath, args, state);
            try
            {
                return scenario(driver);
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString());
            }
            finally
            {
                driver.Close();
            }
        }
    }

    /// <summary>
    /// Runs in the program's domain: starts Main on an STA thread, waits for its window, clicks its
    /// menu items and keys on the window's thread, and answers its message boxes.
    /// </summary>
    public class ProgramDriver
    {
        private readonly Thread _thread;
        public string State { get; }
        public Form Form { get; private set; }
        public List<string> Messages { get; } = new List<string>();

        public ProgramDriver(string exePath, string[] args, string state)
        {
            State = state;
            _thread = new Thread(() => AppDomain.CurrentDomain.ExecuteAssembly(exePath, args));
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.IsBackground = true;
            _thread.Start();
            // Mono shows the window and makes its handle before its Load runs, and until the Load is
            // done InvokeRequired is false, so an Invoke would run on this thread: wait for it
            for (int i = 0; i < 1200 && Form == null; i++)
            {
                Thread.Sleep(50);
                Form = Forms().FirstOrDefault(f => f.GetType().Name == "MultiServiceManagerForm" && Ready(f));
            }
            Assert.NotNull(Form);
            // returns once the window's message loop runs
            Form.Invoke(new Action(() => { }));
            Thread.Sleep(300);
        }

        /// <summary>Shown, loaded and taking Invoke on its own thread.</summary>
        private static bool Ready(Form form) => form.Visible && form.IsHandleCreated && form.InvokeRequired;

        private static Form[] Forms()
        {
            try { return Application.OpenForms.Cast<Form>().ToArray(); }
            catch (InvalidOperationException) { return new Form[0]; }
        }

        public T Field<T>(string name) =>
            (T)Form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);

        public DataGridView Grid => Field<DataGridView>("statusMultiServerFormDataGridView");

        /// <summary>The grid's rows as column=value maps, read on the window's thread.</summary>
        public List<Dictionary<string, string>> Rows() => (List<Dictionary<string, string>>)Form.Invoke(new Func<List<Dictionary<string, string>>>(() =>
            Grid.Rows.Cast<DataGridViewRow>().Select(row => row.Cells.Cast<DataGridViewCell>()
                .ToDictionary(cell => cell.OwningColumn.DataPropertyName, cell => Convert.ToString(cell.Value))).ToList()));

        public void SelectRow(int index) => Form.Invoke(new Action(() =>
        {
            Grid.ClearSelection();
            Grid.Rows[index].Selected = true;
        }));

        /// <summary>
        /// Clicks the context menu item with this text (the window's thread runs it) and answers
        /// each message box it shows with the button named, recording the box's text.
        /// </summary>
        public void Click(string text, string answer = "OK", int waitMilliseconds = 60000)
        {
            var menu = Field<ContextMenu>("_serviceContextMenu");
            Form.Invoke(new Action(() => menu.GetType().GetMethod("OnPopup", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { EventArgs.Empty })));
            var item = Items(menu.MenuItems).First(i => i.Text == text);
            Await(Form.BeginInvoke(new Action(item.PerformClick)), answer, waitMilliseconds);
        }

        public void PressKey(Keys key)
        {
            var handler = Form.GetType().GetMethod("MultiServiceManagerForm_KeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
            Await(Form.BeginInvoke(new Action(() => handler.Invoke(Form, new object[] { Form, new KeyEventArgs(key) }))), "OK", 30000);
        }

        private static IEnumerable<MenuItem> Items(Menu.MenuItemCollection items) =>
            items.Cast<MenuItem>().SelectMany(i => new[] { i }.Concat(Items(i.MenuItems)));

        private void Await(IAsyncResult done, string answer, int waitMilliseconds)
        {
            var until = DateTime.UtcNow.AddMilliseconds(waitMilliseconds);
            while (!done.IsCompleted && DateTime.UtcNow < until)
            {
                foreach (var box in Forms().Where(f => f.GetType().Name == "MessageBoxForm" && Ready(f)))
                {
                    try
                    {
                        box.Invoke(new Action(() =>
                    {
                        Messages.Add(box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box) as string ?? box.Text);
                        var button = box.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == answer) ?? box.Controls.OfType<Button>().First();
                        button.PerformClick();
                    }));
                    }
                    catch (InvalidOperationException)
                    {
                        // closing meanwhile
                    }
                }
                Thread.Sleep(50);
            }
            Assert.True(done.IsCompleted, "the window's action did not finish");
        }

        public void Close()
        {
            try { Form?.Invoke(new Action(Form.Close)); } catch { }
            _thread.Join(5000);
        }
    }
}
