/*
 * Converts separated-value files to workbooks and back, and workbooks to HTML, PDF and documents.
 * The tests check how cultures, delimiters, text formatting, sheet names and multi-sheet input
 * change the cells. Round trips end in a CSV written with the en-US culture, using comma
 * delimiters and CRLF line ends, so whole files can be compared as strings.
 */
using System.IO;
using Xunit;

namespace SyteDor.Tests
{
    public class SpreadsheetTests : SyteDorRunner
    {
        [Theory]
        [InlineData("xlsx")]
        [InlineData("xls")]
        public void SeparatedValues_ToWorkbook_AndBack(string ext)
        {
            Write("in.csv", "Name;Amount;Code;Price\nAnn;12.5;0055;\"1,234.50\"\nBob;(3);007;7\n");
            Assert.Equal(0, Run("--Input=" + P("in.csv"), "--Output=" + P("out." + ext), "--Delimiter=;", "--AutoFitColumns", "--InputCulture=en-US", "--WorkbookCulture=en-US"));
            // The CSV written back uses commas, so the grouped price has to be quoted again in the
            // output.
            Assert.Equal(0, Run("--Input=" + P("out." + ext), "--Output=" + P("back.csv"), "--OutputCulture=en-US"));
            // Leading zeros stay text, brackets are negative, grouped numbers keep their grouping.
            Assert.Equal("Name,Amount,Code,Price\r\nAnn,12.5,0055,\"1,234.50\"\r\nBob,-3,007,7\r\n", File.ReadAllText(P("back.csv")));
        }

        [Fact]
        public void SeparatedValues_WithDecimalCommaCulture_KeepTheirDecimals()
        {
            Write("in.csv", "Amount;Price\n12,5;\"1.234,50\"\n");
            // Under de-DE the comma is the decimal mark and the dot groups thousands, so 12,5 is
            // read as 12.5 and 1.234,50 as 1234.50, shown with grouping.
            Assert.Equal(0, Run("--Input=" + P("in.csv"), "--Output=" + P("out.xlsx"), "--Delimiter=;", "--InputCulture=de-DE", "--WorkbookCulture=de-DE"));
            Assert.Equal(0, Run("--Input=" + P("out.xlsx"), "--Output=" + P("back.csv"), "--OutputCulture=en-US"));
            Assert.Equal("Amount,Price\r\n12.5,\"1,234.50\"\r\n", File.ReadAllText(P("back.csv")));
        }

        [Fact]
        public void PlainTextFormat_KeepsNumbersAsText()
        {
            Write("in.csv", "12.5\n");
            // The same value is converted with and without PlainTextFormat, and the HTML
            // renderings are compared: right alignment marks a numeric cell, and its absence marks
            // a text cell.
            Assert.Equal(0, Run("--Input=" + P("in.csv"), "--Output=" + P("num.xlsx"), "--InputCulture=en-US"));
            Assert.Equal(0, Run("--Input=" + P("in.csv"), "--Output=" + P("text.xlsx"), "--PlainTextFormat", "--InputCulture=en-US"));
            Assert.Equal(0, Run("--Input=" + P("num.xlsx"), "--Output=" + P("num.htm")));
            Assert.Equal(0, Run("--Input=" + P("text.xlsx"), "--Output=" + P("text.htm")));
            Assert.Contains("text-align:right", File.ReadAllText(P("num.htm")));
            Assert.DoesNotContain("text-align:right", File.ReadAllText(P("text.htm")));
        }

        [Fact]
        public void FalseSwitch_LeavesTheOptionOff()
        {
            Write("in.csv", "12.5\n");
            // An explicit =false value leaves the switch off, so the cell stays numeric as if the
            // switch were absent.
            Assert.Equal(0, Run("--Input=" + P("in.csv"), "--Output=" + P("num.xlsx"), "--PlainTextFormat=false", "--InputCulture=en-US"));
            Assert.Equal(0, Run("--Input=" + P("num.xlsx"), "--Output=" + P("num.htm")));
            Assert.Contains("text-align:right", File.ReadAllText(P("num.htm")));
        }

        [Fact]
        public void Tsv_ToXlsx_ThenTsvWithSheetName()
        {
            Write("in.tsv", "a\tb\n1\t2\n");
            // SheetName names the sheet on write and selects it on read.
            Assert.Equal(0, Run("--Input=" + P("in.tsv"), "--Output=" + P("out.xlsx"), "--SheetName=Totals"));
            Assert.Equal(0, Run("--Input=" + P("out.xlsx"), "--Output=" + P("out.tsv"), "--SheetName=Totals"));
            Assert.Equal("a\tb\r\n1\t2\r\n", File.ReadAllText(P("out.tsv")));
        }

        [Fact]
        public void Folder_ToOneWorkbook_ThenAllSheetsToCsv()
        {
            Directory.CreateDirectory(P("in"));
            File.WriteAllText(P("in/one.csv"), "a,b\n1,2\n");
            File.WriteAllText(P("in/two.tsv"), "x\ty\n3\t4\n");
            Assert.Equal(0, Run("--Input=" + P("in"), "--Output=" + P("all.xlsx"), "--MultiSpreadsheet"));
            Assert.Equal(0, Run("--Input=" + P("all.xlsx"), "--Output=" + P("s.csv"), "--AllSheets"));
            // Output names are prefix, sheet index and sheet name; the test accepts index 0 or 1
            // for the sheet from one.csv, so either order of the two input files is allowed.
            var one = File.Exists(P("s-0-one.csv")) ? P("s-0-one.csv") : P("s-1-one.csv");
            Assert.Equal("a,b\r\n1,2\r\n", File.ReadAllText(one));
            // Exactly two sheet files are written, one for each input file.
            Assert.Equal(2, Directory.GetFiles(Dir, "s-*.csv").Length);
        }

        [Fact]
        public void Workbook_ToHtmPdfAndDocuments()
        {
            var xlsx = WriteXlsx("in.xlsx", "<row r=\"1\"><c r=\"A1\" t=\"inlineStr\"><is><t>Item</t></is></c><c r=\"B1\"><v>42</v></c></row>");
            Assert.Equal(0, Run("--Input=" + xlsx, "--Output=" + P("out.htm")));
            Assert.Contains("<td", File.ReadAllText(P("out.htm")));
            Assert.Equal(0, Run("--Input=" + xlsx, "--Output=" + P("out.pdf")));
            Assert.Equal(0, Run("--Input=" + P("out.pdf"), "--Output=" + P("pdf.txt")));
            Assert.Contains("42", File.ReadAllText(P("pdf.txt")));
            Assert.Equal(0, Run("--Input=" + xlsx, "--Output=" + P("out.docx"), "--AllSheets"));
            // With AllSheets, the document output is split per sheet and named with index and
            // sheet name, here sheet 0 named Data.
            Assert.Equal(0, Run("--Input=" + P("out-0-Data.docx"), "--Output=" + P("doc.txt")));
            // Table cells come back tab-separated in the text.
            Assert.Contains("Item\t42", File.ReadAllText(P("doc.txt")));
        }
    }
}
