/*
 * Converts CSV or TSV text into an XLS or XLSX workbook with the DevExpress spreadsheet engine,
 * either for one input file (Convert) or for every .csv/.tsv file in a folder (ConvertMulti). Both
 * paths create a Workbook and call SetOptions before loading, so culture, delimiter and
 * value-detection settings shape the import. Each loaded sheet is then checked against the target
 * format's grid size by ExceedsLimits. Unless an auto-format flag is set, the source is read again
 * by CellValueFormatterX to retype text cells. Failures are logged and reported as ReturnCodes
 * exit codes, not as exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.Spreadsheet;
using DevExpress.XtraSpreadsheet.Import;
using Serilog;
using BrasaTec.Command;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Support;
using static BrasaTec.Common.Extension.Extensions;

namespace BrasaTec.Converters;

class ConvertSeparatedValuesToSpreadsheet
{
    public static int Convert(ConversionOperation operation)
    {
        Log.Debug("ConvertSeparatedValuesToSpreadsheet.Convert");
        var inputType = operation.InputType();
        var input = operation.Input;
        var output = operation.Output;
        var outputType = operation.OutputType();
        var sheetName = operation.SheetName;
        // Stays null for any input type other than CSV or TSV, so LoadDocument is then called
        // without a format and the library has to detect one.
        DocumentFormat? documentFormat = null;
        if (inputType == FileType.CSV)
            documentFormat = DocumentFormat.Csv;

        if (inputType == FileType.TSV)
            documentFormat = DocumentFormat.Text;

        // XLSX is the default, so any output type other than XLS produces an XLSX file.
        var outputFormat = DocumentFormat.Xlsx;
        if (outputType == FileType.XLS)
            outputFormat = DocumentFormat.Xls;

        if (outputType == FileType.XLSX)
            outputFormat = DocumentFormat.Xlsx;

        try
        {
            var workbook = new Workbook();
            // Must run before LoadDocument, because the import culture, delimiter and detection
            // mode all take effect while the text is parsed.
            SetOptions(operation, ref workbook);

            using (var fs = new FileStream(input, FileMode.Open, FileAccess.Read))
            {
                var loaded = documentFormat.HasValue
                    ? workbook.LoadDocument(fs, documentFormat.GetValueOrDefault())
                    : workbook.LoadDocument(fs);
                if (!loaded)
                {
                    Log.Error("Can't open the file as a workbook");
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
                }

                // Only the first worksheet is size-checked, renamed, formatted and fitted.
                var worksheet1 = workbook.Worksheets[0];
                // When a limit is hit, the code from ExceedsLimits becomes this method's result
                // and no output file is created.
                if (ExceedsLimits(outputFormat, worksheet1, out var code))
                    return code;

                // An empty name or one longer than 31 characters (Excel's sheet-name limit) falls
                // back to "Sheet1"; for example, a 40-character SheetName gives a sheet called
                // "Sheet1".
                worksheet1.Name = !string.IsNullOrEmpty(sheetName) && sheetName.Length <= 31
                    ? sheetName
                    : "Sheet1";
                // With none of the four flags set, the import used DetectSpecialNumberFormats (see
                // SetOptions), and the cells that stayed text are passed to CellValueFormatterX
                // here.
                if (!operation.PlainTextFormat &&
                    !operation.DefaultAutoFormat &&
                    !operation.SimpleAutoFormat &&
                    !operation.AdvancedAutoFormat)
                {
                    // The formatter gets its own read stream over the same input, separate from
                    // fs; both stay open until the method returns.
                    using var fsr = new FileStream(input, FileMode.Open, FileAccess.Read);
                    var formatter = new CellValueFormatterX(fsr, documentFormat, workbook, operation.LeadingZerosAsNumbers,
                        operation.DisableBracketsAsNegative);
                    // Formulas are calculated before the cells are inspected, so cell.Value holds
                    // computed results.
                    worksheet1.Calculate();
                    // The batch of cell changes is wrapped in BeginUpdate/EndUpdate, and the
                    // finally block ensures EndUpdate still runs if TrySetValue throws.
                    workbook.BeginUpdate();
                    try
                    {
                        var dataRange = worksheet1.GetDataRange();
                        for (var r = dataRange.TopRowIndex; r <= dataRange.BottomRowIndex; r++)
                        for (var c = dataRange.LeftColumnIndex; c <= dataRange.RightColumnIndex; c++)
                        {
                            var cell = worksheet1.Cells[r, c];
                            // Only non-empty text cells are offered to the formatter; values the
                            // import already typed as numbers or dates are left as they are.
                            if (cell.HasData && cell.Value.IsText) formatter.TrySetValue(cell);
                        }
                    }
                    finally
                    {
                        workbook.EndUpdate();
                    }
                }

                // Fits from column 0 through the last used column, so leading empty columns are
                // fitted too.
                if (operation.AutoFitColumns)
                    worksheet1.Columns.AutoFit(0, worksheet1.Columns.LastUsedIndex);

                if (operation.AutoFitRows) worksheet1.Rows.AutoFit(0, worksheet1.Rows.LastUsedIndex);
                // The output folder is created first, and FileMode.Create then overwrites any
                // existing file at that path.
                IoSupport.CreateFolderForPath(output);
                using var fso = new FileStream(output, FileMode.Create, FileAccess.Write);
                workbook.SaveDocument(fso, outputFormat);
                Log.Debug("Conversion complete");
                return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
            }
        }
        catch (Exception e)
        {
            // Any exception lands here and maps to the generic Error code, including a missing
            // input file or an invalid culture name raised from SetOptions.
            Log.Error(e.GetExceptionDetails());
        }

        return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
    }

    /// <summary>
    /// Loads each .csv/.tsv file in the input folder into its own workbook, names its sheet after
    /// the file, and then either merges all of them into one workbook (MultiSpreadsheet) or saves
    /// the last one.
    /// </summary>
    public static int ConvertMulti(ConversionOperation operation)
    {
        Log.Debug("ConvertSeparatedValuesToSpreadsheet.ConvertMulti");
        var output = operation.Output;
        var outputType = operation.OutputType();
        // Returns before any file work if Input is not a folder.
        if (!operation.InputIsFolder()) return ReturnCodes.GetExitCode(ReturnCodeEnum.InputNotFolder);

        var outputFormat = DocumentFormat.Xlsx;
        if (outputType == FileType.XLS)
            outputFormat = DocumentFormat.Xls;

        if (outputType == FileType.XLSX)
            outputFormat = DocumentFormat.Xlsx;

        try
        {
            // Takes only the folder's top-level files whose extension, compared with EqualsI, is
            // .tsv or .csv. With no matches the loop is skipped.
            var files = Directory.GetFiles(operation.Input).
                Where(file => file.GetExtension().EqualsI(".tsv") || file.GetExtension().EqualsI(".csv")).ToList();
            // Loaded only when a path is given and the file exists; a missing setup file is
            // skipped without a log entry.
            MultiSpreadsheetSetup? multiSpreadsheetSetup = null;
            
            if (!operation.MultiSpreadsheetSetupPath.IsNullOrEmpty())
            {
                if (IoUtil.CheckExistsFile(operation.MultiSpreadsheetSetupPath))
                    multiSpreadsheetSetup = new MultiSpreadsheetSetup().Load(operation.MultiSpreadsheetSetupPath);
            }

            // workbook0 collects the sheets of every file when MultiSpreadsheet is set. The
            // default sheet it starts with is removed at the end.
            var workbook0 = new Workbook();
            SetOptions(operation, ref workbook0);

            var multiWorkbook = new Workbook();
            Workbook? targetWorkbook;
            foreach (var file in files)
            {
                // The extension without its dot is mapped through DefaultFileTypes. An unknown one
                // becomes UNSET, leaving documentFormat null so the format is auto-detected.
                var extension = Path.GetExtension(file)?.Trim('.') ?? string.Empty;
                var inputType = DefaultFileTypes.Instance.GetInputFileType(extension) ?? FileType.UNSET;
                DocumentFormat? documentFormat = null;
                if (inputType == FileType.CSV)
                    documentFormat = DocumentFormat.Csv;

                if (inputType == FileType.TSV)
                    documentFormat = DocumentFormat.Text;


                // Each file gets a fresh workbook, so it loads into a clean sheet. SetOptions is
                // repeated because its settings belong to the new instance.
                multiWorkbook = new Workbook();
                SetOptions(operation, ref multiWorkbook);
                using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read))
                {
                    var loaded = documentFormat.HasValue
                        ? multiWorkbook.LoadDocument(fs, documentFormat.GetValueOrDefault())
                        : multiWorkbook.LoadDocument(fs);
                    if (!loaded)
                    {
                        Log.Error("Can't open the file as a workbook");
                        // One unreadable file stops the whole batch, and no output is written.
                        return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
                    }

                    var worksheet1 = multiWorkbook.Worksheets[0];
                    if (ExceedsLimits(outputFormat, worksheet1, out var code))
                        return code;

                    // Unlike Convert, a name that is too long is an error rather than a fallback:
                    // "quarterly_sales_report_north_region.csv" gives a 35-character name and
                    // returns SheetNameTooLong.
                    var sheetName = Path.GetFileNameWithoutExtension(file);
                    if (sheetName.Length > 31)
                        return ReturnCodes.GetExitCode(ReturnCodeEnum.SheetNameTooLong);

                    worksheet1.Name = sheetName;

                    if (!operation.PlainTextFormat &&
                        !operation.DefaultAutoFormat &&
                        !operation.SimpleAutoFormat &&
                        !operation.AdvancedAutoFormat)
                    {
                        using var fsr = new FileStream(file, FileMode.Open, FileAccess.Read);
                        var formatter = new CellValueFormatterX(fsr, documentFormat, multiWorkbook,
                            operation.LeadingZerosAsNumbers,
                            operation.DisableBracketsAsNegative);
                        worksheet1.Calculate();
                        multiWorkbook.BeginUpdate();
                        try
                        {
                            var dataRange = worksheet1.GetDataRange();
                            for (var r = dataRange.TopRowIndex; r <= dataRange.BottomRowIndex; r++)
                            for (var c = dataRange.LeftColumnIndex; c <= dataRange.RightColumnIndex; c++)
                            {
                                var cell = worksheet1.Cells[r, c];
                                if (cell.HasData && cell.Value.IsText) formatter.TrySetValue(cell);
                            }
                        }
                        finally
                        {
                            multiWorkbook.EndUpdate();
                        }
                    }

                    if (operation.AutoFitColumns)
                        worksheet1.Columns.AutoFit(0, worksheet1.Columns.LastUsedIndex);

                    if (operation.AutoFitRows) 
                        worksheet1.Rows.AutoFit(0, worksheet1.Rows.LastUsedIndex);

                    // Adds this file's sheets to workbook0 in the order of the files list.
                    if (operation.MultiSpreadsheet) 
                        workbook0.Append(multiWorkbook);
                }
            }
            // Without MultiSpreadsheet only the last file's workbook is written; the earlier ones
            // are dropped.
            targetWorkbook = multiWorkbook; 
            IoSupport.CreateFolderForPath(output);
            if (operation.MultiSpreadsheet)
            {
                // Drops the blank sheet workbook0 was created with, so the saved file holds only
                // the appended sheets.
                workbook0.Worksheets.RemoveAt(0);
                targetWorkbook = workbook0;
            }

            using var fso = new FileStream(output, FileMode.Create, FileAccess.Write);
            targetWorkbook.SaveDocument(fso, outputFormat);
            return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
        }
        catch (Exception e)
        {
            Log.Error(e.GetExceptionDetails());
        }

        return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
    }

    /// <summary>
    /// Checks the used range against each format's grid size: XLS at 65,536 rows and 256 columns,
    /// XLSX at 1,048,576 rows and 16,384 columns. The test is &gt;=, so a range of exactly 65,536
    /// rows bound for XLS reports XlsMaxRowsExceeded. Rows are tested before columns, so a sheet
    /// over both limits reports rows. returnCode is 0 when false, and callers ignore it in that
    /// case.
    /// </summary>
    private static bool ExceedsLimits(DocumentFormat outputFormat, Worksheet worksheet1, out int returnCode)
    {
        returnCode = 0;
        var usedRange = worksheet1.GetUsedRange();
        if (outputFormat == DocumentFormat.Xls)
        {
            if (usedRange.RowCount >= 65536)
            {
                returnCode = ReturnCodes.GetExitCode(ReturnCodeEnum.XlsMaxRowsExceeded);
                return true;
            }

            if (usedRange.ColumnCount >= 256)
            {
                returnCode = ReturnCodes.GetExitCode(ReturnCodeEnum.XlsMaxColumnsExceeded);
                return true;
            }
        }

        if (outputFormat == DocumentFormat.Xlsx)
        {
            if (usedRange.RowCount >= 1048576)
            {
                returnCode = ReturnCodes.GetExitCode(ReturnCodeEnum.XlsxMaxRowsExceeded);
                return true;
            }

            if (usedRange.ColumnCount >= 16384)
            {
                returnCode = ReturnCodes.GetExitCode(ReturnCodeEnum.XlsxMaxColumnsExceeded);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Applies defaults first and overrides second. The current culture is the baseline;
    /// InputCulture replaces it for import, OutputCulture sets only the export culture, and
    /// WorkbookCulture sets the workbook culture. An unknown culture name throws, and the caller's
    /// catch handles it.
    /// </summary>
    private static void SetOptions(ConversionOperation operation, ref Workbook workbook)
    {
        workbook.Options.Culture = System.Globalization.CultureInfo.CurrentCulture;

        workbook.Options.Import.Txt.Culture = System.Globalization.CultureInfo.CurrentCulture;
        workbook.Options.Import.Csv.Culture = System.Globalization.CultureInfo.CurrentCulture;
        if (!string.IsNullOrEmpty(operation.InputCulture))
        {
            var inputCulture = new System.Globalization.CultureInfo(operation.InputCulture);
            workbook.Options.Import.Txt.Culture = inputCulture;
            workbook.Options.Import.Csv.Culture = inputCulture;
        }

        if (!string.IsNullOrEmpty(operation.OutputCulture))
        {
            var outputCulture = new System.Globalization.CultureInfo(operation.OutputCulture);
            workbook.Options.Export.Txt.Culture = outputCulture;
            workbook.Options.Export.Csv.Culture = outputCulture;
        }

        if (!string.IsNullOrEmpty(operation.WorkbookCulture))
        {
            var workbookCulture = new System.Globalization.CultureInfo(operation.WorkbookCulture);
            workbook.Options.Culture = workbookCulture;
        }


        // When no delimiter is returned, the library's own import delimiter is kept.
        var delimiterChar = operation.GetDelimiterChar();
        if (delimiterChar.HasValue)
        {
            var value = delimiterChar.GetValueOrDefault();
            workbook.Options.Import.Txt.Delimiter = value;
            workbook.Options.Import.Csv.Delimiter = value;
        }

        // Line endings are detected from the input for both text and CSV import.
        workbook.Options.Import.Txt.NewlineType = NewlineType.DetectAutomatically;
        workbook.Options.Import.Csv.NewlineType = NewlineType.DetectAutomatically;

        if (!string.IsNullOrEmpty(operation.EOL)) Log.Information("EOL Not used");

        // DetectSpecialNumberFormats is the baseline for when no auto-format flag is set, which is
        // also the case in which the converters run CellValueFormatterX.
        workbook.Options.Import.Csv.ValueTypeDetectMode = CsvValueTypeDetectMode.DetectSpecialNumberFormats;
        workbook.Options.Import.Txt.ValueTypeDetectMode = CsvValueTypeDetectMode.DetectSpecialNumberFormats;
        // The checks run in sequence, so if several flags are set the last match wins: Advanced
        // over Simple over Default.
        if (operation.DefaultAutoFormat)
        {
            workbook.Options.Import.Txt.ValueTypeDetectMode = CsvValueTypeDetectMode.Default;
            workbook.Options.Import.Csv.ValueTypeDetectMode = CsvValueTypeDetectMode.Default;
        }

        if (operation.SimpleAutoFormat)
        {
            workbook.Options.Import.Txt.ValueTypeDetectMode = CsvValueTypeDetectMode.Simple;
            workbook.Options.Import.Csv.ValueTypeDetectMode = CsvValueTypeDetectMode.Simple;
        }

        if (operation.AdvancedAutoFormat)
        {
            workbook.Options.Import.Txt.ValueTypeDetectMode = CsvValueTypeDetectMode.Advanced;
            workbook.Options.Import.Csv.ValueTypeDetectMode = CsvValueTypeDetectMode.Advanced;
        }
    }
}
