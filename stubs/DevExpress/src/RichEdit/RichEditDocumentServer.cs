// Replacement for the DevExpress word-processing document server (not served): loads and saves
// documents through the readers and writers of this folder, mail-merges a DataTable into MERGEFIELD
// and INCLUDEPICTURE fields, exports PDF and prints through the plain layout stand-in.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.Office.Services;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Internal;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Internal;

namespace DevExpress.XtraRichEdit
{
    public enum DocumentFormat
    {
        Undefined, PlainText, Rtf, Html, OpenXml, Mht, WordML, OpenDocument, Doc, ePub, Docm, Dotx, Dotm, Dot, FlatOpc
    }

    public class RichEditMailMergeOptions
    {
        /// <summary>A DataTable, DataSet (its first table) or DataView whose rows are merged.</summary>
        public object DataSource { get; set; }
    }

    public class RichEditExportOptions
    {
        public Export.RtfDocumentExporterOptions Rtf { get; } = new Export.RtfDocumentExporterOptions();
        public Export.HtmlDocumentExporterOptions Html { get; } = new Export.HtmlDocumentExporterOptions();
        public Export.HtmlDocumentExporterOptions Mht { get; } = new Export.HtmlDocumentExporterOptions();
    }

    public class RichEditOptions
    {
        public RichEditExportOptions Export { get; } = new RichEditExportOptions();
        public RichEditMailMergeOptions MailMerge { get; } = new RichEditMailMergeOptions();
    }

    public class RichEditDocumentServer : IDisposable
    {
        private readonly UriServices _services = new UriServices();

        public RichEditDocumentServer()
        {
            Document = new Document();
            Document.SetBlocks(new DocBlock[0]);
        }

        public Document Document { get; private set; }
        public RichEditOptions Options { get; } = new RichEditOptions();
        public string Text => Document.Text;

        public bool Modified
        {
            get => Document.Modified;
            set => Document.Modified = value;
        }

        public event EventHandler DocumentLoaded;
        public event EventHandler EmptyDocumentCreated;

        /// <summary>
        /// Only the single UriServices object can be returned; any other requested type gives null,
        /// whereas DevExpress resolves the type among the services registered with the server.
        /// </summary>
        public T GetService<T>() where T : class => _services as T;

        public void CreateNewDocument() => CreateNewDocument(true);

        public void CreateNewDocument(bool raiseEvents)
        {
            SetBlocks(new DocBlock[0]);
            if (raiseEvents) EmptyDocumentCreated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Replaces the content; the Document object stays, so a window's handlers stay attached.</summary>
        private void SetBlocks(IEnumerable<DocBlock> blocks)
        {
            Document.SetBlocks(blocks);
            Document.Sections[0].Page.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
            Document.Modified = false;
        }

        public void LoadDocument(string path) => LoadDocument(path, FormatFromExtension(path));

        public void LoadDocument(string path, DocumentFormat format)
        {
            LoadBytes(File.ReadAllBytes(path), format);
        }

        public void LoadDocument(Stream stream) => LoadDocument(stream, DocumentFormat.Undefined);

        public void LoadDocument(Stream stream, DocumentFormat format)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            LoadBytes(ms.ToArray(), format);
        }

        private void LoadBytes(byte[] data, DocumentFormat format)
        {
            var blocks = DocReaders.Read(data, format, _services);
            SetBlocks(blocks);
            DocumentLoaded?.Invoke(this, EventArgs.Empty);
        }

        public static DocumentFormat FormatFromExtension(string path)
        {
            switch ((Path.GetExtension(path) ?? "").ToLowerInvariant())
            {
                case ".txt": case ".text": return DocumentFormat.PlainText;
                case ".rtf": return DocumentFormat.Rtf;
                case ".htm": case ".html": return DocumentFormat.Html;
                case ".docx": return DocumentFormat.OpenXml;
                case ".docm": return DocumentFormat.Docm;
                case ".dotx": return DocumentFormat.Dotx;
                case ".dotm": return DocumentFormat.Dotm;
                case ".doc": return DocumentFormat.Doc;
                case ".dot": return DocumentFormat.Dot;
                case ".odt": return DocumentFormat.OpenDocument;
                default: return DocumentFormat.Undefined;
            }
        }

        public void SaveDocument(string path, DocumentFormat format)
        {
            using (var fs = File.Create(path)) SaveDocument(fs, format);
        }

        public void SaveDocument(Stream stream, DocumentFormat format)
        {
            DocWriters.Write(Document, stream, format, Options, _services);
            Document.Modified = false;
        }

        /// <summary>Lays the document out into pages of its section's paper kind.</summary>
        public List<LayoutPage> LayoutPages(LayoutMargins margins = null)
        {
            var page = Document.Sections[0].Page;
            var size = DevExpress.Drawing.Printing.DXPaperSizes.GetSizeInPoints(page.PaperKind);
            if (page.Landscape) size = new System.Drawing.SizeF(size.Height, size.Width);
            return DocumentLayout.Layout(Document, size, margins);
        }

        /// <summary>
        /// The options argument is ignored in this stub, and the PDF is drawn from the plain page
        /// layout of LayoutPages; DevExpress applies the given PdfExportOptions to the export.
        /// </summary>
        public void ExportToPdf(Stream stream, PdfExportOptions options = null)
        {
            DocumentLayout.WritePdf(LayoutPages(), stream);
        }

        public void ExportToPdf(string path, PdfExportOptions options = null)
        {
            using (var fs = File.Create(path)) ExportToPdf(fs, options);
        }

        public void Print(System.Drawing.Printing.PrinterSettings printerSettings)
        {
            DocumentLayout.Print(LayoutPages(), printerSettings);
        }

        #region Mail merge
        private DataTable MergeTable()
        {
            switch (Options.MailMerge.DataSource)
            {
                case DataTable table: return table;
                case DataSet set: return set.Tables.Count > 0 ? set.Tables[0] : null;
                case DataView view: return view.ToTable();
                default: return null;
            }
        }

        /// <summary>Merges every data row into a copy of this document and appends the copies to the target,
        /// each record starting on a new page.</summary>
        public void MailMerge(Document target)
        {
            var table = MergeTable();
            var blocks = new List<DocBlock>();
            var rows = table == null || table.Rows.Count == 0 ? new DataRow[] { null } : table.Rows.Cast<DataRow>().ToArray();
            foreach (var row in rows)
            {
                var copy = Document.Blocks.Select(b => b.Clone()).ToList();
                foreach (var block in copy)
                    foreach (var p in Paragraphs(block))
                        foreach (var run in p.Runs)
                            MergeField(run, row);
                if (blocks.Count > 0 && copy.Count > 0)
                {
                    if (copy[0] is DocParagraph first) first.PageBreakBefore = true;
                    else ((DocTable)copy[0]).PageBreakBefore = true;
                }
                blocks.AddRange(copy);
            }
            target.SetBlocks(blocks);
            target.Modified = true;
        }

        public void MailMerge(string path, DocumentFormat format)
        {
            using (var server = new RichEditDocumentServer())
            {
                MailMerge(server.Document);
                server.SaveDocument(path, format);
            }
        }

        private static IEnumerable<DocParagraph> Paragraphs(DocBlock block)
        {
            if (block is DocParagraph p) return new[] { p };
            return ((DocTable)block).Rows.SelectMany(r => r).SelectMany(c => c);
        }

        private void MergeField(DocRun run, DataRow row)
        {
            if (string.IsNullOrEmpty(run.FieldCode)) return;
            var argument = DocReaders.FieldArgument(run.FieldCode, out var kind);
            if (kind == "MERGEFIELD")
            {
                var column = row?.Table.Columns.Cast<DataColumn>().FirstOrDefault(c => string.Equals(c.ColumnName, argument, StringComparison.OrdinalIgnoreCase));
                run.Text = column == null ? "" : Convert.ToString(row[column], System.Globalization.CultureInfo.CurrentCulture);
                run.FieldCode = null;
            }
            else if (kind == "INCLUDEPICTURE")
            {
                using (var stream = _services.GetStream(argument))
                {
                    if (stream == null) return;
                    var ms = new MemoryStream();
                    stream.CopyTo(ms);
                    run.Image = new DocImage { Data = ms.ToArray() };
                    run.Text = "";
                    run.FieldCode = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Does nothing in this stub; DevExpress releases the server's document model and its
        /// resources here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

namespace DevExpress.XtraRichEdit.Export
{
    public class RtfDocumentExporterOptions
    {
        /// <summary>
        /// ToRtf takes no options, so this setting has no effect in this stub, while DevExpress
        /// reads it when exporting RTF.
        /// </summary>
        public bool ExportTheme { get; set; } = true;
    }

    public class HtmlDocumentExporterOptions : DevExpress.Office.Export.HtmlExporterOptionsBase
    {
        /// <summary>
        /// ToHtml reads only the Encoding from these options, so this setting has no effect in this
        /// stub; DevExpress uses it to place the CSS in a style element, a linked file or inline
        /// style attributes.
        /// </summary>
        public Html.CssPropertiesExportType CssPropertiesExportType { get; set; } = Html.CssPropertiesExportType.Style;
    }
}

namespace DevExpress.XtraRichEdit.Export.Html
{
    public enum CssPropertiesExportType { Style, Link, Inline }
}
