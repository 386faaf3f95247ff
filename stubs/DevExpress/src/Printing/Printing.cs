// Replacement for the DevExpress printing system, export options and printable links (not served):
// a link lays a document server's content out through the plain layout stand-in and exports the
// pages as images (System.Drawing).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DevExpress.XtraPrinting.Internal;

namespace DevExpress.XtraPrinting
{
    /// <summary>
    /// Only laying out a RichEditDocumentServer's document and exporting the pages as images is
    /// done here. The printing system holds just the laid-out pages and the page settings, unlike
    /// the DevExpress printing system, which builds and keeps a full printable document.
    /// </summary>
    public enum PdfACompatibility { None, PdfA1b, PdfA2b, PdfA3b }

    public class PdfExportOptions
    {
        public bool ConvertImagesToJpeg { get; set; }
        public PdfACompatibility PdfACompatibility { get; set; }
    }

    public enum ImageExportMode { SingleFile, SingleFilePageByPage, DifferentFiles }

    public class ImageExportOptions
    {
        public ImageExportOptions(ImageFormat format)
        {
            Format = format ?? ImageFormat.Png;
        }

        public ImageFormat Format { get; set; }
        public ImageExportMode ExportMode { get; set; } = ImageExportMode.SingleFile;
        public int Resolution { get; set; } = 96;
        public bool RetainBackgroundTransparency { get; set; }
        /// <summary>Pages to export, e.g. "1,3,5-12"; empty exports every page.</summary>
        public string PageRange { get; set; } = "";
    }

    /// <summary>Page margins in document units (1/300 inch); the int properties are hundredths of an inch.</summary>
    public class XtraPageSettings
    {
        public float LeftMarginF { get; set; } = 300;
        public float RightMarginF { get; set; } = 300;
        public float TopMarginF { get; set; } = 300;
        public float BottomMarginF { get; set; } = 300;

        public int LeftMargin { get => (int)Math.Round(LeftMarginF / 3f); set => LeftMarginF = value * 3f; }
        public int RightMargin { get => (int)Math.Round(RightMarginF / 3f); set => RightMarginF = value * 3f; }
        public int TopMargin { get => (int)Math.Round(TopMarginF / 3f); set => TopMarginF = value * 3f; }
        public int BottomMargin { get => (int)Math.Round(BottomMarginF / 3f); set => BottomMarginF = value * 3f; }

        internal LayoutMargins ToPoints()
        {
            return new LayoutMargins { Left = LeftMarginF * 72f / 300f, Right = RightMarginF * 72f / 300f, Top = TopMarginF * 72f / 300f, Bottom = BottomMarginF * 72f / 300f };
        }
    }

    public class PrintingSystem : IDisposable
    {
        public XtraPageSettings PageSettings { get; } = new XtraPageSettings();
        internal List<LayoutPage> Pages { get; set; } = new List<LayoutPage>();
        public int PageCount => Pages.Count;

        /// <summary>
        /// The body is empty, so disposing frees nothing here. The DevExpress printing system, by
        /// contrast, is a component whose disposal releases its document.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>Converts between resolutions: a value at fromDpi becomes the same length at toDpi.</summary>
    public static class GraphicsUnitConverter
    {
        public const float DocumentDpi = 300f;
        public const float PixelDpi = 96f;

        public static float Convert(float val, float fromDpi, float toDpi) => val * toDpi / fromDpi;

        public static float PixelToDoc(float val) => Convert(val, PixelDpi, DocumentDpi);
    }
}

namespace DevExpress.XtraPrintingLinks
{
    using DevExpress.Drawing.Printing;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraRichEdit;

    /// <summary>Prints or exports a component; here a RichEditDocumentServer.</summary>
    public class PrintableComponentLink : IDisposable
    {
        public PrintableComponentLink(PrintingSystem printingSystem)
        {
            PrintingSystem = printingSystem;
        }

        public PrintingSystem PrintingSystem { get; }
        public object Component { get; set; }
        public DXPaperKind PaperKind { get; set; } = DXPaperKind.A4;
        public bool Landscape { get; set; }

        public void CreateDocument()
        {
            // Only a RichEditDocumentServer is accepted here, and any other component throws. In
            // DevExpress, a link prints any component that implements its printable interface.
            if (!(Component is RichEditDocumentServer server))
                throw new InvalidOperationException("The link's component is not a document server");
            var size = DXPaperSizes.GetSizeInPoints(PaperKind);
            if (Landscape) size = new SizeF(size.Height, size.Width);
            PrintingSystem.Pages = DocumentLayout.Layout(server.Document, size, PrintingSystem.PageSettings.ToPoints());
        }

        /// <summary>DifferentFiles writes name1.ext, name2.ext…; the other modes write all pages one below another into one file.</summary>
        public void ExportToImage(string filePath, ImageExportOptions options)
        {
            var pages = SelectPages(PrintingSystem.Pages, options.PageRange);
            var transparent = options.RetainBackgroundTransparency && (options.Format.Equals(ImageFormat.Png) || options.Format.Equals(ImageFormat.Gif));
            if (options.ExportMode == ImageExportMode.DifferentFiles)
            {
                var folder = Path.GetDirectoryName(filePath) ?? "";
                var name = Path.GetFileNameWithoutExtension(filePath);
                var ext = Path.GetExtension(filePath);
                foreach (var page in pages)
                {
                    using (var bmp = DocumentLayout.ToBitmap(page.Value, options.Resolution, transparent))
                        bmp.Save(Path.Combine(folder, $"{name}{page.Key + 1}{ext}"), options.Format);
                }
                return;
            }
            var bitmaps = pages.Select(p => DocumentLayout.ToBitmap(p.Value, options.Resolution, transparent)).ToList();
            try
            {
                using (var all = new Bitmap(Math.Max(1, bitmaps.Max(b => b.Width)), Math.Max(1, bitmaps.Sum(b => b.Height))))
                {
                    all.SetResolution(options.Resolution, options.Resolution);
                    using (var g = Graphics.FromImage(all))
                    {
                        g.Clear(transparent ? Color.Transparent : Color.White);
                        int y = 0;
                        foreach (var b in bitmaps)
                        {
                            g.DrawImageUnscaled(b, 0, y);
                            y += b.Height;
                        }
                    }
                    all.Save(filePath, options.Format);
                }
            }
            finally
            {
                bitmaps.ForEach(b => b.Dispose());
            }
        }

        /// <summary>The pages a range such as "1,3,5-12" names, with their 0-based index.</summary>
        internal static List<KeyValuePair<int, T>> SelectPages<T>(List<T> pages, string range)
        {
            var selected = new SortedSet<int>();
            if (string.IsNullOrWhiteSpace(range))
            {
                for (int i = 0; i < pages.Count; i++) selected.Add(i);
            }
            else
            {
                foreach (var part in range.Split(','))
                {
                    var bounds = part.Split('-');
                    if (!int.TryParse(bounds[0].Trim(), out var from)) continue;
                    var to = from;
                    if (bounds.Length > 1 && !int.TryParse(bounds[1].Trim(), out to)) to = pages.Count;
                    for (int i = Math.Max(1, from); i <= Math.Min(to, pages.Count); i++) selected.Add(i - 1);
                }
            }
            return selected.Select(i => new KeyValuePair<int, T>(i, pages[i])).ToList();
        }

        public void Dispose()
        {
        }
    }
}

namespace DevExpress.Office.API.Internal
{
    /// <summary>The document model's unit: 1/300 inch.</summary>
    public class DocumentModelUnitDocumentConverter
    {
        public float FromInches(float inches) => inches * 300f;
    }

    public class MillimetersToModelUnitsConverter
    {
        private readonly DocumentModelUnitDocumentConverter _converter;

        public MillimetersToModelUnitsConverter(DocumentModelUnitDocumentConverter converter)
        {
            _converter = converter;
        }

        public float ToUnits(float millimeters) => _converter.FromInches(millimeters / 25.4f);
    }
}
