/*
 * Helpers for the conversion code. They map the EOL option to a DevExpress NewlineType and map
 * FileType values to DevExpress document or spreadsheet formats and type categories. They also
 * choose a log file path from the raw arguments and test text as a number, a date-time, a date or
 * a time.
 */
using DevExpress.Office;
using DevExpress.Spreadsheet;
using DevExpress.XtraRichEdit;
using DevExpress.XtraSpreadsheet.Import;
using Serilog;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using System;
using System.Globalization;

namespace BrasaTec
{
    internal static class Extensions
    {
       


        /// <summary>
        /// Names are matched with EqualsI. MsDos is a synonym for CrLf and Unix for Lf. An empty or
        /// unrecognised value gives AnyCrLf, so "Unix" gives Lf and "crlf2" gives AnyCrLf.
        /// </summary>
        internal static NewlineType ToNewlineType(this string eol)
        {
            if (!string.IsNullOrEmpty(eol))
            {
                if (eol.EqualsI("AnyCrLf")) return NewlineType.AnyCrLf;
                if (eol.EqualsI("Auto")) return NewlineType.Auto;
                if (eol.EqualsI("CrLf")) return NewlineType.CrLf;
                if (eol.EqualsI("MsDos")) return NewlineType.CrLf;
                if (eol.EqualsI("Lf")) return NewlineType.Lf;
                if (eol.EqualsI("Unix")) return NewlineType.Lf;
                if (eol.EqualsI("Cr")) return NewlineType.Cr;
                if (eol.EqualsI("LfCr")) return NewlineType.LfCr;
                if (eol.EqualsI("VerticalTab")) return NewlineType.VerticalTab;
                if (eol.EqualsI("FormFeed")) return NewlineType.FormFeed;
            }
            return NewlineType.AnyCrLf;
        }

        /// <summary>
        /// Only the listed word-processing types return their DocFormat. Any other type, such as
        /// PDF or MD, returns null so callers can test HasValue.
        /// </summary>
        public static DevExpress.XtraRichEdit.DocumentFormat? ToDocDocumentFormat(this FileType fileType)
        {
            if (fileType == FileType.RTF || fileType == FileType.DOCX || fileType == FileType.DOC || fileType == FileType.ODT || fileType == FileType.HTM || fileType == FileType.TXT || fileType == FileType.CLIPBOARDHTM || fileType == FileType.EMAILHTM)
            {
                return fileType.DocFormat;
            }
            return null;
        }

        /// <summary>
        /// SV counts as a spreadsheet in IsSpreadsheet but returns null here, because only CSV,
        /// TSV, XLSX and XLS map to a SpreadsheetFormat.
        /// </summary>
        public static DevExpress.Spreadsheet.DocumentFormat? ToSpreadsheetDocumentFormat(this FileType fileType)
        {
            if (fileType == FileType.CSV || fileType == FileType.TSV || fileType == FileType.XLSX || fileType == FileType.XLS)
            {
                return fileType.SpreadsheetFormat;
            }
            return null;
        }

        public static bool IsSpreadsheet(this FileType fileType)
        {
            return  fileType == FileType.CSV || fileType == FileType.TSV || fileType == FileType.SV  || fileType == FileType.XLSX || fileType == FileType.XLS ;
        }

        public static bool IsSpreadsheetSeparatedValues(this FileType fileType)
        {
            return fileType == FileType.CSV || fileType == FileType.TSV || fileType == FileType.SV;
        }

        public static bool IsSpreadsheetExcel(this FileType fileType)
        {
            return fileType == FileType.XLSX || fileType == FileType.XLS;
        }
        public static bool IsDocument(this FileType fileType)
        {
            return fileType == FileType.DOCX || fileType == FileType.DOC || fileType == FileType.RTF  || fileType == FileType.HTM || fileType == FileType.TXT;
        }


        /// <summary>
        /// Chooses the log path in this order: a non-empty --Log value; otherwise the --CommandFile
        /// path with a .log extension; otherwise --Output, then --Input, with .log, skipping any
        /// that IsDirectory reports; otherwise "log.txt" in the current directory. Output is
        /// checked after Input so it overrides it: --Input=a.csv --Output=b.xlsx gives "b.log".
        /// </summary>
        internal static string GetLogPath(this string[] args)
        {
           
              
            if(args.GetArgString("Log",out string logValue) && !string.IsNullOrEmpty(logValue))
            {
                return logValue;
            }

            if (args.GetArgString("CommandFile", out string cmdFile) && !string.IsNullOrEmpty(cmdFile))
            {
                return System.IO.Path.ChangeExtension(cmdFile, ".log");
            }

            string logPath = "";

            if(args.GetArgString("Input", out string inputValue) && !string.IsNullOrEmpty(inputValue) && !inputValue.IsDirectory())
            {
                logPath = System.IO.Path.ChangeExtension(inputValue, ".log");
            }

            if (args.GetArgString("Output", out string outputValue) && !string.IsNullOrEmpty(outputValue) && !outputValue.IsDirectory())
            {
                logPath = System.IO.Path.ChangeExtension(outputValue, ".log");
            }

            if (!string.IsNullOrEmpty(logPath))
            {
                return logPath;
            }
            return "log.txt";
        }


        internal static bool IsNumeric(this string value, out double returnDouble)
        {
            // NumberStyles.Any with invariant settings accepts signs, parentheses, exponents, a
            // "," thousands separator and "." decimals. So "(1,234.5)" gives -1234.5 and "1e3"
            // gives 1000.
            return double.TryParse(value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out returnDouble);
        }


       


        /// <summary>
        /// A non-empty dateFormat is tried alone; otherwise every format in allFormats is tried.
        /// The null provider means the current culture. NoCurrentDateDefault gives time-only input
        /// the date 0001-01-01 instead of today, which IsDateExact and IsTimeExact rely on. An
        /// exception, for example from a null value, is caught and gives false with
        /// DateTime.MinValue.
        /// </summary>
        internal static bool IsDateTimeExact(this string value, out DateTime returnDateTime, string dateFormat, string[] allFormats)
        {
            try
            {
                if (!string.IsNullOrEmpty(dateFormat))
                {
                    return DateTime.TryParseExact(value.Trim(), dateFormat, null, DateTimeStyles.NoCurrentDateDefault, out returnDateTime);
                }
                else
                {
                    return DateTime.TryParseExact(value.Trim(), allFormats, null, DateTimeStyles.NoCurrentDateDefault, out returnDateTime);

                }
            }
            catch { }
            returnDateTime = DateTime.MinValue;

            return false;
        }
        internal static bool IsDateExact(this string value, out DateTime returnDateTime, string dateFormat, string[] allFormats)
        {
            try
            {
                bool test;
                if (!string.IsNullOrEmpty(dateFormat))
                {
                    test = DateTime.TryParseExact(value.Trim(), dateFormat, null, DateTimeStyles.NoCurrentDateDefault, out returnDateTime);
                }
                else
                {
                    test = DateTime.TryParseExact(value.Trim(), allFormats, null, DateTimeStyles.NoCurrentDateDefault, out returnDateTime);

                }
                // Rejects results whose date part equals DateTime.MinValue's date, so a time-only
                // value such as "14:30" under "HH:mm" is not treated as a date.
                if (test && returnDateTime.Date != DateTime.MinValue)
                    return true;
            }
            catch { }
            returnDateTime = DateTime.MinValue;
            return false;
        }

        internal static bool IsTimeExact(this string value, out DateTime returnDateTime, string dateFormat, string[] allFormats)
        {
            try
            {
                bool test;
                if (!string.IsNullOrEmpty(dateFormat))
                {
                    test = DateTime.TryParseExact(value.Trim(), dateFormat, null, DateTimeStyles.NoCurrentDateDefault, out returnDateTime);
                }
                else
                {
                    test = DateTime.TryParseExact(value.Trim(), allFormats, null, DateTimeStyles.NoCurrentDateDefault, out returnDateTime);

                }
                // The reverse test: only results whose date part is 0001-01-01 pass. So "14:30"
                // under "HH:mm" is accepted, and a value carrying a full date is not.
                if (test && returnDateTime.Date == DateTime.MinValue)
                    return true;
            }
            catch { }
            returnDateTime = DateTime.MinValue;
            return false;
        }

    }

}
