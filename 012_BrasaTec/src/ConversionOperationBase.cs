/*
 * Holds the option values for one conversion operation, each with a default and a Description
 * attribute that carries its usage text. GetDescriptionAttribute reads that text back by member
 * name through reflection.
 */
using System.Reflection;
using System;
using System.ComponentModel;
using DevExpress.XtraPrinting;

namespace BrasaTec
{
  /// <summary>
  /// Each option starts with a fixed default (false, an empty string, 300 for Dpi, -1 for Duplex,
  /// PdfPrintScaleMode and Scale), which it keeps until something assigns it.
  /// </summary>
  public class ConversionOperationBase
  {
    [Description("\tPrint the version and then sets the exit code to the build version")]
    public bool BuildVersion { get; set; } = false;

    [Description("\tCommandFile Only: Continue conversions if one fails")]
    public bool ContinueOnError { get; set; } = false;

    [Description("JSON formatted Array of operations. ")]
    public string CommandFile { get; set; } = "";

    [Description("=<t,b,l,r>\tMargins <top>,<bottom>,<left>,<right>[,px|hin|mm] hin = Hundredths of inch")]
    public string CustomMargins { get; set; } = "";

    /// <summary>
    /// The Description text here is empty, so GetDescriptionAttribute returns an empty string for
    /// Dpi, just as it does for an unknown name.
    /// </summary>
    [Description("")]
    public int Dpi { get; set; } = 300;

    [Description("=<value>\tDefault: Default = -1, Single-sided: Simplex = 1, Double-sided: Vertical = 2, Horizontal = 3")]
    public int Duplex { get; set; } = -1;

    [Description("=<path>\tInput path")]
    public string Input { get; set; } = "";

    [Description("=<path|path2|path3>\tPipe separated paths")]
    public string InputList { get; set; } = "";

    [Description("=<path>\tPath to the log file")]
    public string Log { get; set; } = "";

    [Description("=<level>\tLog Level one of Verbose, Debug, Information, Warning, Error, Fatal")]
    public string LogLevel { get; set; } = "";

    [Description("\tPrint the help")]
    public bool Help { get; set; } = false;

    [Description("=<path>\tOutput path")]
    public string Output { get; set; } = "";

    [Description("=<value>\tA4 (default) use --ShowPaperKind for full listing")]
    public string PaperKind { get; set; } = "";

    [Description("=<paper size>\t(printer default) use --ShowPaperSize for full listing")]
    public string PaperSize { get; set; } = "";

    /// <summary>
    /// The default -1 is none of the three modes listed in the description.
    /// </summary>
    [Description("=<value>\tFit = 0, ActualSize = 1, CustomScale = 2")]
    public int PdfPrintScaleMode { get; set; } = -1;

    [Description("=<paper format> i.e: A4")]
    public string PdfPaperFormat { get; set; } = "";

    [Description("=<true|false>")]
    public bool PdfPageLandscape { get; set; } = false; // “Landscape” - “landscape orientation”

    [Description("\tPrint full PaperKind listing then exits")]
    public bool ShowPaperKind { get; set; } = false;

    [Description("\tPrint full PaperSize listing. This is all possible values not just what the printer supports")]
    public bool ShowPaperSize { get; set; } = false;

    [Description("=<value>\tfloat value")]
    public float Scale { get; set; } = -1;  // 100% = 1.0  200% = 2.0   if <=0 Scaling is not applied

    [Description("\tPrint the version")]
    public bool Version { get; set; } = false;

    [Description("=<ini file path>\tWrite all Exit Codes to the <ini file path> INI formatted file")]
    public bool WriteExitCodesToIni { get; set; } = false;

    /// <summary>
    /// Looks up a property (or field) by name and returns its Description, or an empty string.
    /// </summary>
    public static string GetDescriptionAttribute(Type type, string fieldName)
    {
      // The cast gives both operands of ?? the common type MemberInfo. The property is tried
      // first, so it wins over a field of the same name, and a name matching neither leaves null.
      MemberInfo field = (MemberInfo)type.GetProperty(fieldName) ?? type.GetField(fieldName);
      if (field != null)
      {
        DescriptionAttribute[] attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
        if (attributes.Length == 0)
        {
          return string.Empty;
        }
        // When several DescriptionAttributes are present, only the first is read.
        return attributes[0].Description;
      }
      else
      {
        // A missing member and a member without a description both give an empty string, so
        // callers cannot tell the two apart.
        return string.Empty;
      }
    }
  }
}
