/*
 * Renders a document to image files, one per page, through the DevExpress printing system, with an
 * optional page range, paper kind and custom margins. It can then crop the page margins off each
 * image. ConvertToImage parses the margin string and loads the document. It applies paper and
 * margin settings to a PrintableComponentLink and exports, then converts the final margins to
 * pixels at the export resolution. StripImagesMargins locates each page file by name, and
 * StripImageMargins crops it in place with ImageResizer. Results are ReturnCodes exit codes, and
 * exceptions in ConvertToImage are logged and returned as the Error code.
 */
using DevExpress.Office;
using DevExpress.Office.API.Internal;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrintingLinks;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using ImageResizer;
using Serilog;
using BrasaTec.Common.Extension;
using System;
using System.Drawing.Imaging;
using System.IO;

namespace BrasaTec.Converters
{
    internal static class ConvertDocToImage
    {

        /// <summary>
        /// CustomMargins is "top,bottom,left,right" with an optional fifth unit part of px, hin or
        /// mm; px is used when the unit is missing. For example "20,20,40,40,mm" sets 20 mm top and
        /// bottom and 40 mm left and right.
        /// </summary>
        public static int ConvertToImage(ConversionOperation operation, ImageFormat format)
        {
            Log.Debug($"ConvertDocToImage.ConvertToImage");
            var inputFile = operation.Input;
            var outputFile = operation.Output;
            var dpi = operation.Dpi;
            var customMargins = operation.CustomMargins;
            var stripMargins = operation.StripMargins;
            var paperKind = operation.PaperKind;
            var pageRange = operation.PageRange;
            try
            {
                // DifferentFiles writes a separate image per page. A dpi of zero or less falls
                // back to 300, and that fallback is the resolution all later pixel conversions
                // use.
                var op = new ImageExportOptions(format)
                {
                    ExportMode = ImageExportMode.DifferentFiles,
                    Resolution = dpi > 0 ? dpi : 300,
                    RetainBackgroundTransparency = true
                };
                // An empty page range leaves the library's own page range setting untouched.
                if (!string.IsNullOrEmpty(pageRange))
                {
                    op.PageRange = pageRange;
                }
                var topMargin = 0.0f;
                var bottomMargin = 0.0f;
                var leftMargin = 0.0f;
                var rightMargin = 0.0f;
                var hasCustomMargins = false;

                var marginsUnit = "";

                // A margin string without a comma, or with a part count other than 4 or 5, is
                // ignored without error. With 4 or 5 parts, && stops at the first number that
                // fails to parse, which leaves hasCustomMargins false and the default margins in
                // place.
                if (!string.IsNullOrEmpty(customMargins) && customMargins.Contains(","))
                {
                    var arrayMargin = customMargins.Split(',');
                    if (arrayMargin.Length is 4 or 5)
                    {
                        hasCustomMargins =
                            float.TryParse(arrayMargin[0], out topMargin) &&
                            float.TryParse(arrayMargin[1], out bottomMargin) &&
                            float.TryParse(arrayMargin[2], out leftMargin) &&
                            float.TryParse(arrayMargin[3], out rightMargin);
                    }
                    // The unit is checked even when the numbers failed to parse, and the
                    // comparison is case-sensitive. So "MM", or an empty fifth part as in
                    // "1,2,3,4,", returns the Error code.
                    if (arrayMargin.Length == 5)
                    {
                        marginsUnit = arrayMargin[4];

                        if (!((string.Equals(marginsUnit, "px", StringComparison.Ordinal)) ||
                             (string.Equals(marginsUnit, "hin", StringComparison.Ordinal)) ||
                             (string.Equals(marginsUnit, "mm", StringComparison.Ordinal))))
                        {
                            Log.Information($"{DateTime.Now:T} Custom Margin Error");
                            return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
                        }
                    }
                }

                using (var richEditDocumentServer = new RichEditDocumentServer())
                {
                    richEditDocumentServer.LoadDocument(inputFile);
                    using (var printingSystem = new PrintingSystem())
                    using (var link = new PrintableComponentLink(printingSystem))
                    {
                        link.Component = richEditDocumentServer;
                        // A4 is the default. A given paper kind must parse as a DXPaperKind name
                        // or number; Enum.Parse is case-sensitive here, so an unknown or wrongly
                        // cased name such as "a4" returns the Error code.
                        link.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
                        if (!string.IsNullOrEmpty(paperKind))
                        {
                            try
                            {
                                var paper = (DevExpress.Drawing.Printing.DXPaperKind)Enum.Parse(typeof(DevExpress.Drawing.Printing.DXPaperKind), (paperKind ?? "").Trim());
                                link.PaperKind = paper;
                            }
                            catch (Exception e)
                            {
                                Log.Information($"{DateTime.Now:T} PaperKind Error:{e.Message}");
                                return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
                            }
                        }
                        // Exactly one branch below applies, since the unit was already limited to
                        // empty, px, hin or mm.
                        if (hasCustomMargins)
                        {
                            if (string.IsNullOrEmpty(marginsUnit)
                                || (string.Equals(marginsUnit, "px", StringComparison.Ordinal)))
                            {   // Default: px
                                // Pixels are scaled from the export resolution to 1/300 inch. For
                                // example, 150 px at 300 dpi stays 150, and at 600 dpi becomes 75.
                                var left = PixelToDpiValue(leftMargin, op.Resolution);
                                var right = PixelToDpiValue(rightMargin, op.Resolution);
                                var top = PixelToDpiValue(topMargin, op.Resolution);
                                var bottom = PixelToDpiValue(bottomMargin, op.Resolution);
                                link.PrintingSystem.PageSettings.LeftMarginF = left;
                                link.PrintingSystem.PageSettings.RightMarginF = right;
                                link.PrintingSystem.PageSettings.TopMarginF = top;
                                link.PrintingSystem.PageSettings.BottomMarginF = bottom;
                            }

                            if (string.Equals(marginsUnit, "hin", StringComparison.Ordinal))
                            {   // 1/100 of inch, std hundredths of an inch 
                                // Hundredths of an inch are assigned directly. Convert.ToInt32
                                // rounds halves to even, so 12.5 becomes 12 and 13.5 becomes 14.
                                link.PrintingSystem.PageSettings.LeftMargin = Convert.ToInt32(leftMargin);
                                link.PrintingSystem.PageSettings.RightMargin = Convert.ToInt32(rightMargin);
                                link.PrintingSystem.PageSettings.TopMargin = Convert.ToInt32(topMargin);
                                link.PrintingSystem.PageSettings.BottomMargin = Convert.ToInt32(bottomMargin);
                            }

                            if (string.Equals(marginsUnit, "mm", StringComparison.Ordinal))
                            {    // Millimeters
                                // Millimetres are converted to document units of 1/300 inch, so
                                // 25.4 mm (one inch) gives 300.
                                var unitConverter = new MillimetersToModelUnitsConverter(new DocumentModelUnitDocumentConverter());
                                link.PrintingSystem.PageSettings.LeftMarginF = unitConverter.ToUnits(leftMargin);
                                link.PrintingSystem.PageSettings.RightMarginF = unitConverter.ToUnits(rightMargin);
                                link.PrintingSystem.PageSettings.TopMarginF = unitConverter.ToUnits(topMargin);
                                link.PrintingSystem.PageSettings.BottomMarginF = unitConverter.ToUnits(bottomMargin);
                            }
                        }
                        // CreateDocument must run before the export and before PageCount is read,
                        // because both depend on the laid-out pages.
                        link.CreateDocument();
                        link.ExportToImage(outputFile, op);
                        var pageCount = link.PrintingSystem.PageCount;
                        // The margins are read back from PageSettings, so the printing system's
                        // own defaults are used when no custom margins were given. They are then
                        // converted from 1/300 inch to pixels at the export resolution, with its
                        // 300 fallback, so they match the exported images.
                        var topMarginInPixels = GraphicsUnitConverter.Convert(link.PrintingSystem.PageSettings.TopMarginF, 300, op.Resolution);
                        // For example, a margin of 100 units at 600 dpi gives 200 pixels, and at
                        // 150 dpi gives 50.
                        var bottomMarginInPixels = GraphicsUnitConverter.Convert(link.PrintingSystem.PageSettings.BottomMarginF, 300, op.Resolution);
                        var leftMarginInPixels = GraphicsUnitConverter.Convert(link.PrintingSystem.PageSettings.LeftMarginF, 300, op.Resolution);
                        var rightMarginInPixels = GraphicsUnitConverter.Convert(link.PrintingSystem.PageSettings.RightMarginF, 300, op.Resolution);

                        // When stripMargins is false the cropping is skipped. StripImagesMargins
                        // fails only when the output path has no directory part.
                        if (stripMargins && !StripImagesMargins(outputFile, pageCount, topMarginInPixels, bottomMarginInPixels, leftMarginInPixels, rightMarginInPixels))
                        {
                            Log.Information($"{DateTime.Now:T} StripImagesMargins Error");
                            return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
                        }
                        Log.Information($"{DateTime.Now:T} Done-> {outputFile}");
                        return ReturnCodes.GetExitCode(ReturnCodeEnum.Success);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Information($"{DateTime.Now:T} Error:{e.Message} -> {inputFile}");
                return ReturnCodes.GetExitCode(ReturnCodeEnum.Error);
            }
        }
        /// <summary>
        /// Converts pixels measured at dpi to document units (1/300 inch). Example: 300
        /// pixels at 600 dpi.
        /// </summary>
        private static int PixelToDpiValue(float val, float dpi)
        {
            // Rounds with Convert.ToInt32, which rounds halves to even. Continuing the example,
            // 300 pixels at 600 dpi gives 150.
            return Convert.ToInt32(GraphicsUnitConverter.Convert(val, dpi, 300f));
        }

        /// <summary>
        /// Looks for per-page files named after the output plus a 1-based page number, for example
        /// out.png gives out1.png, out2.png and so on up to pageCount. Files that do not exist are
        /// skipped without error.
        /// </summary>
        private static bool StripImagesMargins(string outputFile, int pageCount, float topMargin, float bottomMargin, float leftMargin, float rightMargin)
        {
            Log.Debug($"ConvertDocToImage.StripImagesMargins");
            var folder = Path.GetDirectoryName(outputFile);
            if (folder == null)
            {
                return false;
            }
            var fileName = Path.GetFileNameWithoutExtension(outputFile);
            var ext = Path.GetExtension(outputFile);

            for (var i = 1; i <= pageCount; i++)
            {
                var path = Path.Combine(folder, $"{fileName}{i}{ext}");
                if (File.Exists(path))
                {
                    StripImageMargins(path, topMargin, bottomMargin, leftMargin, rightMargin);
                }
            }
            return true;
        }

        /// <summary>
        /// The file is read fully into memory first, so the same path can be reopened with
        /// FileMode.Create and overwritten while the source bytes are still available. The target
        /// size is the original minus the margins, rounded: a 1000 px wide page with 50 px left and
        /// right margins becomes 900 px wide. Margins larger than the image give a zero or negative
        /// size, and ImageResizer decides what happens then.
        /// </summary>
        private static void StripImageMargins(string path, float topMargin, float bottomMargin, float leftMargin, float rightMargin)
        {
            Log.Debug($"ConvertDocToImage.StripImageMargins");
            using (var inputStream = new MemoryStream(File.ReadAllBytes(path)))
            {
                var originalImage = System.Drawing.Image.FromStream(inputStream);
                // Image.FromStream has already read from the stream, so it is rewound for
                // ImageBuilder to read the same bytes again.
                inputStream.Position = 0;

                var height = (int)Math.Round(originalImage.Height - topMargin - bottomMargin);
                var width = (int)Math.Round(originalImage.Width - leftMargin - rightMargin);
                using (var outputStream = new FileStream(path, FileMode.Create))
                {
                    var resizeSettings = new ResizeSettings
                    {
                        Mode = FitMode.Crop,
                        Anchor = System.Drawing.ContentAlignment.MiddleCenter,
                        Scale = ScaleMode.DownscaleOnly,
                        Height = height,
                        Width = width,
                        CropTopLeft = new System.Drawing.PointF(leftMargin, topMargin),
                        CropBottomRight = new System.Drawing.PointF(-rightMargin, -bottomMargin)
                    };
                    // The crop corners come from the left and top margins and the negated right
                    // and bottom margins.
                    ImageBuilder.Current.Build(inputStream, outputStream, resizeSettings);
                }
            }
        }
    }

}
