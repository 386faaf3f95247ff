// Replacement for the DevExpress Office services (not served): URI stream/provider services and
// office images, with only the members that SyteDor and DocEditor call.
using System;
using System.Collections.Generic;
using System.IO;

namespace DevExpress.Office
{
    /// <summary>Measurement unit of a document or editor.</summary>
    public enum DocumentUnit { Document, Inch, Millimeter, Centimeter, Point }
}

namespace DevExpress.Office.Drawing
{
    public enum OfficeImageFormat { None, Png, Jpeg, Gif, Bmp, Tiff, Emf, Wmf }
}

namespace DevExpress.Office.Utils
{
    using DevExpress.Office.Drawing;

    /// <summary>An image held by a document: its bytes, format and the URI it was loaded from.</summary>
    public class OfficeImage
    {
        public OfficeImage(byte[] bytes, string uri = null)
        {
            Bytes = bytes ?? new byte[0];
            Uri = uri;
        }

        public byte[] Bytes { get; }
        public string Uri { get; set; }

        /// <summary>
        /// This stub guesses the format from the first two bytes only, so it never gives Emf or Wmf
        /// and gives None for anything else it does not recognise, unlike DevExpress, whose office
        /// images can report Emf or Wmf for metafiles.
        /// </summary>
        public OfficeImageFormat RawFormat
        {
            get
            {
                var b = Bytes;
                if (b.Length > 3 && b[0] == 0x89 && b[1] == 0x50) return OfficeImageFormat.Png;
                if (b.Length > 2 && b[0] == 0xFF && b[1] == 0xD8) return OfficeImageFormat.Jpeg;
                if (b.Length > 2 && b[0] == 'G' && b[1] == 'I') return OfficeImageFormat.Gif;
                if (b.Length > 2 && b[0] == 'B' && b[1] == 'M') return OfficeImageFormat.Bmp;
                if (b.Length > 2 && (b[0] == 'I' || b[0] == 'M') && b[1] == b[0]) return OfficeImageFormat.Tiff;
                return OfficeImageFormat.None;
            }
        }

        public string ContentType
        {
            get
            {
                switch (RawFormat)
                {
                    case OfficeImageFormat.Jpeg: return "image/jpeg";
                    case OfficeImageFormat.Gif: return "image/gif";
                    case OfficeImageFormat.Bmp: return "image/bmp";
                    case OfficeImageFormat.Tiff: return "image/tiff";
                    default: return "image/png";
                }
            }
        }
    }
}

namespace DevExpress.Office.Export
{
    /// <summary>Shared options of the HTML exporters.</summary>
    public class HtmlExporterOptionsBase
    {
        public bool EmbedImages { get; set; }
        public System.Text.Encoding Encoding { get; set; } = System.Text.Encoding.UTF8;
    }
}

namespace DevExpress.Office.Services
{
    using DevExpress.Office.Utils;

    /// <summary>Supplies the stream behind a URI (an image of an INCLUDEPICTURE field).</summary>
    public interface IUriStreamProvider
    {
        Stream GetStream(string uri);
    }

    /// <summary>Resolves URIs through the registered providers, the last registered first.</summary>
    public interface IUriStreamService
    {
        void RegisterProvider(IUriStreamProvider provider);
        void UnregisterProvider(IUriStreamProvider provider);
        Stream GetStream(string uri);
    }

    /// <summary>Decides the URI written for an image or a style sheet when exporting HTML.</summary>
    public interface IUriProvider
    {
        string CreateImageUri(string rootUri, OfficeImage image, string relativeUri);
        string CreateCssUri(string rootUri, string styleText, string relativeUri);
    }

    public interface IUriProviderService
    {
        void RegisterProvider(IUriProvider provider);
        void UnregisterProvider(IUriProvider provider);
        string CreateImageUri(string rootUri, OfficeImage image, string relativeUri);
    }

    /// <summary>The services of one document server.</summary>
    public class UriServices : IUriStreamService, IUriProviderService
    {
        private readonly List<IUriStreamProvider> _streamProviders = new List<IUriStreamProvider>();
        private readonly List<IUriProvider> _uriProviders = new List<IUriProvider>();

        public void RegisterProvider(IUriStreamProvider provider) => _streamProviders.Insert(0, provider);
        public void UnregisterProvider(IUriStreamProvider provider) => _streamProviders.Remove(provider);
        public void RegisterProvider(IUriProvider provider) => _uriProviders.Insert(0, provider);
        public void UnregisterProvider(IUriProvider provider) => _uriProviders.Remove(provider);

        public Stream GetStream(string uri)
        {
            foreach (var provider in _streamProviders)
            {
                var stream = provider.GetStream(uri);
                if (stream != null) return stream;
            }
            // Local files and data URIs are read directly.
            if (uri != null && uri.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
            {
                var comma = uri.IndexOf(',');
                return comma < 0 ? null : new MemoryStream(Convert.FromBase64String(uri.Substring(comma + 1)));
            }
            if (!string.IsNullOrEmpty(uri) && uri.IndexOf("://", StringComparison.Ordinal) < 0 && File.Exists(uri))
                return File.OpenRead(uri);
            return null;
        }

        public string CreateImageUri(string rootUri, OfficeImage image, string relativeUri)
        {
            foreach (var provider in _uriProviders)
            {
                var uri = provider.CreateImageUri(rootUri, image, relativeUri);
                if (!string.IsNullOrEmpty(uri)) return uri;
            }
            return new Implementation.DataStringUriProvider().CreateImageUri(rootUri, image, relativeUri);
        }
    }
}

namespace DevExpress.Office.Services.Implementation
{
    using DevExpress.Office.Utils;

    /// <summary>Writes images inline as base64 data URIs.</summary>
    public class DataStringUriProvider : IUriProvider
    {
        public string CreateImageUri(string rootUri, OfficeImage image, string relativeUri)
        {
            return "data:" + image.ContentType + ";base64," + Convert.ToBase64String(image.Bytes);
        }

        public string CreateCssUri(string rootUri, string styleText, string relativeUri) => string.Empty;
    }
}

namespace DevExpress.Drawing.Printing
{
    /// <summary>Paper kinds, with the same names and values as System.Drawing.Printing.PaperKind.</summary>
    public enum DXPaperKind
    {
        /// <summary>
        /// Only some PaperKind values are declared in this stub, so numbers such as 19 or 21 to 26
        /// have no name here, whereas DevExpress declares every PaperKind member in DXPaperKind.
        /// </summary>
        Custom = 0, Letter = 1, LetterSmall = 2, Tabloid = 3, Ledger = 4, Legal = 5, Statement = 6, Executive = 7,
        A3 = 8, A4 = 9, A4Small = 10, A5 = 11, B4 = 12, B5 = 13, Folio = 14, Quarto = 15, Standard10x14 = 16,
        Standard11x17 = 17, Note = 18, Number10Envelope = 20, DLEnvelope = 27, C5Envelope = 28, A6 = 70
    }

    public static class DXPaperSizes
    {
        /// <summary>Page size in points (1/72 inch), portrait.</summary>
        public static System.Drawing.SizeF GetSizeInPoints(DXPaperKind kind)
        {
            switch (kind)
            {
                case DXPaperKind.Letter: case DXPaperKind.LetterSmall: case DXPaperKind.Note: return new System.Drawing.SizeF(612, 792);
                case DXPaperKind.Legal: return new System.Drawing.SizeF(612, 1008);
                case DXPaperKind.Tabloid: case DXPaperKind.Ledger: case DXPaperKind.Standard11x17: return new System.Drawing.SizeF(792, 1224);
                case DXPaperKind.Statement: return new System.Drawing.SizeF(396, 612);
                case DXPaperKind.Executive: return new System.Drawing.SizeF(522, 756);
                case DXPaperKind.A3: return new System.Drawing.SizeF(842, 1191);
                case DXPaperKind.A5: return new System.Drawing.SizeF(420, 595);
                case DXPaperKind.A6: return new System.Drawing.SizeF(298, 420);
                case DXPaperKind.B4: return new System.Drawing.SizeF(709, 1001);
                case DXPaperKind.B5: return new System.Drawing.SizeF(499, 709);
                default: return new System.Drawing.SizeF(595, 842);
            }
        }
    }
}
