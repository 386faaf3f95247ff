/*
 * Mail-merges a rich-text template (Input) with XML merge data and writes the result to Output in
 * the format chosen by the output type, returning an exit code. The merge data is loaded and
 * checked first, then the template. Next the picture stream provider and data source are attached,
 * the merge runs into a second server, and the result is exported. Export options are set only on
 * mergeServer, so when there is no data the template server is exported with its own defaults.
 * Output branches are tried in order: PDF, then email or clipboard HTML, then any other rich-edit
 * format, and finally UnknownConversion.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using DevExpress.Office.Export;
using DevExpress.Office.Services;
using DevExpress.XtraPrinting;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Export;
using DevExpress.XtraRichEdit.Export.Html;
using Serilog;
using BrasaTec;
using BrasaTec.Common.Extension;
using BrasaTec.Data.Formats.Merge;
using BrasaTec.Data.Merge;
using BrasaTec.Support;
using Extensions = BrasaTec.Common.Extension.Extensions;

namespace BrasaTec.Converters
{
    public static class MergeDocTo
    {
        public static int DoMerge(ConversionOperation operation)
        {
            Log.Debug(nameof(MergeDocTo) + "." + nameof(DoMerge));

            // origServer holds the template and its merge fields, and mergeServer receives the
            // merged document. The using statement disposes both on every return path.
            using (var origServer = new RichEditDocumentServer())
            using (var mergeServer = new RichEditDocumentServer())
            {
                var input = operation.Input;
                var output = operation.Output;
                FileType outputType = ExtensionConversionOperation.OutputType(operation);

                //RTF section.  Turn off all theme articles (IE Word-art). So not formatted unless component can be shared between input and output.
                mergeServer.Options.Export.Rtf.ExportTheme = false;
                //HTML 
                mergeServer.Options.Export.Html.EmbedImages = true;
                mergeServer.Options.Export.Html.Encoding = Encoding.UTF8;
                mergeServer.Options.Export.Html.CssPropertiesExportType = CssPropertiesExportType.Inline;
                //MHT
                mergeServer.Options.Export.Mht.EmbedImages = true;
                mergeServer.Options.Export.Mht.Encoding = Encoding.UTF8;
                mergeServer.Options.Export.Mht.CssPropertiesExportType = CssPropertiesExportType.Inline;

                var dsMerge = new BrasaTecMergeXml(false);
                XmlDocument mergeData;
                string loadException;
                mergeData = operation.MergeData.LoadXmlFile(out loadException);
                // A null XML document or a LoadXml rejection both end with MergeDataLoadError
                // before the template is opened. The load exception text is logged only when there
                // is some.
                if (mergeData == null || !dsMerge.LoadXml(mergeData))
                {
                    Log.Information($"{DateTime.Now:T} Error loading merge data:{operation.MergeData}");
                    if (!BrasaTec.Common.Extension.Extensions.IsNullOrEmpty(loadException))
                    {
                        Log.Information($"{DateTime.Now:T} Error loadException:{loadException}");
                    }
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.MergeDataLoadError);
                }

                // The value is null when the output type has no rich-edit format. It is checked
                // only after the PDF and HTML branches, so those types do not need one.
                DocumentFormat? formatToSave = Extensions.ToDocDocumentFormat(outputType);

                try
                {
                    origServer.LoadDocument(input);
                }
                catch (Exception ex)
                {
                    Log.Information("{0:T} Error loading:{1} -> {2}", DateTime.Now, ex.Message, input);
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
                }

                // The picture stream provider and the data source are attached before MailMerge
                // runs, so the merge can draw on both tables.
                origServer.GetService<IUriStreamService>().RegisterProvider(new BrasaTec.Data.Merge.ImageStreamProvider(
                            dsMerge.MyDataTablePictures));
                origServer.Options.MailMerge.DataSource = dsMerge.MyDataTable;

                try
                {
                    RichEditDocumentServer documentModelToExport;

                    //Do Merge
                    if (dsMerge.MyDataTable?.Rows.Count > 0 || dsMerge.MyDataTablePictures?.Rows.Count > 0)
                    {
                        // Gives mergeServer an empty document for MailMerge to fill.
                        mergeServer.CreateNewDocument(false);
                        origServer.MailMerge(mergeServer.Document);
                        documentModelToExport = mergeServer;
                    }
                    else
                    {
                        Log.Information($"{DateTime.Now:T} Warning No data to merge");
                        documentModelToExport = origServer;
                    }

                    //Output
                    if (outputType == FileType.PDF)
                    {
                        // The PDF export converts images to JPEG and uses no PDF/A conformance.
                        // FileMode.Create truncates any existing output.
                        using (var stream = File.Open(output, FileMode.Create))
                        {
                            var pdfOptions = new PdfExportOptions
                            {
                                ConvertImagesToJpeg = true,
                                PdfACompatibility = PdfACompatibility.None,
                            };

                            documentModelToExport.ExportToPdf(stream, pdfOptions);
                            stream.Close();
                            Log.Information($"{DateTime.Now:T} Done-> {output}");
                            return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
                        }
                    }

                    // These HTML outputs are first rendered to memory as a string, so they can be
                    // rewritten before anything is written to the output file.
                    if (outputType == FileType.EMAILHTM || outputType == FileType.CLIPBOARDHTM || (operation.Email && outputType == FileType.HTM)) //Html big data without using file streaming
                    {
                        using (var ms = new MemoryStream()) // if we can keep in memory, lets try
                        {
                            documentModelToExport.SaveDocument(ms, DocumentFormat.Html);
                            ms.Position = 0;
                            string output1 = ms.MemoryStreamToString();
                            // The StreamWriter creates or truncates the output file at once, so a
                            // later error return leaves that file empty.
                            using (var fs1 = new StreamWriter(output, false, new UTF8Encoding()))
                            {
                                // The outer condition guarantees that exactly one of the two
                                // branches below sets this value.
                                string outputstr = "";
                                if (outputType == FileType.EMAILHTM || (operation.Email && outputType == FileType.HTM))
                                {
                                    int result = ConvertDocTo.ConvertToEmailHtmlString(output1, out outputstr, out var attachementsString);
                                    if (result != 0)
                                    {
                                        return result;
                                    }
                                    
                                    // The attachments text goes beside the output with a .txt
                                    // extension. For example, C:\m\letter.htm produces
                                    // C:\m\letter.txt.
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
                                Log.Information($"{DateTime.Now:T} Done-> {output}");
                                return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
                            }
                        }
                    }

                    // This branch covers every remaining type that has a rich-edit format, written
                    // through SaveDocument.
                    if (formatToSave != null)
                    {
                        using (var fs = File.Open(output, FileMode.Create))
                        {
                            documentModelToExport.SaveDocument(fs, (DocumentFormat)formatToSave);
                            fs.Close();
                            Log.Information($"{DateTime.Now:T} Done-> {output}");
                            return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
                        }
                    }

                    Log.Information($"{DateTime.Now:T} UnknownConversion-> {output}");
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.UnknownConversion);
                }
                catch (Exception ex)
                {
                    Log.Information($"{DateTime.Now:T} Error:{ex.Message} -> {input}");
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
                }
            }
        }
    }
}
