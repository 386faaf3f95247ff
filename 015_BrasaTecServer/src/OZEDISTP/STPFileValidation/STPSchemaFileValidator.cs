/*
 * Checks a payroll event file against two XSDs read from this assembly's embedded resources, using
 * a validating XmlReader. Every schema error or warning reaches a handler that turns it into an
 * entry in Errors. Reading the file to its end drives the validation. A well-formedness failure
 * stops the read and adds one more entry. The schemas are loaded again, and Errors cleared, on
 * every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

namespace BrasaTec.STP.STPFileValidation
{
    /// <summary>
    /// Validates the file against the employer (payevnt) and employee (payevntemp) schemas that
    /// this assembly embeds. Every schema error and warning becomes one error.
    /// </summary>
    public class STPSchemaFileValidator : ISTPFileValidator
    {
        /// <summary>
        /// Both names are matched as case-insensitive suffixes of the manifest resource names.
        /// </summary>
        private readonly string _payevntXsdName;
        private readonly string _payevntempXsdName;

        public STPSchemaFileValidator(string payevntXsdName, string payevntempXsdName)
        {
            _payevntXsdName = payevntXsdName;
            _payevntempXsdName = payevntempXsdName;
        }

        public List<STPFileValidationError> Errors { get; } = new List<STPFileValidationError>();

        public bool Validate(byte[] fileData, DateTime created)
        {
            Errors.Clear();
            // With DtdProcessing.Ignore, a DOCTYPE is skipped rather than making the reader throw,
            // as the default Prohibit would.
            var settings = new XmlReaderSettings { ValidationType = ValidationType.Schema, DtdProcessing = DtdProcessing.Ignore };
            // Warnings also reach the handler, so a warning alone makes Validate return false.
            settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
            // A name that matches no resource makes LoadSchema throw FileNotFoundException before
            // any reading starts.
            settings.Schemas.Add(LoadSchema(_payevntXsdName));
            settings.Schemas.Add(LoadSchema(_payevntempXsdName));

            // The variable is declared before the handler so the lambda can read the reader's
            // current node when a validation event fires during Read.
            XmlReader reader = null;
            // The reader copies the settings, so the handler is attached before it is made.
            settings.ValidationEventHandler += (sender, args) => Errors.Add(ToError(reader, args));
            using (reader = XmlReader.Create(new MemoryStream(fileData), settings))
            {
                try
                {
                    // The loop body is empty; reading every node is what triggers validation.
                    while (reader.Read()) { }
                }
                catch (XmlException e)
                {
                    // Malformed XML ends the read at its first fault, so schema errors found
                    // before it stay in the list and this entry follows them. Location and
                    // ErrorLocation are empty because no node applies.
                    Errors.Add(new STPFileValidationError
                    {
                        LineNumber = e.LineNumber,
                        LinePosition = e.LinePosition,
                        Description = "The file is not well-formed XML",
                        LongDescription = e.Message,
                        Location = "",
                        ErrorLocation = ""
                    });
                }
            }

            return Errors.Count == 0;
        }

        private static STPFileValidationError ToError(XmlReader reader, ValidationEventArgs args)
        {
            // The Description reads "Error: schema validation" or "Warning: schema validation",
            // after the severity. The namespace test sends elements of the payevntemp namespace to
            // PAYEVNTEMP and everything else to PAYEVNT.
            return new STPFileValidationError
            {
                LineNumber = args.Exception.LineNumber,
                LinePosition = args.Exception.LinePosition,
                Description = args.Severity + ": schema validation",
                LongDescription = args.Message,
                Location = reader.NamespaceURI.EndsWith("payevntemp") ? "PAYEVNTEMP" : "PAYEVNT",
                ErrorLocation = reader.LocalName
            };
        }

        private static XmlSchema LoadSchema(string name)
        {
            var assembly = Assembly.GetExecutingAssembly();
            // This takes the first resource whose name ends with the given name, ignoring case, so
            // the resource's namespace prefix does not matter.
            var resourceName = assembly.GetManifestResourceNames().FirstOrDefault(s => s.EndsWith(name, StringComparison.InvariantCultureIgnoreCase))
                               ?? throw new FileNotFoundException("Missing resource " + name);
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                // With a null handler, XmlSchema.Read throws on a schema it cannot read instead of
                // reporting the problem.
                return XmlSchema.Read(stream, null);
            }
        }
    }
}
