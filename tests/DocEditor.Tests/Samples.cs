/*
 * Builds the inputs each editor test opens in a temp folder with a random eight-character name, so
 * tests never share files. The inputs are a DOCX letter with a name field, a picture field and an
 * empty City line, and an XML merge data file with two records. Each record carries the same PNG
 * as Base64 under the picture column. A MIME message with an HTML body and two attachments
 * completes the set. Out names output files in the same folder, and Dispose deletes the folder
 * with everything the tests wrote.
 */
using System;
using System.IO;
using System.Text;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using MimeKit;

namespace DocEditor.Tests
{
    /// <summary>A temp folder with a DOCX template, its XML merge data (two records with a picture
    /// each) and an .eml message with two attachments.</summary>
    public sealed class Samples : IDisposable
    {
        /// <summary>
        /// These bytes are embedded in the merge data and compared with the images in the merged
        /// output.
        /// </summary>
        public static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAFklEQVR4nGP8z8DAwMDAxMDAwMDAAAANHQEDasKb6QAAAABJRU5ErkJggg==");

        public Samples()
        {
            // Folder already holds its random path here, because property initializers run before
            // the constructor body.
            Directory.CreateDirectory(Folder);
            using (var server = new RichEditDocumentServer())
            {
                // The name field run has both a code and display text, while the picture field run
                // has only a code.
                var greeting = new DocParagraph();
                greeting.Runs.Add(new DocRun { Text = "Dear " });
                greeting.Runs.Add(new DocRun { FieldCode = "MERGEFIELD Name", Text = "«Name»" });
                greeting.Runs.Add(new DocRun { FieldCode = "INCLUDEPICTURE \"dbimg://INCLUDEPICTURE_Logo\"" });
                var city = new DocParagraph();
                city.Runs.Add(new DocRun { Text = "City: " });
                server.Document.SetBlocks(new DocBlock[] { greeting, city });
                server.SaveDocument(Template, DocumentFormat.OpenXml);
            }
            var picture = Convert.ToBase64String(Png);
            File.WriteAllText(MergeData, "<MergeData>"
                + "<Record><Name>Ann</Name><City>Oslo</City><INCLUDEPICTURE_Logo>" + picture + "</INCLUDEPICTURE_Logo></Record>"
                + "<Record><Name>Bob</Name><City>Rome</City><INCLUDEPICTURE_Logo>" + picture + "</INCLUDEPICTURE_Logo></Record></MergeData>");
            var message = new MimeMessage { Subject = "Report" };
            message.From.Add(new MailboxAddress("Ann", "ann@example.test"));
            var body = new BodyBuilder { HtmlBody = "<p>Hello <b>Bob</b></p>" };
            // 1234 zero bytes give the listed size of 1,234; notes.txt is given no content type,
            // and the test expects text/plain for it.
            body.Attachments.Add("report.pdf", new byte[1234], new ContentType("application", "pdf"));
            body.Attachments.Add("notes.txt", Encoding.UTF8.GetBytes("notes"));
            message.Body = body.ToMessageBody();
            message.WriteTo(Eml);
        }

        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "DocEditor-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        public string Template => Path.Combine(Folder, "letter.docx");
        public string MergeData => Path.Combine(Folder, "data.xml");
        public string Eml => Path.Combine(Folder, "mail.eml");
        public string Out(string name) => Path.Combine(Folder, name);

        public void Dispose()
        {
            try
            {
                // Only IOException is ignored, so a file still held open leaves the folder behind
                // without failing the test.
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
