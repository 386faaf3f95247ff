/*
 * Prints a word-processing document file. Non-file input returns InputWrongType. Otherwise the
 * file is loaded, and an error while building printer settings is logged and returns
 * InvalidArgument without printing. Load and print errors are not caught.
 */
using Serilog;
using BrasaTec.Common.Extension;
using DevExpress.XtraRichEdit;

namespace BrasaTec.Print
{
    static class DocumentPrint
    {
        public static int DoPrint(ConversionOperation operation)
        {
            if (!operation.InputIsFile())
            {
                return ReturnCodeEnum.InputWrongType.GetExitCode();
            }

            // The server is disposed on every path, including the early InvalidArgument return.
            using (var server = new RichEditDocumentServer())
            {
                server.LoadDocument(operation.Input);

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

                server.Print(printerSettings);
            }

            return ReturnCodeEnum.Success.GetExitCode();
        }
    }
}
