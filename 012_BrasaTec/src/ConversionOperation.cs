/*
 * Holds the options for a conversion, print or culture run as public properties, each with a
 * Description attribute whose text doubles as its help line. ParseConversionOperation fills these
 * properties by reflection, matching each argument against property names by type. A property's
 * name is therefore its command-line switch, and its initializer is the value used when that
 * switch is absent. WriteHelp logs a usage guide through Serilog, mixing fixed lines with entries
 * that GetHelpEntry builds from the Description texts.
 */
using Serilog;
using BrasaTec.Common.Extension;
using System;
using System.ComponentModel;
using System.Linq;

namespace BrasaTec
{
    public class ConversionOperation: ConversionOperationBase
    {

        /// <summary>
        /// Descriptions begin with the text that follows the switch name. GetHelpEntry joins
        /// "--InputCulture" and this text into "--InputCulture=&lt;culture&gt;\tThe culture
        /// information...", with the tab separating the switch from its explanation.
        /// </summary>
        [Description("=<culture>\tThe culture information used to parse the data being imported i.e: en-NZ")]
        public string InputCulture { get; set; } = "";

        [Description("=<culture>\tThe culture information used to format strings of data i.e: en-NZ")]
        public string OutputCulture { get; set; } = "";

        [Description("=<culture>\tThe culture-specific settings of the spreadsheet i.e: en-NZ")]
        public string WorkbookCulture { get; set; } = "";

        [Description("=<TSV file path>\tWrite all cultures on the server to the <TSV file path> TSV formatted file")]
        public string WriteCulturesToPath { get; set; } = "";

        /// <summary>
        /// An empty Description makes GetHelpEntry return an empty string for this switch, so it
        /// gets no help text of its own.
        /// </summary>
        [Description("")]
        public bool DisableBracketsAsNegative { get; set; }

        [Description("")]
        public bool LeadingZerosAsNumbers { get; set; }

        [Description("=<path>\tPath to the log file")]
        public string Log { get; set; } = "";

        [Description("=<path>\tPath to the merge data source file used for mail merge operations")]
        public string MergeData { get; set; } = "";


        [Description("\tParsing SV text: Value types and formats are recognized. For SV to SpreadSheet")]
        public bool AdvancedAutoFormat { get; set; }

        [Description("\tConvert all sheets in a Spreadsheet to several files based on output file name <base name>.<ext> = <base name>-<sheet index>-<sheet name>.<ext> .For SpreadSheet to SV.")]
        public bool AllSheets { get; set; }

        [Description("\tOnly on SV to Spreadsheet")]
        public bool AutoFitColumns { get; set; }

        [Description("\tOnly on SV to Spreadsheet")]
        public bool AutoFitRows { get; set; }

        [Description("=<value>\tCollate true | false")]
        public bool Collate { get; set; }

        /// <summary>
        /// Copies is an int, so ParseConversionOperation reads it with GetArgInt. It stays 0 when
        /// no argument matches.
        /// </summary>
        [Description("=<value>")]
        public int Copies { get; set; }

        [Description("\tParsing SV text: Default mode. For SV to SpreadSheet")]
        public bool DefaultAutoFormat { get; set; }

        /// <summary>
        /// Interpreted by GetDelimiterChar. "t" gives a tab, and a whole number from 1 to 255 gives
        /// the character with that code, so "59" gives ';'. Any other text gives its first
        /// character, and the empty default gives null.
        /// </summary>
        [Description("\tDelimiter default=, or tab based on extension t=Tab  single character or if integer then value of char")]
        public string Delimiter {                        get; set; } = "";

        [Description("\tMD output is in the format for Dokuwiki")]
        public bool Dokuwiki { get; set; }

        [Description("\tFormats the HTML for emailing. (Document to HTML only)")]
        public bool Email { get; set; }

        [Description("\tEmbeds the images in HTML or MD. (Document to HTML or MD only)")]
        public bool EmbedImages { get; set; }

        /// <summary>
        /// Mapped by ToNewlineType, which also accepts the other listed names and returns AnyCrLf
        /// for the empty default or for any name it does not recognise.
        /// </summary>
        [Description("\tEnd of Line. For SV operations. Default=CrLf as per RFC4180, Options=AnyCrLf, Auto, CrLf, MsDos, Lf, Unix, Cr, LfCr, VerticalTab, or FormFeed")]
        public string EOL { get; set; } = "";

        [Description("\tMD output is in the format for Github")]
        public bool Github { get; set; }

        /// <summary>
        /// The initializer supplies 3510 because ParseConversionOperation only assigns properties
        /// whose switch appears among the arguments.
        /// </summary>
        [Description("=<size>\t(PDF to TIFF only)")]
        public int LargestEdgeLength { get; set; } = 3510;

        [Description("\tMultipage TIF. This is the default."

        )]
        public bool MultipageTif { get; set; }

        [Description("\tMultiple Sheet Spreadsheet Conversions")]
        public bool Multiple { get; set; }

        [Description("")]
        public bool MultiSpreadsheet { get; set; }

        [Description("")]
        public string MultiSpreadsheetSetupPath { get; set; } = "";

        [Description("")]
        public string ConvertKind { get; set; } = "";

        [Description("")]
        public string DateFormat { get; set; } = "";



        [Description("\tOpenApi conversion")]
        public bool OpenApi { get; set; }

        [Description("\tParsing SV text: Values are treated as strings. For SV to SpreadSheet")]
        public bool PlainTextFormat { get; set; }

        [Description("=<range>\tPage range i.e: \"1,3,5-12\". The ranges are defined using hyphens and separated by commas.")]
        public string PageRange { get; set; } = "";

        [Description("=<value>\tDifferentFiles (default), SingleFile, SingleFilePageByPage")]
        public string ExportMode { get; set; } = "";

        [Description("=<printer name>\tPrinter to print to")]
        public string PrinterName { get; set; } = "";

        [Description("=true\tPrint a file in --Input=<path>")]
        public bool PrintFile { get; set; }


        [Description("\tShow all supported cultures")]
        public bool ShowCultures { get; set; }

        [Description("\tParsing SV text: Value types are recognized. For SV to SpreadSheet")]
        public bool SimpleAutoFormat { get; set; }

        /// <summary>
        /// FromPage and ToPage start at -1 and keep that value unless a matching --FromPage or
        /// --ToPage argument is parsed.
        /// </summary>
        [Description("=<value>")]
        public int FromPage { get; set; } = -1;

        [Description("=<sheet name>")]
        public string SheetName { get; set; } = "";

        [Description("=<value>")]
        public int ToPage { get; set; } = -1;


        [Description("\tRemove the printing margins from the image")]
        public bool StripMargins { get; set; }

        /// <summary>
        /// Writes the usage text as one Information event per line. Switch entries come from
        /// GetHelpEntry, so each such line follows its property's Description and changes when that
        /// attribute changes. A name whose description is empty produces an empty line. The same
        /// entry can appear under more than one heading: SheetName is listed both for spreadsheets
        /// and for printing.
        /// </summary>
        public static void WriteHelp()
        {


            Serilog.Log.Information("SyteDor.exe --Input=<path> [--MergeData=<path>] [--Output=<path>] [--Multiple]");
            Serilog.Log.Information("The <path> can be a wildcard to show input and output types or filters *.* or *.ext");
            Serilog.Log.Information(GetHelpEntry("Version") ?? "");
            Serilog.Log.Information(GetHelpEntry("BuildVersion") ?? "");
            Serilog.Log.Information(GetHelpEntry("MergeData") ?? "");

            Serilog.Log.Information("Advanced Conversions: SyteDor.exe --" + GetHelpEntry("CommandFile") + "=<path>");


            Serilog.Log.Information("Spreadsheet Conversions:");
            Serilog.Log.Information("\tCSV,TSV to XLSX (default) or XLS");
            Serilog.Log.Information("\tXLSX, XLS to CSV (default) or TSV");

            Serilog.Log.Information("Multiple Sheet Spreadsheet Conversions: --Multiple");
            Serilog.Log.Information("This requires folders for input or output and requires both input and output parameters");
            Serilog.Log.Information("\tMultiple *SV to XLS[X]: --Multiple --Input=<folderpath of *SV files> --Output=<XLS|XLSX filepath>");
            Serilog.Log.Information("\tMultiple Sheet XLS[X] to *SV (i.e: TSV or CSV): --Multiple --Input=<XLS|XLSX filepath> --Output=<folderpath to contain *SV>");
            Serilog.Log.Information("\tIf folders are used they need to exist before passing them as parameters");
            Serilog.Log.Information("\t--AllSheets\tConvert all sheets in a Spreadsheet to several files based on output file name <base name>.<ext> = <base name>-<sheet index>-<sheet name>.<ext> .For SpreadSheet to SV.");

            Serilog.Log.Information("Spreadsheet Options:");
            Serilog.Log.Information(GetHelpEntry("Delimiter") ?? "");
            Serilog.Log.Information(GetHelpEntry("EOL") ?? "");
            Serilog.Log.Information(GetHelpEntry("SheetName") ?? "");
            Serilog.Log.Information(GetHelpEntry("AutoFitColumns") ?? "");
            Serilog.Log.Information(GetHelpEntry("AutoFitRows") ?? "");
            Serilog.Log.Information(GetHelpEntry("AdvancedAutoFormat") ?? "");
            Serilog.Log.Information(GetHelpEntry("InputCulture") ?? "");
            Serilog.Log.Information(GetHelpEntry("OutputCulture") ?? "");
            Serilog.Log.Information(GetHelpEntry("WorkbookCulture") ?? "");
            Serilog.Log.Information(GetHelpEntry("ShowCultures") ?? "");
            Serilog.Log.Information(GetHelpEntry("WriteCulturesToPath") ?? "");
            Serilog.Log.Information("Document Conversions:");
            Serilog.Log.Information("\tRTF to PDF (default), DOCX, DOC, HTML, TEXT, MD");
            Serilog.Log.Information("\tDOCX to PDF (default), RTF, HTML, TEXT, MD");
            Serilog.Log.Information("\tDOC to PDF (default), RTF, HTML, TEXT, MD");
            Serilog.Log.Information("Document to Image Conversions:");
            Serilog.Log.Information("\tRTF, DOC, DOCX, HTML, TXT to PNG, JPG, BMP, TIFF");
            Serilog.Log.Information("\tPDF to TIFF (default)");
            Serilog.Log.Information("Document Options:");
            Serilog.Log.Information(GetHelpEntry("Email") ?? "");
            Serilog.Log.Information(GetHelpEntry("Github") ?? "");
            Serilog.Log.Information(GetHelpEntry("Dokuwiki") ?? "");
            Serilog.Log.Information("Document to Image Options:");
            Serilog.Log.Information(GetHelpEntry("PaperKind") ?? "");
            Serilog.Log.Information(GetHelpEntry("ShowPaperKind") ?? "");
            Serilog.Log.Information(GetHelpEntry("CustomMargins") ?? "");
            Serilog.Log.Information(GetHelpEntry("StripMargins") ?? "");
            Serilog.Log.Information(GetHelpEntry("PageRange") ?? "");
            Serilog.Log.Information(GetHelpEntry("LargestEdgeLength") ?? "");
            Serilog.Log.Information("OpenApi Conversions:");
            Serilog.Log.Information("\tYAML to JSON");
            Serilog.Log.Information("\tJSON to YAML");
            Serilog.Log.Information("\t--OpenApi (required)");

            Serilog.Log.Information("Printing Options:");
            Serilog.Log.Information("\tSupports PDF, DOC, DOCX, RTF, HTML, TXT, XLS, XLSX");
            Serilog.Log.Information(GetHelpEntry("PrintFile") ?? "");
            Serilog.Log.Information(GetHelpEntry("PrinterName") ?? "");
            Serilog.Log.Information(GetHelpEntry("PaperSize") ?? "");
            Serilog.Log.Information(GetHelpEntry("ShowPaperSize") ?? "");
            Serilog.Log.Information(GetHelpEntry("Copies") ?? "");
            Serilog.Log.Information(GetHelpEntry("Duplex") ?? "");
            Serilog.Log.Information(GetHelpEntry("Collate") ?? "");
            Serilog.Log.Information(GetHelpEntry("FromPage") ?? "");
            Serilog.Log.Information(GetHelpEntry("ToPage") ?? "");
            Serilog.Log.Information(GetHelpEntry("SheetName") ?? "");
            Serilog.Log.Information(GetHelpEntry("Scale") ?? "");
            Serilog.Log.Information(GetHelpEntry("PdfPrintScaleMode") ?? "");
            // Blank lines separate the option list from the return-code text and close the output.
            Serilog.Log.Information("");

            Serilog.Log.Information(ReturnCodes.GetHelpMessages());
            Serilog.Log.Information("");


        }

    

        /// <summary>
        /// Looks up the Description text of the property named by value on ConversionOperation
        /// through GetDescriptionAttribute, then prefixes it with "--" and the name. Example: "Log"
        /// gives "--Log=&lt;path&gt;\tPath to the log file". A description that comes back null or
        /// empty gives "" rather than null.
        /// </summary>
        public static string GetHelpEntry(string value)
        {
            var x = GetDescriptionAttribute(typeof(ConversionOperation), value);
            if (!x.IsNullOrEmpty())
            {
                return "--" + value + x;
            }
            return "";

        }

 


     
    }
}
