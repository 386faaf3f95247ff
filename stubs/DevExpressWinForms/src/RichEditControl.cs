// Plain stand-in for the DevExpress rich edit control (not served): it holds a document server of the
// DevExpress replacement (stubs/DevExpress), which loads, saves, merges and exports, and shows the
// document's text in a read-only RichTextBox (bold, italic, underline, headings; fields in braces,
// pictures as [picture]). Fields are inserted at the caret; typing into the text is not supported.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Office;
using DevExpress.XtraBars;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Services;

namespace DevExpress.XtraRichEdit
{
    /// <summary>A field name with the text a menu shows for it.</summary>
    public class MergeFieldName
    {
        public MergeFieldName(string name, string displayName)
        {
            Name = name;
            DisplayName = displayName;
        }

        public string Name { get; }
        public string DisplayName { get; }
    }

    public class RichEditControl : UserControl
    {
        private readonly RichEditDocumentServer _server = new RichEditDocumentServer();
        private readonly DocumentImportManager _importManager = new DocumentImportManager();
        private readonly RichTextBox _view = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, BackColor = Color.White, WordWrap = true, HideSelection = false,
            Font = new Font(FontFamily.GenericSansSerif, 10f) };
        /// <summary>Where each paragraph starts in the view's text.</summary>
        private readonly List<KeyValuePair<int, DocParagraph>> _paragraphStarts = new List<KeyValuePair<int, DocParagraph>>();
        private string _documentPath;
        private bool _showFieldCodes;

        public RichEditControl()
        {
            Controls.Add(_view);
            // Mono's text box drops the formatting while its window is made: format again after that.
            _view.HandleCreated += (s, e) => BeginInvoke(new Action(RefreshView));
            _server.DocumentLoaded += (s, e) => OnNewContent(DocumentLoaded);
            _server.EmptyDocumentCreated += (s, e) => OnNewContent(EmptyDocumentCreated);
            RefreshView();
        }

        public Document Document => _server.Document;
        public RichEditOptions Options => _server.Options;
        public DocumentUnit Unit { get; set; } = DocumentUnit.Document;

        public bool Modified
        {
            get => _server.Modified;
            set => _server.Modified = value;
        }

        public event EventHandler DocumentLoaded;
        public event EventHandler EmptyDocumentCreated;

        public T GetService<T>() where T : class => _importManager as T ?? _server.GetService<T>();

        /// <summary>Field codes instead of their results (ShowAllFieldCodesCommand); reset by each new document.</summary>
        internal bool ShowFieldCodes
        {
            get => _showFieldCodes;
            set
            {
                _showFieldCodes = value;
                RefreshView();
            }
        }

        private void OnNewContent(EventHandler handler)
        {
            _showFieldCodes = false;
            RefreshView();
            handler?.Invoke(this, EventArgs.Empty);
        }

        public void CreateNewDocument()
        {
            // The current document is dropped at once and no DocumentClosing event is raised, so
            // no handler can cancel the change. DevExpress's control raises DocumentClosing first,
            // and a handler there can cancel it.
            _documentPath = null;
            _server.CreateNewDocument();
        }

        /// <summary>Loads a file: through a registered importer for its extension, else by the server's readers.</summary>
        public void LoadDocument(string path)
        {
            var importer = _importManager.Importers.FirstOrDefault(i => path.EndsWith(i.Extension, StringComparison.OrdinalIgnoreCase));
            if (importer == null)
            {
                _server.LoadDocument(path);
            }
            else
            {
                using (var input = File.OpenRead(path))
                using (var converted = importer.Import(input, out var format))
                    _server.LoadDocument(converted, format);
            }
            _documentPath = path;
        }

        /// <summary>Saves to the file the document came from, or asks for a file where it has none (or one
        /// of a format that is not written).</summary>
        public void SaveDocument()
        {
            var format = RichEditDocumentServer.FormatFromExtension(_documentPath ?? "");
            if (string.IsNullOrEmpty(_documentPath) || !Writable.Contains(format))
            {
                using (var dialog = new SaveFileDialog { Filter = "Word Document|*.docx|Rich Text Format|*.rtf|OpenDocument Text|*.odt|HTML|*.htm;*.html|Text|*.txt" })
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK) return;
                    _documentPath = dialog.FileName;
                    format = RichEditDocumentServer.FormatFromExtension(_documentPath);
                    if (!Writable.Contains(format)) format = DocumentFormat.OpenXml;
                }
            }
            _server.SaveDocument(_documentPath, format);
        }

        private static readonly DocumentFormat[] Writable =
        {
            DocumentFormat.OpenXml, DocumentFormat.Docm, DocumentFormat.Dotx, DocumentFormat.Dotm, DocumentFormat.Rtf,
            DocumentFormat.OpenDocument, DocumentFormat.Html, DocumentFormat.PlainText
        };

        public void MailMerge(Document target) => _server.MailMerge(target);

        public void MailMerge(string path, DocumentFormat format) => _server.MailMerge(path, format);

        /// <summary>Inserts a field with the given code at the caret.</summary>
        public void InsertField(string fieldCode)
        {
            var caret = _view.SelectionStart;
            var start = _paragraphStarts.LastOrDefault(s => s.Key <= caret);
            var paragraph = start.Value;
            if (paragraph == null)
            {
                paragraph = new DocParagraph();
                Document.Blocks.Add(paragraph);
            }
            var offset = caret - start.Key;
            int index = 0, at = 0;
            for (; index < paragraph.Runs.Count; index++)
            {
                var length = Display(paragraph.Runs[index]).Length;
                if (offset < at + length) break;
                at += length;
            }
            if (index < paragraph.Runs.Count && offset > at)
            {
                var run = paragraph.Runs[index];
                if (run.FieldCode == null && run.Image == null)
                {
                    paragraph.Runs[index] = run.CopyFormat(run.Text.Substring(0, offset - at));
                    paragraph.Runs.Insert(index + 1, run.CopyFormat(run.Text.Substring(offset - at)));
                }
                index++;
            }
            paragraph.Runs.Insert(index, new DocRun { FieldCode = fieldCode });
            Document.Modified = true;
            RefreshView();
            var newStart = _paragraphStarts.First(s => s.Value == paragraph).Key;
            _view.SelectionStart = newStart + paragraph.Runs.Take(index + 1).Sum(r => Display(r).Length);
            _view.SelectionLength = 0;
        }

        private string Display(DocRun run)
        {
            if (run.FieldCode != null && (_showFieldCodes || string.IsNullOrEmpty(run.Text) && run.Image == null))
                return "{ " + run.FieldCode + " }";
            return run.Image != null ? "[picture]" : run.Text ?? "";
        }

        /// <summary>Writes the document's text into the view and formats its runs.</summary>
        private void RefreshView()
        {
            var text = new StringBuilder();
            var formats = new List<Tuple<int, int, DocRun, DocParagraph>>();
            _paragraphStarts.Clear();
            void AddParagraph(DocParagraph p)
            {
                _paragraphStarts.Add(new KeyValuePair<int, DocParagraph>(text.Length, p));
                foreach (var run in p.Runs)
                {
                    var shown = Display(run);
                    formats.Add(Tuple.Create(text.Length, shown.Length, run, p));
                    text.Append(shown);
                }
            }
            foreach (var block in Document.Blocks)
            {
                if (block is DocParagraph paragraph)
                {
                    AddParagraph(paragraph);
                    text.Append('\n');
                }
                else if (block is DocTable table)
                {
                    foreach (var row in table.Rows)
                    {
                        for (var c = 0; c < row.Count; c++)
                        {
                            if (c > 0) text.Append('\t');
                            for (var i = 0; i < row[c].Count; i++)
                            {
                                if (i > 0) text.Append(' ');
                                AddParagraph(row[c][i]);
                            }
                        }
                        text.Append('\n');
                    }
                }
            }
            _view.Text = text.ToString();
            foreach (var f in formats.Where(f => f.Item2 > 0))
            {
                var run = f.Item3;
                var heading = f.Item4.HeadingLevel;
                var style = (run.Bold || heading > 0 ? FontStyle.Bold : 0) | (run.Italic ? FontStyle.Italic : 0) | (run.Underline ? FontStyle.Underline : 0);
                var size = run.FontSize > 0 ? run.FontSize : heading > 0 ? 18 - 2 * Math.Min(heading, 4) : _view.Font.Size;
                if (style == FontStyle.Regular && size == _view.Font.Size && run.FieldCode == null && run.Image == null) continue;
                _view.Select(f.Item1, f.Item2);
                _view.SelectionFont = new Font(_view.Font.FontFamily, size, style);
                if (run.FieldCode != null || run.Image != null) _view.SelectionColor = Color.SteelBlue;
            }
            _view.Select(0, 0);
        }
    }
}

namespace DevExpress.XtraRichEdit.Services
{
    /// <summary>Reads a file format the document readers do not know, converting it to one they do.</summary>
    public interface IDocumentImporter
    {
        /// <summary>The file extension it reads, with the dot (".eml").</summary>
        string Extension { get; }

        Stream Import(Stream input, out DocumentFormat format);
    }

    public interface IDocumentImportManagerService
    {
        void RegisterImporter(IDocumentImporter importer);
    }

    internal class DocumentImportManager : IDocumentImportManagerService
    {
        internal List<IDocumentImporter> Importers { get; } = new List<IDocumentImporter>();

        public void RegisterImporter(IDocumentImporter importer) => Importers.Add(importer);
    }
}

namespace DevExpress.XtraRichEdit.Commands
{
    /// <summary>Shows the codes of all fields of the document instead of their results.</summary>
    public class ShowAllFieldCodesCommand
    {
        private readonly RichEditControl _control;

        public ShowAllFieldCodesCommand(RichEditControl control)
        {
            _control = control;
        }

        public void Execute() => _control.ShowFieldCodes = true;
    }
}

namespace DevExpress.XtraRichEdit.UI
{
    /// <summary>Creates a blank document in the control.</summary>
    public class FileNewItem : BarButtonItem
    {
        public FileNewItem()
        {
            ItemClick += (s, e) => RichEditControl?.CreateNewDocument();
        }

        public RichEditControl RichEditControl { get; set; }
    }

    /// <summary>A drop-down of the columns of the control's merge data source; choosing one inserts its MERGEFIELD.</summary>
    public class InsertMergeFieldItem : BarButtonItem
    {
        public InsertMergeFieldItem()
        {
            ButtonStyle = BarButtonStyle.DropDown;
        }

        public RichEditControl RichEditControl { get; set; }

        internal override void OnButtonClick(Button button, BarItemLink link)
        {
            var menu = new PopupMenu();
            foreach (var column in Columns())
            {
                var item = new BarButtonItem { Caption = column };
                item.ItemClick += (s, e) => RichEditControl.InsertField("MERGEFIELD \"" + column + "\"");
                menu.ItemLinks.Add(item);
            }
            DropDownControl = menu;
            base.OnButtonClick(button, link);
        }

        private IEnumerable<string> Columns()
        {
            switch (RichEditControl?.Options.MailMerge.DataSource)
            {
                case DataTable table: return table.Columns.Cast<DataColumn>().Select(c => c.ColumnName);
                case DataView view: return view.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName);
                case DataSet set when set.Tables.Count > 0: return set.Tables[0].Columns.Cast<DataColumn>().Select(c => c.ColumnName);
                default: return new string[0];
            }
        }
    }
}
