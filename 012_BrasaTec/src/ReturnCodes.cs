/*
 * Defines the program's exit codes and their help texts. A member's exit code is its position in
 * the enum, counting from 0. GetHelpEntry maps a member to a sentence. GetHelpMessages and
 * WriteExitCodesToIni walk all members to build a console help block and an INI file. A new member
 * needs its own help case, and inserting one anywhere but the end changes every code after it.
 */
using System;
using System.Text;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;

namespace BrasaTec
{
    /// <summary>
    /// No member has an explicit value, so the 27 members run from 0 to 26: Success is 0,
    /// InvalidArgument 3, InputWrongType 16 and CommandFileJSONLoadError 26.
    /// </summary>
    public enum ReturnCodeEnum
    {
        Success,
        Error,
        MissingArgument,
        InvalidArgument,
        DotNetVersionUnderMinimum,
        MissingSubprocessExe,
        ContinuedOnError,
        Unsupported,
        UnknownConversion,
        SpreadsheetLoadError,
        MergeDataLoadError,
        XlsMaxRowsExceeded,
        XlsMaxColumnsExceeded,
        XlsxMaxRowsExceeded,
        XlsxMaxColumnsExceeded,
        SheetNameTooLong,
        InputWrongType,
        OutputWrongType,
        InputNotFolder,
        OutputNotFolder,
        MultiSpreadsheetSetupPathError,
        RequiredInputFileMissing,
        OutputUnknownType,
        CommandFilePathError,
        CommandFileError,
        CommandFileReadError,
        CommandFileJSONLoadError 
    }

    public static class ReturnCodes
    {
        /// <summary>
        /// A plain cast to the underlying int, so InputWrongType gives 16.
        /// </summary>
        public static int GetExitCode(this ReturnCodeEnum value)
        {
            return (int) value;
        }

        /// <summary>
        /// A member without a case falls to default, whose text includes the member name so the gap
        /// shows in the help output. MultiSpreadsheetSetupPathError returns an empty string, so its
        /// help line ends right after the colon.
        /// </summary>
        public static string GetHelpEntry(ReturnCodeEnum value)
        {
            switch (value)
            {
                case ReturnCodeEnum.Success:
                    return "Conversion completed successfully";
                case ReturnCodeEnum.Error:
                    return "An error occurred. This is the generic error code";
                case ReturnCodeEnum.MissingArgument:
                    return "Missing Argument";
                case ReturnCodeEnum.InvalidArgument:
                    return "Invalid Argument";
                case ReturnCodeEnum.DotNetVersionUnderMinimum:
                    return ".NET Version installed is below the required version";
                case ReturnCodeEnum.MissingSubprocessExe:
                    return "Missing a sub process exe";
                case ReturnCodeEnum.ContinuedOnError:
                    return "Continued when an error occurred with an operation";
                case ReturnCodeEnum.Unsupported:
                    return "Unsupported operation";
                case ReturnCodeEnum.UnknownConversion:
                    return "Unknown conversion";
                case ReturnCodeEnum.SpreadsheetLoadError:
                    return "Spreadsheet load error. XLS 97+ and XLSX are supported. XLS 95 Read only is supported";
                case ReturnCodeEnum.MergeDataLoadError:
                    return "Unable to load the MergeData XML file";
                case ReturnCodeEnum.XlsMaxRowsExceeded:
                    return "The XLS format is limited to 65536 rows";
                case ReturnCodeEnum.XlsMaxColumnsExceeded:
                    return "The XLS format is limited to 256 columns";
                case ReturnCodeEnum.XlsxMaxRowsExceeded:
                    return "The XLSX format is limited to 1048576 rows";
                case ReturnCodeEnum.XlsxMaxColumnsExceeded:
                    return "The XLSX format is limited to 16384 columns";
                case ReturnCodeEnum.SheetNameTooLong:
                    return "Sheet name is tool long. 31 character limit";
                case ReturnCodeEnum.InputWrongType:
                    return "Input is the wrong type";
                case ReturnCodeEnum.OutputWrongType:
                    return "Output is the wrong type";
                case ReturnCodeEnum.InputNotFolder:
                    return "Input is not a Folder";
                case ReturnCodeEnum.OutputNotFolder:
                    return "Output is not a Folder";
                case ReturnCodeEnum.MultiSpreadsheetSetupPathError:
                    return "";
                case ReturnCodeEnum.RequiredInputFileMissing:
                    return "A required Input File is Missing";
                case ReturnCodeEnum.OutputUnknownType:
                    return "Unknown output type";
                case ReturnCodeEnum.CommandFilePathError:
                    return "The command file extension is not json or the file does not exist";
                case ReturnCodeEnum.CommandFileError:
                    return "There is an issue with the command file. Please check the log for more details";
                case ReturnCodeEnum.CommandFileReadError:
                    return "Unable to read the JSON command file";
                case ReturnCodeEnum.CommandFileJSONLoadError:
                    return "Unable to load the JSON from the command file";
                default:
                    return $@" **** Exit Code help missing: {nameof(value)} {value} **** ";
            }
        }

        /// <summary>
        /// Each line is a tab, the code, a tab, the name, a colon and the help text, for example
        /// "\t3\tInvalidArgument: Invalid Argument".
        /// </summary>
        public static string GetHelpMessages()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Exit Codes:");

            // Enum.GetValues returns members in ascending value order, so codes are listed from 0
            // upward. Unboxing to int works because the underlying type is int.
            foreach (int i in Enum.GetValues(typeof(ReturnCodeEnum)))
            {
                // Parsing the code's digits back gives the same member, so this check passes for
                // every member.
                if (Enum.TryParse($"{i}", true, out ReturnCodeEnum val))
                {
                    // The ?? only covers the nullable return; every value listed here has a name.
                    string name = Enum.GetName(typeof(ReturnCodeEnum), i) ?? "";
                    sb.AppendLine($"\t{i}\t{name}: {GetHelpEntry(val)}");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes SyteDorExitCodes.ini next to the executable, with one "code=help" line per
        /// member, for example "0=Conversion completed successfully". It always returns the Success
        /// code; IO failures surface as exceptions.
        /// </summary>
        public static int WriteExitCodesToIni()
        {
            // Get the path to write the file to. Will be located next to the executable
            var filePath = IoUtil.GetChildPath(IoUtil.GetParentDirectory(ApplicationX.ExecutablePath), "SyteDorExitCodes.ini");

            var sb = new StringBuilder();
            // INI section header; each line after it is "code=help", for example "0=Conversion
            // completed successfully".
            sb.AppendLine("[ExitCodes]");

            foreach (int i in Enum.GetValues(typeof(ReturnCodeEnum)))
            {
                if (Enum.TryParse($"{i}", true, out ReturnCodeEnum val))
                {
                    sb.AppendLine($"{i}={GetHelpEntry(val)}");
                }
            }

            // Any existing file is deleted first, so the written file lists only the current
            // members.
            if (IoUtil.CheckExistsFile(filePath))
            {
                IoUtil.DeleteFile(filePath);
            }

            System.IO.File.WriteAllText(filePath, sb.ToString());

            return ReturnCodeEnum.Success.GetExitCode();
        }
    }
}
