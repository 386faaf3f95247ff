/*
 * Concatenates the PDFs listed in InputList into a new PDF at Output. The list is pipe-separated,
 * with empty entries dropped, and the files are appended in list order.
 */
using BrasaTec.Common.Extension;

namespace BrasaTec.Converters
{
    using System;
    using DevExpress.Pdf;
    using Serilog;

    public class MergePdf
    {
        public int DoMergePdf(ConversionOperation operation)
        {
            Log.Debug(nameof(DoMergePdf));

            string[] lstInput = operation.InputList.SplitPipes(StringSplitOptions.RemoveEmptyEntries);

            using (var documentProcessor = new PdfDocumentProcessor())
            {
                // The output document is created before any input is appended.
                documentProcessor.CreateEmptyDocument(operation.Output);

                Log.Debug("Opened output PDF " + operation.Output);
                foreach (var inputFile in lstInput)
                {
                    Log.Debug("Adding PDF " + inputFile + " to output PDF");
                    documentProcessor.AppendDocument(inputFile);
                }
            
                // Success is returned whenever no exception is thrown. Exceptions from
                // AppendDocument are not caught here and reach the caller.
                return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
            }
        }
    }
}
