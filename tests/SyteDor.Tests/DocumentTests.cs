/*
 * Converts a sample HTML document, written by the base class, into other formats and reads the
 * results back to check their content. Round trips through a second conversion to text check that
 * words and table cells survive. Other tests check Markdown flavours, mail HTML with picture
 * attachments, clipboard HTML offsets, page images sized from DPI and paper, and printing. Each
 * Run returns the tool's exit code, with 0 for success.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace SyteDor.Tests
{
    public class DocumentTests : SyteDorRunner
    {
        [Theory]
        [InlineData("rtf")]
        [InlineData("docx")]
        [InlineData("odt")]
        [InlineData("htm")]
        public void Document_ToFormat_KeepsItsText(string ext)
        {
            var html = WriteSampleHtml();
            Assert.Equal(0, Run("--Input=" + html, "--Output=" + P("out." + ext)));
            // Converting the output back to plain text is how the test reads formats it cannot
            // parse itself; table cells come back tab-separated.
            Assert.Equal(0, Run("--Input=" + P("out." + ext), "--Output=" + P("out.txt")));
            var text = File.ReadAllText(P("out.txt"));
            Assert.Contains("Hello bold and italic link", text);
            Assert.Contains("k1\tv1", text);
        }

        [Fact]
        public void Document_ToPdf_AndPdfToText()
        {
            Assert.Equal(0, Run("--Input=" + WriteSampleHtml(), "--Output=" + P("out.pdf")));
            Assert.Equal(0, Run("--Input=" + P("out.pdf"), "--Output=" + P("out.txt")));
            Assert.Contains("Report", File.ReadAllText(P("out.txt")));
        }

        [Fact]
        public void Markdown_GithubAndDokuwiki()
        {
            var html = WriteSampleHtml();
            Assert.Equal(0, Run("--Input=" + html, "--Output=" + P("g.md"), "--Github"));
            var github = File.ReadAllText(P("g.md"));
            Assert.Contains("# Report", github);
            Assert.Contains("**bold**", github);
            Assert.Contains("| k1 | v1 |", github);
            Assert.Equal(0, Run("--Input=" + html, "--Output=" + P("d.md"), "--Dokuwiki"));
            // The Dokuwiki flavour keeps pictures as HTML img tags.
            Assert.Contains("<img src=", File.ReadAllText(P("d.md")));
        }

        [Fact]
        public void EmailHtml_ReferencesPicturesAsAttachments()
        {
            Assert.Equal(0, Run("--Input=" + WriteSampleHtml(), "--Output=" + P("mail.emailhtm")));
            Assert.Contains("src=\"cid:image1@", File.ReadAllText(P("mail.emailhtm")));
            // The attachment list is written beside the output as a .txt file holding,
            // tab-separated, the content id, the MIME type and the base64 data.
            var attachment = File.ReadAllText(P("mail.txt")).Split('\t');
            Assert.StartsWith("image1@", attachment[0]);
            Assert.Equal("image/png", attachment[1]);
            Assert.Equal(RedPng, attachment[2].Trim());
        }

        [Fact]
        public void ClipboardHtml_HeaderOffsetsPointAtTheFragment()
        {
            Assert.Equal(0, Run("--Input=" + WriteSampleHtml(), "--Output=" + P("clip.clipboardhtm")));
            var bytes = File.ReadAllBytes(P("clip.clipboardhtm"));
            var text = System.Text.Encoding.UTF8.GetString(bytes);
            // Reads a header number such as StartFragment:123 by regex; the offsets are byte
            // positions, so slicing is done on the bytes, not on the decoded string.
            int Offset(string key) => int.Parse(System.Text.RegularExpressions.Regex.Match(text, key + ":(\\d+)").Groups[1].Value);
            var fragment = System.Text.Encoding.UTF8.GetString(bytes, Offset("StartFragment"), Offset("EndFragment") - Offset("StartFragment"));
            Assert.StartsWith("<h1>Report</h1>", fragment.TrimStart());
            // EndFragment points at the closing marker comment itself, whose 18 bytes are checked,
            // and EndHTML equals the file length.
            Assert.Equal("<!--EndFragment-->", System.Text.Encoding.UTF8.GetString(bytes, Offset("EndFragment"), 18));
            Assert.Equal(bytes.Length, Offset("EndHTML"));
            Assert.StartsWith("<!DOCTYPE", System.Text.Encoding.UTF8.GetString(bytes, Offset("StartHTML"), 9));
        }

        [Fact]
        public void Document_ToPageImages()
        {
            // At 72 DPI one point is one pixel, so a Letter page of 8.5 by 11 inches is 612 by 792
            // pixels; the first page is written as page1.png.
            Assert.Equal(0, Run("--Input=" + WriteSampleHtml(), "--Output=" + P("page.png"), "--Dpi=72", "--PaperKind=Letter"));
            using (var image = System.Drawing.Image.FromFile(P("page1.png")))
            {
                Assert.Equal(612, image.Width);
                Assert.Equal(792, image.Height);
            }
            Assert.Equal(0, Run("--Input=" + WriteSampleHtml(), "--Output=" + P("page.jpg"), "--Dpi=72", "--PaperKind=Letter", "--StripMargins"));
            using (var image = System.Drawing.Image.FromFile(P("page1.jpg")))
                Assert.Equal(new System.Drawing.Size(612 - 144, 792 - 144), image.Size);
            Assert.Equal(1, Run("--Input=" + WriteSampleHtml(), "--Output=" + P("bad.png"), "--PaperKind=Huge"));
        }

        [Fact]
        public void Document_ToPageImages_WithPixelMargins()
        {
            Assert.Equal(0, Run("--Input=" + WriteSampleHtml(), "--Output=" + P("page.png"), "--Dpi=72", "--PaperKind=Letter", "--CustomMargins=36,36,36,36", "--StripMargins"));
            using (var image = System.Drawing.Image.FromFile(P("page1.png")))
                Assert.Equal(new System.Drawing.Size(612 - 72, 792 - 72), image.Size);
        }

        [Fact]
        public void PrintFile_IsHandedToThePrinterDevice()
        {
            var html = WriteSampleHtml();
            Assert.Equal(3, Run("--Input=" + html, "--PrintFile"));
            // The named printer is looked up on the machine's print system; an unknown one is an invalid argument.
            Assert.Equal(3, Run("--Input=" + html, "--PrintFile", "--PrinterName=NoSuchPrinter"));
        }

        [Fact]
        public void PrintFile_ToTheCupsPdfQueue_PrintsThePages()
        {
            // The CUPS-PDF queue SyteDorPDF is set up by .ci/run; on a machine without it only the test above applies.
            var lpstat = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("sh", "-c \"lpstat -p SyteDorPDF\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // lpstat's exit code decides whether the queue exists: a nonzero code ends the test
            // without asserting anything.
            lpstat.WaitForExit();
            if (lpstat.ExitCode != 0) return;
            var spool = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "PDF");
            // One second of slack is subtracted so a spool file whose write time is slightly
            // earlier than this clock reading still counts; Printed accepts only non-empty PDFs
            // written since then.
            var start = System.DateTime.UtcNow.AddSeconds(-1);
            bool Printed() => Directory.Exists(spool) && Directory.GetFiles(spool, "*.pdf").Any(f => File.GetLastWriteTimeUtc(f) >= start && new FileInfo(f).Length > 0);
            Assert.Equal(0, Run("--Input=" + WriteSampleHtml(), "--PrintFile", "--PrinterName=SyteDorPDF"));
            // Polls up to 60 times at 500 ms, about 30 seconds, since the spool file may appear
            // only after Run returns.
            for (int i = 0; i < 60 && !Printed(); i++) System.Threading.Thread.Sleep(500);
            Assert.True(Printed());
            // The words are drawn where the layout measured them, not on top of each other.
            var printed = new DirectoryInfo(spool).GetFiles("*.pdf").OrderBy(f => f.LastWriteTimeUtc).Last().FullName;
            Assert.Equal(0, Run("--Input=" + printed, "--Output=" + P("printed.txt")));
            Assert.Contains("Hello bold and italic link", File.ReadAllText(P("printed.txt")));
        }
    }
}
