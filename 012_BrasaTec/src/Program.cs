/*
 * Runs a command-line document conversion tool. Main reads the log level and log path and
 * configures Serilog, then checks the informational flags in a fixed order (Version, Help, paper
 * listings, cultures, exit-code INI) and returns on the first one present. Otherwise it runs
 * either a JSON command file of operations or a single operation built from the arguments. Both
 * paths end in ProcessSingleOp, which wraps RunConversionOperation; that method picks a converter
 * or printer from the operation's flags and its input and output FileType. Every path returns an
 * int that Main passes back as the process exit code.
 */
using DevExpress.XtraRichEdit;
using Newtonsoft.Json;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using BrasaTec.Common.Extension;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using static System.Drawing.Printing.PrinterSettings;
using IoUtil = BrasaTec.Common.FileIO.IoUtil;

namespace BrasaTec
{
  internal class Program
  {
    /// <summary>
    /// Reads the command line only for CommandFile and ContinueOnError, then runs each operation in
    /// the JSON array in order. Example with three operations where the second returns nonzero:
    /// without ContinueOnError that code is returned and the third never runs; with it, the third
    /// still runs and the result is the ContinuedOnError code.
    /// </summary>
    internal static int ProcessJsonCommandFile(string[] args)
    {
      // Read json file into list of conversion operations
      ExtensionArgParser.GetArgBool(args, "ContinueOnError", out bool continueOnError);

      ConversionOperation multiOperation = ExtensionConversionOperation.ParseConversionOperation(args, continueOnError);
      // The || short-circuits, so the file's existence is checked only when the path ends in
      // .json.
      if (!multiOperation.CommandFile.EndsWithI(".json") || !multiOperation.CommandFile.CheckExistsFile())
      {
        Log.Information(ReturnCodes.GetHelpEntry(ReturnCodeEnum.CommandFilePathError));
        return ReturnCodes.GetExitCode(ReturnCodeEnum.CommandFilePathError);
      }

      string json = File.ReadAllText(multiOperation.CommandFile);
      List<ConversionOperation> conversionOperations = null;
      try
      {
        // A JSON text that is not an array of operations throws here and maps to
        // CommandFileReadError; a null result is handled separately below.
        conversionOperations = JsonConvert.DeserializeObject<List<ConversionOperation>>(json);
      }
      catch (Exception ex)
      {
        Log.Information(ReturnCodes.GetHelpEntry(ReturnCodeEnum.CommandFileReadError));
        Log.Information(ex.GetExceptionDetails());
        return ReturnCodes.GetExitCode(ReturnCodeEnum.CommandFileReadError);
      }
      if (conversionOperations == null)
      {
        Log.Information("There is an issue parsing the JSON file");
        return ReturnCodes.GetExitCode(ReturnCodeEnum.CommandFileError);
      }
      // An empty array is treated as an error, not as a run with nothing to do.
      if (conversionOperations.Count <= 0)
      {
        Log.Information("There are no operations in the JSON file");
        return ReturnCodes.GetExitCode(ReturnCodeEnum.CommandFileError);
      }

      // Perform all conversions, starting with success as continue on error could change the value
      int exitCode = ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
      foreach (ConversionOperation operation in conversionOperations)
      {
        int result = ProcessSingleOp(operation);
        if (result != 0)
        {
          // This is the command-line setting; any ContinueOnError value inside the JSON operations
          // is not consulted here.
          if (multiOperation.ContinueOnError)
          {
            // Once a failure occurs, a later success does not restore the Success code.
            exitCode = ReturnCodes.GetExitCode(ReturnCodeEnum.ContinuedOnError);
          }
          else
          {
            return result;
          }
        }
      }

      return exitCode;
    }

    /// <summary>
    /// The log path is read before anything else. An unrecognised LogLevel ends the run before any
    /// logger exists.
    /// </summary>
    public static int Main(string[] args)
    {
      string logPath = args.GetLogPath(); // Get before any processing
      Console.WriteLine("SyteDor starting");
      LoggingLevelSwitch loggingLevelSwitch = new LoggingLevelSwitch(LogEventLevel.Information);
      if (ExtensionArgParser.GetArgString(args, "LogLevel", out string logLevel) && !logLevel.IsNullOrEmpty())
      {
        // Matching is exact and case-sensitive, so --LogLevel=debug falls to the default case and
        // returns the Error code.
        switch (logLevel)
        {
          case "Verbose":
            loggingLevelSwitch.MinimumLevel = LogEventLevel.Verbose;
            break;
          case "Debug":
            loggingLevelSwitch.MinimumLevel = LogEventLevel.Debug;
            break;
          case "Information":
            loggingLevelSwitch.MinimumLevel = LogEventLevel.Information;
            break;
          case "Warning":
            loggingLevelSwitch.MinimumLevel = LogEventLevel.Warning;
            break;
          case "Error":
            loggingLevelSwitch.MinimumLevel = LogEventLevel.Error;
            break;
          case "Fatal":
            loggingLevelSwitch.MinimumLevel = LogEventLevel.Fatal;
            break;
          default:
            // Console log has not been opened yet
            return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
        }
      }

      Console.WriteLine($"Using log {logPath}");
      // The global minimum comes from the switch, so the Verbose level on the file sink adds no
      // further filter. The file receives the same events as the console, up to 31 retained files
      // of at most 1048576 * 1024 = 1,073,741,824 bytes each.
      Log.Logger = new LoggerConfiguration().MinimumLevel.ControlledBy(loggingLevelSwitch).WriteTo.Console()
          .WriteTo.File(logPath, LogEventLevel.Verbose, retainedFileCountLimit: 31, fileSizeLimitBytes: 1048576 * 1024).CreateLogger();

      Log.Information($"Opening log {logPath}");

      // Each flag is checked in turn and the first one present wins, so --Help together with
      // --Version only prints the version.
      if (ExtensionArgParser.GetArgBool(args, "Version", out bool version) && version)
      {
        if (GetVersionDetails(out string versionString, out int buildNumber))
        {
          Log.Information($"Version: {versionString}");
          Log.Information($"Build: {buildNumber}");
          // The exit code is the build number rather than a ReturnCodes value.
          return buildNumber;
        }
        else
        {
          // Error getting version
          return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
        }
      }
      if (ExtensionArgParser.GetArgBool(args, "Help", out bool help) && help)
      {
        ConversionOperation.WriteHelp();
        // Printing help still exits with the Error code.
        return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
      }
      if (ExtensionArgParser.GetArgBool(args, "ShowPaperSize", out bool showPaperSize) && showPaperSize)
      {
        // ShowPaperSize and ShowPaperKind produce the same listing.
        return ShowHelpPaperSize();
      }
      if (ExtensionArgParser.GetArgBool(args, "ShowPaperKind", out bool showPaperKind) && showPaperKind)
      {
        return ShowHelpPaperKind();
      }
      if (ExtensionArgParser.GetArgBool(args, "ShowCultures", out bool showCultures) && showCultures)
      {
        return ShowCultures();
      }
      if (ExtensionArgParser.GetArgString(args, "WriteCulturesToPath", out string WriteCulturesToPath) && !WriteCulturesToPath.IsNullOrEmpty())
      {
        return WriteCulturesToFile(WriteCulturesToPath);
      }
      if (ExtensionArgParser.GetArgBool(args, "WriteExitCodesToIni", out bool writeExitCodesToIni) && writeExitCodesToIni)
      {
        return ReturnCodes.WriteExitCodesToIni();
      }

      Log.Information("Starting conversion operation(s)");

      // A non-empty CommandFile takes precedence over Input. ProcessJsonCommandFile re-parses the
      // full argument array itself.
      if (ExtensionArgParser.GetArgString(args, "CommandFile", out string commaneFile) && !commaneFile.IsNullOrEmpty())
      {
        return ProcessJsonCommandFile(args);
      }

      // Single operation
      return ProcessSingleOp(args);
    }

    private static bool GetVersionDetails(out string fullVersion, out int buildNumber)
    {
      fullVersion = "";
      buildNumber = 0;
      try
      {
        var fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
        buildNumber = fvi.FilePrivatePart;
        fullVersion = fvi.FileVersion ?? "";
        return true;
      }
      catch (Exception ex)
      {
        Log.Information(ex.GetExceptionDetails());
      }

      return false;
    }

    #region Printers

    /// <summary>
    /// Lists the PaperKind enum names, minus any containing Envelope, Postcard, Prc or German
    /// (case-sensitive), comma-joined and word-wrapped at 120 characters.
    /// </summary>
    private static int ShowHelpPaperSize()
    {
      Log.Information("PaperSize values:");

      string[] values = Enum.GetNames(typeof(PaperKind));
      Log.Information(StringExtensions.WordWrap(string.Join(", ", values.Where(s => !s.Contains("Envelope") && !s.Contains("Postcard") && !s.Contains("Prc") && !s.Contains("German")).ToArray()), 120));

      return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
    }

    private static int ShowHelpPaperKind()
    {
      Log.Information("PaperKind values:");

      string[] values = Enum.GetNames(typeof(PaperKind));
      Log.Information(StringExtensions.WordWrap(string.Join(", ", values.Where(s => !s.Contains("Envelope") && !s.Contains("Postcard") && !s.Contains("Prc") && !s.Contains("German")).ToArray()), 120));

      return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
    }

    /// <summary>
    /// Show Cultures.
    /// https://learn.microsoft.com/en-us/windows-server/administration/windows-commands/chcp?redirectedfrom=MSDN
    /// 65001 UTF-8 is  the dos command page.
    /// 1252 Windows standard
    /// </summary>
    /// <returns></returns>
    private static int ShowCultures()
    {
      // https://learn.microsoft.com/en-us/dotnet/api/system.globalization.culturetypes?view=net-7.0
      // Specific cultures represent a language and country combination. If a neutral culture and the regional settings of a computer are specified in the culture parameter, CreateSpecificCulture retrieves the specific culture that is associated with the neutral culture.
      // Individual cultures represent all cultures which are included with the .NET Framework.
      CultureInfo[] culturesShown = CultureInfo.GetCultures(CultureTypes.SpecificCultures | CultureTypes.InstalledWin32Cultures);
      Log.Information("Language-Country code\tCountry Name");
      // Cultures with an empty Name are skipped; each line is the name and display name separated
      // by a tab.
      foreach (CultureInfo ci in culturesShown)
      {
        if (!ci.Name.IsNullOrEmpty())
        {
          Log.Information(ci.Name + "\t" + ci.DisplayName);
        }
      }
      return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
    }

    /// <summary>
    /// Write Cultures To File.
    /// https://learn.microsoft.com/en-us/windows-server/administration/windows-commands/chcp?redirectedfrom=MSDN
    /// 65001 UTF-8 is  the dos command page.
    /// 1252 Windows standard
    /// </summary>
    /// <param name="filePath">File to create</param>
    /// <returns>Success or an exit code</returns>
    private static int WriteCulturesToFile(string filePath)
    {
      // Builds the same tab-separated listing as ShowCultures, then replaces any existing file at
      // filePath with it.
      StringBuilder sb = new StringBuilder();
      // https://learn.microsoft.com/en-us/dotnet/api/system.globalization.culturetypes?view=net-7.0
      // Specific cultures represent a language and country combination. If a neutral culture and the regional settings of a computer are specified in the culture parameter, CreateSpecificCulture retrieves the specific culture that is associated with the neutral culture.
      // Individual cultures represent all cultures which are included with the .NET Framework.
      CultureInfo[] culturesShown = CultureInfo.GetCultures(CultureTypes.SpecificCultures | CultureTypes.InstalledWin32Cultures);
      sb.AppendLine("Language-Country Code\tCountry Name");
      foreach (CultureInfo ci in culturesShown)
      {
        if (!ci.Name.IsNullOrEmpty())
        {
          sb.AppendLine(ci.Name + "\t" + ci.DisplayName);
        }
      }

      if (IoUtil.CheckExistsFile(filePath))
      {
        IoUtil.DeleteFile(filePath);
      }

      File.WriteAllText(filePath, sb.ToString());

      return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
    }
    #endregion

    /// <summary>
    /// Dokuwiki is checked after Github, so when both flags are set Dokuwiki wins; with neither set
    /// the Default type is used.
    /// </summary>
    private static int DoCovertXToMarkdown(ConversionOperation operation)
    {
      Log.Debug("Program.DoCovertXToMarkdown");
      Converters.MarkdownType type = Converters.MarkdownType.Default;
      if (operation.Github)
      {
        type = Converters.MarkdownType.Github;
      }
      if (operation.Dokuwiki)
      {
        type = Converters.MarkdownType.Dokuwiki;
      }
      return Converters.ConvertDocTo.ConvertToMD(operation, type);
    }

    /// <summary>
    /// Merge the data into the Document, Excel and convert to another format
    /// </summary>
    /// <param name="operation">Conversion variables</param>
    /// <returns>Suceess or error</returns>
    private static int DoMerge(ConversionOperation operation)
    {
      Log.Debug("DoMerge");
      // DOC/DOCX inputs go to the document merger. XLS/XLSX inputs stay spreadsheets when the
      // output is a spreadsheet or PDF and otherwise merge into a document. Any other input gives
      // UnknownConversion.
      if (operation.InputType() == FileType.DOCX || operation.InputType() == FileType.DOC)
      {
        return Converters.MergeDocTo.DoMerge(operation);
      }
      if (operation.InputType() == FileType.XLSX || operation.InputType() == FileType.XLS)
      {
        if (operation.OutputType().IsSpreadsheet() || operation.OutputType() == FileType.PDF)
        {
          return Converters.MergeSpreadsheetTo.DoMerge(operation);
        }
        else
        {
          return Converters.MergeSpreadsheetTo.DoMergeToDoc(operation);
        }
      }
      return ReturnCodes.GetExitCode(ReturnCodeEnum.UnknownConversion);
    }

    private static int DoConvertPDFToX(ConversionOperation operation)
    {
      FileType outputFileType = operation.OutputType();
      Log.Debug("Program.DoConvertPDFToX");
      if (outputFileType == FileType.TXT)
      {
        return Converters.PDFto.ConvertPDFToText(operation.Input, operation.Output);
      }
      else if (outputFileType == FileType.TIF && operation.MultipageTif == true)
      {
        return Converters.PDFto.ConvertPDFToTIFF(operation.Input, operation.Output, operation.LargestEdgeLength);
      }
      else if (outputFileType == FileType.BMP || outputFileType == FileType.JPG || outputFileType == FileType.PNG || outputFileType == FileType.GIF ||
               outputFileType == FileType.TIF || outputFileType == FileType.WMF || outputFileType == FileType.EMF)
      {
        ImageFormat format = outputFileType.ImageFormat;
        if (format != null)
        {
          return Converters.PDFto.ConvertPDFToImages(operation.Input, operation.Output, operation.LargestEdgeLength, format);
        }
        else
        {
          Log.Error("Unknown OutputType ImageFormat");
          return ReturnCodes.GetExitCode(ReturnCodeEnum.OutputUnknownType);
        }
      }
      else
        return ReturnCodes.GetExitCode(ReturnCodeEnum.UnknownConversion);
    }

    private static int DoMergePdfs(ConversionOperation operation)
    {
      Log.Information("Combine PDFs");

      // Empty entries are dropped, so "a.pdf||b.pdf" yields two files and "||" yields none, which
      // returns Error.
      string[] pdfs = operation.InputList.SplitPipes(StringSplitOptions.RemoveEmptyEntries);
      if (pdfs.Length == 0)
      {
        return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
      }
      // Validate individual files
      foreach (string file in pdfs)
      {
        string ext = Path.GetExtension(file);
        // Allow pdfa
        if (ext.EqualsI(".pdf") || ext.EqualsI(".pdfa"))
        {
          Log.Information("Adding input pdf " + file);
        }
        else
        {
          Log.Error("The input file " + file + " is not a PDF.");
          return ReturnCodes.GetExitCode(ReturnCodeEnum.InputWrongType);
        }
        if (!IoUtil.CheckExistsFile(file))
        {
          Log.Error("The input file " + file + " needs to exist.");
          return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
        }
      }

      Converters.MergePdf merge = new Converters.MergePdf();
      // The merger receives the whole operation, not the validated array.
      return merge.DoMergePdf(operation);
    }

    /// <summary>
    /// Run one conversion operation
    /// </summary>
    /// <param name="operation">The operation to perform</param>
    /// <returns>Success or error</returns>
    private static int RunConversionOperation(ConversionOperation operation)
    {
      Log.Debug("RunConversionOperation");

      // A PDF output with an InputList is handled before anything else, including printing and the
      // input existence checks.
      if (operation.OutputType() == FileType.PDF && !operation.InputList.IsNullOrEmpty())
      {
        return DoMergePdfs(operation);
      }
      else if (operation.InputIsFile() && !IoUtil.CheckExistsFile(operation.Input))
      {
        Log.Error("The input file needs to exist.");
        return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
      }
      else if (operation.InputIsFolder() && !IoUtil.CheckExistsDirectory(operation.Input))
      {
        Log.Error("The input folder needs to exist.");
        return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
      }
      FileType inputFileType = operation.InputType();
      FileType outputFileType = operation.OutputType();

      // Print first due to merge could be used for output file path
      if (operation.PrintFile)
      {
        if (operation.PrinterName.IsNullOrEmpty())
        {
          return ReturnCodes.GetExitCode(ReturnCodeEnum.InvalidArgument);
        }
        else if (inputFileType.IsDocument())
        {
          return Print.DocumentPrint.DoPrint(operation);
        }
        else if (inputFileType.IsSpreadsheetExcel())
        {
          return Print.SpreadsheetPrint.DoPrint(operation);
        }
        else if (inputFileType == FileType.PDF)
        {
          return Print.PdfPrint.DoPrint(operation);
        }
        else
        {
          // file is not doc, excel or pdf.  Nothing to print
          return ReturnCodes.GetExitCode(ReturnCodeEnum.UnknownConversion);
        }
      }

      // Check to see if we are doing a merge of data
      if (!operation.MergeData.IsNullOrEmpty())
      {
        return DoMerge(operation);
      }

      if (operation.OpenApi)
      {
        if (inputFileType == FileType.YAML || inputFileType == FileType.JSON)
        {
          // The 300 is passed unchanged to the OpenAPI converter.
          return Converters.ConvertOpenApi.DoConvertOpenApi(operation.Input, operation.Output, 300);
        }
        else
        {
          return ReturnCodes.GetExitCode(ReturnCodeEnum.UnknownConversion);
        }
      }

      // Folder to Spreadsheet
      if (operation.MultiSpreadsheet)
      {
        if (!operation.InputIsFolder())
        {
          return ReturnCodes.GetExitCode(ReturnCodeEnum.InputNotFolder);
        }
        if (!outputFileType.IsSpreadsheetExcel())
        {
          return ReturnCodes.GetExitCode(ReturnCodeEnum.OutputWrongType);
        }
        if (operation.InputIsFolder() && outputFileType.IsSpreadsheetExcel())
        {
          return Converters.ConvertSeparatedValuesToSpreadsheet.ConvertMulti(operation);
        }

        return ReturnCodes.GetExitCode(ReturnCodeEnum.UnknownConversion);
      }
      else if (inputFileType.IsSpreadsheetSeparatedValues())
      {
        // Single separated values file
        return Converters.ConvertSeparatedValuesToSpreadsheet.Convert(operation);
      }
      else if (inputFileType.IsSpreadsheetExcel())
      {
        if (outputFileType == FileType.RTF || outputFileType == FileType.DOCX || outputFileType == FileType.DOC || outputFileType == FileType.HTM || outputFileType == FileType.TXT ||
            outputFileType == FileType.CLIPBOARDHTM || outputFileType == FileType.EMAILHTM)
        {
          return Converters.ConvertSpreadsheetTo.Convert(operation);
        }
        else if (outputFileType == FileType.PDF)
        {
          return Converters.ConvertSpreadsheetTo.PrintToPDF(operation);
        }
        else if (outputFileType == FileType.TSV || outputFileType == FileType.CSV)
        {
          return Converters.ConvertSpreadsheetToSeparatedValues.Convert(operation);
        }
        else
        {
          return ReturnCodes.GetExitCode(ReturnCodeEnum.UnknownConversion);
        }
      }
      else if (inputFileType == FileType.PDF)
      {
        return DoConvertPDFToX(operation);
      }
      else if (outputFileType == FileType.MD)
      {
        // Convert Document To Markdown
        return DoCovertXToMarkdown(operation);
      }
      else if (outputFileType == FileType.EMAILHTM || (operation.Email == true && outputFileType == FileType.HTM))
      {
        return Converters.ConvertDocTo.ConvertToEmailHtml(operation.Input, operation.Output);
      }
      else if (outputFileType == FileType.RTF || outputFileType == FileType.DOCX || outputFileType == FileType.DOC || outputFileType == FileType.ODT ||
               outputFileType == FileType.TXT || outputFileType == FileType.HTM || outputFileType == FileType.CLIPBOARDHTM)
      {
        DocumentFormat? docFormatType = outputFileType.DocFormat;
        if (docFormatType != null)
        {
          return Converters.ConvertDocTo.ConvertToFile(operation, (DocumentFormat)docFormatType);
        }
        else
        {
          return ReturnCodes.GetExitCode(ReturnCodeEnum.UnknownConversion);
        }
      }
      else if (outputFileType == FileType.PDF)
      {
        if (inputFileType == FileType.RTF || inputFileType == FileType.DOCX || inputFileType == FileType.DOC || inputFileType == FileType.HTM || inputFileType == FileType.TXT)
        {
          return Converters.ConvertDocTo.PrintToPDF(operation.Input, operation.Output);
        }
      }
      else if (outputFileType == FileType.PNG || outputFileType == FileType.JPG || outputFileType == FileType.TIF || outputFileType == FileType.BMP)
      {
        if (inputFileType == FileType.RTF || inputFileType == FileType.DOCX || inputFileType == FileType.DOC || inputFileType == FileType.HTM || inputFileType == FileType.TXT)
        {
          ImageFormat format = outputFileType.ImageFormat;
          return Converters.ConvertDocToImage.ConvertToImage(operation, format);
        }
      }

      return ReturnCodes.GetExitCode(ReturnCodeEnum.UnknownConversion);
    }

    /// <summary>
    /// Process a single operation
    /// </summary>
    /// <param name="args"></param>
    /// <returns>ExitCode of the process</returns>
    private static int ProcessSingleOp(string[] args)
    {
      // Read Arguments
      ExtensionArgParser.GetArgString(args, "Input", out string input);

      // A blank or whitespace-only Input shows the help and returns Error before the operation is
      // parsed.
      if (input.IsNullOrWhiteSpace())
      {
        Log.Information("Missing the input file path.");
        ConversionOperation.WriteHelp();
        return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
      }

      ExtensionArgParser.GetArgBool(args, "ContinueOnError", out bool continueOnError);
      try
      {
        // An exception while parsing the arguments into an operation is logged and mapped to the
        // Error code.
        return ProcessSingleOp(ExtensionConversionOperation.ParseConversionOperation(args, continueOnError));
      }
      catch (Exception ex)
      {
        Log.Error(ex.GetExceptionDetails());
        return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
      }
    }

    /// <summary>
    /// Convert one operation.
    /// </summary>
    /// <param name="operation"></param>
    /// <returns>Exit code</returns>
    private static int ProcessSingleOp(ConversionOperation operation)
    {
      // Shared by the single and command-file paths. Because exceptions become the Error code
      // here, a throwing operation in a command file counts as an ordinary failure in
      // ProcessJsonCommandFile's loop.
      try
      {
        int result = RunConversionOperation(operation);
        Log.Information($"Exit Code: {result}");
        return result;
      }
      catch (Exception ex)
      {
        Log.Error(ex.GetExceptionDetails());
        return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
      }
    }
  }
}
