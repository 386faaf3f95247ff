// Plain stand-in for the DevExpress layout and rendering engine (not served): it breaks a document
// into lines and pages (PDFsharp measures the text) and draws the pages into a PDF (PDFsharp), into
// bitmaps (System.Drawing) or onto a printer (System.Drawing.Printing). No served package lays a
// word-processing document out into pages.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using DevExpress.XtraRichEdit.API.Native;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace DevExpress.XtraPrinting.Internal
{
    public enum LayoutItemKind { Text, Image, Rectangle }

    public class LayoutItem
    {
        public LayoutItemKind Kind;
        public float X, Y, Width, Height;
        public string Text;
        public float FontSize;
        public bool Bold, Italic, Underline;
        public byte[] Image;
    }

    public class LayoutPage
    {
        public float Width, Height;
        public List<LayoutItem> Items { get; } = new List<LayoutItem>();
    }

    /// <summary>Page margins in points.</summary>
    public class LayoutMargins
    {
        public float Left = 72, Right = 72, Top = 72, Bottom = 72;
    }

    public static class DocumentLayout
    {
        private const float BaseFontSize = 11f;
        private static readonly object FontLock = new object();
        private static XGraphics _measure;

        private static XGraphics Measure
        {
            get
            {
                lock (FontLock)
                {
                    if (_measure == null)
                    {
                        if (GlobalFontSettings.FontResolver == null)
                            GlobalFontSettings.FontResolver = DejaVuFontResolver.Available
                                ? (IFontResolver)new DejaVuFontResolver()
                                : new PdfSharp.Snippets.Font.FailsafeFontResolver();
                        _measure = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards);
                    }
                    return _measure;
                }
            }
        }

        /// <summary>The family pages are drawn with by System.Drawing: the one PDFsharp measures with where it is installed.</summary>
        private static FontFamily DrawingFamily =>
            DejaVuFontResolver.Available ? new FontFamily("DejaVu Sans") : FontFamily.GenericSansSerif;

        internal static XFont Font(float size, bool bold, bool italic, bool underline = false)
        {
            var style = XFontStyleEx.Regular;
            if (bold) style |= XFontStyleEx.Bold;
            if (italic) style |= XFontStyleEx.Italic;
            if (underline) style |= XFontStyleEx.Underline;
            var _ = Measure;
            return new XFont("Arial", size, style);
        }

        private static float TextWidth(string text, float size, bool bold, bool italic)
        {
            lock (FontLock) return (float)Measure.MeasureString(text, Font(size, bold, italic)).Width;
        }

        public static List<LayoutPage> Layout(Document document, SizeF pageSize, LayoutMargins margins)
        {
            var state = new State { PageSize = pageSize, Margins = margins ?? new LayoutMargins() };
            state.NewPage();
            bool first = true;
            foreach (var block in document.Blocks)
            {
                var breakBefore = block is DocParagraph bp ? bp.PageBreakBefore : ((DocTable)block).PageBreakBefore;
                if (breakBefore && !first && state.Y > state.Margins.Top) state.NewPage();
                first = false;
                if (block is DocParagraph p)
                {
                    var items = LayoutParagraph(p, state.ContentWidth, out var height);
                    PlaceFlowing(state, items, height);
                }
                else if (block is DocTable t)
                {
                    LayoutTable(state, t);
                }
            }
            return state.Pages;
        }

        private class State
        {
            public SizeF PageSize;
            public LayoutMargins Margins;
            public List<LayoutPage> Pages = new List<LayoutPage>();
            public float Y;
            public float ContentWidth => PageSize.Width - Margins.Left - Margins.Right;
            public float Bottom => PageSize.Height - Margins.Bottom;
            public LayoutPage Page => Pages[Pages.Count - 1];

            public void NewPage()
            {
                Pages.Add(new LayoutPage { Width = PageSize.Width, Height = PageSize.Height });
                Y = Margins.Top;
            }
        }

        /// <summary>Places a laid-out paragraph line by line, starting new pages where the lines do not fit.</summary>
        private static void PlaceFlowing(State state, List<List<LayoutItem>> lines, float spacing)
        {
            foreach (var line in lines)
            {
                var lineHeight = line.Count == 0 ? BaseFontSize * 1.25f : line.Max(i => i.Y + i.Height);
                if (state.Y + lineHeight > state.Bottom && state.Y > state.Margins.Top) state.NewPage();
                foreach (var item in line)
                {
                    item.X += state.Margins.Left;
                    item.Y += state.Y;
                    state.Page.Items.Add(item);
                }
                state.Y += lineHeight;
            }
            state.Y += spacing;
        }

        private static float FontSizeOf(DocParagraph p, DocRun r)
        {
            if (r.FontSize > 0) return r.FontSize;
            switch (p.HeadingLevel)
            {
                case 1: return 20;
                case 2: return 16;
                case 3: return 14;
                case 4: case 5: case 6: return 12;
                default: return BaseFontSize;
            }
        }

        /// <summary>Breaks a paragraph into lines of items positioned relative to the line's top-left.</summary>
        internal static List<List<LayoutItem>> LayoutParagraph(DocParagraph p, float width, out float spacing)
        {
            spacing = p.HeadingLevel > 0 ? 8 : 6;
            var lines = new List<List<LayoutItem>>();
            var line = new List<LayoutItem>();
            float indent = p.ListItem ? 18 : 0;
            float x = indent;
            if (p.ListItem) line.Add(new LayoutItem { Kind = LayoutItemKind.Text, Text = "\u2022", X = 4, FontSize = BaseFontSize, Height = BaseFontSize * 1.25f });

            void EndLine()
            {
                lines.Add(line);
                line = new List<LayoutItem>();
                x = indent;
            }

            foreach (var run in p.Runs)
            {
                if (run.Image != null)
                {
                    var size = run.Image.SizeInPoints();
                    if (size.Width > width - indent)
                    {
                        size = new SizeF(width - indent, size.Height * (width - indent) / size.Width);
                    }
                    if (x + size.Width > width && line.Count > 0) EndLine();
                    line.Add(new LayoutItem { Kind = LayoutItemKind.Image, Image = run.Image.Data, X = x, Width = size.Width, Height = size.Height });
                    x += size.Width;
                    continue;
                }
                var fontSize = FontSizeOf(p, run);
                var bold = run.Bold || p.HeadingLevel > 0;
                var text = (run.Text ?? "").Replace("\t", "    ");
                var segments = text.Split('\n');
                for (int s = 0; s < segments.Length; s++)
                {
                    if (s > 0) EndLine();
                    foreach (var word in SplitWords(segments[s]))
                    {
                        var w = TextWidth(word, fontSize, bold, run.Italic);
                        if (x + w > width && x > indent && word.Trim().Length > 0) EndLine();
                        if (x == indent && word.Trim().Length == 0) continue;
                        line.Add(new LayoutItem { Kind = LayoutItemKind.Text, Text = word, X = x, Width = w, Height = fontSize * 1.25f, FontSize = fontSize, Bold = bold, Italic = run.Italic, Underline = run.Underline || !string.IsNullOrEmpty(run.Hyperlink) });
                        x += w;
                    }
                }
            }
            lines.Add(line);
            // Items sit on a common baseline: align each item's bottom with the tallest item.
            foreach (var l in lines)
            {
                if (l.Count == 0) continue;
                var h = l.Max(i => i.Height);
                foreach (var item in l) item.Y = h - item.Height;
            }
            return lines;
        }

        private static IEnumerable<string> SplitWords(string text)
        {
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == ' ')
                {
                    yield return text.Substring(start, i - start + 1);
                    start = i + 1;
                }
            }
            if (start < text.Length) yield return text.Substring(start);
        }

        private static void LayoutTable(State state, DocTable table)
        {
            const float padding = 3;
            var columns = table.Rows.Count == 0 ? 1 : Math.Max(1, table.Rows.Max(r => r.Count));
            var colWidth = state.ContentWidth / columns;
            foreach (var row in table.Rows)
            {
                var cellItems = new List<List<LayoutItem>>();
                float rowHeight = BaseFontSize * 1.25f + 2 * padding;
                foreach (var cell in row)
                {
                    var items = new List<LayoutItem>();
                    float y = padding;
                    foreach (var cp in cell)
                    {
                        foreach (var line in LayoutParagraph(cp, colWidth - 2 * padding, out _))
                        {
                            var lh = line.Count == 0 ? BaseFontSize * 1.25f : line.Max(i => i.Y + i.Height);
                            foreach (var item in line)
                            {
                                item.X += padding;
                                item.Y += y;
                                items.Add(item);
                            }
                            y += lh;
                        }
                    }
                    cellItems.Add(items);
                    rowHeight = Math.Max(rowHeight, y + padding);
                }
                if (state.Y + rowHeight > state.Bottom && state.Y > state.Margins.Top) state.NewPage();
                for (int c = 0; c < row.Count; c++)
                {
                    var cx = state.Margins.Left + c * colWidth;
                    state.Page.Items.Add(new LayoutItem { Kind = LayoutItemKind.Rectangle, X = cx, Y = state.Y, Width = colWidth, Height = rowHeight });
                    foreach (var item in cellItems[c])
                    {
                        item.X += cx;
                        item.Y += state.Y;
                        state.Page.Items.Add(item);
                    }
                }
                state.Y += rowHeight;
            }
            state.Y += 6;
        }

        /// <summary>Gives PDFsharp the DejaVu Sans faces of the system, so PDF text and bitmap text share metrics.</summary>
        private class DejaVuFontResolver : IFontResolver
        {
            private const string Folder = "/usr/share/fonts/truetype/dejavu/";

            public static bool Available => File.Exists(Folder + "DejaVuSans.ttf") && File.Exists(Folder + "DejaVuSans-Bold.ttf");

            public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
            {
                var face = "DejaVuSans" + (bold && italic ? "-BoldOblique" : bold ? "-Bold" : italic ? "-Oblique" : "");
                if (!File.Exists(Folder + face + ".ttf")) face = bold ? "DejaVuSans-Bold" : "DejaVuSans";
                return new FontResolverInfo(face);
            }

            public byte[] GetFont(string faceName) => File.ReadAllBytes(Folder + faceName + ".ttf");
        }

        #region Renderers
        /// <summary>Writes the pages as a PDF document (PDFsharp).</summary>
        public static void WritePdf(List<LayoutPage> pages, Stream stream)
        {
            var _ = Measure;
            using (var pdf = new PdfDocument())
            {
                foreach (var page in pages)
                {
                    var pdfPage = pdf.AddPage();
                    pdfPage.Width = XUnit.FromPoint(page.Width);
                    pdfPage.Height = XUnit.FromPoint(page.Height);
                    using (var gfx = XGraphics.FromPdfPage(pdfPage))
                    {
                        foreach (var item in page.Items)
                        {
                            switch (item.Kind)
                            {
                                case LayoutItemKind.Text:
                                    gfx.DrawString(item.Text, Font(item.FontSize, item.Bold, item.Italic, item.Underline), XBrushes.Black, new XRect(item.X, item.Y, item.Width + 1, item.Height), XStringFormats.TopLeft);
                                    break;
                                case LayoutItemKind.Rectangle:
                                    gfx.DrawRectangle(XPens.Black, item.X, item.Y, item.Width, item.Height);
                                    break;
                                case LayoutItemKind.Image:
                                    try
                                    {
                                        var data = new DevExpress.Office.Utils.OfficeImage(item.Image).RawFormat == DevExpress.Office.Drawing.OfficeImageFormat.Jpeg
                                            ? item.Image : DevExpress.XtraRichEdit.Internal.DocWriters.ToPng(item.Image);
                                        using (var ms = new MemoryStream(data))
                                        using (var image = XImage.FromStream(ms))
                                            gfx.DrawImage(image, item.X, item.Y, item.Width, item.Height);
                                    }
                                    catch
                                    {
                                        gfx.DrawRectangle(XPens.Gray, item.X, item.Y, item.Width, item.Height);
                                    }
                                    break;
                            }
                        }
                    }
                }
                if (pdf.PageCount == 0) pdf.AddPage();
                pdf.Save(stream, false);
            }
        }

        /// <summary>Draws one page with the top-left of the page at the graphics' origin. With a scale (pixels per
        /// point) the coordinates are scaled here, as libgdiplus places bitmap text wrongly under PageUnit.Point;
        /// without one the graphics is switched to points (printing).</summary>
        public static void Draw(LayoutPage page, Graphics g, float scale = 0)
        {
            if (scale <= 0)
            {
                g.PageUnit = GraphicsUnit.Point;
                scale = 1;
            }
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            foreach (var item in page.Items)
            {
                float x = item.X * scale, y = item.Y * scale, w = item.Width * scale, h = item.Height * scale;
                switch (item.Kind)
                {
                    case LayoutItemKind.Text:
                        var style = FontStyle.Regular;
                        if (item.Bold) style |= FontStyle.Bold;
                        if (item.Italic) style |= FontStyle.Italic;
                        if (item.Underline) style |= FontStyle.Underline;
                        using (var font = new Font(DrawingFamily, item.FontSize * scale, style, GraphicsUnit.Pixel))
                            g.DrawString(item.Text, font, Brushes.Black, x, y, StringFormat.GenericTypographic);
                        break;
                    case LayoutItemKind.Rectangle:
                        using (var pen = new Pen(Color.Black, 0.5f * scale))
                            g.DrawRectangle(pen, x, y, w, h);
                        break;
                    case LayoutItemKind.Image:
                        try
                        {
                            using (var ms = new MemoryStream(item.Image))
                            using (var image = Image.FromStream(ms))
                                g.DrawImage(image, x, y, w, h);
                        }
                        catch
                        {
                            g.DrawRectangle(Pens.Gray, x, y, w, h);
                        }
                        break;
                }
            }
        }

        /// <summary>Renders one page into a bitmap at the given resolution.</summary>
        public static Bitmap ToBitmap(LayoutPage page, float dpi, bool transparent = false)
        {
            var bmp = new Bitmap(Math.Max(1, (int)Math.Round(page.Width * dpi / 72f)), Math.Max(1, (int)Math.Round(page.Height * dpi / 72f)));
            bmp.SetResolution(dpi, dpi);
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(transparent ? Color.Transparent : Color.White);
                Draw(page, g, dpi / 72f);
            }
            return bmp;
        }

        /// <summary>Sends the pages to the printer that the settings name (System.Drawing.Printing).</summary>
        public static void Print(List<LayoutPage> pages, PrinterSettings settings, Action<Graphics, int> drawPage = null)
        {
            int from = settings.FromPage > 0 ? settings.FromPage - 1 : 0;
            int to = settings.ToPage > 0 ? Math.Min(settings.ToPage, pages.Count) - 1 : pages.Count - 1;
            int index = from;
            using (var printDocument = new PrintDocument { PrinterSettings = settings })
            {
                printDocument.PrintPage += (sender, e) =>
                {
                    if (drawPage != null) drawPage(e.Graphics, index);
                    else Draw(pages[index], e.Graphics);
                    index++;
                    e.HasMorePages = index <= to;
                };
                if (from <= to) printDocument.Print();
            }
        }
        #endregion
    }
}
