/*
 * Loads a rich-text document from a file path or a stream into a RichEditDocumentServer. The
 * constructor then runs RichEditMailMessageExporter over it, so the HTML body and attachments
 * strings are ready as read-only fields as soon as construction returns. The server stays alive
 * until Dispose releases it.
 */
using System;
using System.IO;
using BrasaTec.Support;
using Extensions = BrasaTec.Common.Extension.Extensions;

namespace BrasaTec.Converters
{
    using DevExpress.XtraRichEdit;

    internal class BrasaTecRichEditMail : IDisposable
    {
        private readonly RichEditDocumentServer _richEdit;
        public readonly string HTMLBodyString;
        public readonly string HTMLAttachementsString;

        public BrasaTecRichEditMail(string path)
        {
            _richEdit = new RichEditDocumentServer();
            _richEdit.LoadDocument(path);

            var Exporter = new RichEditMailMessageExporter(_richEdit);
            Exporter.Export();
            HTMLBodyString = Exporter.HTMLBodyString;
            HTMLAttachementsString = Exporter.HTMLAttachmentsString;
        }

        public BrasaTecRichEditMail(Stream stream, DocumentFormat? format = null)
        {
            _richEdit = new RichEditDocumentServer();
            // With no format given, the server detects the format from the stream content;
            // otherwise the stated format is forced.
            if (format == null)
            {
                _richEdit.LoadDocument(stream);
            }
            else
            {
                _richEdit.LoadDocument(stream, (DocumentFormat) format);
            }

            var Exporter = new RichEditMailMessageExporter(_richEdit);
            Exporter.Export();
            HTMLBodyString = Exporter.HTMLBodyString;
            HTMLAttachementsString = Exporter.HTMLAttachmentsString;
        }

        /// <summary>
        /// Only the managed server is held, so a call with disposing false releases nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                _richEdit?.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
