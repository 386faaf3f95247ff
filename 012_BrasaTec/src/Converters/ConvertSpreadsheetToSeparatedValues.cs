/*
 * Converts a spreadsheet file to CSV or a text-separated file and returns a process exit code. The
 * Workbook's cultures, delimiter and line endings are all set from the ConversionOperation before
 * the file is loaded, so the import options apply while it is read. After loading, either every
 * worksheet is saved to its own file, named from the output path, the sheet index and the cleaned
 * sheet name, or a single sheet is saved to the output path. Sheet selection errors are logged and
 * turned into ReturnCodes values.
 */
using System;
using System.IO;
using DevExpress.Spreadsheet;
using Serilog;
using BrasaTec;
using BrasaTec.Common.Extension;
using BrasaTec.Support;
using Extensions = BrasaTec.Common.Extension.Extensions;

namespace BrasaTec.Converters
{
    internal class ConvertSpreadsheetToSeparatedValues
    {
        public static int Convert(ConversionOperation operation)
        {
            Log.Debug(nameof(ConvertSpreadsheetToSeparatedValues) + "." + nameof(Convert));

            var docServer = new Workbook();

            string input = operation.Input;
            string output = operation.Output;
            FileType fileType = ExtensionConversionOperation.OutputType(operation);
            string sheetName = operation.SheetName;
            // Csv is the default, so an output type that is neither CSV nor TSV is still written
            // as CSV.
            DocumentFormat csvFormatToSave = DocumentFormat.Csv;

            if (fileType == FileType.CSV)
            {
                csvFormatToSave = DocumentFormat.Csv;
            }

            if (fileType == FileType.TSV)
            {
                // TSV output is saved with the workbook's Text format, which is driven by the Txt
                // export options set below.
                csvFormatToSave = DocumentFormat.Text;
            }

            // All cultures start from the current thread culture, and each block below overrides
            // only its own group. For example, OutputCulture "de-DE" alone changes the export
            // cultures, while the workbook and import cultures stay on the current culture.
            docServer.Options.Culture = System.Globalization.CultureInfo.CurrentCulture;
            docServer.Options.Export.Txt.Culture = System.Globalization.CultureInfo.CurrentCulture;
            docServer.Options.Export.Csv.Culture = System.Globalization.CultureInfo.CurrentCulture;

            if (!string.IsNullOrEmpty(operation.OutputCulture))
            {
                var outputCulture = new System.Globalization.CultureInfo(operation.OutputCulture);
                docServer.Options.Export.Txt.Culture = outputCulture;
                docServer.Options.Export.Csv.Culture = outputCulture;
            }

            if (!string.IsNullOrEmpty(operation.InputCulture))
            {
                var inputCulture = new System.Globalization.CultureInfo(operation.InputCulture);
                docServer.Options.Import.Txt.Culture = inputCulture;
                docServer.Options.Import.Csv.Culture = inputCulture;
            }

            if (!string.IsNullOrEmpty(operation.WorkbookCulture))
            {
                var doccCulture = new System.Globalization.CultureInfo(operation.WorkbookCulture);
                docServer.Options.Culture = doccCulture;
            }

            // A delimiter, when one is given, turns off import auto-detection and is used for both
            // reading and writing. For example, ';' makes a semicolon-separated input be read and
            // written with semicolons.
            var delimiterChar = ExtensionConversionOperation.GetDelimiterChar(operation);
            if (delimiterChar != null && delimiterChar.HasValue)
            {
                char delimiter = (char)delimiterChar;
                docServer.Options.Export.Csv.ValueSeparator = delimiter;
                docServer.Options.Export.Txt.ValueSeparator = delimiter;
                docServer.Options.Import.Csv.AutoDetectDelimiter = false;
                docServer.Options.Import.Txt.AutoDetectDelimiter = false;
                docServer.Options.Import.Csv.Delimiter = delimiter;
                docServer.Options.Import.Txt.Delimiter = delimiter;
            }

            // Input line endings follow operation.EOL, while output is always written with CrLf,
            // whatever the input used.
            docServer.Options.Import.Csv.NewlineType = operation.EOL.ToNewlineType();
            docServer.Options.Import.Txt.NewlineType = operation.EOL.ToNewlineType();
            docServer.Options.Export.Csv.NewlineType = DevExpress.XtraSpreadsheet.Import.NewlineType.CrLf;
            docServer.Options.Export.Txt.NewlineType = DevExpress.XtraSpreadsheet.Import.NewlineType.CrLf;

            using (var fs = new FileStream(input, FileMode.Open, FileAccess.Read))
            {
                // LoadDocument reports an unreadable file by returning false, and that result is
                // mapped to SpreadsheetLoadError.
                if (!docServer.LoadDocument(fs))
                {
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.SpreadsheetLoadError);
                }

                if (operation.AllSheets)
                {
                    for (int i = 0; i < docServer.Worksheets.Count; i++)
                    {
                        Worksheet sheet = docServer.Worksheets[i];
                        string sn = sheet.Name;

                        // Failing to select a sheet is logged and ends the run with an error, so
                        // no file holds another sheet's data under this sheet's name.
                        try
                        {
                            // The active worksheet and the export options' worksheet name are both
                            // set here so that the SaveDocument call below writes this sheet.
                            docServer.Worksheets.ActiveWorksheet = sheet;
                            if (!string.IsNullOrEmpty(sn))
                            {
                                docServer.Options.Export.Csv.Worksheet = sn;
                                docServer.Options.Export.Txt.Worksheet = sn;
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex.GetExceptionDetails());
                            return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
                        }

                        string cleanSheetName = SpreadsheetUtil.CleanSheetName(sn, '_');
                        // The index is zero-based. For example, output C:\out\data.csv with sheet
                        // index 0 and cleaned name X gives C:\out\data-0-X.csv. An empty cleaned
                        // name gives data-0.csv.
                        string fileName = string.Format("{0}-{1}{2}{3}",
                            Path.GetFileNameWithoutExtension(output),
                            i,
                            !string.IsNullOrEmpty(cleanSheetName) ? "-" + cleanSheetName : "",
                            Path.GetExtension(output));
                        string folder = Path.GetDirectoryName(output);

                        // FileMode.Create overwrites any existing file with the same name.
                        using (var outFileStream = new FileStream(Path.Combine(folder, fileName),
                            FileMode.Create, FileAccess.Write))
                        {
                            docServer.SaveDocument(outFileStream, csvFormatToSave);
                        }
                    }

                    // In all-sheets mode only the per-sheet files are written; nothing is saved at
                    // the output path itself.
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
                }

                // An unknown sheet name is logged and nothing is saved.
                try
                {
                    // With no sheet name, the sheet that was active when the workbook loaded is
                    // the one exported.
                    if (!string.IsNullOrEmpty(sheetName))
                    {
                        docServer.Options.Export.Csv.Worksheet = sheetName;
                        docServer.Options.Export.Txt.Worksheet = sheetName;
                        docServer.Worksheets.ActiveWorksheet = docServer.Worksheets[sheetName];
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex.GetExceptionDetails());
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.InvalidArgument);
                }

                // The single-sheet result goes straight to the output path, which is overwritten
                // if it exists.
                using (var outFileStream = new FileStream(output, FileMode.Create, FileAccess.Write))
                {
                    docServer.SaveDocument(outFileStream, csvFormatToSave);
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
                }
            }
        }
    }
}
