/*
 * Mail-merges a spreadsheet template with XML merge data. MergeSpreadsheet does the work: it
 * writes into a stream supplied by the caller and returns an exit code. DoMerge passes a file
 * stream on Output together with the requested output type. DoMergeToDoc has the merged sheet
 * rendered as HTML into memory, then hands it to ConvertDocTo.ConvertStreamToFile to produce a
 * rich-edit format. Only the first merged workbook and its active sheet reach the HTML output.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using DevExpress.Office.Services.Implementation;
using DevExpress.Spreadsheet;
using DevExpress.XtraPrinting;
using DevExpress.XtraSpreadsheet.Export;
using Serilog;
using BrasaTec;
using BrasaTec.Common.Extension;
using BrasaTec.Data.Formats.Merge;
using BrasaTec.Data.Merge;
using BrasaTec.Support;
using Extensions = BrasaTec.Common.Extension.Extensions;

namespace BrasaTec.Converters
{
    public static class MergeSpreadsheetTo
    {
        public static int DoMerge(ConversionOperation operation)
        {
            Log.Debug(nameof(MergeSpreadsheetTo) + "." + nameof(DoMerge));

            var output = operation.Output;

            // The output file is created before the merge runs, so a failed merge still leaves
            // that file behind.
            using (var ms = File.Open(output, FileMode.Create))
            {
                int result = MergeSpreadsheet(operation, ExtensionConversionOperation.OutputType(operation), ms);
                // The raw values 0 and 10 are read here as success and unknown conversion for
                // logging only. Any other code is returned without a log line.
                if (result == 0)
                {
                    Log.Information($"{DateTime.Now:T} Done -> {output}");
                }

                if (result == 10)
                {
                    Log.Information($"{DateTime.Now:T} UnknownConversion-> {output}");
                }

                return result;
            }
        }

        public static int DoMergeToDoc(ConversionOperation operation)
        {
            Log.Debug(nameof(MergeSpreadsheetTo) + "." + nameof(DoMergeToDoc));

            var output = operation.Output;

            using (var ms = new MemoryStream())
            {
                // The merge always renders HTM here, whatever the requested output type, because
                // the rich-edit conversion below reads HTML.
                int result = MergeSpreadsheet(operation, FileType.HTM, ms);

                if (result == 10)
                {
                    Log.Information($"{DateTime.Now:T} UnknownConversion-> {output}");
                }

                if (result != 0)
                {
                    return result;
                }

                // The stream is rewound so the conversion reads the HTML from its start.
                ms.Position = 0;
                // An output type without a rich-edit format cannot be produced from the HTML, so
                // it ends as UnknownConversion.
                DevExpress.XtraRichEdit.DocumentFormat? formatToSave = ExtensionConversionOperation.OutputType(operation).DocFormat;
                if (formatToSave == null)
                {
                    Log.Information($"{DateTime.Now:T} UnknownConversion-> {output}");
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.UnknownConversion);
                }

                // The in-memory HTML is read as Html and written to Output in the target format.
                result = ConvertDocTo.ConvertStreamToFile(operation, ms, (DevExpress.XtraRichEdit.DocumentFormat) formatToSave,
                    DevExpress.XtraRichEdit.DocumentFormat.Html);
                if (result == 0)
                {
                    Log.Information($"{DateTime.Now:T} Done -> {output}");
                }

                return result;
            }
        }

        public static int MergeSpreadsheet(
            ConversionOperation operation, FileType outputType, Stream fileStream)
        {
            Log.Debug(nameof(MergeSpreadsheetTo) + "." + nameof(MergeSpreadsheet));

            var input = operation.Input;

            var dsMerge = new BrasaTecMergeXml(true);
            XmlDocument mergeData;
            string loadException;
            mergeData = operation.MergeData.LoadXmlFile(out loadException);
            // A null XML document or a LoadXml rejection both end with MergeDataLoadError before
            // the workbook is opened.
            if (mergeData == null || !dsMerge.LoadXml(mergeData))
            {
                Log.Information($"{DateTime.Now:T} Error loading merge data:{operation.MergeData}");
                if (!BrasaTec.Common.Extension.Extensions.IsNullOrEmpty(loadException))
                {
                    Log.Information($"{DateTime.Now:T} Error loadException:{loadException}");
                }

                return ReturnCodes.GetExitCode(ReturnCodeEnum.MergeDataLoadError);
            }

            // The value is null for output types that have no spreadsheet format. Such types can
            // still succeed through the PDF or HTML branches.
            DocumentFormat? saveFormat = Extensions.ToSpreadsheetDocumentFormat(outputType);

            using (var origServer = new Workbook())
            {
                try
                {
                    origServer.LoadDocument(input);
                }
                catch (Exception ex)
                {
                    Log.Information($"{DateTime.Now:T} Error loading:{ex.Message} -> {input}");
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
                }

                // Only the main table is attached as the data source. The pictures table only
                // counts toward deciding whether to merge.
                origServer.MailMergeDataSource = dsMerge.MyDataTable;

                try
                {
                    IWorkbook documentModelToExport;

                    //Do Merge
                    if (dsMerge.MyDataTable?.Rows.Count > 0 || dsMerge.MyDataTablePictures?.Rows.Count > 0)
                    {
                        // GenerateMailMergeDocuments returns a list of workbooks; an empty or
                        // missing list is treated as an error.
                        var docs = origServer.GenerateMailMergeDocuments();
                        if (docs == null || docs.Count <= 0)
                        {
                            Log.Information($"{DateTime.Now:T} No merged workbooks");
                            return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
                        }

                        documentModelToExport = docs[0]; //no iterating over different sheets
                    }
                    else
                    {
                        Log.Information($"{DateTime.Now:T} Warning No data to merge");
                        documentModelToExport = origServer;
                    }

                    //Output
                    if (outputType == FileType.PDF)
                    {
                        var pdfOptions = new PdfExportOptions
                        {
                            ConvertImagesToJpeg = true,
                            PdfACompatibility = PdfACompatibility.None,
                        };

                        documentModelToExport.ExportToPdf(fileStream, pdfOptions);
                        return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
                    }

                    // HTML export writes a single sheet: the one active in the workbook being
                    // exported.
                    int sheetToExport = documentModelToExport.Worksheets.ActiveWorksheet.Index;
                    var exporterOptions = new HtmlDocumentExporterOptions
                    {
                        SheetIndex = sheetToExport,
                        EmbedImages = true,
                        Encoding = Encoding.UTF8,
                        CssPropertiesExportType = DevExpress.XtraSpreadsheet.Export.Html.CssPropertiesExportType.Inline
                    };

                    // outputType and the operation's own output type can differ. From
                    // DoMergeToDoc, outputType is HTM, but the operation might ask for DOCX. In
                    // that case the email test on the operation's type fails, and the plain HTML
                    // export below is used.
                    if (outputType == FileType.EMAILHTM || outputType == FileType.CLIPBOARDHTM || (operation.Email && ExtensionConversionOperation.OutputType(operation) == FileType.HTM))
                    {
                        using (var ms = new MemoryStream()) // if we can keep in memory, lets try
                        {
                            documentModelToExport.ExportToHtml(ms, exporterOptions);
                            ms.Position = 0;
                            string output1 = ms.MemoryStreamToString();
                            // Disposing this writer also closes fileStream, the stream passed in
                            // by the caller.
                            using (var fs1 = new StreamWriter(fileStream, new UTF8Encoding()))
                            {
                                string outputstr = "";
                                if (outputType == FileType.EMAILHTM || (operation.Email && ExtensionConversionOperation.OutputType(operation) == FileType.HTM))
                                {
                                    int result = ConvertDocTo.ConvertToEmailHtmlString(output1, out outputstr, out var attachementsString);
                                    if (result != 0)
                                    {
                                        return result;
                                    }
                                    
                                    // The attachments text goes beside operation.Output with a
                                    // .txt extension, not into the supplied stream.
                                    var attachmentFileName = System.IO.Path.ChangeExtension(operation.Output, "txt");
                                    if (attachmentFileName == null)
                                    {
                                        Log.Information($@"{DateTime.Now:T} Output AttachmentFile == null");
                                        return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
                                    }
                                    using (var fs2 = new StreamWriter(attachmentFileName, false, new UTF8Encoding()))
                                    {
                                        fs2.Write(attachementsString);
                                    }
                                }

                                if (outputType == FileType.CLIPBOARDHTM)
                                {
                                    outputstr = CF_HTMLHelper.GetHtmlClipboardFormat(output1);
                                }

                                fs1.Write(outputstr);
                                Log.Information($"{DateTime.Now:T} Done-> {operation.Output}");
                                return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
                            }
                        }
                    }

                    // Plain HTML is streamed directly to fileStream, with images embedded and CSS
                    // inline.
                    if (outputType == FileType.HTM)
                    {
                        documentModelToExport.ExportToHtml(fileStream, exporterOptions);
                        return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
                    }

                    // All remaining spreadsheet formats are saved through SaveDocument.
                    if (saveFormat != null)
                    {
                        documentModelToExport.SaveDocument(fileStream, (DocumentFormat) saveFormat);
                        return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
                    }

                    // This is reached only when the output type has no PDF, HTML or spreadsheet
                    // route.
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.UnknownConversion);
                }
                catch (Exception ex)
                {
                    // Any exception thrown during the merge or the export is logged with its
                    // message and returned as Error.
                    Log.Information($"{DateTime.Now:T} Error:{ex.Message} -> {input}");
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
                }
            }
        }
    }
}
