/*
 * Drives the document editor through its window as a user would. EditorDriver starts the program
 * on a file from a fresh Samples folder, clicks ribbon buttons, picks drop-down entries, fills
 * file dialogs and answers message boxes. Results are read back from the window (title, shown
 * text, enabled items, menu entries), from the files the program wrote, reopened with the
 * DevExpress document and PDF processors or as a zip package, and from whether the program thread
 * ended. Click returns before a dialog closes, so tests wait on its IAsyncResult or on the dialogs
 * before checking results.
 */
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using BrasaTec.Data.UI.Forms;
using DevExpress.Pdf;
using DevExpress.XtraBars;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using Xunit;

namespace DocEditor.Tests
{
    public class JobTests
    {
        [Fact]
        public void OpensTheTemplateGivenOnTheCommandLine()
        {
            using (var samples = new Samples())
            using (var editor = new EditorDriver(samples.Template))
            {
                // The window title is the program name followed by the path it opened.
                Assert.Equal("DocEditor " + samples.Template, editor.Ui(() => editor.Form.Text));
                // The shown text renders fields as their codes in braces, and the City paragraph
                // follows after a newline.
                Assert.StartsWith("Dear { MERGEFIELD Name }{ INCLUDEPICTURE \"dbimg://INCLUDEPICTURE_Logo\" }\nCity: ", editor.Shown);
            }
        }

        [Fact]
        public void LoadsXmlMergeData()
        {
            using (var samples = new Samples())
            using (var editor = new EditorDriver(samples.Template))
            {
                editor.LoadMergeData(samples.MergeData);

                // The loaded XML becomes a DataTable with one row per record, in file order.
                var table = (DataTable)editor.Editor.Options.MailMerge.DataSource;
                Assert.Equal(new[] { "Ann", "Bob" }, table.Rows.Cast<DataRow>().Select(r => (string)r["Name"]));
                // Enabled is read on the UI thread through Ui; the merge field item is enabled
                // once data is loaded.
                Assert.True(editor.Ui(() => editor.Field<BarItem>("insertMergeFieldItem1").Enabled));
                // Of the columns Name, City and INCLUDEPICTURE_Logo, only the prefixed one becomes
                // a picture entry, listed as "Logo".
                Assert.Equal(new[] { "Logo" }, editor.Field<PopupMenu>("popupMenuInsertPicture").ItemLinks.Select(l => l.Item.Caption));
            }
        }

        [Fact]
        public void LoadingMergeDataThatIsNotXmlKeepsTheEditorOpen()
        {
            using (var samples = new Samples())
            using (var editor = new EditorDriver(samples.Template))
            {
                // The IAsyncResult is kept so EndInvoke can rethrow anything the click handler
                // threw; choosing the DOCX template as merge data gives a file that is not XML.
                var click = editor.Click("Load Merge Data");
                editor.ChooseFile(samples.Template);
                editor.Until(() => click.IsCompleted, "the click to end");
                // No exception from EndInvoke means the load error was handled inside the program
                // and did not end it.
                Assert.Null(Record.Exception(() => editor.Form.EndInvoke(click)));
            }
        }

        [Fact]
        public void InsertsAMergeFieldAndAPictureFieldAtTheCaret()
        {
            using (var samples = new Samples())
            using (var editor = new EditorDriver(samples.Template))
            {
                editor.LoadMergeData(samples.MergeData);
                // The caret goes at the offset of "City: " plus 4, which is between "City" and ":
                // ", so both inserted fields split that run.
                editor.Ui(() => editor.Editor.Controls.OfType<RichTextBox>().Single().SelectionStart = editor.Shown.IndexOf("City: ") + 4);

                editor.Click("Insert Merge Field");
                editor.Choose("insertMergeFieldItem1", "City");
                editor.Click("Insert Picture Field");
                editor.Choose("insertPictureMergeFieldItem", "Logo");

                // Blocks[1] is the City paragraph; field runs are shown by their code and plain
                // runs by their text.
                var city = editor.Ui(() => ((DocParagraph)editor.Document.Blocks[1]).Runs.Select(r => r.FieldCode ?? r.Text).ToArray());
                Assert.Equal(new[] { "City", "MERGEFIELD \"City\"", "INCLUDEPICTURE \"dbimg://INCLUDEPICTURE_Logo\"", ": " }, city);
                Assert.EndsWith(" (modified)", editor.Ui(() => editor.Form.Text));
            }
        }

        /// <summary>
        /// Each extension must produce its own main-part content type in [Content_Types].xml, so
        /// the format follows the chosen file name.
        /// </summary>
        [Theory]
        [InlineData("merged.docx", "officedocument.wordprocessingml.document.main+xml")]
        [InlineData("merged.docm", "ms-word.document.macroEnabled.main+xml")]
        [InlineData("merged.dotx", "officedocument.wordprocessingml.template.main+xml")]
        [InlineData("merged.dotm", "ms-word.template.macroEnabledTemplate.main+xml")]
        public void SavesTheMergedDocumentInTheChosenFormat(string name, string contentType)
        {
            using (var samples = new Samples())
            using (var editor = new EditorDriver(samples.Template))
            {
                editor.LoadMergeData(samples.MergeData);
                // The click opens the save dialog, so it is issued without waiting; waiting for it
                // to complete ensures the file is written before it is read.
                var click = editor.Click("Save Merged Document");
                editor.ChooseFile(samples.Out(name));
                editor.Until(() => click.IsCompleted, "the save to end");

                using (var merged = new RichEditDocumentServer())
                {
                    merged.LoadDocument(samples.Out(name));
                    // Each record gives "Dear <name>" and an empty City line, because the template
                    // has no City field; with two records the text repeats twice.
                    Assert.Equal("Dear Ann\r\nCity: \r\nDear Bob\r\nCity: \r\n", merged.Text);
                    var pictures = merged.Document.AllParagraphs().SelectMany(p => p.Runs).Where(r => r.Image != null).ToList();
                    // One picture per record, each holding the same PNG bytes that the merge data
                    // carried.
                    Assert.Equal(2, pictures.Count);
                    Assert.Equal(Samples.Png, pictures[0].Image.Data);
                }
                // The saved file is opened as a zip package to read its declared content types.
                using (var zip = ZipFile.OpenRead(samples.Out(name)))
                using (var types = new StreamReader(zip.GetEntry("[Content_Types].xml").Open()))
                    Assert.Contains(contentType, types.ReadToEnd());
            }
        }

        [Fact]
        public void SavingAsBinaryWordShowsWhyItFailed()
        {
            using (var samples = new Samples())
            using (var editor = new EditorDriver(samples.Template))
            {
                editor.LoadMergeData(samples.MergeData);
                editor.Click("Save Merged Document");
                editor.ChooseFile(samples.Out("merged.doc"));

                // Answer returns the message box text; WaitDialogsClosed then keeps disposal from
                // racing the closing box.
                Assert.Contains("Writing the Doc format is not supported", editor.Answer("OK"));
                editor.WaitDialogsClosed();
            }
        }

        [Fact]
        public void ExportsTheMergedDocumentToPdf()
        {
            using (var samples = new Samples())
            using (var editor = new EditorDriver(samples.Template))
            {
                editor.LoadMergeData(samples.MergeData);
                var click = editor.Click("Export Merged to PDF");
                editor.ChooseFile(samples.Out("merged.pdf"));
                editor.Until(() => click.IsCompleted, "the export to end");

                using (var pdf = new PdfDocumentProcessor())
                {
                    pdf.LoadDocument(samples.Out("merged.pdf"));
                    // Two records give two pages.
                    Assert.Equal(2, pdf.Document.Pages.Count);
                    Assert.Contains("Dear Bob", pdf.Text);
                }
                // The document in the editor keeps its fields.
                Assert.Contains("{ MERGEFIELD Name }", editor.Shown);
            }
        }

        [Fact]
        public void OpensAnEmlFileAndListsItsAttachments()
        {
            using (var samples = new Samples())
            using (var editor = new EditorDriver(samples.Eml))
            {
                // Opening a .eml file shows the attachments window alongside the message text.
                var attachments = editor.WaitFor<MimeAttachmentsForm>();
                var rows = editor.Ui(() => attachments.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>()
                    .Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray());

                // Each row is name|type|size: 1234 bytes show as "1,234" and "notes" as 5; the
                // HTML body is shown as plain text.
                Assert.Equal(new[] { "report.pdf|application/pdf|1,234", "notes.txt|text/plain|5" }, rows);
                Assert.Equal("Hello Bob\n", editor.Shown);
                editor.Ui(attachments.Close);
            }
        }

        [Fact]
        public void ExitEndsTheProgram()
        {
            using (var samples = new Samples())
            using (var editor = new EditorDriver(samples.Template))
            {
                editor.Click("Exit");

                // Ended becomes true once the program thread has finished.
                editor.Until(() => editor.Ended, "the program to end");
            }
        }

        [Fact]
        public void ExitAsksToSaveAModifiedDocumentAndCancelKeepsItOpen()
        {
            using (var samples = new Samples())
            using (var editor = new EditorDriver(samples.Template))
            {
                // Inserting a date field modifies the document, so Exit has to ask before closing.
                editor.Click("Insert Special Field");
                editor.Choose("insertSpecialMergeFieldItem", "Current Date and time");
                editor.Click("Exit");
                // Cancel keeps the program running with the document unchanged.
                Assert.Equal("The document has been modified, do you want to save your changes?", editor.Answer("Cancel"));
                editor.WaitDialogsClosed();
                Assert.False(editor.Ended);

                editor.Click("Exit");
                // Yes saves over the template before exiting, so the reloaded file must contain
                // the DATE field.
                editor.Answer("Yes");
                editor.Until(() => editor.Ended, "the program to end");
                using (var saved = new RichEditDocumentServer())
                {
                    saved.LoadDocument(samples.Template);
                    Assert.Contains(saved.Document.AllParagraphs().SelectMany(p => p.Runs), r => r.FieldCode == "DATE");
                }
            }
        }
    }
}
