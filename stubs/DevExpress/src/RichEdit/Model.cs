// Replacement for the DevExpress word-processing document model (not served): a plain model of
// paragraphs, runs, fields, images and tables that the readers, writers, layout and mail merge share.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DevExpress.Drawing.Printing;

namespace DevExpress.XtraRichEdit.API.Native
{
    public abstract class DocBlock
    {
        public abstract DocBlock Clone();
    }

    public class DocParagraph : DocBlock
    {
        public List<DocRun> Runs { get; } = new List<DocRun>();
        /// <summary>0 for body text, 1 to 6 for headings.</summary>
        public int HeadingLevel { get; set; }
        public bool ListItem { get; set; }
        public bool PageBreakBefore { get; set; }

        public string Text => string.Concat(Runs.Select(r => r.DisplayText));

        public override DocBlock Clone()
        {
            var p = new DocParagraph { HeadingLevel = HeadingLevel, ListItem = ListItem, PageBreakBefore = PageBreakBefore };
            p.Runs.AddRange(Runs.Select(r => r.Clone()));
            return p;
        }
    }

    public class DocTable : DocBlock
    {
        /// <summary>Rows of cells; each cell holds its paragraphs.</summary>
        public List<List<List<DocParagraph>>> Rows { get; } = new List<List<List<DocParagraph>>>();
        public bool PageBreakBefore { get; set; }

        public override DocBlock Clone()
        {
            var t = new DocTable { PageBreakBefore = PageBreakBefore };
            foreach (var row in Rows)
                t.Rows.Add(row.Select(cell => cell.Select(p => (DocParagraph)p.Clone()).ToList()).ToList());
            return t;
        }
    }

    public class DocImage
    {
        public byte[] Data { get; set; }
        /// <summary>Display size in points; 0 takes the picture's own size.</summary>
        public float Width { get; set; }
        public float Height { get; set; }

        public System.Drawing.SizeF SizeInPoints()
        {
            if (Width > 0 && Height > 0) return new System.Drawing.SizeF(Width, Height);
            try
            {
                using (var ms = new System.IO.MemoryStream(Data))
                using (var img = System.Drawing.Image.FromStream(ms))
                {
                    float dpiX = img.HorizontalResolution > 1 ? img.HorizontalResolution : 96f;
                    float dpiY = img.VerticalResolution > 1 ? img.VerticalResolution : 96f;
                    return new System.Drawing.SizeF(img.Width * 72f / dpiX, img.Height * 72f / dpiY);
                }
            }
            catch
            {
                return new System.Drawing.SizeF(72, 72);
            }
        }
    }

    public class DocRun
    {
        public string Text { get; set; } = "";
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        /// <summary>Font size in points; 0 takes the default.</summary>
        public float FontSize { get; set; }
        public string Hyperlink { get; set; }
        public DocImage Image { get; set; }
        /// <summary>Field instruction (MERGEFIELD Name, INCLUDEPICTURE "uri"); Text holds its result.</summary>
        public string FieldCode { get; set; }

        public string DisplayText => Image != null ? "" : Text;

        public DocRun Clone()
        {
            return (DocRun)MemberwiseClone();
        }

        public DocRun CopyFormat(string text)
        {
            var r = Clone();
            r.Text = text;
            r.Image = null;
            r.FieldCode = null;
            return r;
        }
    }

    public class SectionPage
    {
        public DXPaperKind PaperKind { get; set; } = DXPaperKind.A4;
        public bool Landscape { get; set; }
    }

    public class Section
    {
        public SectionPage Page { get; } = new SectionPage();
    }

    /// <summary>A document: its blocks, its page settings and its modified state.</summary>
    public class Document
    {
        private bool _modified;

        public Document()
        {
            Sections = new List<Section> { new Section() };
        }

        public List<DocBlock> Blocks { get; } = new List<DocBlock>();
        public List<Section> Sections { get; }
        public DevExpress.Office.DocumentUnit Unit { get; set; } = DevExpress.Office.DocumentUnit.Document;

        public event EventHandler ModifiedChanged;

        public bool Modified
        {
            get => _modified;
            set
            {
                if (_modified == value) return;
                _modified = value;
                ModifiedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>The document's plain text, paragraphs on their own lines and table cells tab-separated.</summary>
        public string Text
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var block in Blocks)
                {
                    if (block is DocParagraph p)
                    {
                        sb.Append(p.Text).Append("\r\n");
                    }
                    else if (block is DocTable t)
                    {
                        foreach (var row in t.Rows)
                            sb.Append(string.Join("\t", row.Select(cell => string.Join(" ", cell.Select(cp => cp.Text))))).Append("\r\n");
                    }
                }
                return sb.ToString();
            }
        }

        /// <summary>Replaces the content with the given blocks.</summary>
        public void SetBlocks(IEnumerable<DocBlock> blocks)
        {
            Blocks.Clear();
            Blocks.AddRange(blocks);
            if (Blocks.Count == 0) Blocks.Add(new DocParagraph());
        }

        /// <summary>
        /// Returns nothing here, unlike DevExpress, whose AppendText returns the DocumentRange of
        /// the appended text.
        /// </summary>
        public void AppendText(string text)
        {
            foreach (var line in (text ?? "").Replace("\r\n", "\n").Split('\n'))
            {
                var p = new DocParagraph();
                p.Runs.Add(new DocRun { Text = line });
                Blocks.Add(p);
            }
            Modified = true;
        }

        public IEnumerable<DocParagraph> AllParagraphs()
        {
            foreach (var block in Blocks)
            {
                if (block is DocParagraph p) yield return p;
                else if (block is DocTable t)
                    foreach (var row in t.Rows)
                        foreach (var cell in row)
                            foreach (var cp in cell)
                                yield return cp;
            }
        }
    }
}
