/*
 * Turns a DevExpress document into an e-mail HTML body plus its picture attachments. Export resets
 * the buffer and counter and registers this object as the server's URI provider. It then saves the
 * document as UTF-8 HTML with images not embedded, so the server asks CreateImageUri for each
 * picture's URI. That call records the picture in the attachment buffer and returns its cid
 * reference, and Export then publishes both strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DevExpress.Office.Services;
using DevExpress.Office.Utils;
using DevExpress.XtraRichEdit;

namespace BrasaTec.Converters
{
    /// <summary>
    /// Exports a loaded document as the HTML body of an e-mail whose pictures are attachments: each
    /// picture is referenced as "cid:&lt;content id&gt;" in the body, and HTMLAttachmentsString holds
    /// one line per picture, "&lt;content id&gt;\t&lt;content type&gt;\t&lt;base64 data&gt;".
    /// </summary>
    internal class RichEditMailMessageExporter : IUriProvider
    {
        private readonly RichEditDocumentServer _richEdit;
        private readonly StringBuilder _attachments = new StringBuilder();
        private int _imageCount;

        public RichEditMailMessageExporter(RichEditDocumentServer richEdit)
        {
            _richEdit = richEdit;
        }

        public string HTMLBodyString { get; private set; } = "";
        public string HTMLAttachmentsString { get; private set; } = "";

        public void Export()
        {
            _attachments.Clear();
            _imageCount = 0;
            var uriService = _richEdit.GetService<IUriProviderService>();
            // Unregistered in the finally block so a failed save does not leave this object
            // serving URIs for later saves on the same server.
            uriService.RegisterProvider(this);
            try
            {
                _richEdit.Options.Export.Html.EmbedImages = false;
                _richEdit.Options.Export.Html.Encoding = Encoding.UTF8;
                using (var stream = new MemoryStream())
                {
                    _richEdit.SaveDocument(stream, DocumentFormat.Html);
                    HTMLBodyString = Encoding.UTF8.GetString(stream.ToArray());
                }
            }
            finally
            {
                uriService.UnregisterProvider(this);
            }
            HTMLAttachmentsString = _attachments.ToString();
        }

        public string CreateImageUri(string rootUri, OfficeImage image, string relativeUri)
        {
            // The counter numbers pictures within one export and the GUID keeps ids unique across
            // exports, e.g. the second picture gives "image2@" followed by 32 hex digits.
            var contentId = $"image{++_imageCount}@{Guid.NewGuid():N}";
            _attachments.Append(contentId).Append('\t').Append(image.ContentType).Append('\t').Append(Convert.ToBase64String(image.Bytes)).Append("\r\n");
            return "cid:" + contentId;
        }

        public string CreateCssUri(string rootUri, string styleText, string relativeUri)
        {
            return string.Empty;
        }
    }
}
