/*
 * Turns an .eml stream into a UTF-8 stream that the rich editor can import. It chooses HTML when
 * the message has an HTML body and plain text otherwise. In the HTML, each cid: reference that
 * matches a body part's content id becomes a base64 data URI of that part's decoded content, so
 * the picture shows without the message.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Services;
using MimeKit;

namespace BrasaTec.Data.Formats {
    /// <summary>Reads an .eml message as a document: its HTML body, with the pictures it shows
    /// from the message (cid: links) put inline, else its text body.</summary>
    public class EmlDocumentImporter : IDocumentImporter {
        public string Extension => ".eml";

        public Stream Import(Stream input, out DocumentFormat format) {
            var message = MimeMessage.Load(input);
            var html = message.HtmlBody;
            if (html == null) {
                format = DocumentFormat.PlainText;
                // A message with neither body yields an empty text document.
                return new MemoryStream(Encoding.UTF8.GetBytes(message.TextBody ?? ""));
            }
            // Parts with no content id cannot be referenced by cid:, so they are left out.
            var pictures = message.BodyParts.OfType<MimePart>().Where(p => !string.IsNullOrEmpty(p.ContentId)).ToList();
            // The match runs up to a quote, whitespace or '>'. For example, src="cid:logo1"
            // captures logo1.
            html = Regex.Replace(html, @"cid:([^""'\s>]+)", m => {
                var part = pictures.FirstOrDefault(p => p.ContentId == m.Groups[1].Value);
                // A reference to an unknown content id is left unchanged.
                if (part == null) { return m.Value; }
                using (var data = new MemoryStream()) {
                    part.Content.DecodeTo(data);
                    return "data:" + part.ContentType.MimeType + ";base64," + Convert.ToBase64String(data.ToArray());
                }
            });
            format = DocumentFormat.Html;
            return new MemoryStream(Encoding.UTF8.GetBytes(html));
        }
    }
}
