/*
 * Merges XML record data into Word and Excel templates and converts OpenAPI documents between YAML
 * and JSON. The merge data has two records, and only the first carries a picture field whose value
 * is base64 PNG data.
 */
using System.IO;
using Xunit;

namespace SyteDor.Tests
{
    public class MergeAndOpenApiTests : SyteDorRunner
    {
        private string MergeData() => Write("data.xml",
            "<MergeData><Record><Name>Ann</Name><Amount>12.5</Amount><INCLUDEPICTURE_Logo>" + RedPng + "</INCLUDEPICTURE_Logo></Record>" +
            "<Record><Name>Bob</Name><Amount>3</Amount></Record></MergeData>");

        [Fact]
        public void DocxTemplate_IsMergedPerRecord()
        {
            var template = WriteDocx("letter.docx",
                "<w:p><w:r><w:t xml:space=\"preserve\">Dear </w:t></w:r><w:fldSimple w:instr=\" MERGEFIELD Name \"><w:r><w:t>«Name»</w:t></w:r></w:fldSimple></w:p>" +
                "<w:p><w:fldSimple w:instr=' INCLUDEPICTURE \"dbimg://INCLUDEPICTURE_Logo\" '><w:r><w:t>logo</w:t></w:r></w:fldSimple></w:p>");
            Assert.Equal(0, Run("--Input=" + template, "--MergeData=" + MergeData(), "--Output=" + P("out.htm")));
            var html = File.ReadAllText(P("out.htm"));
            // Each record produces its own copy in record order, so the first record's greeting
            // comes before the second's.
            Assert.True(html.IndexOf("Dear Ann") >= 0 && html.IndexOf("Dear Ann") < html.IndexOf("Dear Bob"));
            Assert.Contains("data:image/png;base64," + RedPng, html);
            Assert.Equal(10, Run("--Input=" + template, "--MergeData=" + Write("bad.xml", "<oops"), "--Output=" + P("bad.htm")));
        }

        [Fact]
        public void XlsxTemplate_FieldCellsTakeTheFirstRecord()
        {
            // B1 and B2 hold FIELD formulas naming a record element; the merge replaces them with
            // the first record's values, so the CSV shows the first record's name and 12.5.
            var template = WriteXlsx("tpl.xlsx",
                "<row r=\"1\"><c r=\"A1\" t=\"inlineStr\"><is><t>Name</t></is></c><c r=\"B1\" t=\"str\"><f>FIELD(\"Name\")</f><v></v></c></row>" +
                "<row r=\"2\"><c r=\"A2\" t=\"inlineStr\"><is><t>Amount</t></is></c><c r=\"B2\"><f>FIELD(\"Amount\")</f><v>0</v></c></row>");
            Assert.Equal(0, Run("--Input=" + template, "--MergeData=" + MergeData(), "--Output=" + P("out.xlsx")));
            Assert.Equal(0, Run("--Input=" + P("out.xlsx"), "--Output=" + P("out.csv")));
            Assert.Equal("Name,Ann\r\nAmount,12.5\r\n", File.ReadAllText(P("out.csv")));
        }

        [Fact]
        public void OpenApi_YamlToJsonAndBack()
        {
            var yaml = Write("api.yaml", "openapi: 3.0.1\ninfo:\n  title: Pets\n  version: '1.0'\npaths:\n  /pets:\n    get:\n      responses:\n        '200':\n          description: ok\n");
            Assert.Equal(0, Run("--Input=" + yaml, "--Output=" + P("api.json"), "--OpenApi"));
            var json = File.ReadAllText(P("api.json"));
            Assert.Contains("\"/pets\"", json);
            Assert.Equal(0, Run("--Input=" + P("api.json"), "--Output=" + P("api2.yml"), "--OpenApi"));
            Assert.Contains("title: Pets", File.ReadAllText(P("api2.yml")));
            // The same JSON-to-YAML run fails with code 3 when repeated, with api2.yml already
            // present from the run above.
            Assert.Equal(3, Run("--Input=" + P("api.json"), "--Output=" + P("api2.yml"), "--OpenApi"));
        }
    }
}
