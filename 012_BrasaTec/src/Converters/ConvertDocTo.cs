/*
 * Converts documents loaded into a DevExpress RichEditDocumentServer into PDF, HTML variants,
 * other rich-edit formats or Markdown, and reports the outcome as an exit code from ReturnCodes.
 * ConvertToFile opens the input as a stream and passes it to ConvertStreamToFile. That method
 * routes e-mail and clipboard HTML through an in-memory HTML export before writing. The e-mail
 * paths use ConvertToEmailHtmlString, which feeds that HTML to BrasaTecRichEditMail and returns a
 * body string and an attachment string; the attachment string is written next to the output with a
 * .txt extension. Load failures are caught, logged and turned into the Error code.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using ReverseMarkdown;
using Serilog;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Support;
using System;
using System.IO;
using System.Text;

namespace BrasaTec.Converters
{
    /// <summary>
    /// Holds no state: each method creates and disposes its own RichEditDocumentServer, so calls do
    /// not affect each other.
    /// </summary>
    internal static class ConvertDocTo
    {
        /// <summary>
        /// Loads inputFile, letting the library detect its format, and exports it as PDF with
        /// images converted to JPEG and no PDF/A compatibility. Only a failed load returns the
        /// Error code; exceptions from opening the output or exporting reach the caller.
        /// </summary>
        public static int PrintToPDF(string inputFile, string outputFile)
        {
            Log.Debug($"ConvertDocTo.PrintToPDF");
            using (var wordProcessor = new RichEditDocumentServer())
            {
                try
                {
                    // Load a document.
                    wordProcessor.LoadDocument(inputFile);
                }
                catch (Exception ee)
                {
                    wordProcessor.CreateNewDocument();
                    Log.Information($"{DateTime.Now:T} Error:{ee.Message} -> {inputFile}");
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
                }

                // Open a file stream for output.
                var fileStream = File.Open(outputFile, FileMode.Create);
                var ext1 = new PdfExportOptions { ConvertImagesToJpeg = true, PdfACompatibility = PdfACompatibility.None };
                wordProcessor.ExportToPdf(fileStream, ext1);
                fileStream.Close();
                Log.Information($"{DateTime.Now:T} Done-> {outputFile}");
                return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
            }
        }

        /// <summary>
        /// Loads inputFile through BrasaTecRichEditMail, removes any previous outputs, then writes
        /// the body and the attachment string as UTF-8 without a byte order mark. For example,
        /// out.htm also produces out.txt. The whole body is inside the try, so an exception from
        /// the constructor or from any write becomes the Error code.
        /// </summary>
        public static int ConvertToEmailHtml(string inputFile, string outputFile)
        {
            Log.Debug($"ConvertDocTo.ConvertToEmailHtml");
            try
            {
                using (var wordProcessor = new BrasaTecRichEditMail(inputFile))
                {
                    // Derives the attachment file from the output name so that both files sit side
                    // by side: mail.htm becomes mail.txt.
                    var outputAttachmentFile = Path.ChangeExtension(outputFile, "txt");
                    if (IoUtil.CheckExistsFile(outputFile))
                    {
                        IoUtil.DeleteFile(outputFile);
                    }

                    if (IoUtil.CheckExistsFile(outputAttachmentFile))
                    {
                        IoUtil.DeleteFile(outputAttachmentFile);
                    }
                    File.WriteAllBytes(outputFile, Encoding.UTF8.GetBytes(wordProcessor.HTMLBodyString));
                    File.WriteAllBytes(outputAttachmentFile, Encoding.UTF8.GetBytes(wordProcessor.HTMLAttachementsString));
                    Log.Information($"{DateTime.Now:T} Done-> {outputFile}");
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
                }
            }
            catch (Exception ee)
            {
                Log.Information($"{DateTime.Now:T} Error:{ee.Message} -> {inputFile}");
                return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
            }
        }
        /// <summary>
        /// Runs an HTML string through the same BrasaTecRichEditMail processing as
        /// ConvertToEmailHtml and returns the results in memory instead of in files. On the error
        /// path both out values stay as empty strings.
        /// </summary>
        public static int ConvertToEmailHtmlString(string html, out string outputHtml, out string outputAttachments)
        {
            Log.Debug($"ConvertDocTo.ConvertToEmailHtmlString");
            outputHtml = "";
            outputAttachments = "";
            try
            {
                // The HTML string is passed to BrasaTecRichEditMail as UTF-8 bytes, with the format
                // stated explicitly, because the reader cannot detect the format from a stream.
                using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(html)))
                using (var wordProcessor = new BrasaTecRichEditMail(ms, DocumentFormat.Html))
                {
                    outputHtml = wordProcessor.HTMLBodyString;
                    outputAttachments = wordProcessor.HTMLAttachementsString;
                    Log.Information($"{DateTime.Now:T} Done-> Email Html String");
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
                }
            }
            catch (Exception ee)
            {
                Log.Information($"{DateTime.Now:T} Error:{ee.Message}");
                return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
            }
        }

        /// <summary>
        /// Opening with FileShare.ReadWrite lets the input be read while another process has it
        /// open for writing. A failed open is logged against operation.Input and returns the Error
        /// code before any conversion starts.
        /// </summary>
        public static int ConvertToFile(ConversionOperation operation, DocumentFormat outputFormat)
        {
            Log.Debug($"ConvertDocTo.ConvertToFile");
            FileStream inputStream;
            try
            {
                inputStream = new FileStream(operation.Input, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
            catch (Exception e1)
            {
                Log.Information($"{DateTime.Now:T} Error:{e1.Message} -> {operation.Input}");
                return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
            }
            // The using disposes the input stream when ConvertStreamToFile returns, on every
            // return path it takes.
            using (inputStream)
            {
                return ConvertStreamToFile(operation, inputStream, outputFormat);
            }
        }
        /// <summary>
        /// When inputFormat is null, the library detects the format from the stream; otherwise the
        /// given format is forced. The export options are set after loading and before saving.
        /// EMAILHTM, CLIPBOARDHTM, and HTM with operation.Email set all take the in-memory HTML
        /// branch. Every other type is saved directly in outputFormat.
        /// </summary>
        public static int ConvertStreamToFile(ConversionOperation operation, Stream inputStream, DocumentFormat outputFormat, DocumentFormat? inputFormat = null)
        {
            Log.Debug($"ConvertDocTo.ConvertStreamToFile");
            var outputFile = operation.Output;
            using (var wordProcessor = new RichEditDocumentServer())
            {
                try
                {
                    if (inputFormat == null)
                    { wordProcessor.LoadDocument(inputStream); }
                    else
                    {
                        wordProcessor.LoadDocument(inputStream, (DocumentFormat)inputFormat);
                    }
                }
                catch (Exception e1)
                {
                    Log.Information($"{DateTime.Now:T} Error:{e1.Message} -> {operation.Input}");
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
                }
                // Each option affects only its own format: RTF is saved without the theme. HTML
                // and MHT embed images, use UTF-8 and write CSS inline, which keeps the exported
                // HTML self-contained for the e-mail and clipboard paths.
                wordProcessor.Options.Export.Rtf.ExportTheme = false;
                wordProcessor.Options.Export.Html.EmbedImages = true;
                wordProcessor.Options.Export.Html.Encoding = Encoding.UTF8;
                wordProcessor.Options.Export.Html.CssPropertiesExportType = DevExpress.XtraRichEdit.Export.Html.CssPropertiesExportType.Inline;
                wordProcessor.Options.Export.Mht.EmbedImages = true;
                wordProcessor.Options.Export.Mht.Encoding = Encoding.UTF8;
                wordProcessor.Options.Export.Mht.CssPropertiesExportType = DevExpress.XtraRichEdit.Export.Html.CssPropertiesExportType.Inline;
                // Creates the output folder first, because both branches below write to
                // outputFile.
                IoSupport.CreateFolderForPath(outputFile);
                // && binds tighter than ||, so this reads as EMAILHTM or CLIPBOARDHTM or (Email
                // and HTM).
                if (operation.OutputType() == FileType.EMAILHTM || operation.OutputType() == FileType.CLIPBOARDHTM || operation.Email && operation.OutputType() == FileType.HTM)
                {
                    using (var stream = new MemoryStream())
                    {
                        wordProcessor.SaveDocument(stream, DocumentFormat.Html);
                        stream.Position = 0;
                        var html = stream.MemoryStreamToString();

                        // The output file is created or truncated here, before its content is
                        // known. An early return below therefore leaves it empty. UTF8Encoding()
                        // with no arguments writes no byte order mark.
                        using (var sw = new StreamWriter(outputFile, false, new UTF8Encoding()))
                        {
                            var str = "";
                            if (operation.OutputType() == FileType.EMAILHTM || operation.Email && operation.OutputType() == FileType.HTM)
                            {
                                // Any nonzero code from the helper is returned to the caller
                                // unchanged.
                                var exitCode = ConvertToEmailHtmlString(html, out str, out var attachmentString);
                                if (exitCode != 0)
                                {
                                    return exitCode;
                                }
                                // The attachment file is named after operation.Output, for example
                                // report.htm gives report.txt. Path.ChangeExtension returns null
                                // only for a null path.
                                var outputAttachmentFile = Path.ChangeExtension(operation.Output, "txt");
                                if (outputAttachmentFile == null)
                                {
                                    Log.Information($"{DateTime.Now:T} Output AttachmentFile == null");
                                    return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
                                }
                                using (var sw1 = new StreamWriter(outputAttachmentFile, false, new UTF8Encoding()))
                                {
                                    sw1.Write(attachmentString);
                                }
                            }

                            // Output type is a single value, so this branch excludes the e-mail
                            // branch above. Clipboard output wraps the raw exported HTML, not the
                            // e-mail body.
                            if (operation.OutputType() == FileType.CLIPBOARDHTM)
                            {
                                str = CF_HTMLHelper.GetHtmlClipboardFormat(html);
                            }
                            sw.Write(str);
                            Log.Information($"{DateTime.Now:T} Done-> {outputFile}");
                            return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
                        }
                    }
                }
                // Save errors in this direct path are not caught and reach the caller.
                wordProcessor.SaveDocument(outputFile, outputFormat);
                Log.Information($"{DateTime.Now:T} Done-> {outputFile}");
                return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
            }
        }

        /// <summary>
        /// Loads the file, exports HTML to memory with embedded images and inline CSS, and decodes
        /// it as UTF-8. The HTML is then converted with ReverseMarkdown. An empty export returns
        /// the Error code with nothing written. The Github flag switches on GitHub-flavoured
        /// output. The Dokuwiki flag attaches MDConverterImg to the converter before conversion.
        /// </summary>
        public static int ConvertToMD(ConversionOperation operation, MarkdownType markdownType)
        {
            Log.Debug($"ConvertDocTo.ConvertToMD");
            var inputFile = operation.Input;
            var outputFile = operation.Output;
            string html;
            using (var richEditDocumentServer = new RichEditDocumentServer())
            {
                try
                {
                    richEditDocumentServer.LoadDocument(inputFile);
                }
                catch (Exception e1)
                {
                    Log.Information($"{DateTime.Now:T} Error:{e1.Message} -> {inputFile}");
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
                }
                richEditDocumentServer.Options.Export.Html.EmbedImages = true;
                richEditDocumentServer.Options.Export.Html.Encoding = Encoding.UTF8;
                richEditDocumentServer.Options.Export.Html.CssPropertiesExportType = DevExpress.XtraRichEdit.Export.Html.CssPropertiesExportType.Inline;
                using (MemoryStream stream = new MemoryStream())
                {
                    richEditDocumentServer.SaveDocument(stream, DocumentFormat.Html);
                    stream.Position = 0;
                    // ToArray copies the whole buffer no matter where Position points.
                    html = Encoding.UTF8.GetString(stream.ToArray());
                }
            }
            if(html.IsNullOrEmpty())
            {
                Log.Information($"{DateTime.Now:T} Done. No html content");
                return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
            }
            // HTML comments are dropped and tables without a header row use the library's default
            // handling.
            var config = new Config
            {
                UnknownTags = Config.UnknownTagsOption.Bypass,
                GithubFlavored = markdownType.HasFlag(MarkdownType.Github),
                RemoveComments = true,
                SmartHrefHandling = false,
                TableWithoutHeaderRowHandling = Config.TableWithoutHeaderRowHandlingOption.Default
            };
            var converter = new Converter(config);
            if (markdownType.HasFlag(MarkdownType.Dokuwiki))
            {
                // The instance is discarded, so any effect comes from its constructor working on
                // the converter passed to it.
                _ = new MDConverterImg(converter);
            }
            var markdownString = converter.Convert(html);
            // A StreamWriter with no encoding argument writes UTF-8 without a byte order mark;
            // errors while writing are not caught here.
            using (StreamWriter sw = new StreamWriter(outputFile, false))
            {
                sw.Write(markdownString);
            }
            Log.Information($"{DateTime.Now:T} Done-> {outputFile}");
            return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
        }
    }
}
