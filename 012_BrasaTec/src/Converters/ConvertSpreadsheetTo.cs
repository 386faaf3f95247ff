/*
 * Exports an existing spreadsheet to PDF, HTML or a word-processing format (RTF, DOCX, DOC, TXT)
 * with the DevExpress engines. PrintToPDF and Convert both load the input under the workbook
 * culture and, when SheetName is given, make that sheet active before exporting. Convert can also
 * write each sheet to its own numbered file when AllSheets is set. Word-processing targets go
 * through ConvertToHtmlToDoc, which renders one sheet to HTML in memory and reloads it into a
 * RichEditDocumentServer to save in the requested format. Results are ReturnCodes exit codes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using DevExpress.Spreadsheet;
using DevExpress.XtraPrinting;
using DevExpress.XtraRichEdit;
using DevExpress.XtraSpreadsheet.Export;
using DevExpress.XtraSpreadsheet.Export.Html;
using Serilog;
using BrasaTec.Common.Extension;
using BrasaTec.Support;
using static BrasaTec.Common.Extension.Extensions;

namespace BrasaTec.Converters;

public class ConvertSpreadsheetTo
{
    /// <summary>
    /// Writes the whole workbook, or only the named sheet, to PDF with images converted to JPEG and
    /// no PDF/A compliance.
    /// </summary>
    public static int PrintToPDF(ConversionOperation operation)
    {
        Log.Debug("ConvertSpreadsheetTo.PrintToPDF");

        try
        {
            var workbook = new Workbook();
            var input = operation.Input;
            var output = operation.Output;
            var outputType = operation.OutputType();
            var sheetName = operation.SheetName;
            workbook.Options.Culture = CultureInfo.CurrentCulture;

            if (!string.IsNullOrEmpty(operation.WorkbookCulture))
            {
                var workbookCulture = new CultureInfo(operation.WorkbookCulture);
                workbook.Options.Culture = workbookCulture;
            }


            using var fs = new FileStream(input, FileMode.Open, FileAccess.Read);
            // A load failure returns SpreadsheetLoadError rather than the generic Error code.
            if (!workbook.LoadDocument(fs))
                return ReturnCodes.GetExitCode(ReturnCodeEnum.SpreadsheetLoadError);

            // An unknown sheet name is logged and nothing is exported.
            try
            {
                if (!string.IsNullOrEmpty(sheetName))
                    workbook.Worksheets.ActiveWorksheet = workbook.Worksheets[sheetName];
            }
            catch (Exception ex)
            {
                Log.Error(ex.GetExceptionDetails());
                return ReturnCodes.GetExitCode(ReturnCodeEnum.InvalidArgument);
            }


            // The output file is created or truncated only after the sheet name has been
            // validated.
            var fs2 = File.Open(output, FileMode.Create);
            var options = new PdfExportOptions
            {
                ConvertImagesToJpeg = true,
                PdfACompatibility = PdfACompatibility.None
            };
            // Without a sheet name, the overload without a sheet argument is used; otherwise the
            // export is limited to the active sheet by its name.
            if (string.IsNullOrEmpty(sheetName))
                workbook.ExportToPdf(fs2, options);
            else
                workbook.ExportToPdf(fs2, options, workbook.Worksheets.ActiveWorksheet.Name);
            fs2.Close();

            // Logs the time of day and the output path.
            Log.Information($"{DateTime.Now:T} Done-> {output}");


            return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
        }
        catch (Exception e)
        {
            Log.Error(e.GetExceptionDetails());
        }

        return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
    }

    /// <summary>
    /// Dispatches on output type: HTM and PDF are exported directly, word-processing types go
    /// through HTML, and any other type returns UnknownConversion.
    /// </summary>
    public static int Convert(ConversionOperation operation)
    {
        Log.Debug("ConvertSpreadsheetTo.Convert");
        try
        {
            var workbook = new Workbook();
            var input = operation.Input;
            var output = operation.Output;
            var outputType = operation.OutputType();
            var sheetName = operation.SheetName;
            workbook.Options.Culture = CultureInfo.CurrentCulture;
            if (!string.IsNullOrEmpty(operation.WorkbookCulture))
            {
                var workbookCulture = new CultureInfo(operation.WorkbookCulture);
                workbook.Options.Culture = workbookCulture;
            }

            using var fs = new FileStream(input, FileMode.Open, FileAccess.Read);
            if (!workbook.LoadDocument(fs))
                return ReturnCodes.GetExitCode(ReturnCodeEnum.SpreadsheetLoadError);

            // In AllSheets mode, SheetName is ignored and each sheet is written to its own file.
            if (operation.AllSheets)
            {
                for (var i = 0; i < workbook.Worksheets.Count; i++)
                {
                    var worksheet = workbook.Worksheets[i];
                    var worksheetName = worksheet.Name;

                    try
                    {
                        // PDF selects the sheet by name when exporting, while HTML selects it
                        // through SheetIndex instead.
                        workbook.Worksheets.ActiveWorksheet = worksheet;
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex.GetExceptionDetails());
                    }

                    var cleanedSheetName = SpreadsheetUtil.CleanSheetName(worksheetName, '_');
                    // Adds the sheet index and the cleaned name to the base name. For output
                    // "out/report.pdf", sheet 2 with cleaned name "Totals" gives
                    // "report-2-Totals.pdf". An empty cleaned name drops the suffix, giving
                    // "report-2.pdf".
                    var outputName = $"{Path.GetFileNameWithoutExtension(output)}-{i}{(!string.IsNullOrEmpty(cleanedSheetName) ? "-" + cleanedSheetName : "")}{Path.GetExtension(output)}";
                    // If output has no folder part, GetDirectoryName returns an empty string and
                    // the file goes to the working directory.
                    var sheetOutput = Path.Combine(Path.GetDirectoryName(output)!, outputName);

                    if (outputType == FileType.RTF ||
                        outputType == FileType.DOCX ||
                        outputType == FileType.DOC ||
                        outputType == FileType.TXT)
                    {
                        var result = ConvertToHtmlToDoc(operation, workbook, sheetOutput, i);
                        // Only a result of 0 moves on to the next sheet. Any other code ends the
                        // loop and is returned.
                        if (result == 0) continue;
                        return result;
                    }
                    // Declared inside the loop body, so each sheet's stream is disposed at the end
                    // of its iteration.
                    using var fs2 = new FileStream(sheetOutput, FileMode.Create, FileAccess.Write);
                    if (outputType == FileType.HTM)
                    {
                        var options = new HtmlDocumentExporterOptions
                        {
                            SheetIndex = i,
                            EmbedImages = true,
                            Encoding = Encoding.UTF8,
                            CssPropertiesExportType = CssPropertiesExportType.Inline
                        };
                        workbook.ExportToHtml(fs2, options);
                        continue;
                    }

                    if (outputType == FileType.PDF)
                    {
                        workbook.ExportToPdf(fs2, new PdfExportOptions(), worksheetName);
                        continue;
                    }

                    // Any output type other than the word-processing types, HTM and PDF stops at
                    // the first sheet.
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.UnknownConversion);
                }

                // A workbook with no sheets also reaches this point and reports success.
                return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
            }

            try
            {
                if (!string.IsNullOrEmpty(sheetName))
                    workbook.Worksheets.ActiveWorksheet = workbook.Worksheets[sheetName];
            }
            catch (Exception ex)
            {
                Log.Error(ex.GetExceptionDetails());
                return ReturnCodes.GetExitCode(ReturnCodeEnum.InvalidArgument);
            }

            // A word-processing export uses the active sheet's index, which is either the named
            // sheet or whichever sheet was active after loading.
            if (operation.OutputType() == FileType.RTF ||
                operation.OutputType() == FileType.DOCX ||
                operation.OutputType() == FileType.DOC ||
                operation.OutputType() == FileType.TXT)
                return ConvertToHtmlToDoc(operation, workbook, output, workbook.Worksheets.ActiveWorksheet.Index);

            // Checked before the FileStream is opened, so an unsupported type leaves no output
            // file behind.
            if (outputType != FileType.HTM && outputType != FileType.PDF)
                return ReturnCodes.GetExitCode(ReturnCodeEnum.UnknownConversion);
            using (var fs2 = new FileStream(output, FileMode.Create, FileAccess.Write))
            {
                if (outputType == FileType.HTM)
                {
                    // HTML always covers only the active sheet, selected by index.
                    var options = new HtmlDocumentExporterOptions
                    {
                        SheetIndex = workbook.Worksheets.ActiveWorksheet.Index,
                        EmbedImages = true,
                        Encoding = Encoding.UTF8,
                        CssPropertiesExportType = CssPropertiesExportType.Inline
                    };
                    workbook.ExportToHtml(fs2, options);
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
                }

                if (outputType == FileType.PDF)
                {
                    // Without a sheet name, PDF uses the default-options overload.
                    if (string.IsNullOrEmpty(sheetName))
                        workbook.ExportToPdf(fs2);
                    else
                        workbook.ExportToPdf(fs2, new PdfExportOptions(), workbook.Worksheets.ActiveWorksheet.Name);
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
                }
            }

            return ReturnCodes.GetExitCode(ReturnCodeEnum.SpreadsheetLoadError);

        }
        catch (Exception e)
        {
            Log.Error(e.GetExceptionDetails());
        }

        return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
    }

    /// <summary>
    /// Renders the sheet at index to HTML in memory, loads that HTML into a rich-text document, and
    /// saves it in the word-processing format matching the operation's output type.
    /// </summary>
    private static int ConvertToHtmlToDoc(ConversionOperation operation, Workbook workbook, string outputFilePath, int index)
    {
        Log.Debug("ConvertSpreadsheetTo.ConvertToHtmlToDoc");
        using var intermediateStream = new MemoryStream();
        var options = new HtmlDocumentExporterOptions
        {
            SheetIndex = index,
            EmbedImages = true,
            Encoding = Encoding.UTF8,
            CssPropertiesExportType = CssPropertiesExportType.Inline
        };

        workbook.ExportToHtml(intermediateStream, options);

        // Rewinds the stream after the export, so LoadDocument reads from the start rather than
        // from the end.
        intermediateStream.Position = 0;

        using var intermediateDoc = new RichEditDocumentServer();
        try
        {
            // No format is passed, so the rich-text engine detects the HTML. A load failure is
            // logged with its message only and returns Error.
            intermediateDoc.LoadDocument(intermediateStream);
        }
        catch (Exception ex)
        {
            Log.Error($"{DateTime.Now:T} Error:{ex.Message} on HTML intermediate");
            return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
        }

        // Keeps the document theme out of RTF output.
        intermediateDoc.Options.Export.Rtf.ExportTheme = false;
        intermediateDoc.Options.Export.Html.EmbedImages = true;
        intermediateDoc.Options.Export.Html.Encoding = Encoding.UTF8;
        intermediateDoc.Options.Export.Html.CssPropertiesExportType = DevExpress.XtraRichEdit.Export.Html.CssPropertiesExportType.Inline;
        // OpenXml (DOCX) is the default; RTF, DOC and TXT switch to Rtf, Doc and PlainText.
        var documentFormat = DevExpress.XtraRichEdit.DocumentFormat.OpenXml;
        if (operation.OutputType() == FileType.RTF)
            documentFormat = DevExpress.XtraRichEdit.DocumentFormat.Rtf;
        if (operation.OutputType() == FileType.DOCX)
            documentFormat = DevExpress.XtraRichEdit.DocumentFormat.OpenXml;
        if (operation.OutputType() == FileType.DOC)
            documentFormat = DevExpress.XtraRichEdit.DocumentFormat.Doc;
        if (operation.OutputType() == FileType.TXT)
            documentFormat = DevExpress.XtraRichEdit.DocumentFormat.PlainText;
        // Saved by path, which creates or overwrites the file at outputFilePath.
        intermediateDoc.SaveDocument(outputFilePath, documentFormat);

        return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
    }
}
