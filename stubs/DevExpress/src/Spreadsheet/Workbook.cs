// Replacement for the DevExpress spreadsheet workbook (not served): NPOI reads and writes XLSX and
// XLS, CSV/text is parsed and written here with the import/export options, HTML is written here, and
// PDF and printing go through the plain layout stand-in. Mail merge fills FIELD("Column") cells.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Internal;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraSpreadsheet.Export;
using DevExpress.XtraSpreadsheet.Import;
using NPOI.SS.UserModel;

namespace DevExpress.Spreadsheet
{
    public enum DocumentFormat { Undefined, Xlsx, Xls, Csv, Text, Xlsm, Xltx, Xltm, Xlt }

    public interface IWorkbook : IDisposable
    {
        WorksheetCollection Worksheets { get; }
        void SaveDocument(Stream stream, DocumentFormat format);
        void ExportToPdf(Stream stream);
        void ExportToPdf(Stream stream, PdfExportOptions options);
        void ExportToHtml(Stream stream, HtmlDocumentExporterOptions options);
    }

    public class Workbook : IWorkbook
    {
        private int _updates;

        public Workbook()
        {
            Worksheets.Add(new Worksheet(this, "Sheet1"));
        }

        public WorkbookOptions Options { get; } = new WorkbookOptions();
        public WorksheetCollection Worksheets { get; } = new WorksheetCollection();
        /// <summary>A DataTable, DataSet (its first table) or DataView for GenerateMailMergeDocuments.</summary>
        public object MailMergeDataSource { get; set; }

        /// <summary>
        /// This stub only counts the calls, and nothing is held back between BeginUpdate and
        /// EndUpdate, unlike DevExpress, where BeginUpdate locks the workbook against updates until
        /// EndUpdate.
        /// </summary>
        public void BeginUpdate() => _updates++;
        public void EndUpdate() => _updates = Math.Max(0, _updates - 1);

        #region Load
        public bool LoadDocument(string path)
        {
            var format = FormatFromExtension(path);
            using (var fs = File.OpenRead(path))
            {
                if (!Load(fs, format)) throw new InvalidDataException($"Can't load {path} as a workbook");
            }
            return true;
        }

        public bool LoadDocument(Stream stream) => Load(stream, DocumentFormat.Undefined);

        public bool LoadDocument(Stream stream, DocumentFormat format) => Load(stream, format);

        internal static DocumentFormat FormatFromExtension(string path)
        {
            switch ((Path.GetExtension(path) ?? "").ToLowerInvariant())
            {
                case ".xls": case ".xlt": return DocumentFormat.Xls;
                case ".csv": return DocumentFormat.Csv;
                case ".tsv": case ".txt": return DocumentFormat.Text;
                case ".xlsx": case ".xlsm": case ".xltx": case ".xltm": return DocumentFormat.Xlsx;
                default: return DocumentFormat.Undefined;
            }
        }

        private bool Load(Stream stream, DocumentFormat format)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            var data = ms.ToArray();
            if (format == DocumentFormat.Undefined)
            {
                format = data.Length > 2 && data[0] == 'P' && data[1] == 'K' ? DocumentFormat.Xlsx
                    : data.Length > 4 && data[0] == 0xD0 && data[1] == 0xCF ? DocumentFormat.Xls
                    : DocumentFormat.Csv;
            }
            try
            {
                if (format == DocumentFormat.Csv || format == DocumentFormat.Text)
                    LoadText(data, format == DocumentFormat.Csv ? Options.Import.Csv : Options.Import.Txt);
                else
                    LoadExcel(data);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void LoadExcel(byte[] data)
        {
            using (var npoi = WorkbookFactory.Create(new MemoryStream(data)))
            {
                var sheets = new List<Worksheet>();
                for (int i = 0; i < npoi.NumberOfSheets; i++)
                {
                    var source = npoi.GetSheetAt(i);
                    var sheet = new Worksheet(this, source.SheetName);
                    var rows = source.GetRowEnumerator();
                    while (rows.MoveNext())
                    {
                        var row = (IRow)rows.Current;
                        foreach (var cell in row.Cells)
                        {
                            var target = sheet.Cells[cell.RowIndex, cell.ColumnIndex];
                            var type = cell.CellType;
                            if (type == CellType.Formula)
                            {
                                target.Formula = cell.CellFormula;
                                type = cell.CachedFormulaResultType;
                            }
                            var data2 = sheet.GetData(cell.RowIndex, cell.ColumnIndex, true);
                            // A cell whose type or cached formula result is an error or blank gets
                            // no value here, unlike DevExpress, which also loads error values.
                            switch (type)
                            {
                                case CellType.Numeric: data2.Value = cell.NumericCellValue; break;
                                case CellType.String: data2.Value = cell.StringCellValue; break;
                                case CellType.Boolean: data2.Value = cell.BooleanCellValue; break;
                            }
                            var format = cell.CellStyle?.GetDataFormatString();
                            if (!string.IsNullOrEmpty(format) && format != "General") data2.NumberFormat = format;
                        }
                    }
                    for (int c = 0; c <= sheet.Columns.LastUsedIndex; c++)
                        if (source.GetColumnWidth(c) != source.DefaultColumnWidth * 256) sheet.ColumnWidths[c] = (int)(source.GetColumnWidth(c) / 256);
                    sheets.Add(sheet);
                }
                Worksheets.Clear();
                sheets.ForEach(Worksheets.Add);
                if (npoi.ActiveSheetIndex >= 0 && npoi.ActiveSheetIndex < sheets.Count) Worksheets.ActiveWorksheet = sheets[npoi.ActiveSheetIndex];
            }
        }

        private void LoadText(byte[] data, TextImportOptions options)
        {
            string text;
            using (var reader = new StreamReader(new MemoryStream(data), options.Encoding ?? Encoding.UTF8, true)) text = reader.ReadToEnd();
            var delimiter = options.Delimiter;
            if (options.AutoDetectDelimiter)
            {
                var firstLine = text.Split('\n')[0];
                delimiter = new[] { ',', ';', '\t', '|' }.OrderByDescending(d => firstLine.Count(ch => ch == d)).First();
            }
            var sheet = new Worksheet(this, "Sheet1");
            var culture = options.Culture ?? CultureInfo.CurrentCulture;
            int r = 0;
            foreach (var record in ParseRecords(text, delimiter, options.NewlineType))
            {
                for (int c = 0; c < record.Count; c++)
                {
                    if (record[c].Length == 0) continue;
                    var data2 = sheet.GetData(r, c, true);
                    DetectValue(record[c], options.ValueTypeDetectMode, culture, data2);
                }
                r++;
            }
            Worksheets.Clear();
            Worksheets.Add(sheet);
            Worksheets.ActiveWorksheet = sheet;
        }

        private static bool IsNewlineAt(string text, int i, NewlineType type, out int length)
        {
            length = 0;
            var ch = text[i];
            switch (type)
            {
                case NewlineType.CrLf: length = ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n' ? 2 : 0; break;
                case NewlineType.LfCr: length = ch == '\n' && i + 1 < text.Length && text[i + 1] == '\r' ? 2 : 0; break;
                case NewlineType.Lf: length = ch == '\n' ? 1 : 0; break;
                case NewlineType.Cr: length = ch == '\r' ? 1 : 0; break;
                case NewlineType.VerticalTab: length = ch == '\v' ? 1 : 0; break;
                case NewlineType.FormFeed: length = ch == '\f' ? 1 : 0; break;
                default:
                    if (ch == '\r') length = i + 1 < text.Length && text[i + 1] == '\n' ? 2 : 1;
                    else if (ch == '\n') length = 1;
                    break;
            }
            return length > 0;
        }

        /// <summary>RFC 4180 records: quoted fields may hold delimiters, doubled quotes and newlines.</summary>
        internal static IEnumerable<List<string>> ParseRecords(string text, char delimiter, NewlineType newline)
        {
            var record = new List<string>();
            var field = new StringBuilder();
            bool quoted = false, any = false;
            for (int i = 0; i < text.Length; i++)
            {
                var ch = text[i];
                if (quoted)
                {
                    if (ch == '"')
                    {
                        if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                        else quoted = false;
                    }
                    else field.Append(ch);
                    continue;
                }
                if (ch == '"' && field.Length == 0) { quoted = true; any = true; continue; }
                if (ch == delimiter) { record.Add(field.ToString()); field.Clear(); any = true; continue; }
                if (IsNewlineAt(text, i, newline, out var length))
                {
                    record.Add(field.ToString());
                    yield return record;
                    record = new List<string>();
                    field.Clear();
                    any = false;
                    i += length - 1;
                    continue;
                }
                field.Append(ch);
                any = true;
            }
            if (any || field.Length > 0)
            {
                record.Add(field.ToString());
                yield return record;
            }
        }

        private static readonly Regex LeadingZero = new Regex(@"^[+-]?0\d");

        /// <summary>Sets the cell's value from imported text as the detection mode allows.</summary>
        internal static void DetectValue(string text, CsvValueTypeDetectMode mode, CultureInfo culture, CellData data)
        {
            data.Value = text;
            if (mode == CsvValueTypeDetectMode.None || mode == CsvValueTypeDetectMode.DetectSpecialNumberFormats) return;
            var trimmed = text.Trim();
            var plain = NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowExponent;
            if (!LeadingZero.IsMatch(trimmed) && double.TryParse(trimmed, plain, culture, out var number))
            {
                data.Value = number;
                return;
            }
            if (trimmed.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || trimmed.Equals("FALSE", StringComparison.OrdinalIgnoreCase))
            {
                data.Value = trimmed.Equals("TRUE", StringComparison.OrdinalIgnoreCase);
                return;
            }
            if (mode == CsvValueTypeDetectMode.Simple) return;
            if (trimmed.Any(char.IsDigit) && (trimmed.Contains(culture.DateTimeFormat.DateSeparator) || trimmed.Contains("-"))
                && DateTime.TryParse(trimmed, culture, DateTimeStyles.AllowWhiteSpaces, out var date) && !double.TryParse(trimmed, NumberStyles.Any, culture, out _))
            {
                data.Value = date.ToOADate();
                data.NumberFormat = date.TimeOfDay == TimeSpan.Zero ? ToExcelDateFormat(culture.DateTimeFormat.ShortDatePattern)
                    : ToExcelDateFormat(culture.DateTimeFormat.ShortDatePattern + " " + culture.DateTimeFormat.ShortTimePattern);
                return;
            }
            if (mode != CsvValueTypeDetectMode.Advanced) return;
            var nf = culture.NumberFormat;
            if (trimmed.EndsWith("%") && double.TryParse(trimmed.TrimEnd('%'), NumberStyles.Number, culture, out var percent))
            {
                data.Value = percent / 100;
                data.NumberFormat = "0%";
                return;
            }
            var currency = trimmed.Contains(nf.CurrencySymbol);
            if (double.TryParse(trimmed, NumberStyles.Currency, culture, out number))
            {
                data.Value = number;
                var decimals = trimmed.Contains(nf.NumberDecimalSeparator) ? trimmed.Length - trimmed.LastIndexOf(nf.NumberDecimalSeparator, StringComparison.Ordinal) - 1 : 0;
                decimals = new string(trimmed.Reverse().TakeWhile(char.IsDigit).ToArray()).Length == decimals ? decimals : 0;
                var pattern = "#,##0" + (decimals > 0 ? "." + new string('0', decimals) : "");
                data.NumberFormat = currency ? "\"" + nf.CurrencySymbol + "\"" + pattern : pattern;
            }
        }

        private static string ToExcelDateFormat(string pattern) => pattern.Replace("M", "m").Replace("tt", "AM/PM");
        #endregion

        #region Save
        public void SaveDocument(string path, DocumentFormat format)
        {
            using (var fs = File.Create(path)) SaveDocument(fs, format);
        }

        public void SaveDocument(Stream stream, DocumentFormat format)
        {
            switch (format)
            {
                case DocumentFormat.Csv:
                    SaveText(stream, Options.Export.Csv);
                    break;
                case DocumentFormat.Text:
                    SaveText(stream, Options.Export.Txt);
                    break;
                case DocumentFormat.Xls:
                case DocumentFormat.Xlt:
                    SaveExcel(stream, new NPOI.HSSF.UserModel.HSSFWorkbook());
                    break;
                default:
                    SaveExcel(stream, new NPOI.XSSF.UserModel.XSSFWorkbook());
                    break;
            }
        }

        private void SaveExcel(Stream stream, NPOI.SS.UserModel.IWorkbook npoi)
        {
            var styles = new Dictionary<string, ICellStyle>();
            var dataFormat = npoi.CreateDataFormat();
            foreach (var sheet in Worksheets)
            {
                var target = npoi.CreateSheet(sheet.Name);
                foreach (var entry in sheet.AllCells().OrderBy(c => c.Key.Key).ThenBy(c => c.Key.Value))
                {
                    var data = entry.Value;
                    if (data.Value.IsEmpty) continue;
                    var row = target.GetRow(entry.Key.Key) ?? target.CreateRow(entry.Key.Key);
                    var cell = row.CreateCell(entry.Key.Value);
                    // Only the stored value is written and any formula is dropped, unlike
                    // DevExpress, which saves a cell's formula to the file.
                    if (data.Value.IsNumeric || data.Value.IsDateTime) cell.SetCellValue(data.Value.NumericValue);
                    else if (data.Value.IsBoolean) cell.SetCellValue(data.Value.BooleanValue);
                    else cell.SetCellValue(data.Value.TextValue ?? data.Value.ToString());
                    var format = data.NumberFormat;
                    if (string.IsNullOrEmpty(format) && data.Value.IsDateTime) format = "yyyy-mm-dd";
                    if (!string.IsNullOrEmpty(format))
                    {
                        if (!styles.TryGetValue(format, out var style))
                        {
                            style = npoi.CreateCellStyle();
                            style.DataFormat = dataFormat.GetFormat(format);
                            styles[format] = style;
                        }
                        cell.CellStyle = style;
                    }
                }
                foreach (var width in sheet.ColumnWidths) target.SetColumnWidth(width.Key, width.Value * 256);
                foreach (var height in sheet.RowHeights) (target.GetRow(height.Key) ?? target.CreateRow(height.Key)).HeightInPoints = height.Value;
            }
            var active = Worksheets.ActiveWorksheet;
            if (active != null) npoi.SetActiveSheet(active.Index);
            var ms = new MemoryStream();
            npoi.Write(ms);
            var bytes = ms.ToArray();
            stream.Write(bytes, 0, bytes.Length);
        }

        private Worksheet ExportSheet(TextExportOptions options)
        {
            return string.IsNullOrEmpty(options.Worksheet) ? Worksheets.ActiveWorksheet : Worksheets[options.Worksheet];
        }

        private void SaveText(Stream stream, TextExportOptions options)
        {
            var sheet = ExportSheet(options);
            var culture = options.Culture ?? CultureInfo.CurrentCulture;
            var newline = NewlineText(options.NewlineType);
            var sb = new StringBuilder();
            var range = sheet.GetDataRange();
            if (sheet.CellKeys().Any())
            {
                for (int r = 0; r <= range.BottomRowIndex; r++)
                {
                    var fields = new List<string>();
                    for (int c = 0; c <= range.RightColumnIndex; c++)
                    {
                        var cell = sheet.Cells[r, c];
                        var text = FormatValue(cell.Value, cell.NumberFormat, culture);
                        if (text.IndexOf(options.ValueSeparator) >= 0 || text.IndexOf('"') >= 0 || text.IndexOf('\n') >= 0 || text.IndexOf('\r') >= 0)
                            text = "\"" + text.Replace("\"", "\"\"") + "\"";
                        fields.Add(text);
                    }
                    sb.Append(string.Join(options.ValueSeparator.ToString(), fields)).Append(newline);
                }
            }
            var bytes = (options.Encoding ?? new UTF8Encoding(false)).GetBytes(sb.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string NewlineText(NewlineType type)
        {
            switch (type)
            {
                case NewlineType.Lf: return "\n";
                case NewlineType.Cr: return "\r";
                case NewlineType.LfCr: return "\n\r";
                case NewlineType.VerticalTab: return "\v";
                case NewlineType.FormFeed: return "\f";
                default: return "\r\n";
            }
        }

        /// <summary>A value as text, numbers and dates through their number format (NPOI's formatter).</summary>
        internal static string FormatValue(CellValue value, string numberFormat, CultureInfo culture)
        {
            if (value.IsEmpty) return "";
            if (value.IsText) return value.TextValue;
            if (value.IsBoolean) return value.BooleanValue ? "TRUE" : "FALSE";
            var number = value.NumericValue;
            if (string.IsNullOrEmpty(numberFormat) || numberFormat == "General")
            {
                if (value.IsDateTime) return value.DateTimeValue.ToString(culture.DateTimeFormat.ShortDatePattern, culture);
                return number.ToString("0.###############", culture);
            }
            try
            {
                return new DataFormatter(culture).FormatRawCellContents(number, 0, numberFormat);
            }
            catch
            {
                return number.ToString(culture);
            }
        }
        #endregion

        #region Export
        public void ExportToHtml(Stream stream, HtmlDocumentExporterOptions options)
        {
            // Only SheetIndex and Encoding are read, and every cell gets the same fixed inline
            // style, unlike DevExpress, which applies CssPropertiesExportType and the cells' own
            // formatting.
            var sheet = Worksheets[options.SheetIndex];
            var sb = new StringBuilder();
            sb.Append("<!DOCTYPE html>\r\n<html>\r\n<head>\r\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\r\n<title>")
              .Append(WebUtility.HtmlEncode(sheet.Name)).Append("</title>\r\n</head>\r\n<body>\r\n<table style=\"border-collapse:collapse;\">\r\n");
            if (sheet.CellKeys().Any())
            {
                var range = sheet.GetDataRange();
                for (int r = 0; r <= range.BottomRowIndex; r++)
                {
                    sb.Append("<tr>");
                    for (int c = 0; c <= range.RightColumnIndex; c++)
                    {
                        var cell = sheet.Cells[r, c];
                        var align = cell.Value.IsNumeric || cell.Value.IsDateTime ? "text-align:right;" : "";
                        sb.Append($"<td style=\"border:1px solid #d0d7e5;padding:2px;{align}\">")
                          .Append(WebUtility.HtmlEncode(FormatValue(cell.Value, cell.NumberFormat, Options.Culture)).Replace("\n", "<br />")).Append("</td>");
                    }
                    sb.Append("</tr>\r\n");
                }
            }
            sb.Append("</table>\r\n</body>\r\n</html>\r\n");
            var bytes = (options.Encoding ?? Encoding.UTF8).GetBytes(sb.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>The sheet's used cells as a document table, for PDF and printing.</summary>
        private Document SheetDocument(Worksheet sheet)
        {
            var document = new Document();
            var table = new DocTable();
            if (sheet.CellKeys().Any())
            {
                var range = sheet.GetDataRange();
                for (int r = 0; r <= range.BottomRowIndex; r++)
                {
                    var row = new List<List<DocParagraph>>();
                    for (int c = 0; c <= range.RightColumnIndex; c++)
                    {
                        var p = new DocParagraph();
                        var cell = sheet.Cells[r, c];
                        p.Runs.Add(new DocRun { Text = FormatValue(cell.Value, cell.NumberFormat, Options.Culture), FontSize = 10 });
                        row.Add(new List<DocParagraph> { p });
                    }
                    table.Rows.Add(row);
                }
            }
            document.SetBlocks(new DocBlock[] { table });
            return document;
        }

        private List<LayoutPage> LayoutPages(Worksheet sheet)
        {
            var document = SheetDocument(sheet);
            var columns = ((DocTable)document.Blocks[0]).Rows.Select(r => r.Count).DefaultIfEmpty(0).Max();
            var size = DevExpress.Drawing.Printing.DXPaperSizes.GetSizeInPoints(DevExpress.Drawing.Printing.DXPaperKind.A4);
            if (columns > 6) size = new System.Drawing.SizeF(size.Height, size.Width);
            return DocumentLayout.Layout(document, size, new LayoutMargins { Left = 36, Right = 36, Top = 54, Bottom = 54 });
        }

        public void ExportToPdf(Stream stream) => ExportToPdf(stream, null);

        /// <summary>
        /// The options are ignored here and only the active sheet is laid out as a plain table,
        /// unlike DevExpress, which applies the PDF export options.
        /// </summary>
        public void ExportToPdf(Stream stream, PdfExportOptions options)
        {
            DocumentLayout.WritePdf(LayoutPages(Worksheets.ActiveWorksheet), stream);
        }

        /// <summary>The named sheets, one after another.</summary>
        public void ExportToPdf(Stream stream, PdfExportOptions options, params string[] sheetNames)
        {
            DocumentLayout.WritePdf(sheetNames.SelectMany(name => LayoutPages(Worksheets[name])).ToList(), stream);
        }

        public void Print(System.Drawing.Printing.PrinterSettings printerSettings)
        {
            DocumentLayout.Print(LayoutPages(Worksheets.ActiveWorksheet), printerSettings);
        }
        #endregion

        /// <summary>Copies every sheet of the other workbook to the end of this one.</summary>
        public void Append(Workbook other)
        {
            foreach (var sheet in other.Worksheets.ToList()) Worksheets.Add(sheet.CopyTo(this));
        }

        private static readonly Regex FieldFormula = new Regex("^=?\\s*FIELD\\s*\\(\\s*\"([^\"]*)\"\\s*\\)\\s*$", RegexOptions.IgnoreCase);

        /// <summary>One workbook per data row, each FIELD("Column") cell holding that row's value.</summary>
        public IList<IWorkbook> GenerateMailMergeDocuments()
        {
            DataTable table;
            switch (MailMergeDataSource)
            {
                case DataTable t: table = t; break;
                case DataSet s: table = s.Tables.Count > 0 ? s.Tables[0] : null; break;
                case DataView v: table = v.ToTable(); break;
                default: table = null; break;
            }
            var result = new List<IWorkbook>();
            if (table == null) return result;
            foreach (DataRow row in table.Rows)
            {
                var merged = new Workbook();
                merged.Options.Culture = Options.Culture;
                merged.Worksheets.Clear();
                foreach (var sheet in Worksheets)
                {
                    var copy = sheet.CopyTo(merged);
                    foreach (var cell in copy.AllCells())
                    {
                        var match = cell.Value.Formula == null ? null : FieldFormula.Match(cell.Value.Formula);
                        if (match == null || !match.Success) continue;
                        var column = table.Columns.Cast<DataColumn>().FirstOrDefault(c => string.Equals(c.ColumnName, match.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
                        cell.Value.Value = column == null ? CellValue.Empty : CellValue.FromObject(row[column]);
                        cell.Value.Formula = null;
                    }
                    merged.Worksheets.Add(copy);
                    if (sheet == Worksheets.ActiveWorksheet) merged.Worksheets.ActiveWorksheet = copy;
                }
                result.Add(merged);
            }
            return result;
        }

        /// <summary>
        /// Nothing is released in this stub, unlike DevExpress, whose Workbook frees the resources
        /// of its document.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
