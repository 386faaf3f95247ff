/*
 * Converts a PDF file with PdfDocumentProcessor into one of three results: a text file, a TIFF, or
 * one image file per page. Each method catches every exception without logging it and returns the
 * Error exit code; otherwise it returns Success.
 */
using System;
using System.Diagnostics;
using System.IO;
using DevExpress.Pdf;
using Serilog;

namespace BrasaTec.Converters
{
    using Common.Extension;
    using System.Drawing.Imaging;

    public class PDFto
    {
        public static int ConvertPDFToText(string inputFile, string outputFile)
        {
            try
            {
                using (var dpp = new PdfDocumentProcessor())
                {
                    dpp.LoadDocument(inputFile);
                    // The whole document's text is written in one call, and File.WriteAllText
                    // replaces any existing output.
                    string t = dpp.Text;
                    File.WriteAllText(outputFile, t);
                    Log.Information($"{DateTime.Now:T} Done-> {outputFile}");
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
                }
            }
            catch
            {
                // Ignored
            }

            return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
        }

        public static int ConvertPDFToTIFF(string inputFile, string outputFile, int largestEdgeLength)
        {
            try
            {
                using (var dpp = new PdfDocumentProcessor())
                {
                    dpp.LoadDocument(inputFile);

                    // Only the first page's size is used to pick the TIFF size. A document with no
                    // pages fails here and ends as Error.
                    PdfPage page = dpp.Document.Pages[0];
                    double pageSizeH = page.MediaBox.Height;
                    double pageSizeW = page.MediaBox.Width;

                    double pageMax = Math.Max(pageSizeW, pageSizeH);
                    // The size used is the larger of the request and the first page's longer edge.
                    // For example, a 612x792 page with 500 requested gives 792, and with 1200
                    // requested gives 1200.
                    int pageMaxInt = (int)Math.Max(largestEdgeLength, pageMax);
                    dpp.CreateTiff(outputFile, pageMaxInt);
                    Log.Information($"{DateTime.Now:T} Done-> {outputFile}");
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
                }
            }
            catch
            {
                // Ignored
            }

            return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
        }

        public static int ConvertPDFToImages(
            string inputFile, string outputFile, int largestEdgeLength
            , ImageFormat format = null
        )
        {
            try
            {
                // The lower-cased extension also becomes the suffix of every page file name built
                // below.
                string extensionTo = Path.GetExtension(outputFile)?.ToLowerInvariant();
                ImageFormat outputImageFormat = format;
                // When no format is passed, it is chosen from the extension. An unrecognised
                // extension leaves the format null.
                if (format == null)
                {
                    if (extensionTo.EqualsI(".bmp"))
                    {
                        outputImageFormat = ImageFormat.Bmp;
                    }

                    if (extensionTo.EqualsI(".jpg") || extensionTo.EqualsI(".jpeg"))
                    {
                        outputImageFormat = ImageFormat.Jpeg;
                    }

                    if (extensionTo.EqualsI(".png"))
                    {
                        outputImageFormat = ImageFormat.Png;
                    }

                    if (extensionTo.EqualsI(".gif"))
                    {
                        outputImageFormat = ImageFormat.Gif;
                    }

                    if (extensionTo.EqualsI(".tif") || extensionTo.EqualsI(".tiff"))
                    {
                        outputImageFormat = ImageFormat.Tiff;
                    }

                    if (extensionTo.EqualsI(".wmf"))
                    {
                        outputImageFormat = ImageFormat.Wmf;
                    }

                    if (extensionTo.EqualsI(".emf"))
                    {
                        outputImageFormat = ImageFormat.Emf;
                    }
                }

                using (PdfDocumentProcessor dpp = new PdfDocumentProcessor())
                {
                    dpp.LoadDocument(inputFile);

                    int pages = dpp.Document.Pages.Count;
                    // The page counter is 1-based for CreateBitmap and the file names, but Pages
                    // is indexed from 0. For example, C:\o\doc.png with 3 pages gives doc-1.png,
                    // doc-2.png and doc-3.png.
                    for (int page = 1; page <= pages; page++)
                    {
                        Log.Debug($"Processing page {page} of {pages}");
                        string toFileName = Path.Combine(
                                Path.GetDirectoryName(outputFile),
                                Path.GetFileNameWithoutExtension(outputFile)
                                + $"-{page}{extensionTo}");
                        if (!string.IsNullOrEmpty(toFileName))
                        {
                            // page is 0-based
                            PdfPage pdfPage = dpp.Document.Pages[page - 1];
                            double pageSizeH = pdfPage.MediaBox.Height;
                            double pageSizeW = pdfPage.MediaBox.Width;

                            var lel = largestEdgeLength;
                            // A zero or negative length falls back to the page's longer edge,
                            // truncated. For example, a 612x792 page renders with 792.
                            if (lel <= 0)
                            {
                                lel = pageSizeH > pageSizeW ? (int)pageSizeH : (int)pageSizeW;
                            }
                            using (var bmp = dpp.CreateBitmap(page, lel))
                            {
                                bmp.Save(toFileName, outputImageFormat);
                            }
                        }
                    }

                    // The log names the base output path, while the files actually written carry
                    // page suffixes.
                    Log.Information($"{DateTime.Now:T} Done-> {outputFile}");
                    return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
                }
            }
            catch
            {
                // Ignored
            }

            return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
        }
    }
}
