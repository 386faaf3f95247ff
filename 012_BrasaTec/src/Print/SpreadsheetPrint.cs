/*
 * Prints a spreadsheet file. Non-file input returns InputWrongType. Otherwise the file is loaded
 * into a Workbook and printer settings are built from the operation. A settings error or an
 * unknown sheet name is logged and returns InvalidArgument before anything prints. A given sheet
 * name becomes the active worksheet; without one, the active sheet stays as loaded. Load and print
 * errors are not caught.
 */
using System;
using Serilog;
using BrasaTec.Common.Extension;
using DevExpress.Spreadsheet;

namespace BrasaTec.Print
{
    static class SpreadsheetPrint
    {
        public static int DoPrint(ConversionOperation operation)
        {
            if (!operation.InputIsFile())
            {
                return ReturnCodeEnum.InputWrongType.GetExitCode();
            }

            // The workbook is disposed on every return path.
            using (var workbook = new Workbook())
            {
                workbook.LoadDocument(operation.Input);

                System.Drawing.Printing.PrinterSettings printerSettings;

                try
                {
                    printerSettings = operation.SetPrinterSettings();
                }
                catch (Exception ex)
                {
                    Log.Error(ex.GetExceptionDetails());
                    return ReturnCodeEnum.InvalidArgument.GetExitCode();
                }

                // A sheet name that is not in the workbook is logged and nothing is printed.
                try
                {
                    if (!operation.SheetName.IsNullOrEmpty())
                    {
                        workbook.Worksheets.ActiveWorksheet = workbook.Worksheets[operation.SheetName];
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex.GetExceptionDetails());
                    return ReturnCodeEnum.InvalidArgument.GetExitCode();
                }

                workbook.Print(printerSettings);
            }

            return ReturnCodeEnum.Success.GetExitCode();
        }
    }
}
