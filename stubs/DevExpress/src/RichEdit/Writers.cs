// Replacement for the DevExpress document exporters (not served): plain text, HTML, RTF, DOCX
// (DocumentFormat.OpenXml) and ODT (a zipped content.xml).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using DevExpress.Office.Services;
using DevExpress.Office.Utils;
using DevExpress.XtraRichEdit.API.Native;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;

namespace DevExpress.XtraRichEdit.Internal
{
    public static class DocWriters
    {
        public static void Write(Document document, Stream stream, DocumentFormat format, RichEditOptions options, UriServices uris)
        {
            switch (format)
            {
                case DocumentFormat.PlainText:
                    WriteBytes(stream, Encoding.UTF8.GetBytes(document.Text));
                    break;
                case DocumentFormat.Html:
                    var encoding = options?.Export.Html.Encoding ?? Encoding.UTF8;
                    WriteBytes(stream, encoding.GetBytes(ToHtml(document, uris)));
                    break;
                case DocumentFormat.Rtf:
                    WriteBytes(stream, Encoding.ASCII.GetBytes(ToRtf(document)));
                    break;
                case DocumentFormat.OpenXml:
                case DocumentFormat.Docm:
                case DocumentFormat.Dotx:
                case DocumentFormat.Dotm:
                    WriteDocx(document, stream, format);
                    break;
                case DocumentFormat.OpenDocument:
                    WriteOdt(document, stream);
                    break;
                default:
                    // Doc, Mht, WordML and the other formats not listed above throw in this stub,
                    // while DevExpress can save Doc, Mht and WordML.
                    throw new NotSupportedException($"Writing the {format} format is not supported by this replacement");
            }
        }

        private static void WriteBytes(Stream stream, byte[] bytes) => stream.Write(bytes, 0, bytes.Length);

        #region HTML
        public static string ToHtml(Document document, UriServices uris)
        {
            var sb = new StringBuilder();
            sb.Append("<!DOCTYPE html>\r\n<html>\r\n<head>\r\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\r\n</head>\r\n<body>\r\n");
            bool inList = false;
            foreach (var block in document.Blocks)
            {
                var p = block as DocParagraph;
                var listItem = p != null && p.ListItem;
                if (listItem != inList)
                {
                    sb.Append(listItem ? "<ul>\r\n" : "</ul>\r\n");
                    inList = listItem;
                }
                if (p != null) HtmlParagraph(sb, p, uris, p.ListItem ? "li" : p.HeadingLevel > 0 ? "h" + p.HeadingLevel : "p");
                else if (block is DocTable t)
                {
                    sb.Append("<table style=\"border-collapse:collapse;\">\r\n");
                    foreach (var row in t.Rows)
                    {
                        sb.Append("<tr>");
                        foreach (var cell in row)
                        {
                            sb.Append("<td style=\"border:1px solid #000000;padding:2px;\">");
                            foreach (var cp in cell) HtmlParagraph(sb, cp, uris, "p");
                            sb.Append("</td>");
                        }
                        sb.Append("</tr>\r\n");
                    }
                    sb.Append("</table>\r\n");
                }
            }
            if (inList) sb.Append("</ul>\r\n");
            sb.Append("</body>\r\n</html>\r\n");
            return sb.ToString();
        }

        private static void HtmlParagraph(StringBuilder sb, DocParagraph p, UriServices uris, string tag)
        {
            sb.Append('<').Append(tag).Append(p.PageBreakBefore ? " style=\"page-break-before:always;\"" : "").Append('>');
            foreach (var run in p.Runs)
            {
                if (run.Image != null)
                {
                    var size = run.Image.SizeInPoints();
                    var uri = (uris ?? new UriServices()).CreateImageUri("", new OfficeImage(run.Image.Data), "");
                    sb.Append($"<img src=\"{WebUtility.HtmlEncode(uri)}\" width=\"{(int)(size.Width / 0.75f)}\" height=\"{(int)(size.Height / 0.75f)}\" alt=\"\" />");
                    continue;
                }
                var text = WebUtility.HtmlEncode(run.Text).Replace("\n", "<br />");
                if (run.FontSize > 0) text = $"<span style=\"font-size:{run.FontSize.ToString(CultureInfo.InvariantCulture)}pt;\">{text}</span>";
                if (run.Underline) text = $"<u>{text}</u>";
                if (run.Italic) text = $"<em>{text}</em>";
                if (run.Bold) text = $"<strong>{text}</strong>";
                if (!string.IsNullOrEmpty(run.Hyperlink)) text = $"<a href=\"{WebUtility.HtmlEncode(run.Hyperlink)}\">{text}</a>";
                sb.Append(text);
            }
            sb.Append("</").Append(tag).Append(">\r\n");
        }
        #endregion

        #region RTF
        public static string ToRtf(Document document)
        {
            var sb = new StringBuilder();
            sb.Append("{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0\\fswiss Arial;}}\\viewkind4\\uc1\r\n");
            foreach (var block in document.Blocks)
            {
                if (block is DocParagraph p)
                {
                    sb.Append("\\pard\\plain");
                    if (p.PageBreakBefore) sb.Append("\\pagebb");
                    if (p.HeadingLevel > 0) sb.Append("\\outlinelevel" + (p.HeadingLevel - 1));
                    sb.Append(' ');
                    if (p.ListItem) sb.Append("\\bullet\\tab ");
                    RtfRuns(sb, p, p.HeadingLevel > 0 ? 32 - 2 * p.HeadingLevel : 0);
                    sb.Append("\\par\r\n");
                }
                else if (block is DocTable t)
                {
                    foreach (var row in t.Rows)
                    {
                        sb.Append("\\trowd\\trgaph108");
                        for (int i = 1; i <= row.Count; i++) sb.Append("\\clbrdrt\\brdrs\\clbrdrl\\brdrs\\clbrdrb\\brdrs\\clbrdrr\\brdrs\\cellx" + (i * 9000 / row.Count));
                        sb.Append("\r\n");
                        foreach (var cell in row)
                        {
                            sb.Append("\\pard\\intbl ");
                            for (int i = 0; i < cell.Count; i++)
                            {
                                if (i > 0) sb.Append("\\par ");
                                RtfRuns(sb, cell[i], 0);
                            }
                            sb.Append("\\cell\r\n");
                        }
                        sb.Append("\\row\r\n");
                    }
                    sb.Append("\\pard\r\n");
                }
            }
            sb.Append("}\r\n");
            return sb.ToString();
        }

        private static void RtfRuns(StringBuilder sb, DocParagraph p, int headingHalfPoints)
        {
            foreach (var run in p.Runs)
            {
                if (run.Image != null)
                {
                    var size = run.Image.SizeInPoints();
                    var image = new OfficeImage(run.Image.Data);
                    var blip = image.RawFormat == DevExpress.Office.Drawing.OfficeImageFormat.Jpeg ? "\\jpegblip" : "\\pngblip";
                    var data = image.RawFormat == DevExpress.Office.Drawing.OfficeImageFormat.Jpeg || image.RawFormat == DevExpress.Office.Drawing.OfficeImageFormat.Png
                        ? run.Image.Data : ToPng(run.Image.Data);
                    sb.Append("{\\pict").Append(blip).Append("\\picwgoal").Append((int)(size.Width * 20)).Append("\\pichgoal").Append((int)(size.Height * 20)).Append("\r\n");
                    sb.Append(BitConverter.ToString(data).Replace("-", "").ToLowerInvariant()).Append("}");
                    continue;
                }
                sb.Append('{');
                if (run.Bold || headingHalfPoints > 0) sb.Append("\\b");
                if (run.Italic) sb.Append("\\i");
                if (run.Underline) sb.Append("\\ul");
                var fs = run.FontSize > 0 ? (int)(run.FontSize * 2) : headingHalfPoints;
                if (fs > 0) sb.Append("\\fs" + fs);
                sb.Append(' ');
                if (!string.IsNullOrEmpty(run.FieldCode))
                    sb.Append("{\\field{\\*\\fldinst ").Append(RtfEscape(run.FieldCode)).Append("}{\\fldrslt ").Append(RtfEscape(run.Text)).Append("}}");
                else if (!string.IsNullOrEmpty(run.Hyperlink))
                    sb.Append("{\\field{\\*\\fldinst HYPERLINK \"").Append(RtfEscape(run.Hyperlink)).Append("\"}{\\fldrslt ").Append(RtfEscape(run.Text)).Append("}}");
                else
                    sb.Append(RtfEscape(run.Text));
                sb.Append('}');
            }
        }

        private static string RtfEscape(string text)
        {
            var sb = new StringBuilder();
            foreach (var c in text ?? "")
            {
                if (c == '\\' || c == '{' || c == '}') sb.Append('\\').Append(c);
                else if (c == '\n') sb.Append("\\line ");
                else if (c == '\t') sb.Append("\\tab ");
                else if (c > 127) sb.Append("\\u").Append((short)c).Append('?');
                else sb.Append(c);
            }
            return sb.ToString();
        }

        internal static byte[] ToPng(byte[] data)
        {
            using (var ms = new MemoryStream(data))
            using (var img = System.Drawing.Image.FromStream(ms))
            using (var outMs = new MemoryStream())
            {
                img.Save(outMs, System.Drawing.Imaging.ImageFormat.Png);
                return outMs.ToArray();
            }
        }
        #endregion

        #region DOCX
        public static void WriteDocx(Document document, Stream stream, DocumentFormat format)
        {
            var type = format == DocumentFormat.Docm ? WordprocessingDocumentType.MacroEnabledDocument
                : format == DocumentFormat.Dotx ? WordprocessingDocumentType.Template
                : format == DocumentFormat.Dotm ? WordprocessingDocumentType.MacroEnabledTemplate
                : WordprocessingDocumentType.Document;
            using (var ms = new MemoryStream())
            {
                using (var doc = WordprocessingDocument.Create(ms, type))
                {
                    var main = doc.AddMainDocumentPart();
                    var body = new W.Body();
                    uint imageId = 1;
                    foreach (var block in document.Blocks)
                    {
                        if (block is DocParagraph p) body.Append(DocxParagraph(p, main, ref imageId));
                        else if (block is DocTable t)
                        {
                            var table = new W.Table(new W.TableProperties(new W.TableBorders(
                                new W.TopBorder { Val = W.BorderValues.Single, Size = 4 }, new W.LeftBorder { Val = W.BorderValues.Single, Size = 4 },
                                new W.BottomBorder { Val = W.BorderValues.Single, Size = 4 }, new W.RightBorder { Val = W.BorderValues.Single, Size = 4 },
                                new W.InsideHorizontalBorder { Val = W.BorderValues.Single, Size = 4 }, new W.InsideVerticalBorder { Val = W.BorderValues.Single, Size = 4 })));
                            var columns = t.Rows.Count == 0 ? 1 : t.Rows.Max(r => r.Count);
                            var grid = new W.TableGrid();
                            for (int c = 0; c < columns; c++) grid.Append(new W.GridColumn { Width = (9000 / columns).ToString(CultureInfo.InvariantCulture) });
                            table.Append(grid);
                            if (t.PageBreakBefore) body.Append(new W.Paragraph(new W.Run(new W.Break { Type = W.BreakValues.Page })));
                            foreach (var row in t.Rows)
                            {
                                var tr = new W.TableRow();
                                foreach (var cell in row)
                                {
                                    var tc = new W.TableCell();
                                    foreach (var cp in cell) tc.Append(DocxParagraph(cp, main, ref imageId));
                                    if (cell.Count == 0) tc.Append(new W.Paragraph());
                                    tr.Append(tc);
                                }
                                table.Append(tr);
                            }
                            body.Append(table);
                        }
                    }
                    var section = document.Sections[0].Page;
                    var size = DevExpress.Drawing.Printing.DXPaperSizes.GetSizeInPoints(section.PaperKind);
                    body.Append(new W.SectionProperties(new W.PageSize { Width = (UInt32Value)(uint)(size.Width * 20), Height = (UInt32Value)(uint)(size.Height * 20) }));
                    main.Document = new W.Document(body);
                    main.Document.Save();
                }
                ms.Position = 0;
                ms.CopyTo(stream);
            }
        }

        private static W.Paragraph DocxParagraph(DocParagraph p, MainDocumentPart main, ref uint imageId)
        {
            var wp = new W.Paragraph();
            var pPr = new W.ParagraphProperties();
            if (p.HeadingLevel > 0) pPr.Append(new W.ParagraphStyleId { Val = "Heading" + p.HeadingLevel });
            else if (p.ListItem) pPr.Append(new W.ParagraphStyleId { Val = "ListParagraph" });
            if (p.PageBreakBefore) pPr.Append(new W.PageBreakBefore());
            if (pPr.HasChildren) wp.Append(pPr);
            foreach (var run in p.Runs)
            {
                if (run.Image != null)
                {
                    wp.Append(new W.Run(DocxImage(run.Image, main, imageId++)));
                    continue;
                }
                var rPr = new W.RunProperties();
                if (run.Bold || p.HeadingLevel > 0) rPr.Append(new W.Bold());
                if (run.Italic) rPr.Append(new W.Italic());
                if (run.Underline) rPr.Append(new W.Underline { Val = W.UnderlineValues.Single });
                var fs = run.FontSize > 0 ? run.FontSize : p.HeadingLevel > 0 ? 16 - p.HeadingLevel : 0;
                if (fs > 0) rPr.Append(new W.FontSize { Val = ((int)(fs * 2)).ToString(CultureInfo.InvariantCulture) });
                var parts = (run.Text ?? "").Split('\n');
                var wr = new W.Run();
                if (rPr.HasChildren) wr.Append(rPr);
                for (int i = 0; i < parts.Length; i++)
                {
                    if (i > 0) wr.Append(new W.Break());
                    var tabs = parts[i].Split('\t');
                    for (int j = 0; j < tabs.Length; j++)
                    {
                        if (j > 0) wr.Append(new W.TabChar());
                        wr.Append(new W.Text(tabs[j]) { Space = SpaceProcessingModeValues.Preserve });
                    }
                }
                if (!string.IsNullOrEmpty(run.FieldCode))
                    wp.Append(new W.SimpleField(wr) { Instruction = " " + run.FieldCode + " " });
                else if (!string.IsNullOrEmpty(run.Hyperlink) && Uri.TryCreate(run.Hyperlink, UriKind.RelativeOrAbsolute, out var uri))
                {
                    var rel = main.AddHyperlinkRelationship(uri, uri.IsAbsoluteUri);
                    wp.Append(new W.Hyperlink(wr) { Id = rel.Id });
                }
                else wp.Append(wr);
            }
            return wp;
        }

        private static W.Drawing DocxImage(DocImage image, MainDocumentPart main, uint id)
        {
            var office = new OfficeImage(image.Data);
            var isJpeg = office.RawFormat == DevExpress.Office.Drawing.OfficeImageFormat.Jpeg;
            var data = isJpeg || office.RawFormat == DevExpress.Office.Drawing.OfficeImageFormat.Png ? image.Data : ToPng(image.Data);
            var part = main.AddImagePart(isJpeg ? ImagePartType.Jpeg : ImagePartType.Png);
            using (var ms = new MemoryStream(data)) part.FeedData(ms);
            var rid = main.GetIdOfPart(part);
            var size = image.SizeInPoints();
            long cx = (long)(size.Width * 12700), cy = (long)(size.Height * 12700);
            var inline = new DW.Inline(
                new DW.Extent { Cx = cx, Cy = cy },
                new DW.DocProperties { Id = id, Name = "Picture " + id },
                new A.Graphic(new A.GraphicData(
                    new PIC.Picture(
                        new PIC.NonVisualPictureProperties(new PIC.NonVisualDrawingProperties { Id = id, Name = "image" + id }, new PIC.NonVisualPictureDrawingProperties()),
                        new PIC.BlipFill(new A.Blip { Embed = rid }, new A.Stretch(new A.FillRectangle())),
                        new PIC.ShapeProperties(new A.Transform2D(new A.Offset { X = 0, Y = 0 }, new A.Extents { Cx = cx, Cy = cy }),
                            new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle }))
                ) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
            { DistanceFromTop = 0U, DistanceFromBottom = 0U, DistanceFromLeft = 0U, DistanceFromRight = 0U };
            return new W.Drawing(inline);
        }
        #endregion

        #region ODT
        public static void WriteOdt(Document document, Stream stream)
        {
            var pictures = new List<KeyValuePair<string, byte[]>>();
            var body = new StringBuilder();
            foreach (var block in document.Blocks)
            {
                if (block is DocParagraph p) OdtParagraph(body, p, pictures);
                else if (block is DocTable t)
                {
                    body.Append("<table:table>");
                    var columns = t.Rows.Count == 0 ? 1 : t.Rows.Max(r => r.Count);
                    body.Append($"<table:table-column table:number-columns-repeated=\"{columns}\"/>");
                    foreach (var row in t.Rows)
                    {
                        body.Append("<table:table-row>");
                        foreach (var cell in row)
                        {
                            body.Append("<table:table-cell office:value-type=\"string\">");
                            foreach (var cp in cell) OdtParagraph(body, cp, pictures);
                            body.Append("</table:table-cell>");
                        }
                        body.Append("</table:table-row>");
                    }
                    body.Append("</table:table>");
                }
            }
            const string ns = "xmlns:office=\"urn:oasis:names:tc:opendocument:xmlns:office:1.0\" xmlns:style=\"urn:oasis:names:tc:opendocument:xmlns:style:1.0\" " +
                              "xmlns:text=\"urn:oasis:names:tc:opendocument:xmlns:text:1.0\" xmlns:table=\"urn:oasis:names:tc:opendocument:xmlns:table:1.0\" " +
                              "xmlns:draw=\"urn:oasis:names:tc:opendocument:xmlns:drawing:1.0\" xmlns:fo=\"urn:oasis:names:tc:opendocument:xmlns:xsl-fo-compatible:1.0\" " +
                              "xmlns:xlink=\"http://www.w3.org/1999/xlink\" xmlns:svg=\"urn:oasis:names:tc:opendocument:xmlns:svg-compatible:1.0\"";
            var content = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<office:document-content " + ns + " office:version=\"1.2\">" +
                          "<office:automatic-styles>" +
                          "<style:style style:name=\"TB\" style:family=\"text\"><style:text-properties fo:font-weight=\"bold\"/></style:style>" +
                          "<style:style style:name=\"TI\" style:family=\"text\"><style:text-properties fo:font-style=\"italic\"/></style:style>" +
                          "<style:style style:name=\"TU\" style:family=\"text\"><style:text-properties style:text-underline-style=\"solid\"/></style:style>" +
                          "<style:style style:name=\"TBI\" style:family=\"text\"><style:text-properties fo:font-weight=\"bold\" fo:font-style=\"italic\"/></style:style>" +
                          "<style:style style:name=\"PB\" style:family=\"paragraph\"><style:paragraph-properties fo:break-before=\"page\"/></style:style>" +
                          "</office:automatic-styles><office:body><office:text>" + body + "</office:text></office:body></office:document-content>";
            var manifest = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<manifest:manifest xmlns:manifest=\"urn:oasis:names:tc:opendocument:xmlns:manifest:1.0\" manifest:version=\"1.2\">" +
                                             "<manifest:file-entry manifest:full-path=\"/\" manifest:media-type=\"application/vnd.oasis.opendocument.text\"/>" +
                                             "<manifest:file-entry manifest:full-path=\"content.xml\" manifest:media-type=\"text/xml\"/>");
            foreach (var pic in pictures) manifest.Append($"<manifest:file-entry manifest:full-path=\"{pic.Key}\" manifest:media-type=\"image/png\"/>");
            manifest.Append("</manifest:manifest>");
            using (var ms = new MemoryStream())
            {
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                {
                    AddEntry(zip, "mimetype", Encoding.ASCII.GetBytes("application/vnd.oasis.opendocument.text"), CompressionLevel.NoCompression);
                    AddEntry(zip, "content.xml", Encoding.UTF8.GetBytes(content), CompressionLevel.Optimal);
                    AddEntry(zip, "META-INF/manifest.xml", Encoding.UTF8.GetBytes(manifest.ToString()), CompressionLevel.Optimal);
                    foreach (var pic in pictures) AddEntry(zip, pic.Key, pic.Value, CompressionLevel.NoCompression);
                }
                ms.Position = 0;
                ms.CopyTo(stream);
            }
        }

        private static void AddEntry(ZipArchive zip, string name, byte[] data, CompressionLevel level)
        {
            using (var s = zip.CreateEntry(name, level).Open()) s.Write(data, 0, data.Length);
        }

        private static void OdtParagraph(StringBuilder sb, DocParagraph p, List<KeyValuePair<string, byte[]>> pictures)
        {
            var style = p.PageBreakBefore ? " text:style-name=\"PB\"" : "";
            var tag = p.HeadingLevel > 0 ? "text:h" : "text:p";
            if (p.ListItem) sb.Append("<text:list><text:list-item>");
            sb.Append('<').Append(tag).Append(style).Append(p.HeadingLevel > 0 ? $" text:outline-level=\"{p.HeadingLevel}\"" : "").Append('>');
            foreach (var run in p.Runs)
            {
                if (run.Image != null)
                {
                    var name = $"Pictures/image{pictures.Count + 1}.png";
                    pictures.Add(new KeyValuePair<string, byte[]>(name, new OfficeImage(run.Image.Data).RawFormat == DevExpress.Office.Drawing.OfficeImageFormat.Png ? run.Image.Data : ToPng(run.Image.Data)));
                    var size = run.Image.SizeInPoints();
                    sb.Append($"<draw:frame text:anchor-type=\"as-char\" svg:width=\"{size.Width.ToString(CultureInfo.InvariantCulture)}pt\" svg:height=\"{size.Height.ToString(CultureInfo.InvariantCulture)}pt\"><draw:image xlink:href=\"{name}\" xlink:type=\"simple\"/></draw:frame>");
                    continue;
                }
                var text = WebUtility.HtmlEncode(run.Text).Replace("\t", "<text:tab/>").Replace("\n", "<text:line-break/>");
                var span = run.Bold && run.Italic ? "TBI" : run.Bold ? "TB" : run.Italic ? "TI" : run.Underline ? "TU" : null;
                if (span != null) text = $"<text:span text:style-name=\"{span}\">{text}</text:span>";
                if (!string.IsNullOrEmpty(run.Hyperlink)) text = $"<text:a xlink:type=\"simple\" xlink:href=\"{WebUtility.HtmlEncode(run.Hyperlink)}\">{text}</text:a>";
                sb.Append(text);
            }
            sb.Append("</").Append(tag).Append('>');
            if (p.ListItem) sb.Append("</text:list-item></text:list>");
        }
        #endregion
    }
}
