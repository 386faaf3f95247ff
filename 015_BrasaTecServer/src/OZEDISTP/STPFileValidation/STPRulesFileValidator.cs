/*
 * Checks a payroll event file after parsing it into an XDocument that keeps line information,
 * looking only under the root's Rp/Payroll element in the payevnt namespace. Each fault is added
 * to Errors with its line, position and element path. Validate clears Errors first, so each call
 * reports only its own file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace BrasaTec.STP.STPFileValidation
{
    /// <summary>
    /// The rules a schema cannot state: the run timestamp may not be later than the time the file
    /// was created, and an update event reports no PAYGW withheld and no gross payments of the
    /// employer. It expects a file the schema accepts.
    /// </summary>
    public class STPRulesFileValidator : ISTPFileValidator
    {
        /// <summary>
        /// Every element looked up must be in this namespace; an element with the same local name
        /// in another namespace is not found and so is not checked.
        /// </summary>
        private static readonly XNamespace Payevnt = "http://www.sbr.gov.au/ato/payevnt";
        private readonly bool _isUpdate;

        public STPRulesFileValidator(bool isUpdate)
        {
            _isUpdate = isUpdate;
        }

        public List<STPFileValidationError> Errors { get; } = new List<STPFileValidationError>();

        public bool Validate(byte[] fileData, DateTime created)
        {
            Errors.Clear();
            XDocument document;
            using (var stream = new MemoryStream(fileData))
            {
                // SetLineInfo is what gives Add real line and position numbers. Malformed data
                // makes XDocument.Load throw XmlException, which is not caught here.
                document = XDocument.Load(stream, LoadOptions.SetLineInfo);
            }
            var payroll = document.Root?.Element(Payevnt + "Rp")?.Element(Payevnt + "Payroll");
            // A file with no Rp/Payroll element has nothing to check, so it passes.
            if (payroll == null)
                return true;

            var timestamp = payroll.Element(Payevnt + "MessageTimestampGenerationDt");
            // The stamp is read as local time and compared with created. For example, 10:00:01
            // against a creation time of 10:00:00 on the same day is an error, while equal times
            // pass.
            if (timestamp != null && XmlConvert.ToDateTime(timestamp.Value, XmlDateTimeSerializationMode.Local) > created)
                Add(timestamp, "Run date/time stamp is later than the file's creation time",
                    $"MessageTimestampGenerationDt {timestamp.Value} is later than {created:yyyy-MM-ddTHH:mm:ss}");

            if (_isUpdate)
            {
                foreach (var name in new[] { "IncomeTaxPayAsYouGoWithholdingTaxWithheldA", "RemunerationTotalGrossPaymentsWithholdingA" })
                {
                    var amount = payroll.Element(Payevnt + name);
                    // Any nonzero amount is an error, negatives included; 0, 0.00 and an absent
                    // element pass. For example, 12.50 adds one error.
                    if (amount != null && XmlConvert.ToDecimal(amount.Value) != 0m)
                        Add(amount, "An update event must report a zero amount",
                            $"{name} is {amount.Value} in an update event; it must be 0.00");
                }
            }

            return Errors.Count == 0;
        }

        private void Add(XElement element, string description, string longDescription)
        {
            // XElement implements IXmlLineInfo, so this cast always holds. Its numbers are
            // meaningful only because the document was loaded with SetLineInfo.
            var lineInfo = (IXmlLineInfo)element;
            // ErrorLocation joins the local names from the root down, ending in Rp/Payroll/ and
            // the faulty element. Location is always PAYEVNT because only Payroll children are
            // checked.
            Errors.Add(new STPFileValidationError
            {
                LineNumber = lineInfo.LineNumber,
                LinePosition = lineInfo.LinePosition,
                Description = description,
                LongDescription = longDescription,
                Location = "PAYEVNT",
                ErrorLocation = string.Join("/", element.AncestorsAndSelf().Reverse().Select(e => e.Name.LocalName))
            });
        }
    }
}
