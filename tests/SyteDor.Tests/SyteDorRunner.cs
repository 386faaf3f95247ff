/*
 * Gives each test its own empty temp folder, helpers that write text, DOCX, XLSX and HTML inputs
 * into it, and Run, which starts SyteDor.exe with those files as arguments. A test writes its
 * inputs first, then calls Run and checks the exit code it returns and the captured standard
 * output in Output. Dispose deletes the folder again. The assembly attribute below makes xUnit run
 * the tests one at a time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyteDor.Tests
{
    /// <summary>Starts SyteDor.exe as its user does (under mono where the exe is not native) in a fresh folder.</summary>
    public abstract class SyteDorRunner : IDisposable
    {
        /// <summary>
        /// A new Guid per instance, and xUnit builds a new instance for each test, so no two tests
        /// share a folder.
        /// </summary>
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "syteDorTests", Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Static and shared: the exe is expected beside the test assembly, in its base directory.
        /// </summary>
        protected static readonly string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SyteDor.exe");

        protected SyteDorRunner()
        {
            // Created here because File.WriteAllText and ZipFile.Open do not create missing
            // folders.
            Directory.CreateDirectory(Dir);
        }

        /// <summary>
        /// Relative names land in Dir; a rooted name replaces Dir, as Path.Combine does.
        /// </summary>
        protected string P(string name) => Path.Combine(Dir, name);

        protected string Write(string name, string text)
        {
            // Returning the full path lets the result go straight into Run.
            File.WriteAllText(P(name), text);
            return P(name);
        }

        protected int Run(params string[] args)
        {
            // On Unix the exe runs through mono with its own path as the first argument:
            // Run("a.docx") gives mono with "\"<exe>\" \"a.docx\"", while on Windows the exe
            // starts with " \"a.docx\"".
            var mono = Environment.OSVersion.Platform == PlatformID.Unix;
            var quoted = new StringBuilder();
            // Each argument is wrapped in quotes and each quote inside it becomes \", so say "x"y
            // reaches the program as the single argument x"y.
            foreach (var arg in args) quoted.Append(" \"").Append(arg.Replace("\"", "\\\"")).Append('"');
            var info = new ProcessStartInfo(mono ? "mono" : Exe, (mono ? "\"" + Exe + "\"" : "") + quoted)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Dir
            };
            // The child gets MONO_IOMAP=all whether or not it runs under mono.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(info))
            {
                // Reading all output before WaitForExit keeps the child from blocking on a full
                // output pipe; standard error is not redirected.
                Output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Standard output of the latest Run; null until Run is first called.
        /// </summary>
        protected string Output { get; private set; }

        /// <summary>A DOCX whose body is the given paragraph XML (w: prefix).</summary>
        protected string WriteDocx(string name, string bodyXml)
        {
            // Create mode makes a new file and throws if one of that name already exists.
            using (var zip = ZipFile.Open(P(name), ZipArchiveMode.Create))
            {
                // Smallest package a word processor opens: content types, the root relationship to
                // word/document.xml, and the body with bodyXml inserted verbatim.
                Entry(zip, "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                Entry(zip, "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                Entry(zip, "word/document.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>" + bodyXml + "</w:body></w:document>");
            }
            return P(name);
        }

        /// <summary>An XLSX with one sheet whose cells are given as sheetData XML.</summary>
        protected string WriteXlsx(string name, string sheetDataXml)
        {
            // The relationships chain from the package root to xl/workbook.xml and on to one sheet
            // named Data; there is no shared-strings or styles part, so the given cells must stand
            // alone, as numbers or inline strings.
            using (var zip = ZipFile.Open(P(name), ZipArchiveMode.Create))
            {
                Entry(zip, "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
                Entry(zip, "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                Entry(zip, "xl/workbook.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Data\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                Entry(zip, "xl/_rels/workbook.xml.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                Entry(zip, "xl/worksheets/sheet1.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>" + sheetDataXml + "</sheetData></worksheet>");
            }
            return P(name);
        }

        private static void Entry(ZipArchive zip, string name, string text)
        {
            // UTF-8 without a byte order mark, matching each part's XML declaration; disposing the
            // writer closes the entry stream, which must happen before the next CreateEntry in
            // Create mode.
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false))) writer.Write(text);
        }

        /// <summary>A small HTML document with a heading, formatting, a link, a list, a table and a picture.</summary>
        protected string WriteSampleHtml(string name = "doc.htm")
        {
            // The picture is a data: URI, so the page needs no second file beside it.
            return Write(name, "<html><body><h1>Report</h1><p>Hello <b>bold</b> and <i>italic</i> <a href=\"http://example.test/\">link</a></p>" +
                               "<ul><li>first</li><li>second</li></ul><table><tr><th>Key</th><th>Value</th></tr><tr><td>k1</td><td>v1</td></tr></table>" +
                               "<p><img src=\"data:image/png;base64," + RedPng + "\" width=\"16\" height=\"16\"/></p></body></html>");
        }

        /// <summary>
        /// Base64 text placed after the data:image/png;base64, prefix in WriteSampleHtml.
        /// </summary>
        protected const string RedPng = "iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAAEklEQVR4nGP4z8CAFWEXHbQSACj/P8Fu7N9hAAAAAElFTkSuQmCC";

        public void Dispose()
        {
            // Any exception from the recursive delete is swallowed, so a file still held open
            // leaves the folder behind without failing the test.
            try { Directory.Delete(Dir, true); } catch { }
        }
    }
}
