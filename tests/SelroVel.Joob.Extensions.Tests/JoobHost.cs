// Test helper: the program that hosts the extensions. SatisfyImports looks for "Extensions" beside the
// entry assembly, which the test runner's domain lacks, so the jobs run in a domain started from a tiny
// compiled host exe, with the test plug-in (TestData/JoobTestPlugin.cs) compiled into its Extensions folder.
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using Microsoft.CSharp;
using SelroVel.Joob.Extensions;

internal static class JoobHost
{
    private static readonly object Gate = new object();
    private static AppDomain _domain;

    public static void Run(CrossAppDomainDelegate job)
    {
        lock (Gate)
        {
            if (_domain == null)
            {
                var baseDir = AppDomain.CurrentDomain.BaseDirectory;
                var hostDir = Path.Combine(baseDir, "host");
                Directory.CreateDirectory(Path.Combine(hostDir, "Extensions"));
                Compile(Path.Combine(hostDir, "JoobHost.exe"), "static class JoobHost { static void Main() { } }");
                Compile(Path.Combine(hostDir, "Extensions", "JoobTestPlugin.dll"),
                        File.ReadAllText(Path.Combine(baseDir, "TestData", "JoobTestPlugin.cs")));
                _domain = AppDomain.CreateDomain("JoobHost", null, AppDomain.CurrentDomain.SetupInformation);
                _domain.ExecuteAssembly(Path.Combine(hostDir, "JoobHost.exe"));
            }
            _domain.SetData("job", job);
            _domain.DoCallBack(RunJob);
            var error = (string)_domain.GetData("error");
            if (error != null)
                throw new Exception(error);
        }
    }

    // Runs in the host domain; assertion exceptions do not cross domains, so their text is handed back.
    private static void RunJob()
    {
        var domain = AppDomain.CurrentDomain;
        try
        {
            ((CrossAppDomainDelegate)domain.GetData("job"))();
            domain.SetData("error", null);
        }
        catch (Exception e)
        {
            domain.SetData("error", e.ToString());
        }
    }

    private static void Compile(string output, string source)
    {
        var options = new CompilerParameters(new[] { typeof(SatisfyImports).Assembly.Location, "System.dll",
            "System.ComponentModel.Composition.dll", "System.Web.dll", "System.Web.ApplicationServices.dll", "System.Configuration.dll" }, output)
            { GenerateExecutable = output.EndsWith(".exe") };
        var results = new CSharpCodeProvider().CompileAssemblyFromSource(options, source);
        if (results.Errors.HasErrors)
            throw new InvalidOperationException(string.Join("\n", results.Errors.Cast<CompilerError>()));
    }
}
