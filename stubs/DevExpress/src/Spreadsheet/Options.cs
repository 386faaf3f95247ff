// Replacement for the DevExpress spreadsheet import/export options (not served).
using System.Globalization;
using System.Text;

namespace DevExpress.XtraSpreadsheet.Import
{
    public enum NewlineType { CrLf, Lf, Cr, LfCr, AnyCrLf, Auto, DetectAutomatically, VerticalTab, FormFeed }

    /// <summary>How imported text is turned into values: Simple detects plain numbers and TRUE/FALSE, Default adds
    /// dates, Advanced adds grouped, bracketed, currency and percent numbers; DetectSpecialNumberFormats and None
    /// keep every value as text, for a caller that detects special number formats itself.</summary>
    public enum CsvValueTypeDetectMode { Default, Simple, Advanced, DetectSpecialNumberFormats, None }

    public class TextImportOptions
    {
        internal TextImportOptions(char delimiter)
        {
            Delimiter = delimiter;
        }

        public char Delimiter { get; set; }
        public bool AutoDetectDelimiter { get; set; }
        public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;
        public NewlineType NewlineType { get; set; } = NewlineType.AnyCrLf;
        public CsvValueTypeDetectMode ValueTypeDetectMode { get; set; } = CsvValueTypeDetectMode.Default;
        public Encoding Encoding { get; set; } = Encoding.UTF8;
    }

    public class WorkbookImportOptions
    {
        public TextImportOptions Csv { get; } = new TextImportOptions(',');
        public TextImportOptions Txt { get; } = new TextImportOptions('\t');
    }
}

namespace DevExpress.XtraSpreadsheet.Export
{
    using DevExpress.XtraSpreadsheet.Import;

    public class TextExportOptions
    {
        internal TextExportOptions(char separator)
        {
            ValueSeparator = separator;
        }

        public char ValueSeparator { get; set; }
        public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;
        public NewlineType NewlineType { get; set; } = NewlineType.CrLf;
        /// <summary>Name of the sheet to export; empty exports the active sheet.</summary>
        public string Worksheet { get; set; } = "";
        public Encoding Encoding { get; set; } = new UTF8Encoding(false);
    }

    public class WorkbookExportOptions
    {
        public TextExportOptions Csv { get; } = new TextExportOptions(',');
        public TextExportOptions Txt { get; } = new TextExportOptions('\t');
    }

    public class HtmlDocumentExporterOptions : DevExpress.Office.Export.HtmlExporterOptionsBase
    {
        public int SheetIndex { get; set; }
        public Html.CssPropertiesExportType CssPropertiesExportType { get; set; }
    }
}

namespace DevExpress.XtraSpreadsheet.Export.Html
{
    public enum CssPropertiesExportType { Style, Link, Inline }
}

namespace DevExpress.Spreadsheet
{
    using DevExpress.XtraSpreadsheet.Export;
    using DevExpress.XtraSpreadsheet.Import;

    public class WorkbookOptions
    {
        public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;
        public WorkbookImportOptions Import { get; } = new WorkbookImportOptions();
        public WorkbookExportOptions Export { get; } = new WorkbookExportOptions();
    }
}
