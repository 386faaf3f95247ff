using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrasaTecServerManager.Tests
{
    /// <summary>
    /// A copy of samples/ServerBase in a temp folder, with the build output (the manager, its
    /// libraries and the server exe stand-ins) copied into its bin folder, as an install has it.
    /// </summary>
    public sealed class ServerBase : IDisposable
    {
        public string BasePath { get; }
        public string BinPath => Path.Combine(BasePath, "bin");
        public string DeployPath => Path.Combine(BasePath, "deploy");
        public string JadeIni => Path.Combine(DeployPath, "jade.ini");
        public string BrasaTecIni => Path.Combine(DeployPath, "brasatec.ini");
        public string JadeSslIni => Path.Combine(DeployPath, "jadesslconfig.ini");
        public string ExePath => Path.Combine(BinPath, "BrasaTecServerManager.exe");

        static ServerBase()
        {
            // The manager opens ini/xml files with notepad.exe: its stand-in is in stubs/Notepad.
            var notepad = Path.Combine(FindRepoFolder(Path.Combine("stubs", "Notepad")));
            Environment.SetEnvironmentVariable("PATH", notepad + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        public ServerBase()
        {
            BasePath = Path.Combine(Path.GetTempPath(), "ServerBase-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            CopyDirectory(FindRepoFolder(Path.Combine("samples", "ServerBase")), BasePath);
            Directory.CreateDirectory(BinPath);
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                File.Copy(file, Path.Combine(BinPath, Path.GetFileName(file)));
        }

        private static string FindRepoFolder(string relativePath)
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var folder = Path.Combine(dir.FullName, relativePath);
                if (Directory.Exists(folder))
                    return folder;
            }
            throw new DirectoryNotFoundException(relativePath);
        }

        /// <summary>
        /// A database backup in backups/b1 of this base: control file, backup info, journals 1 and 2,
        /// the settings (ini folder), one database file, bin and the thin-client folders.
        /// </summary>
        public string MakeBackup()
        {
            var backup = Path.Combine(BasePath, "backups", "b1");
            Directory.CreateDirectory(Path.Combine(backup, "journals"));
            Directory.CreateDirectory(Path.Combine(backup, "ini"));
            File.WriteAllText(Path.Combine(backup, "_control.dat"), "backup control");
            File.WriteAllText(Path.Combine(backup, "backupinfo"), "backup of BrasaTecDemo");
            File.WriteAllText(Path.Combine(backup, "brasatec.dat"), "database file");
            File.WriteAllText(Path.Combine(backup, "journals", "db1.log"), "journal 1");
            File.WriteAllText(Path.Combine(backup, "journals", "db2.log"), "journal 2");
            File.Copy(JadeIni, Path.Combine(backup, "ini", "jade.ini"));
            File.Copy(Path.Combine(DeployPath, "jadewebconfig.xml"), Path.Combine(backup, "ini", "jadewebconfig.xml"));
            // bin and both thin-client folders: a backup the restore has no warning about.
            foreach (var folder in new[] { "bin", "i686-msoft-win32-Ansi", "x64-msoft-win64-Ansi" })
            {
                Directory.CreateDirectory(Path.Combine(backup, folder));
                File.WriteAllText(Path.Combine(backup, folder, "readme.txt"), folder);
            }
            return backup;
        }


        public static void CopyDirectory(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
            foreach (var dir in Directory.GetDirectories(source))
                CopyDirectory(dir, Path.Combine(target, Path.GetFileName(dir)));
        }

        /// <summary>Value of one key in an ini file of this base, read as text.</summary>
        public string Ini(string path, string section, string key)
        {
            var inSection = false;
            foreach (var line in File.ReadAllLines(path).Select(l => l.Trim()))
            {
                if (line.StartsWith("["))
                    inSection = line.Equals("[" + section + "]", StringComparison.OrdinalIgnoreCase);
                else if (inSection && line.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase))
                    return line.Substring(key.Length + 1).Trim();
            }
            return null;
        }

        /// <summary>
        /// Runs the program (its Main, as the entry assembly) in a new AppDomain based in bin, and
        /// the scenario in that domain while the program runs. The scenario must not capture
        /// variables; what it returns comes back serialized.
        /// </summary>
        public T Run<T>(string[] args, Func<ProgramDriver, T> scenario)
        {
            var setup = new AppDomainSetup { ApplicationBase = BinPath, ConfigurationFile = ExePath + ".config" };
            // The domain stays loaded: after Mono unloads a domain, assemblies it shared can fail to load again.
            var domain = AppDomain.CreateDomain("ServerManager", null, setup);
            var runner = (DomainRunner)domain.CreateInstanceAndUnwrap(typeof(DomainRunner).Assembly.FullName, typeof(DomainRunner).FullName);
            return (T)runner.Run(ExePath, args, scenario);
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(BasePath, true);
            }
            catch
            {
            }
        }
    }

    public class DomainRunner : MarshalByRefObject
    {
        public object Run<T>(string exePath, string[] args, Func<ProgramDriver, T> scenario)
        {
            var driver = new ProgramDriver(exePath, args);
            try
            {
                var result = scenario(driver);
                // A click's exception would be an error box for a user.
                if (driver.Exceptions.Count > 0)
                    throw driver.Exceptions[0];
                return result;
            }
            catch (Exception e)
            {
                // Exceptions of this domain's copy of the test assembly don't cross back as such.
                throw new Exception(e.ToString() + "\r\nMessages: " + string.Join(" | ", driver.Messages));
            }
            finally
            {
                driver.CloseAll();
            }
        }
    }

    /// <summary>
    /// Runs in the program's domain: starts Main on an STA thread, finds its open forms, acts on
    /// them on their thread, and answers message boxes (recording their text).
    /// </summary>
    public class ProgramDriver
    {
        private readonly Thread _thread;
        public int? ExitCode { get; private set; }
        public Exception Failure { get; private set; }
        public List<string> Messages { get; } = new List<string>();
        /// <summary>Button to press on a message box whose text holds the key; OK, else No, otherwise.</summary>
        public Dictionary<string, string> Answers { get; } = new Dictionary<string, string>();

        public ProgramDriver(string exePath, string[] args)
        {
            _thread = new Thread(() =>
            {
                try
                {
                    ExitCode = AppDomain.CurrentDomain.ExecuteAssembly(exePath, args);
                }
                catch (Exception e)
                {
                    Failure = e;
                }
            });
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.IsBackground = true;
            _thread.Start();
        }

        private static Form[] OpenForms()
        {
            for (var i = 0; i < 10; i++)
            {
                try
                {
                    return Application.OpenForms.Cast<Form>().ToArray();
                }
                catch (InvalidOperationException)
                {
                    Thread.Sleep(20);
                }
            }
            return new Form[0];
        }

        private static bool IsMessageBox(Form f) => f.GetType().Name == "MessageBoxForm";

        /// <summary>The text of a WinForms message box (Mono draws it; it is kept in a field).</summary>
        public static string MessageText(Form f) =>
            f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(f) as string ?? f.Text;

        /// <summary>
        /// Answers the message boxes that are open, as Answers says.
        /// </summary>
        public void AnswerMessageBoxes()
        {
            foreach (var box in OpenForms().Where(f => IsMessageBox(f) && f.Visible && !f.IsDisposed))
            {
                var text = MessageText(box);
                var answer = Answers.Where(rule => text.Contains(rule.Key)).Select(rule => rule.Value).FirstOrDefault();
                try
                {
                    Ui(box, () =>
                    {
                        Messages.Add(text);
                        var buttons = box.Controls.OfType<Button>().ToList();
                        // Unasked, OK, else No (never the Yes of an error box's "exit?").
                        Button Named(string name) => buttons.FirstOrDefault(b => b.Text.Replace("&", "").Equals(name, StringComparison.OrdinalIgnoreCase));
                        var button = answer != null ? Named(answer) : Named("OK") ?? Named("No") ?? buttons.FirstOrDefault();
                        if (button != null)
                            button.PerformClick();
                        else
                            box.Close();
                        return 0;
                    });
                }
                catch (ObjectDisposedException)
                {
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        /// <summary>
        /// Waits until a visible form of type T (or named so) is open, answering message boxes
        /// meanwhile.
        /// </summary>
        public T WaitFor<T>(int timeoutMs = 30000, Func<T, bool> where = null) where T : Form
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < timeoutMs)
            {
                var form = OpenForms().OfType<T>().FirstOrDefault(f => f.Visible && !f.IsDisposed && f.IsHandleCreated && (where == null || where(f)));
                if (form != null)
                    return form;
                if (Failure != null || ExitCode != null)
                    throw new Exception($"The program ended (exit {ExitCode}) before {typeof(T).Name} opened. {Failure}");
                AnswerMessageBoxes();
                Thread.Sleep(100);
            }
            throw new TimeoutException(typeof(T).Name + " did not open. Open: " + string.Join(", ", OpenForms().Select(f => f.GetType().Name + " '" + f.Text + "'")));
        }

        /// <summary>The backup folder of ServerBase.MakeBackup, as the program finds it.</summary>
        public static string BackupPath => Path.Combine(BrasaTec.Common.FileIO.JadeServerIO.GetJadeServerBasePath, "backups", "b1");

        /// <summary>The server window, once it has been shown (its Load has run).</summary>
        public BrasaTec.Forms.ServerForm WaitForServerForm(int timeoutMs = 30000) =>
            WaitFor<BrasaTec.Forms.ServerForm>(timeoutMs, f => f.FormShown);

        public Form WaitForName(string typeName, int timeoutMs = 30000) =>
            WaitFor<Form>(timeoutMs, f => f.GetType().Name == typeName);

        /// <summary>
        /// Waits until a message box holding the text has been shown (and answered: with answer,
        /// if given), and returns its whole text.
        /// </summary>
        public string WaitForMessage(string contains, string answer = null, int timeoutMs = 30000)
        {
            if (answer != null)
                Answers[contains] = answer;
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < timeoutMs)
            {
                var message = Messages.ToArray().FirstOrDefault(m => m.Contains(contains));
                if (message != null)
                    return message;
                if (Failure != null || ExitCode != null)
                    throw new Exception($"The program ended (exit {ExitCode}) before the message '{contains}'. {Failure}");
                AnswerMessageBoxes();
                Thread.Sleep(100);
            }
            throw new TimeoutException("No message '" + contains + "'.");
        }

        /// <summary>Waits until no form of type T is open.</summary>
        public void WaitClosed<T>(int timeoutMs = 30000) where T : Form
        {
            var watch = Stopwatch.StartNew();
            while (OpenForms().OfType<T>().Any(f => f.Visible && !f.IsDisposed))
            {
                if (watch.ElapsedMilliseconds > timeoutMs)
                    throw new TimeoutException(typeof(T).Name + " did not close.");
                AnswerMessageBoxes();
                Thread.Sleep(100);
            }
        }

        /// <summary>Runs on the form's thread and waits (at most 30 s) for the result.</summary>
        public R Ui<R>(Control control, Func<R> func)
        {
            var call = control.BeginInvoke(func);
            if (!call.AsyncWaitHandle.WaitOne(30000))
                throw new TimeoutException("The form's thread did not answer.");
            return (R)control.EndInvoke(call);
        }

        public void Ui(Control control, Action action) => Ui(control, () => { action(); return 0; });

        /// <summary>Exceptions thrown by posted actions (Mono keeps them from ThreadException).</summary>
        public List<Exception> Exceptions { get; } = new List<Exception>();

        /// <summary>Queues on the form's thread without waiting, for actions that open a modal dialog.</summary>
        public void Post(Control control, Action action) => control.BeginInvoke(new Action(() =>
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exceptions.Add(e);
                Messages.Add("Exception: " + e);
            }
        }));

        /// <summary>A control of the form by name, searched through its children.</summary>
        public static T Find<T>(Control parent, string name) where T : Control =>
            (T)parent.Controls.Find(name, true).Single();

        /// <summary>Clicks a button without waiting (it may open a modal dialog).</summary>
        public void Click(Form form, string buttonName) => Post(form, () => Find<Button>(form, buttonName).PerformClick());

        /// <summary>Chooses a folder in the open folder browser and presses OK.</summary>
        public void ChooseFolder(string path)
        {
            var dialogForm = WaitFor<Form>(30000, f => f.GetType().Name == "DialogForm");
            var owner = dialogForm.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialogForm);
            var fields = owner.GetType();
            Post(dialogForm, () =>
            {
                // Mono's tree can't be pointed at a folder from outside (its SetSelectedPath
                // fails), so the dialog's selected path is set as a choice in the tree sets it.
                fields.GetField("selectedPath", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, path);
                dialogForm.DialogResult = DialogResult.OK;
            });
        }

        /// <summary>Closes every open form, top-most first, and waits for Main to return.</summary>
        public void CloseAll(int timeoutMs = 20000)
        {
            var watch = Stopwatch.StartNew();
            while (_thread.IsAlive && watch.ElapsedMilliseconds < timeoutMs)
            {
                var forms = OpenForms().Where(f => !f.IsDisposed && f.IsHandleCreated).Reverse().ToList();
                foreach (var form in forms.Take(1))
                {
                    try
                    {
                        form.BeginInvoke(new Action(form.Close));
                    }
                    catch
                    {
                    }
                }
                Thread.Sleep(200);
            }
        }
    }
}
