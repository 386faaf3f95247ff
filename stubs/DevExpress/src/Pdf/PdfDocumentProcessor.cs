// Replacement for the DevExpress PDF document processor (not served): PdfPig reads the pages and
// their text, PDFsharp appends documents, and a plain stand-in renderer draws a page's text and
// images (from PdfPig) into a bitmap with System.Drawing for images, TIFF files and printing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;
using Pig = UglyToad.PdfPig;
using Sharp = PdfSharp.Pdf;

namespace DevExpress.Pdf
{
    public class PdfRectangle
    {
        public PdfRectangle(double left, double bottom, double right, double top)
        {
            Left = left;
            Bottom = bottom;
            Right = right;
            Top = top;
        }

        public double Left { get; }
        public double Bottom { get; }
        public double Right { get; }
        public double Top { get; }
        public double Width => Right - Left;
        public double Height => Top - Bottom;
    }

    public class PdfPage
    {
        public PdfRectangle MediaBox { get; internal set; }
    }

    public class PdfDocument
    {
        public IList<PdfPage> Pages { get; } = new List<PdfPage>();
    }

    public enum PdfPrintScaleMode { Fit, ActualSize, CustomScale }

    public class PdfPrinterSettings
    {
        public PdfPrinterSettings(PrinterSettings settings)
        {
            Settings = settings;
        }

        public PrinterSettings Settings { get; }
        public PdfPrintScaleMode ScaleMode { get; set; } = PdfPrintScaleMode.Fit;
        /// <summary>Percent-style factor used with CustomScale: 1.0 is 100%.</summary>
        public float Scale { get; set; } = 1f;
    }

    public class PdfDocumentProcessor : IDisposable
    {
        private byte[] _data;
        private string _outputPath;
        private Sharp.PdfDocument _output;

        public PdfDocument Document { get; private set; } = new PdfDocument();

        public void LoadDocument(string path) => LoadDocument(File.ReadAllBytes(path));

        public void LoadDocument(Stream stream)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            LoadDocument(ms.ToArray());
        }

        private void LoadDocument(byte[] data)
        {
            var document = new PdfDocument();
            using (var pdf = Pig.PdfDocument.Open(data))
            {
                foreach (var page in pdf.GetPages())
                {
                    var box = page.MediaBox.Bounds;
                    document.Pages.Add(new PdfPage { MediaBox = new PdfRectangle(box.Left, box.Bottom, box.Right, box.Top) });
                }
            }
            _data = data;
            Document = document;
        }

        /// <summary>The text of every page in reading order, pages separated by a line break.</summary>
        public string Text
        {
            get
            {
                var sb = new StringBuilder();
                using (var pdf = Pig.PdfDocument.Open(RequireData()))
                {
                    foreach (var page in pdf.GetPages())
                    {
                        if (sb.Length > 0) sb.Append("\r\n");
                        sb.Append(ContentOrderTextExtractor.GetText(page).Replace("\n", "\r\n"));
                    }
                }
                return sb.ToString();
            }
        }

        private byte[] RequireData() => _data ?? throw new InvalidOperationException("No document is loaded");

        /// <summary>Creates the output file at once; the appended documents are written into it on Dispose.</summary>
        public void CreateEmptyDocument(string path)
        {
            _outputPath = path;
            _output = new Sharp.PdfDocument();
            File.WriteAllBytes(path, new byte[0]);
        }

        public void AppendDocument(string path)
        {
            // This stub only appends into a document begun with CreateEmptyDocument and throws
            // otherwise, unlike DevExpress, which also appends pages to a document opened with
            // LoadDocument.
            if (_output == null) throw new InvalidOperationException("CreateEmptyDocument has not been called");
            using (var input = PdfSharp.Pdf.IO.PdfReader.Open(path, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
            {
                foreach (var page in input.Pages) _output.AddPage(page);
            }
        }

        /// <summary>Renders a 1-based page so that its longer side is largestEdgeLength pixels.</summary>
        public Bitmap CreateBitmap(int pageNumber, int largestEdgeLength)
        {
            using (var pdf = Pig.PdfDocument.Open(RequireData()))
            {
                var page = pdf.GetPage(pageNumber);
                var scale = largestEdgeLength / Math.Max(page.Width, page.Height);
                var bmp = new Bitmap(Math.Max(1, (int)Math.Round(page.Width * scale)), Math.Max(1, (int)Math.Round(page.Height * scale)));
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    DrawPage(page, g, (float)scale);
                }
                return bmp;
            }
        }

        /// <summary>Writes every page into one multi-page TIFF file (RGB, PackBits; written here because
        /// System.Drawing under Mono cannot add frames to a TIFF).</summary>
        public void CreateTiff(string path, int largestEdgeLength)
        {
            using (var fs = File.Create(path))
            using (var writer = new BinaryWriter(fs))
            {
                writer.Write(new byte[] { (byte)'I', (byte)'I', 42, 0 });
                long nextIfdPointer = fs.Position;
                writer.Write(0u);
                for (int i = 1; i <= Document.Pages.Count; i++)
                {
                    using (var bmp = CreateBitmap(i, largestEdgeLength))
                    {
                        var strip = PackBits(RgbBytes(bmp));
                        long stripOffset = fs.Position;
                        writer.Write(strip);
                        if ((fs.Position & 1) == 1) writer.Write((byte)0);
                        long bitsOffset = fs.Position;
                        writer.Write(new ushort[] { 8, 8, 8 }.SelectMany(BitConverter.GetBytes).ToArray());
                        long resolutionOffset = fs.Position;
                        writer.Write(96u); writer.Write(1u);
                        long ifd = fs.Position;
                        fs.Position = nextIfdPointer;
                        writer.Write((uint)ifd);
                        fs.Position = ifd;
                        var tags = new List<uint[]>
                        {
                            new uint[] { 256, 4, 1, (uint)bmp.Width }, new uint[] { 257, 4, 1, (uint)bmp.Height },
                            new uint[] { 258, 3, 3, (uint)bitsOffset }, new uint[] { 259, 3, 1, 32773 }, new uint[] { 262, 3, 1, 2 },
                            new uint[] { 273, 4, 1, (uint)stripOffset }, new uint[] { 277, 3, 1, 3 }, new uint[] { 278, 4, 1, (uint)bmp.Height },
                            new uint[] { 279, 4, 1, (uint)strip.Length }, new uint[] { 282, 5, 1, (uint)resolutionOffset },
                            new uint[] { 283, 5, 1, (uint)resolutionOffset }, new uint[] { 284, 3, 1, 1 }, new uint[] { 296, 3, 1, 2 }
                        };
                        writer.Write((ushort)tags.Count);
                        foreach (var tag in tags)
                        {
                            writer.Write((ushort)tag[0]);
                            writer.Write((ushort)tag[1]);
                            writer.Write(tag[2]);
                            if (tag[1] == 3 && tag[2] == 1) { writer.Write((ushort)tag[3]); writer.Write((ushort)0); }
                            else writer.Write(tag[3]);
                        }
                        nextIfdPointer = fs.Position;
                        writer.Write(0u);
                    }
                }
            }
        }

        private static byte[] RgbBytes(Bitmap bmp)
        {
            var data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            try
            {
                var rgb = new byte[bmp.Width * 3 * bmp.Height];
                var row = new byte[data.Stride];
                for (int y = 0; y < bmp.Height; y++)
                {
                    System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, data.Stride);
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        var o = (y * bmp.Width + x) * 3;
                        rgb[o] = row[x * 3 + 2];
                        rgb[o + 1] = row[x * 3 + 1];
                        rgb[o + 2] = row[x * 3];
                    }
                }
                return rgb;
            }
            finally
            {
                bmp.UnlockBits(data);
            }
        }

        /// <summary>TIFF PackBits run-length compression.</summary>
        private static byte[] PackBits(byte[] input)
        {
            var output = new MemoryStream();
            int i = 0;
            while (i < input.Length)
            {
                int run = 1;
                while (i + run < input.Length && run < 128 && input[i + run] == input[i]) run++;
                if (run > 1)
                {
                    output.WriteByte((byte)(257 - run));
                    output.WriteByte(input[i]);
                    i += run;
                    continue;
                }
                int start = i;
                int literal = 0;
                while (i < input.Length && literal < 128 && (i + 1 >= input.Length || input[i + 1] != input[i]))
                {
                    i++;
                    literal++;
                }
                if (literal == 0) { literal = 1; i++; }
                output.WriteByte((byte)(literal - 1));
                output.Write(input, start, literal);
            }
            return output.ToArray();
        }

        /// <summary>Draws a page's letters and images; the page's top-left is the graphics' origin and scale maps points to units.</summary>
        private static void DrawPage(Pig.Content.Page page, Graphics g, float scale)
        {
            // This stub draws only a page's images and letters, each letter in a generic
            // sans-serif font at its point size with bold or italic guessed from the font name, so
            // vector paths, fills and the document's own fonts are left out, unlike DevExpress,
            // which renders the whole page; CreateBitmap, CreateTiff and Print all go through this
            // drawing.
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            var height = page.Height;
            foreach (var image in page.GetImages())
            {
                byte[] bytes = null;
                if (image.TryGetPng(out var png)) bytes = png;
                else bytes = image.RawBytes.ToArray();
                try
                {
                    using (var ms = new MemoryStream(bytes))
                    using (var img = Image.FromStream(ms))
                    {
                        var b = image.Bounds;
                        g.DrawImage(img, (float)(b.Left * scale), (float)((height - b.Top) * scale), (float)(b.Width * scale), (float)(b.Height * scale));
                    }
                }
                catch
                {
                    // An image in a form System.Drawing cannot decode is left out.
                }
            }
            foreach (var letter in page.Letters)
            {
                var size = (float)Math.Max(1, letter.PointSize) * scale;
                var style = FontStyle.Regular;
                var name = letter.FontName ?? "";
                if (name.IndexOf("Bold", StringComparison.OrdinalIgnoreCase) >= 0) style |= FontStyle.Bold;
                if (name.IndexOf("Italic", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("Oblique", StringComparison.OrdinalIgnoreCase) >= 0) style |= FontStyle.Italic;
                using (var font = new Font(FontFamily.GenericSansSerif, size, style, GraphicsUnit.Pixel))
                {
                    var x = (float)(letter.StartBaseLine.X * scale);
                    var baseline = (float)((height - letter.StartBaseLine.Y) * scale);
                    var ascent = size * font.FontFamily.GetCellAscent(style) / font.FontFamily.GetEmHeight(style);
                    g.DrawString(letter.Value, font, Brushes.Black, x, baseline - ascent, StringFormat.GenericTypographic);
                }
            }
        }

        /// <summary>Prints every page (or the settings' page range) on the printer the settings name.</summary>
        public void Print(PdfPrinterSettings settings)
        {
            using (var pdf = Pig.PdfDocument.Open(RequireData()))
            {
                var pages = pdf.GetPages().ToList();
                var layoutPages = pages.Select(p => new DevExpress.XtraPrinting.Internal.LayoutPage { Width = (float)p.Width, Height = (float)p.Height }).ToList();
                DevExpress.XtraPrinting.Internal.DocumentLayout.Print(layoutPages, settings.Settings, (g, index) =>
                {
                    var page = pages[index];
                    g.PageUnit = GraphicsUnit.Point;
                    float scale = 1f;
                    if (settings.ScaleMode == PdfPrintScaleMode.CustomScale) scale = settings.Scale > 0 ? settings.Scale : 1f;
                    else if (settings.ScaleMode == PdfPrintScaleMode.Fit)
                    {
                        var area = g.VisibleClipBounds;
                        scale = (float)Math.Min(area.Width / page.Width, area.Height / page.Height);
                        if (scale <= 0 || float.IsNaN(scale) || float.IsInfinity(scale)) scale = 1f;
                    }
                    DrawPage(page, g, scale);
                });
            }
        }

        public void Dispose()
        {
            if (_output != null && _output.PageCount > 0) _output.Save(_outputPath);
            _output?.Dispose();
            _output = null;
        }
    }
}
