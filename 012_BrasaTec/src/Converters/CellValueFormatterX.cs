/*
 * Converts spreadsheet cells that hold number-like text into real numbers, using a second copy of
 * the same source data as a guide. The constructor loads that source into a private workbook. It
 * copies the caller's culture, delimiter and newline settings and turns on Advanced value type
 * detection. It also builds two regexes that spot numbers with leading zeros. TrySetValue looks up
 * the matching row and column in that copy. It tries a plain parse and then a thousands-aware
 * parse when the copy sees a number, or when the text has a currency prefix or enclosing brackets.
 * On success it writes the double and a number format built from the text's digit layout.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BrasaTec.Common.Extension;
using DevExpress.Spreadsheet;
using DevExpress.XtraSpreadsheet.Export;
using DevExpress.XtraSpreadsheet.Import;

namespace BrasaTec.Converters
{
    public class CellValueFormatterX
    {   
        private CultureInfo _cultureInfo;
        /// <summary>
        /// Private workbook loaded from the caller's stream. After construction it is only read,
        /// and only its first sheet is used.
        /// </summary>
        private Workbook _workbookDataAdvanced;
        private Worksheet _worksheetDataAdvanced;
        private string _numberLeadingZeroPattern;
        private string _numberThousandsLeadingZeroPattern;
        private string _numberDecimalSeparator;
        private string _numberGroupSeparator;
        private string _currencySymbol;
        /// <summary>
        /// When true, the leading-zero regexes no longer block parsing, so "0055" becomes 55. By
        /// default such text stays as text.
        /// </summary>
        private readonly bool _leadingZerosAsNumbers;
        /// <summary>
        /// When true, text wrapped in "(" and ")" is not read as negative and keeps its brackets,
        /// which makes both parses fail.
        /// </summary>
        private readonly bool _disableBracketsAsNegative;

        public CellValueFormatterX(Stream inStreamSV, DocumentFormat? svInputFormat, Workbook workbook,
            bool leadingZerosAsNumbers = false, bool disableBracketsAsNegative = false)
        {
            // Every separator, sign and currency symbol used below comes from this culture, so the
            // caller's workbook culture must be set before construction.
            _cultureInfo = workbook.Options.Culture;

            _leadingZerosAsNumbers = leadingZerosAsNumbers;
            _disableBracketsAsNegative = disableBracketsAsNegative;

            // The regex patterns use the separators of the culture used for parsing; format
            // strings map them back to "," and ".".
            _numberGroupSeparator = _cultureInfo.NumberFormat.NumberGroupSeparator;
            _numberDecimalSeparator = _cultureInfo.NumberFormat.NumberDecimalSeparator;

            string numberDecimalSeparatorEscaped = Regex.Escape(_numberDecimalSeparator);

            string positiveSign = Regex.Escape(_cultureInfo.NumberFormat.PositiveSign);
            string negativeSign = Regex.Escape(_cultureInfo.NumberFormat.NegativeSign);

            // Matches an optional sign, then one or more leading zeros, at least one more digit
            // and an optional fraction. With "." as decimal separator it matches "0055" and
            // "-00.5" but not "0.5" or "100": in "0.5" the zero is used up by the zeros group and
            // no digit is left before the separator.
            _numberLeadingZeroPattern =
                $@"^(?:[{positiveSign}{negativeSign}])?0+\d+(?:{numberDecimalSeparatorEscaped}\d+)?$";

            // The same test for the thousands-aware parse, but group separators may follow the
            // leading zeros. With "," as group separator, "0,123" is kept as text.
            _numberThousandsLeadingZeroPattern =
                $@"^(?:[{positiveSign}{negativeSign}])?0+[\d{_numberGroupSeparator}]+(?:{numberDecimalSeparatorEscaped}\d+)?$";

            // Setting the currency symbol at the EXCEL/XML/CSV import level would enable the correct currency format 
            // to be selected; However it appears DevExpress doesn't do that
            // Instead by stripping the currency symbol from the source cell, enables the 
            // cell to treated as a "double" and set the currency symbol in the output

            _currencySymbol = _cultureInfo.NumberFormat.CurrencySymbol;

            _workbookDataAdvanced = new Workbook();
            _workbookDataAdvanced.Options.Culture = workbook.Options.Culture;

            _workbookDataAdvanced.Options.Import.Txt.Culture = workbook.Options.Import.Txt.Culture;
            _workbookDataAdvanced.Options.Import.Csv.Culture = workbook.Options.Import.Csv.Culture;

            _workbookDataAdvanced.Options.Export.Txt.Culture = workbook.Options.Export.Txt.Culture;
            _workbookDataAdvanced.Options.Export.Csv.Culture = workbook.Options.Export.Csv.Culture;

            _workbookDataAdvanced.Options.Import.Txt.Delimiter = workbook.Options.Import.Txt.Delimiter;
            _workbookDataAdvanced.Options.Import.Csv.Delimiter = workbook.Options.Import.Csv.Delimiter;
            _workbookDataAdvanced.Options.Import.Txt.NewlineType = workbook.Options.Import.Txt.NewlineType;
            _workbookDataAdvanced.Options.Import.Csv.NewlineType = workbook.Options.Import.Csv.NewlineType;
            // Advanced detection on the copy decides which cells TrySetValue treats as already
            // numeric. The caller's own workbook options are not changed.
            _workbookDataAdvanced.Options.Import.Txt.ValueTypeDetectMode = CsvValueTypeDetectMode.Advanced;
            _workbookDataAdvanced.Options.Import.Csv.ValueTypeDetectMode = CsvValueTypeDetectMode.Advanced;

            // A null format lets the workbook detect the format itself; otherwise the given format
            // is forced.
            if (svInputFormat != null)
            {
                _workbookDataAdvanced.LoadDocument(inStreamSV, svInputFormat.GetValueOrDefault());
            }
            else
            {
                _workbookDataAdvanced.LoadDocument(inStreamSV);
            }

            // TrySetValue indexes this sheet with the caller's row and column, so the caller's
            // cells must line up with the first sheet of the source.
            _worksheetDataAdvanced = _workbookDataAdvanced.Worksheets[0];
        }



        /// <summary>
        /// Returns true only after writing a number into cell; on false, cell is left as it was.
        /// Brackets are removed here and negate the parsed value later, and a leading currency
        /// symbol changes which number format is chosen.
        /// </summary>
        public bool TrySetValue(Cell cell)
        {
            // Trimmed so the prefix and suffix checks below see the first and last non-space
            // characters.
            var valueText = cell.Value.TextValue.Trim();

            Cell cellDataAdvanced = _worksheetDataAdvanced[cell.RowIndex, cell.ColumnIndex];

            // An empty cell in the copy means nothing is written, even if the caller's cell has
            // text.
            if (!cellDataAdvanced.HasData)
            {
                return false;
            }

            // Numbers all come out as left aligned (text)

            bool hasBrackets = false;
            bool hasCurrencySymbol = false;

            // If the cellDataAdvanced value is a number then the source may have unwanted the following formatting
            //    "0055" needs to remain as is and NOT get converted to a number
            // Could have mixed
            //    "$(5,96)" needs to turn into a number -5.96 with the correct currency symbol
            if (!cellDataAdvanced.Value.IsNumeric)
            {
                hasCurrencySymbol = valueText.StartsWith(_currencySymbol);

                if (!_disableBracketsAsNegative)
                {
                    hasBrackets = valueText.StartsWith("(") && valueText.EndsWith(")");
                    if (hasBrackets)
                    {
                        // For example, "(12.50)" becomes "12.50" here and is negated after
                        // parsing, giving -12.5.
                        valueText = valueText.Substring(1, valueText.Length - 2);
                    }
                }

                // Text the copy did not read as a number, with neither a currency prefix nor
                // brackets, is left as text.
                if (!hasCurrencySymbol && !hasBrackets)
                {
                    return false;
                }
            }
            else
            {
                // When the copy already sees a number, only brackets are checked.
                // hasCurrencySymbol stays false, so the number format built from the text is used
                // below.
                if (!_disableBracketsAsNegative)
                {
                    hasBrackets = valueText.StartsWith("(") && valueText.EndsWith(")");
                    if (hasBrackets)
                    {
                        valueText = valueText.Substring(1, valueText.Length - 2);
                    }
                }
            }

            // The plain parse rejects group separators and currency symbols, so "1,234.50" in
            // en-US fails here and goes on to the thousands-aware attempt.
            if (TryParseDouble(valueText, out double parsedValue, out string outputNumberFormat))
            {
                if (hasBrackets)
                {
                    parsedValue = -parsedValue;
                }

                cell.Value = parsedValue;

                if (!outputNumberFormat.IsNullOrEmpty())
                {
                    cell.NumberFormat = outputNumberFormat;
                }

                return true;
            }

            // Text that reaches this point failed the plain parse, for example because of group
            // separators or a leading currency symbol. The currency prefix is trimmed before
            // trying again with thousands allowed.
            var valueWithoutCurrency = valueText.TrimStart(_currencySymbol);

            // Support for cells with thousand separators
            if (TryParseDoubleWithAllowThousands(valueWithoutCurrency, out parsedValue, out outputNumberFormat))
            {
                if (hasBrackets)
                {
                    parsedValue = -parsedValue;
                }

                cell.Value = parsedValue;

                if (!hasCurrencySymbol)
                {
                    if (!outputNumberFormat.IsNullOrEmpty())
                    {
                        cell.NumberFormat = outputNumberFormat;
                    }
                }
                else 
                {
                    // For currency text, the copy's number format comes first, because the built
                    // pattern holds only zeros and separators and no currency symbol. The built
                    // pattern is the fallback.
                    if (!cellDataAdvanced.NumberFormat.IsNullOrEmpty())
                    {
                        cell.NumberFormat = cellDataAdvanced.NumberFormat;
                    }
                    else if (!outputNumberFormat.IsNullOrEmpty())
                    {
                        cell.NumberFormat = outputNumberFormat;
                    }
                }

                return true;
            }

            // Both parses failed. The caller's cell keeps its original text, because the bracket
            // removal only changed a local copy.
            return false;
        }

        /// <summary>
        /// Leading-zero rejections and parse failures both return false, with d set to
        /// double.MinValue and an empty format. The styles allow no exponent and no group
        /// separator, so "1e5" and "1,000" fail. In en-US, "12.50" gives 12.5 and "00.00".
        /// </summary>
        internal bool TryParseDouble(string value, out double d, out string outputNumberFormat)
        {
            // The regex is checked before the flag. With the flag set, leading-zero text goes on
            // to normal parsing.
            if (Regex.IsMatch(value, _numberLeadingZeroPattern) && !_leadingZerosAsNumbers)
            {
                d = double.MinValue;
                outputNumberFormat = "";
                return false;
            }

            // NumberStyles.Float = AllowLeadingWhite + AllowTrailingWhite + AllowLeadingSign + AllowDecimalPoint + AllowExponent 

            NumberStyles style = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | 
                                 NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint;

            // Uses the workbook's culture, so in a culture with "," as decimal separator, "12,50"
            // gives 12.5 and format "00.00".
            if (double.TryParse(value, style, _cultureInfo, out var result))
            {
                string numberFormat = GetFormatString(value);

                outputNumberFormat = numberFormat;
                d = result;

                return true;
            }

            d = double.MinValue;
            outputNumberFormat = "";
            return false;
        }


        /// <summary>
        /// Every digit becomes 0 and only the culture's decimal separator is kept, written as ".",
        /// plus its group separator, written as ",", when thousands is set, so the sign is dropped.
        /// "-12.50" gives "00.00"; "1,234.5" with thousands gives "0,000.0".
        /// </summary>
        private string GetFormatString(string value, bool thousands = false)
        {
            var valueTemp = value;

            // Normalize
            var digitsToNormalize = "123456789";
            // Zeros are already in place, so only 1 to 9 are replaced; afterwards every digit is
            // '0'.
            for (var i = 0; i < digitsToNormalize.Length; i++)
            {
                var digit = digitsToNormalize[i];
                valueTemp = valueTemp.Replace(digit, '0');
            }

            string val;
            if (thousands)
            {
                // Each character is compared as a one-character string. The separators are written
                // as "." and ",", the symbols that number format strings use whatever the culture.
                val = valueTemp.Where(c => c.ToString() == _numberGroupSeparator || c.ToString() == _numberDecimalSeparator || c == '0')
                    .Aggregate("", (current, c) => current + (c.ToString() == _numberDecimalSeparator ? '.' : c.ToString() == _numberGroupSeparator ? ',' : c));
            }
            else
            {
                val = valueTemp.Where(c => c.ToString() == _numberDecimalSeparator || c == '0')
                    .Aggregate("", (current, c) => current + (c.ToString() == _numberDecimalSeparator ? '.' : c));
            }

            return val;
        }

        /// <summary>
        /// Same contract as TryParseDouble, but AllowThousands lets group separators through. The
        /// leading-zero check uses the pattern that also allows separators. In en-US, "12,345.6"
        /// gives 12345.6 and "00,000.0".
        /// </summary>
        internal bool TryParseDoubleWithAllowThousands(string value, out double d, out string outputNumberFormat)
        {
            if (Regex.IsMatch(value, _numberThousandsLeadingZeroPattern) && !_leadingZerosAsNumbers)
            {
                d = double.MinValue;
                outputNumberFormat = "";
                return false;
            }

            // NumberStyles.Float = AllowLeadingWhite + AllowTrailingWhite + AllowLeadingSign + AllowDecimalPoint + AllowExponent 

            NumberStyles style  = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | 
                                 NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | 
                                 NumberStyles.AllowThousands;

            if (double.TryParse(value, style, _cultureInfo, out var result))
            {
                string numberFormat = GetFormatString(value, true);
                outputNumberFormat = numberFormat;
                d = result;
                return true;
            }

            d = double.MinValue;
            outputNumberFormat = "";
            return false;
        }

        /// <summary>
        /// Returns value unchanged when the culture has no group separator. Otherwise it removes
        /// every occurrence, so with "," the text "1,234,567" becomes "1234567".
        /// </summary>
        private string RemoveThousandSeparators(string value)
        {
            var groupSeparator = _cultureInfo.NumberFormat.NumberGroupSeparator;

            if (string.IsNullOrEmpty(groupSeparator)) return value;

            return value.Replace(groupSeparator, string.Empty);
        }
    }
}
