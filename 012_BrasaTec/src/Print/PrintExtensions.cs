/*
 * Turns a ConversionOperation's print options into System.Drawing PrinterSettings and DevExpress
 * PdfPrinterSettings. An option is applied only when it is set, so unset options keep the
 * defaults. Bad values throw ArgumentException, which the print commands catch and turn into the
 * InvalidArgument exit code.
 */
using System;
using System.Drawing.Printing;
using System.Linq;
using DevExpress.Pdf;
using Serilog;

namespace BrasaTec.Print
{
    static class PrintExtensions
    {
        public static PrinterSettings SetPrinterSettings(this ConversionOperation operation)
        {
            PrinterSettings printerSettings = new PrinterSettings();

            if (!string.IsNullOrEmpty(operation.PrinterName))
            {
                printerSettings.PrinterName = operation.PrinterName;
            }

            if (!string.IsNullOrEmpty(operation.PaperSize))
            {
                try
                {
                    // The paper text is parsed as a PaperKind member name, case-sensitive, or as
                    // its number, for example "A4". First throws when the selected printer lists
                    // no paper of that kind, and both errors are rethrown as ArgumentException.
                    PaperKind paperKind = (PaperKind)Enum.Parse(typeof(PaperKind), (operation.PaperSize ?? "").Trim());
                    PaperSize paperSize = printerSettings.PaperSizes.Cast<PaperSize>().First(p => p.Kind == paperKind);
                    printerSettings.DefaultPageSettings.PaperSize = paperSize;
                }
                catch (Exception ex )
                {
                    Log.Information($"{DateTime.Now:T} PaperSize Error:{ex.Message}");
                    throw new ArgumentException($"PaperSize Error:{ex.Message}", nameof(PaperSize));
                }
            }

            if (operation.Copies > 0)
            {
                // Copies of zero or less keep the printer's default count.
                printerSettings.Copies = (short) operation.Copies;
            }
            
            if (operation.Duplex > 0)
            {
                // Positive codes map 1 to Simplex, 2 to Vertical and 3 to Horizontal; any other
                // positive value throws ArgumentException.
                Duplex duplex = operation.Duplex switch
                {
                    -1 => Duplex.Default,
                    1 => Duplex.Simplex,
                    2 => Duplex.Vertical,
                    3 => Duplex.Horizontal,
                    _ => throw new ArgumentException("Invalid setting", nameof(Duplex))
                };

                printerSettings.Duplex = duplex;
            }

            // Setting either bound switches the range to SomePages. A bound that is not set keeps
            // the PrinterSettings default.
            if (operation.FromPage > 0)
            {
                printerSettings.FromPage = operation.FromPage;
                printerSettings.PrintRange = PrintRange.SomePages;
            }

            if (operation.ToPage > 0)
            {
                printerSettings.ToPage = operation.ToPage;
                printerSettings.PrintRange = PrintRange.SomePages;
            }

            return printerSettings;
        }

        public static PdfPrinterSettings SetPdfPrinterSettings(this ConversionOperation operation, PdfPrinterSettings pdfPrinterSettings)
        {
            if (operation.PdfPrintScaleMode > 0)
            {
                // Positive codes map 1 to ActualSize and 2 to CustomScale; higher values throw
                // ArgumentException.
                var PrintScaleMode = operation.PdfPrintScaleMode switch
                {
                    0 => PdfPrintScaleMode.Fit,
                    1 => PdfPrintScaleMode.ActualSize,
                    2 => PdfPrintScaleMode.CustomScale,
                    _ => throw new ArgumentException("Invalid setting", nameof(Duplex))
                };
                
                pdfPrinterSettings.ScaleMode = PrintScaleMode;
            }

            if (operation.Scale > 0)
            {
                // Scale is applied whenever it is positive, whatever the scale mode.
                pdfPrinterSettings.Scale = operation.Scale;
            }
            
            return pdfPrinterSettings;
        }

    }
}
