using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using TlsCertificateConfig.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TlsCertificateConfig.Tests
{
    /// <summary>
    /// A copy of samples/ServerBase in a temp folder with the build output (the program, its libraries
    /// and the stand-ins) in its bin folder, as an install has it. On dispose the certificates of its
    /// PFX files are taken out of the machine's stores again.
    /// </summary>
    public sealed class ServerBase : IDisposable
    {
        public string BasePath { get; }
        public string BinPath => Path.Combine(BasePath, "bin");
        public string JadeIni => Path.Combine(BasePath, "deploy", "jade.ini");
        public string JadeSslIni => Path.Combine(BasePath, "deploy", "jadesslconfig.ini");
        public string ExePath => Path.Combine(BinPath, "TlsCertificateConfig.exe");

        public ServerBase()
        {
            BasePath = Path.Combine(Path.GetTempPath(), "TlsBase-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            CopyDirectory(FindRepoFolder(Path.Combine("samples", "ServerBase")), BasePath);
            CopyDirectory(AppDomain.CurrentDomain.BaseDirectory, BinPath);
            // Certificate creation runs "powershell.exe": its stand-in is in bin.
            Environment.SetEnvironmentVariable("PATH", BinPath + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        public string Bin(string name) => Path.Combine(BinPath, name);

        /// <summary>
        /// CA, server and client PFX files (password "password", small keys) where the program
        /// looks for them, made with the powershell.exe stand-in's New-SelfSignedCertificate.
        /// </summary>
        public void MakePfxFiles()
        {
            var script = $@"$p = ConvertTo-SecureString -String ""password"" -Force -AsPlainText
$ca = New-SelfSignedCertificate -Subject ""CN=TestCA"" -FriendlyName ""TestCA"" -KeyLength 1024 -KeyUsage CertSign, CRLSign
Export-PfxCertificate -Cert $ca -Password $p -FilePath ""{Bin("BrasaTecCertificateCA.pfx")}""
$s = New-SelfSignedCertificate -Subject ""CN=localhost"" -FriendlyName ""TestServer"" -KeyLength 1024 -Signer $ca
Export-PfxCertificate -Cert $s -Password $p -FilePath ""{Bin("BrasaTecCertificateServer.pfx")}""
$c = New-SelfSignedCertificate -Subject ""CN=TestClient"" -FriendlyName ""TestClient"" -KeyLength 1024 -Signer $ca
Export-PfxCertificate -Cert $c -Password $p -FilePath ""{Bin("BrasaTecCertificateClient.pfx")}""";
            Assert.Equal(0, PowerShellStandIn.Program.Run(script));
        }

        private static string FindRepoFolder(string relativePath)
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, relativePath)))
                    return Path.Combine(dir.FullName, relativePath);
            throw new DirectoryNotFoundException(relativePath);
        }

        private static void CopyDirectory(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
            foreach (var dir in Directory.GetDirectories(source))
                CopyDirectory(dir, Path.Combine(target, Path.GetFileName(dir)));
        }

        /// <summary>Value of one key in an ini file, read as text.</summary>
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
        /// the scenario in that domain once the window is shown. The scenario must not capture
        /// variables; what it returns comes back serialized.
        /// </summary>
        public T Run<T>(Func<ProgramDriver, MainForm, T> scenario)
        {
            var setup = new AppDomainSetup { ApplicationBase = BinPath, ConfigurationFile = ExePath + ".config" };
            // The domain stays loaded: after Mono unloads a domain, assemblies it shared can fail to load again.
            var domain = AppDomain.CreateDomain("TlsCertificateConfig", null, setup);
            var runner = (DomainRunner)domain.CreateInstanceAndUnwrap(typeof(DomainRunner).Assembly.FullName, typeof(DomainRunner).FullName);
            return (T)runner.Run(ExePath, scenario);
        }

        public void Dispose()
        {
            var ours = Directory.GetFiles(BinPath, "BrasaTecCertificate*.pfx").Select(f => new X509Certificate2(f, "password").Thumbprint).ToList();
            foreach (var name in new[] { StoreName.My, StoreName.Root })
            {
                var store = new X509Store(name, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadWrite);
                foreach (var added in store.Certificates.Cast<X509Certificate2>().Where(c => ours.Contains(c.Thumbprint)).ToList())
                    store.Remove(added);
                store.Close();
            }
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
        public object Run<T>(string exePath, Func<ProgramDriver, MainForm, T> scenario)
        {
            var driver = new ProgramDriver(exePath);
            try
            {
                var form = driver.WaitFor<MainForm>();
                return scenario(driver, form);
            }
            catch (Exception e)
            {
                // Exceptions of this domain's copy of the test assembly don't cross back as such.
                throw new Exception(e + "\r\nMessages: " + string.Join(" | ", driver.Messages));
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
        private Exception _failure;
        public List<string> Messages { get; } = new List<string>();
        public List<string> Errors { get; } = new List<string>();

        public ProgramDriver(string exePath)
        {
            // An exception in a click handler is recorded rather than shown in Mono's dialog.
            Application.ThreadException += (sender, e) => Errors.Add(e.Exception.ToString());
            _thread = new Thread(() =>
            {
                try
                {
                    AppDomain.CurrentDomain.ExecuteAssembly(exePath);
                }
                catch (Exception e)
                {
                    _failure = e;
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

        /// <summary>Presses OK (else No, else the first button) on every open message box.</summary>
        public void AnswerMessageBoxes()
        {
            foreach (var box in OpenForms().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible && !f.IsDisposed))
            {
                try
                {
                    box.Invoke(new Action(() =>
                    {
                        // Mono draws the text of a message box itself and keeps it in a field.
                        Messages.Add(box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box) as string ?? box.Text);
                        var buttons = box.Controls.OfType<Button>().ToList();
                        Button Named(string name) => buttons.FirstOrDefault(b => b.Text.Replace("&", "").Equals(name, StringComparison.OrdinalIgnoreCase));
                        (Named("OK") ?? Named("No") ?? buttons.First()).PerformClick();
                    }));
                }
                catch (ObjectDisposedException)
                {
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        /// <summary>Waits until a visible form of type T is open, answering message boxes meanwhile.</summary>
        public T WaitFor<T>(int timeoutMs = 60000) where T : Form
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < timeoutMs)
            {
                var form = OpenForms().OfType<T>().FirstOrDefault(f => f.Visible && !f.IsDisposed && f.IsHandleCreated);
                if (form != null)
                    return form;
                if (_failure != null || !_thread.IsAlive)
                    throw new Exception($"The program ended before {typeof(T).Name} opened. {_failure}");
                AnswerMessageBoxes();
                Thread.Sleep(100);
            }
            throw new TimeoutException(typeof(T).Name + " did not open.");
        }

        /// <summary>Waits until the condition holds (checked on the form's thread), answering message boxes.</summary>
        public void WaitUntil(Control control, Func<bool> condition, int timeoutMs = 120000)
        {
            var watch = Stopwatch.StartNew();
            while (!Ui(control, condition))
            {
                if (watch.ElapsedMilliseconds > timeoutMs || Errors.Any())
                    throw new TimeoutException("The condition did not come true. " + string.Join(" | ", Errors));
                AnswerMessageBoxes();
                Thread.Sleep(200);
            }
        }

        public R Ui<R>(Control control, Func<R> func) => (R)control.Invoke(func);

        public void Ui(Control control, Action action) => control.Invoke(action);

        /// <summary>Queues on the form's thread without waiting, for actions that open a modal dialog.</summary>
        public void Post(Control control, Action action) => control.BeginInvoke(action);

        public static T Find<T>(Control parent, string name) where T : Control =>
            (T)parent.Controls.Find(name, true).Single();

        /// <summary>
        /// Clicks a button without waiting (it may open a modal dialog), after bringing its tab to
        /// the front as a user would.
        /// </summary>
        public void Click(Form form, string buttonName) => Post(form, () =>
        {
            var button = Find<Button>(form, buttonName);
            if (button.Parent is TabPage page)
                ((TabControl)page.Parent).SelectedTab = page;
            button.PerformClick();
        });

        /// <summary>Closes every open form, top-most first, and waits for Main to return.</summary>
        public void CloseAll(int timeoutMs = 20000)
        {
            var watch = Stopwatch.StartNew();
            while (_thread.IsAlive && watch.ElapsedMilliseconds < timeoutMs)
            {
                var form = OpenForms().Where(f => !f.IsDisposed && f.IsHandleCreated).Reverse().FirstOrDefault();
                try
                {
                    form?.BeginInvoke(new Action(form.Close));
                }
                catch
                {
                }
                Thread.Sleep(200);
            }
        }
    }
}
