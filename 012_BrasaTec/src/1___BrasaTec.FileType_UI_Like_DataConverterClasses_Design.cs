/*
 * Defines a catalog of file types as static FileType values. Each pairs a primary name with
 * optional alternate names, a lowercased default output type name and, where set, one DevExpress
 * rich-text format, DevExpress spreadsheet format or System.Drawing image format. The == operator
 * compares names case-insensitively and also matches when one type's name is among the other's
 * alternates or the two share an alternate, so a FileType built from the string "xlsm" equals
 * XLSX. Equals and != go through ==, and HasExt applies the same name-or-alternate test to a bare
 * string. Apart from the public Name and NamesAlt fields, values are fixed once constructed.
 */
using BrasaTec.Common.Extension;

using System;
using System.Linq;

using System.Drawing.Imaging;

using DevExpress.Spreadsheet;
using DevExpress.XtraRichEdit;

namespace BrasaTec
{
    public class FileType
    {
        /// <summary>
        /// DO NOT MAKE THIS ACCESSIBLE OUTSIDE OF FileType
        /// </summary>
        private static readonly FileType _instance = new FileType();

        /// <summary>
        /// Primary name. Both constructors set it to "UNSET" when it is null or blank. It is what
        /// ToString returns and the first thing == compares.
        /// </summary>
        public string Name;
        /// <summary>
        /// Alternate names, matched case-insensitively by == and HasExt. Each constructor replaces
        /// this initializer's list, and the second constructor copies the caller's list into a new
        /// one rather than keeping it.
        /// </summary>
        public System.Collections.Generic.List<string> NamesAlt = new System.Collections.Generic.List<string>();
        /// <summary>
        /// These three formats stay null unless passed to the second constructor. Each static type
        /// below sets at most one of them; for example, CSV sets only SpreadsheetFormat and TIF
        /// only ImageFormat.
        /// </summary>
        public readonly DevExpress.XtraRichEdit.DocumentFormat? DocFormat;
        public readonly DevExpress.Spreadsheet.DocumentFormat? SpreadsheetFormat;

        public readonly ImageFormat ImageFormat;

        /// <summary>
        /// Stored lowercased, so the "XLSX" given for CSV is kept as "xlsx". It stays empty when
        /// the argument is null or blank.
        /// </summary>
        public readonly string DefaultOutputType = "";

        /// <summary>
        /// Uses the same name the constructors fall back to, so any FileType built from a null or
        /// blank name compares equal to this one.
        /// </summary>
        public static readonly FileType UNSET = new FileType("UNSET");
        /// <summary>
        /// Has a default output type but no spreadsheet, document or image format.
        /// </summary>
        public static readonly FileType SV = new FileType("SV",
                                                          defaultOutputType: "XLSX");
        public static readonly FileType CSV = new FileType("CSV",
                                                           defaultOutputType: "XLSX",
                                                           spreadsheetFormat: DevExpress.Spreadsheet.DocumentFormat.Csv);
        public static readonly FileType TSV = new FileType("TSV",
                                                           defaultOutputType: "XLSX",
                                                           spreadsheetFormat: DevExpress.Spreadsheet.DocumentFormat.Text);
        /// <summary>
        /// Its alternates make a FileType named "xlsm", "XLSB", "xltx" or "XLTM" compare equal to
        /// this one.
        /// </summary>
        public static readonly FileType XLSX = new FileType("XLSX",
                                                            defaultOutputType: "CSV",
                                                            namesAlt: new System.Collections.Generic.List<string>(new[] { "XLSM", "XLSB", "XLTX", "XLTM" }),
                                                            spreadsheetFormat: DevExpress.Spreadsheet.DocumentFormat.Xlsx);
        public static readonly FileType XLS = new FileType("XLS",
                                                           defaultOutputType: "CSV",
                                                           namesAlt: new System.Collections.Generic.List<string>(new[] { "XLT" }),
                                                           spreadsheetFormat: DevExpress.Spreadsheet.DocumentFormat.Xls);
        /// <summary>
        /// Sets no DevExpress or image format; only its default output type, stored as "tif".
        /// </summary>
        public static readonly FileType PDF = new FileType("PDF",
                                                           defaultOutputType: "TIF");
        public static readonly FileType RTF = new FileType("RTF",
                                                           defaultOutputType: "PDF",
                                                           docFormat: DevExpress.XtraRichEdit.DocumentFormat.Rtf);
        public static readonly FileType DOCX = new FileType("DOCX",
                                                            defaultOutputType: "PDF",
                                                            namesAlt: new System.Collections.Generic.List<string>(new[] { "DOCM", "DOTX", "DOTM" }),
                                                            docFormat: DevExpress.XtraRichEdit.DocumentFormat.OpenXml);
        public static readonly FileType DOC = new FileType("DOC",
                                                           defaultOutputType: "PDF",
                                                           namesAlt: new System.Collections.Generic.List<string>(new[] { "DOT" }),
                                                           docFormat: DevExpress.XtraRichEdit.DocumentFormat.Doc);
        public static readonly FileType ODT = new FileType("ODT",
                                                           defaultOutputType: "PDF",
                                                           docFormat: DevExpress.XtraRichEdit.DocumentFormat.OpenDocument);

        public static readonly FileType MD = new FileType("MD",
                                                          defaultOutputType: "HTM");

        /// <summary>
        /// HTM, CLIPBOARDHTM and EMAILHTM share DocumentFormat.Html, but their names and alternates
        /// don't overlap, so == keeps them apart.
        /// </summary>
        public static readonly FileType HTM = new FileType("HTM",
                                                           defaultOutputType: "",
                                                           namesAlt: new System.Collections.Generic.List<string>(new[] { "HTML" }),
                                                           docFormat: DevExpress.XtraRichEdit.DocumentFormat.Html);

        public static readonly FileType TXT = new FileType("TXT",
                                                           defaultOutputType: "",
        namesAlt: new System.Collections.Generic.List<string>(new[] { "TEXT" }),
        docFormat: DevExpress.XtraRichEdit.DocumentFormat.PlainText);

        public static readonly FileType CLIPBOARDHTM = new FileType("CLIPBOARDHTM",
                                                                    defaultOutputType: "",
                                                                    namesAlt: new System.Collections.Generic.List<string>(new[] { "CLIPBOARDHTML" }),
                                                                    docFormat: DevExpress.XtraRichEdit.DocumentFormat.Html);

        public static readonly FileType EMAILHTM = new FileType("EMAILHTM",
                                                                defaultOutputType: "",
                                                                namesAlt: new System.Collections.Generic.List<string>(new[] { "EMAILHTML" }),
                                                                docFormat: DevExpress.XtraRichEdit.DocumentFormat.Html);


        /// <summary>
        /// EML and SVG have only a name: no formats, an empty default output type and no
        /// alternates.
        /// </summary>
        public static readonly FileType EML = new FileType("EML");
        public static readonly FileType SVG = new FileType("SVG");

        /// <summary>
        /// Image types carry only an ImageFormat; their default output type is left empty.
        /// </summary>
        public static readonly FileType TIF = new FileType("TIF",
                                                           defaultOutputType: "",
                                                           namesAlt: new System.Collections.Generic.List<string>(new[] { "TIFF" }),
                                                           imageFormat: ImageFormat.Tiff);
        public static readonly FileType PNG = new FileType("PNG",
                                                           defaultOutputType: "",
                                                           imageFormat: ImageFormat.Png);
        public static readonly FileType JPG = new FileType("JPG",
                                                           defaultOutputType: "",
                                                           namesAlt: new System.Collections.Generic.List<string>(new[] { "JPEG" }),
                                                           imageFormat: ImageFormat.Jpeg);
        public static readonly FileType BMP = new FileType("BMP",
                                                           defaultOutputType: "",
                                                           imageFormat: ImageFormat.Bmp);
        public static readonly FileType GIF = new FileType("GIF",
                                                           defaultOutputType: "",
                                                           imageFormat: ImageFormat.Gif);
        public static readonly FileType WMF = new FileType("WMF",
                                                           defaultOutputType: "",
                                                           imageFormat: ImageFormat.Wmf);
        public static readonly FileType EMF = new FileType("EMF",
                                                           defaultOutputType: "",
                                                           imageFormat: ImageFormat.Emf);

        /// <summary>
        /// The field is called YAML but its primary Name is "YML", with "YAML" as the alternate, so
        /// ToString returns "YML" and both strings match.
        /// </summary>
        public static readonly FileType YAML = new FileType("YML",
                                                            defaultOutputType: "",
                                                            namesAlt: new System.Collections.Generic.List<string>(new[] { "YAML" }));

        public static readonly FileType JSON = new FileType("JSON");

        /// <summary>
        /// Returns the shared _instance, built without a name and therefore named "UNSET", so it
        /// compares equal to UNSET.
        /// </summary>
        public static FileType Instance
        {
            get
            {
                return _instance;
            }
        }

        public FileType(string name = null)
        {
            // Null, empty and whitespace-only names all become "UNSET"; any other name keeps its
            // original case.
            Name = name == null || string.IsNullOrWhiteSpace(name) ? "UNSET" : name;
            NamesAlt = new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// Chains to the first constructor for Name and an empty alternate list, then overwrites
        /// only the fields whose arguments were actually supplied.
        /// </summary>
        public FileType(string name,
                        string defaultOutputType = "",
                        System.Collections.Generic.List<string> namesAlt = null,
                        DevExpress.XtraRichEdit.DocumentFormat? docFormat = null,
                        DevExpress.Spreadsheet.DocumentFormat? spreadsheetFormat = null,
                        ImageFormat imageFormat = null)
                : this(name)
        {
            // Assigning only when a value is given lets omitted formats keep their null default.
            if (docFormat.HasValue)
            {
                DocFormat = docFormat;
            }
            if (spreadsheetFormat.HasValue)
            {
                SpreadsheetFormat = spreadsheetFormat;
            }
            if (imageFormat != null)
            {
                ImageFormat = imageFormat;
            }
            if (!string.IsNullOrWhiteSpace(defaultOutputType))
            {
                DefaultOutputType = defaultOutputType.ToLowerInvariant();
            }
            // An empty list is treated like null and leaves the empty list created by the chained
            // constructor.
            if (namesAlt != null && namesAlt.Any())
            {
                NamesAlt = new System.Collections.Generic.List<string>();
                NamesAlt.AddRange(namesAlt);
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public static bool operator ==(FileType obj1, FileType obj2)
        {
            // Casting to object compares references and avoids calling this operator recursively.
            // Two nulls are equal; exactly one null is unequal.
            if ((object)obj1 == null)
            {
                return (object)obj2 == null;
            }

            if ((object)obj2 == null)
            {
                return false;
            }

            // The name checks run only when obj1 has a non-blank Name.
            if (!string.IsNullOrWhiteSpace(obj1.Name))
            {
                if (obj1.Name.Equals(obj2.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }

                // Example: new FileType("docm") == DOCX is decided here. "docm" does not equal
                // "DOCX", but DOCX.NamesAlt holds "DOCM" ignoring case, so the result is true.
                if (obj2.NamesAlt.Contains(obj1.Name, StringComparer.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            // Example: DOCX == new FileType("docm") reaches here because "DOCX" differs from
            // "docm" and the right side has no alternates. DOCX.NamesAlt then contains "docm", so
            // the result is true.
            if (obj1.NamesAlt.Any())
            {
                if (obj1.NamesAlt.Contains(obj2.Name, StringComparer.InvariantCultureIgnoreCase))
                {
                    return true;
                }

                // Two types with different primary names are still equal if any alternate name
                // appears in both lists.
                if (obj2.NamesAlt.Any(value => obj1.NamesAlt.Contains(value, StringComparer.InvariantCultureIgnoreCase)))
                {
                    return true;
                }
            }

            // Reached when no name or alternate matches, and also whenever obj1 has a blank Name
            // and no alternates.
            return false;
        }

        public static bool operator !=(FileType obj1, FileType obj2)
        {
            // Defined as the exact negation of ==, so it follows the same name and alternate
            // matching.
            return !(obj1 == obj2);
        }

        protected bool Equals(FileType other)
        {
            // Delegates to == so every equality path gives the same answer.
            return this == other;
        }

        public override bool Equals(object obj)
        {
            // Casts the argument to FileType and reuses ==. A null argument goes through the null
            // handling in ==.
            return this == (FileType)obj;
        }

        public bool HasExt(string format)
        {
            // Tests a bare string rather than another FileType. For example, TIF.HasExt("tiff") is
            // true through NamesAlt, and the primary name is compared with the EqualsI extension.
            return Name.EqualsI(format) || NamesAlt.Contains(format, StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// == ignores case and matches alternate names, so any two names can belong to equal
        /// types; the hash is therefore the same for every type.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }
    }
}
