// Replacement for the DevExpress document importers (not served): plain text, HTML (HtmlAgilityPack),
// RTF (RtfPipe turns it into HTML), DOCX (DocumentFormat.OpenXml) and ODT (its content.xml).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DevExpress.Office.Services;
using DevExpress.XtraRichEdit.API.Native;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace DevExpress.XtraRichEdit.Internal
{
    public static class DocReaders
    {
        public static DocumentFormat Detect(byte[] data)
        {
            if (data.Length >= 4 && data[0] == 'P' && data[1] == 'K')
            {
                using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                {
                    if (zip.GetEntry("word/document.xml") != null) return DocumentFormat.OpenXml;
                    if (zip.GetEntry("content.xml") != null) return DocumentFormat.OpenDocument;
                }
                return DocumentFormat.Undefined;
            }
            if (data.Length >= 4 && data[0] == 0xD0 && data[1] == 0xCF && data[2] == 0x11 && data[3] == 0xE0) return DocumentFormat.Doc;
            var head = Encoding.UTF8.GetString(data, 0, Math.Min(data.Length, 512)).TrimStart('\uFEFF', ' ', '\r', '\n', '\t');
            if (head.StartsWith("{\\rtf", StringComparison.Ordinal)) return DocumentFormat.Rtf;
            if (head.StartsWith("<", StringComparison.Ordinal) && head.IndexOf("<html", StringComparison.OrdinalIgnoreCase) >= 0
                || head.StartsWith("<!DOCTYPE html", StringComparison.OrdinalIgnoreCase)) return DocumentFormat.Html;
            return DocumentFormat.PlainText;
        }

        public static List<DocBlock> Read(byte[] data, DocumentFormat format, IUriStreamService uris)
        {
            if (format == DocumentFormat.Undefined) format = Detect(data);
            switch (format)
            {
                case DocumentFormat.PlainText:
                    return ReadText(DecodeText(data));
                case DocumentFormat.Html:
                    return ReadHtml(DecodeText(data), uris);
                case DocumentFormat.Rtf:
                    return ReadHtml(RtfPipe.Rtf.ToHtml(Encoding.Default.GetString(data)), uris);
                case DocumentFormat.OpenXml:
                case DocumentFormat.Docm:
                case DocumentFormat.Dotx:
                case DocumentFormat.Dotm:
                    return ReadDocx(data);
                case DocumentFormat.OpenDocument:
                    return ReadOdt(data);
                // The Doc format, which Detect can return, lands here and throws, unlike
                // DevExpress, which imports binary .doc files.
                default:
                    throw new NotSupportedException($"Reading the {format} format is not supported by this replacement");
            }
        }

        private static string DecodeText(byte[] data)
        {
            using (var reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
                return reader.ReadToEnd();
        }

        public static List<DocBlock> ReadText(string text)
        {
            var blocks = new List<DocBlock>();
            var lines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n').ToList();
            if (lines.Count > 1 && lines[lines.Count - 1].Length == 0) lines.RemoveAt(lines.Count - 1);
            foreach (var line in lines)
            {
                var p = new DocParagraph();
                if (line.Length > 0) p.Runs.Add(new DocRun { Text = line });
                blocks.Add(p);
            }
            return blocks;
        }

        /// <summary>Splits a field instruction into its kind and argument: MERGEFIELD "First Name" gives First Name.</summary>
        public static string FieldArgument(string fieldCode, out string kind)
        {
            var code = (fieldCode ?? "").Trim();
            var space = code.IndexOf(' ');
            kind = (space < 0 ? code : code.Substring(0, space)).ToUpperInvariant();
            if (space < 0) return "";
            var rest = code.Substring(space + 1).Trim();
            if (rest.StartsWith("\""))
            {
                var end = rest.IndexOf('"', 1);
                return end < 0 ? rest.Substring(1) : rest.Substring(1, end - 1);
            }
            var stop = rest.IndexOf(' ');
            return stop < 0 ? rest : rest.Substring(0, stop);
        }

        #region HTML
        private class HtmlState
        {
            public bool Bold, Italic, Underline;
            public string Link;
            public float Size;
        }

        public static List<DocBlock> ReadHtml(string html, IUriStreamService uris)
        {
            var doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(html);
            var body = doc.DocumentNode.SelectSingleNode("//body") ?? doc.DocumentNode;
            var blocks = new List<DocBlock>();
            var ctx = new HtmlContext { Blocks = blocks, Uris = uris };
            ctx.Walk(body, new HtmlState());
            ctx.Flush();
            return blocks;
        }

        private class HtmlContext
        {
            public List<DocBlock> Blocks;
            public IUriStreamService Uris;
            private DocParagraph _current;
            private int _heading;
            private bool _listItem;

            private static readonly HashSet<string> BlockTags = new HashSet<string>
                { "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "li", "blockquote", "pre", "ul", "ol", "section", "article", "header", "footer" };

            public void Flush()
            {
                if (_current != null && (_current.Runs.Count > 0))
                    Blocks.Add(_current);
                _current = null;
            }

            private DocParagraph Current => _current ?? (_current = new DocParagraph { HeadingLevel = _heading, ListItem = _listItem });

            public void Walk(HtmlAgilityPack.HtmlNode node, HtmlState state)
            {
                foreach (var child in node.ChildNodes)
                {
                    if (child.NodeType == HtmlAgilityPack.HtmlNodeType.Text)
                    {
                        var text = HtmlAgilityPack.HtmlEntity.DeEntitize(child.InnerText);
                        text = System.Text.RegularExpressions.Regex.Replace(text, @"\s+", " ");
                        if (_current == null || _current.Runs.Count == 0) text = text.TrimStart();
                        if (text.Length == 0) continue;
                        Current.Runs.Add(new DocRun { Text = text, Bold = state.Bold, Italic = state.Italic, Underline = state.Underline, Hyperlink = state.Link, FontSize = state.Size });
                        continue;
                    }
                    if (child.NodeType != HtmlAgilityPack.HtmlNodeType.Element) continue;
                    var name = child.Name.ToLowerInvariant();
                    if (name == "script" || name == "style" || name == "head" || name == "title") continue;
                    var s = new HtmlState { Bold = state.Bold, Italic = state.Italic, Underline = state.Underline, Link = state.Link, Size = state.Size };
                    var style = (child.GetAttributeValue("style", "") ?? "").ToLowerInvariant().Replace(" ", "");
                    if (name == "b" || name == "strong" || name == "th" || style.Contains("font-weight:bold") || style.Contains("font-weight:700")) s.Bold = true;
                    if (name == "i" || name == "em" || style.Contains("font-style:italic")) s.Italic = true;
                    if (name == "u" || style.Contains("text-decoration:underline")) s.Underline = true;
                    if (name == "a") s.Link = child.GetAttributeValue("href", null);
                    switch (name)
                    {
                        case "br":
                            Current.Runs.Add(new DocRun { Text = "\n" });
                            continue;
                        case "img":
                            var src = HtmlAgilityPack.HtmlEntity.DeEntitize(child.GetAttributeValue("src", ""));
                            byte[] data = null;
                            try
                            {
                                using (var stream = Uris?.GetStream(src) ?? new UriServices().GetStream(src))
                                {
                                    if (stream != null)
                                    {
                                        var ms = new MemoryStream();
                                        stream.CopyTo(ms);
                                        data = ms.ToArray();
                                    }
                                }
                            }
                            catch { }
                            if (data != null)
                            {
                                float.TryParse(child.GetAttributeValue("width", "0"), out var w);
                                float.TryParse(child.GetAttributeValue("height", "0"), out var h);
                                Current.Runs.Add(new DocRun { Image = new DocImage { Data = data, Width = w * 0.75f, Height = h * 0.75f } });
                            }
                            continue;
                        case "table":
                            Flush();
                            var table = new DocTable();
                            foreach (var tr in child.Descendants("tr"))
                            {
                                var row = new List<List<DocParagraph>>();
                                foreach (var td in tr.ChildNodes.Where(n => n.Name == "td" || n.Name == "th"))
                                {
                                    var cellBlocks = new List<DocBlock>();
                                    var inner = new HtmlContext { Blocks = cellBlocks, Uris = Uris };
                                    inner.Walk(td, new HtmlState { Bold = td.Name == "th" });
                                    inner.Flush();
                                    var paragraphs = cellBlocks.OfType<DocParagraph>().ToList();
                                    if (paragraphs.Count == 0) paragraphs.Add(new DocParagraph());
                                    row.Add(paragraphs);
                                }
                                if (row.Count > 0) table.Rows.Add(row);
                            }
                            Blocks.Add(table);
                            continue;
                    }
                    if (BlockTags.Contains(name))
                    {
                        Flush();
                        var oldHeading = _heading;
                        var oldList = _listItem;
                        if (name.Length == 2 && name[0] == 'h' && char.IsDigit(name[1])) _heading = name[1] - '0';
                        if (name == "li") _listItem = true;
                        Walk(child, s);
                        Flush();
                        _heading = oldHeading;
                        _listItem = oldList;
                    }
                    else
                    {
                        Walk(child, s);
                    }
                }
            }
        }
        #endregion

        #region DOCX
        public static List<DocBlock> ReadDocx(byte[] data)
        {
            var blocks = new List<DocBlock>();
            using (var ms = new MemoryStream())
            {
                ms.Write(data, 0, data.Length);
                using (var doc = WordprocessingDocument.Open(ms, false))
                {
                    var main = doc.MainDocumentPart;
                    foreach (var element in main.Document.Body.ChildElements)
                    {
                        if (element is W.Paragraph wp) blocks.Add(ReadDocxParagraph(wp, main));
                        else if (element is W.Table wt) blocks.Add(ReadDocxTable(wt, main));
                    }
                }
            }
            return blocks;
        }

        private static DocTable ReadDocxTable(W.Table wt, MainDocumentPart main)
        {
            var table = new DocTable();
            foreach (var tr in wt.Elements<W.TableRow>())
                table.Rows.Add(tr.Elements<W.TableCell>().Select(tc => tc.Elements<W.Paragraph>().Select(p => ReadDocxParagraph(p, main)).ToList()).ToList());
            return table;
        }

        private static DocParagraph ReadDocxParagraph(W.Paragraph wp, MainDocumentPart main)
        {
            var p = new DocParagraph();
            var styleId = wp.ParagraphProperties?.ParagraphStyleId?.Val?.Value ?? "";
            if (styleId.StartsWith("Heading", StringComparison.OrdinalIgnoreCase) && int.TryParse(styleId.Substring(7), out var level)) p.HeadingLevel = level;
            if (styleId.Equals("Title", StringComparison.OrdinalIgnoreCase)) p.HeadingLevel = 1;
            if (wp.ParagraphProperties?.NumberingProperties != null || styleId.StartsWith("List", StringComparison.OrdinalIgnoreCase)) p.ListItem = true;
            if (wp.ParagraphProperties?.PageBreakBefore != null) p.PageBreakBefore = true;
            string fieldCode = null;
            StringBuilder fieldResult = null;
            W.Run fieldFirst = null;
            foreach (var el in wp.Descendants())
            {
                if (el is W.SimpleField sf)
                {
                    var run = new DocRun { FieldCode = sf.Instruction?.Value?.Trim(), Text = string.Concat(sf.Descendants<W.Text>().Select(t => t.Text)) };
                    p.Runs.Add(run);
                    continue;
                }
                if (!(el is W.Run wr) || wr.Ancestors<W.SimpleField>().Any()) continue;
                var fc = wr.GetFirstChild<W.FieldChar>();
                if (fc != null)
                {
                    var type = fc.FieldCharType?.Value;
                    if (type == W.FieldCharValues.Begin) { fieldCode = ""; fieldResult = null; fieldFirst = wr; }
                    else if (type == W.FieldCharValues.Separate) fieldResult = new StringBuilder();
                    else if (type == W.FieldCharValues.End && fieldCode != null)
                    {
                        var run = ReadRunFormat(fieldFirst);
                        run.FieldCode = fieldCode.Trim();
                        run.Text = fieldResult?.ToString() ?? "";
                        p.Runs.Add(run);
                        fieldCode = null;
                        fieldResult = null;
                    }
                    continue;
                }
                if (fieldCode != null && fieldResult == null)
                {
                    fieldCode += string.Concat(wr.Elements<W.FieldCode>().Select(f => f.Text));
                    continue;
                }
                if (fieldResult != null)
                {
                    fieldResult.Append(string.Concat(wr.Elements<W.Text>().Select(t => t.Text)));
                    continue;
                }
                var link = wr.Parent as W.Hyperlink;
                string url = null;
                if (link?.Id?.Value != null)
                    url = main.HyperlinkRelationships.FirstOrDefault(h => h.Id == link.Id.Value)?.Uri?.ToString();
                foreach (var child in wr.ChildElements)
                {
                    var run = ReadRunFormat(wr);
                    run.Hyperlink = url;
                    if (child is W.Text t) run.Text = t.Text;
                    else if (child is W.TabChar) run.Text = "\t";
                    else if (child is W.Break br)
                    {
                        if (br.Type?.Value == W.BreakValues.Page) { p.PageBreakBefore |= p.Runs.Count == 0; continue; }
                        run.Text = "\n";
                    }
                    else if (child is W.Drawing drawing)
                    {
                        var blip = drawing.Descendants<global::DocumentFormat.OpenXml.Drawing.Blip>().FirstOrDefault();
                        if (blip?.Embed?.Value == null || !(main.GetPartById(blip.Embed.Value) is ImagePart part)) continue;
                        using (var s = part.GetStream())
                        {
                            var ims = new MemoryStream();
                            s.CopyTo(ims);
                            var extent = drawing.Descendants<global::DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent>().FirstOrDefault();
                            run.Image = new DocImage
                            {
                                Data = ims.ToArray(),
                                Width = extent?.Cx != null ? extent.Cx.Value / 12700f : 0,
                                Height = extent?.Cy != null ? extent.Cy.Value / 12700f : 0
                            };
                        }
                    }
                    else continue;
                    p.Runs.Add(run);
                }
            }
            return p;
        }

        private static DocRun ReadRunFormat(W.Run wr)
        {
            var rp = wr?.RunProperties;
            var run = new DocRun();
            if (rp == null) return run;
            run.Bold = rp.Bold != null && (rp.Bold.Val == null || rp.Bold.Val.Value);
            run.Italic = rp.Italic != null && (rp.Italic.Val == null || rp.Italic.Val.Value);
            run.Underline = rp.Underline != null && rp.Underline.Val?.Value != W.UnderlineValues.None;
            if (rp.FontSize?.Val?.Value != null && float.TryParse(rp.FontSize.Val.Value, out var half)) run.FontSize = half / 2f;
            return run;
        }
        #endregion

        #region ODT
        private static readonly XNamespace OText = "urn:oasis:names:tc:opendocument:xmlns:text:1.0";
        private static readonly XNamespace OTable = "urn:oasis:names:tc:opendocument:xmlns:table:1.0";
        private static readonly XNamespace OStyle = "urn:oasis:names:tc:opendocument:xmlns:style:1.0";
        private static readonly XNamespace OFo = "urn:oasis:names:tc:opendocument:xmlns:xsl-fo-compatible:1.0";
        private static readonly XNamespace ODraw = "urn:oasis:names:tc:opendocument:xmlns:drawing:1.0";
        private static readonly XNamespace OXlink = "http://www.w3.org/1999/xlink";
        private static readonly XNamespace OOffice = "urn:oasis:names:tc:opendocument:xmlns:office:1.0";

        public static List<DocBlock> ReadOdt(byte[] data)
        {
            using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
            {
                XDocument content;
                using (var s = zip.GetEntry("content.xml").Open()) content = XDocument.Load(s, LoadOptions.PreserveWhitespace);
                var styles = new Dictionary<string, XElement>();
                foreach (var st in content.Descendants(OStyle + "style"))
                    styles[(string)st.Attribute(OStyle + "name") ?? ""] = st.Element(OStyle + "text-properties");
                var text = content.Descendants(OOffice + "text").First();
                var blocks = new List<DocBlock>();
                ReadOdtBlocks(text, blocks, styles, zip, false);
                return blocks;
            }
        }

        private static void ReadOdtBlocks(XElement parent, List<DocBlock> blocks, Dictionary<string, XElement> styles, ZipArchive zip, bool listItem)
        {
            foreach (var el in parent.Elements())
            {
                if (el.Name == OText + "p" || el.Name == OText + "h")
                {
                    var p = new DocParagraph { ListItem = listItem };
                    if (el.Name == OText + "h") p.HeadingLevel = (int?)el.Attribute(OText + "outline-level") ?? 1;
                    ReadOdtInline(el, p, new DocRun(), styles, zip);
                    blocks.Add(p);
                }
                else if (el.Name == OText + "list" || el.Name == OText + "list-item" || el.Name == OText + "section")
                {
                    ReadOdtBlocks(el, blocks, styles, zip, listItem || el.Name != OText + "section");
                }
                else if (el.Name == OTable + "table")
                {
                    var table = new DocTable();
                    foreach (var row in el.Descendants(OTable + "table-row"))
                    {
                        var cells = new List<List<DocParagraph>>();
                        foreach (var cell in row.Elements(OTable + "table-cell"))
                        {
                            var cellBlocks = new List<DocBlock>();
                            ReadOdtBlocks(cell, cellBlocks, styles, zip, false);
                            var ps = cellBlocks.OfType<DocParagraph>().ToList();
                            if (ps.Count == 0) ps.Add(new DocParagraph());
                            cells.Add(ps);
                        }
                        table.Rows.Add(cells);
                    }
                    blocks.Add(table);
                }
            }
        }

        private static void ReadOdtInline(XElement el, DocParagraph p, DocRun format, Dictionary<string, XElement> styles, ZipArchive zip)
        {
            foreach (var node in el.Nodes())
            {
                if (node is XText t)
                {
                    p.Runs.Add(format.CopyFormat(t.Value));
                    continue;
                }
                if (!(node is XElement child)) continue;
                if (child.Name == OText + "span" || child.Name == OText + "a")
                {
                    var f = format.CopyFormat("");
                    if (styles.TryGetValue((string)child.Attribute(OText + "style-name") ?? "", out var tp) && tp != null)
                    {
                        if ((string)tp.Attribute(OFo + "font-weight") == "bold") f.Bold = true;
                        if ((string)tp.Attribute(OFo + "font-style") == "italic") f.Italic = true;
                        if (((string)tp.Attribute(OStyle + "text-underline-style") ?? "none") != "none") f.Underline = true;
                    }
                    if (child.Name == OText + "a") f.Hyperlink = (string)child.Attribute(OXlink + "href");
                    ReadOdtInline(child, p, f, styles, zip);
                }
                else if (child.Name == OText + "tab") p.Runs.Add(format.CopyFormat("\t"));
                else if (child.Name == OText + "line-break") p.Runs.Add(format.CopyFormat("\n"));
                else if (child.Name == OText + "s") p.Runs.Add(format.CopyFormat(new string(' ', (int?)child.Attribute(OText + "c") ?? 1)));
                else if (child.Name == ODraw + "frame")
                {
                    var href = (string)child.Element(ODraw + "image")?.Attribute(OXlink + "href");
                    var entry = href == null ? null : zip.GetEntry(href);
                    if (entry == null) continue;
                    var ms = new MemoryStream();
                    using (var s = entry.Open()) s.CopyTo(ms);
                    p.Runs.Add(new DocRun { Image = new DocImage { Data = ms.ToArray(), Width = OdtLength((string)child.Attribute(OSvg + "width")), Height = OdtLength((string)child.Attribute(OSvg + "height")) } });
                }
                else ReadOdtInline(child, p, format, styles, zip);
            }
        }

        private static readonly XNamespace OSvg = "urn:oasis:names:tc:opendocument:xmlns:svg-compatible:1.0";

        /// <summary>An ODF length ("2.5cm", "1in", "12pt") in points.</summary>
        internal static float OdtLength(string value)
        {
            if (string.IsNullOrEmpty(value)) return 0;
            var unit = new string(value.Where(char.IsLetter).ToArray());
            float.TryParse(value.Substring(0, value.Length - unit.Length), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var n);
            switch (unit)
            {
                case "cm": return n * 72f / 2.54f;
                case "mm": return n * 72f / 25.4f;
                case "in": return n * 72f;
                default: return n;
            }
        }
        #endregion
    }
}
