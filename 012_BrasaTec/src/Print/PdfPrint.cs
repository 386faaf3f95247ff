/*
 * Prints a PDF file, with the same file check, load and settings steps as the other print
 * commands. Before printing, the general printer settings are wrapped in PdfPrinterSettings so the
 * PDF scale options can be added. Settings errors become InvalidArgument; load and print errors
 * are not caught.
 */
using System;
using Serilog;
using BrasaTec.Common.Extension;
using DevExpress.Pdf;

namespace BrasaTec.Print
{
    static class PdfPrint
    {
        public static int DoPrint(ConversionOperation operation)
        {
            if (!operation.InputIsFile())
            {
                return ReturnCodeEnum.InputWrongType.GetExitCode();
            }

            using (var doc = new PdfDocumentProcessor())
            {
                doc.LoadDocument(operation.Input);

                System.Drawing.Printing.PrinterSettings printerSettings;

                try
                {
                    printerSettings = operation.SetPrinterSettings();
                }
                catch (System.Exception ex)
                {
                    Log.Error(ex.GetExceptionDetails());
                    return ReturnCodeEnum.InvalidArgument.GetExitCode();
                }

                // Scale mode and scale are added on top of the general settings, each only when
                // its value is positive.
                PdfPrinterSettings pdfPrinterSettings = operation.SetPdfPrinterSettings(new PdfPrinterSettings(printerSettings));

                doc.Print(pdfPrinterSettings);
            }

            return ReturnCodeEnum.Success.GetExitCode();
        }
    }
}
