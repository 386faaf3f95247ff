/*
 * Drives the server manager's main window through ServerBase and ProgramDriver. Each test runs the
 * program on a fresh server folder with a --tab argument and acts inside the driver callback. It
 * then checks either the values the callback returned or the ini file after Run returns. Control
 * values are read through d.Ui and come back as Run's result.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrasaTec.Forms;
using Xunit;

namespace BrasaTecServerManager.Tests
{
    /// <summary>J014.13: the main window, its tabs and the settings bound to the ini models.</summary>
    public class MainWindowTests
    {
        [Fact]
        public void Start_ShowsTheWindowWithItsTabs_AndOpensTheTabGivenWithTab()
        {
            using (var server = new ServerBase())
            {
                // --tab=Memory must select that tab. Run returns the callback's array: window
                // title, tab captions, selected tab, version label and port box text.
                var seen = server.Run(new[] { "--tab=Memory" }, d =>
                {
                    var form = d.WaitForServerForm();
                    return d.Ui(form, () =>
                    {
                        var tabs = ProgramDriver.Find<TabControl>(form, "tabControl");
                        return new[]
                        {
                            form.Text,
                            string.Join(",", tabs.TabPages.Cast<TabPage>().Select(p => p.Text)),
                            tabs.SelectedTab.Text,
                            ProgramDriver.Find<Label>(form, "lblJadeVersion").Text,
                            ProgramDriver.Find<TextBox>(form, "tbPort").Text
                        };
                    });
                });
                Assert.Contains(server.BasePath, seen[0]);
                Assert.Equal("General,Service,Network,Memory,Journal,SDS,TLS,Config", seen[1]);
                Assert.Equal("Memory", seen[2]);
                Assert.Equal("20.0.2.0", seen[3]);
                Assert.Equal("6005", seen[4]);
            }
        }

        [Fact]
        public void ChangingASettingOnATab_WritesItToJadeIni()
        {
            using (var server = new ServerBase())
            {
                server.Run(new[] { "--tab=Memory" }, d =>
                {
                    var form = d.WaitForServerForm();
                    // Only the text box is changed; the value must reach MethodCacheLimit in the
                    // JadeInterpreter section by the time Run returns.
                    d.Ui(form, () => ProgramDriver.Find<TextBox>(form, "tbMethodCache").Text = "64M");
                    return 0;
                });
                Assert.Equal("64M", server.Ini(server.JadeIni, "JadeInterpreter", "MethodCacheLimit"));
            }
        }

        [Fact]
        public void OpeningTheTlsTab_KeepsTheAppServerSslMethod()
        {
            using (var server = new ServerBase())
            {
                // The SSLMethod line goes right after the section header before the program
                // starts, so only opening the TLS tab could change it.
                File.WriteAllText(server.JadeIni, File.ReadAllText(server.JadeIni).Replace("[JadeAppServer]", "[JadeAppServer]\r\nSSLMethod=TLSv1.2"));
                server.Run(new[] { "--tab=TLS" }, d =>
                {
                    d.WaitForServerForm();
                    return 0;
                });
                Assert.Equal("TLSv1.2", server.Ini(server.JadeIni, "JadeAppServer", "SSLMethod"));
            }
        }
    }
}
