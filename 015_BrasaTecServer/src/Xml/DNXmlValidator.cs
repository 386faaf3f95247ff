/*
 * Validates XML text against schemas or DTDs using one XmlReaderSettings object, which the setter
 * methods, ValidationFlagsAdd and AddSchema configure before ValidateXml runs. ValidateXml
 * attaches a handler that records each validation event as a line and position message, then reads
 * the whole document. It catches XmlException as a separate report and detaches the handler
 * afterwards. It returns true only when neither a validation event nor an XmlException occurred,
 * passing both collected texts out through its out parameters.
 */
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace BrasaTec.Server.Xml
{
    public class DNXmlValidator
    {
        /// <summary>
        /// Shared by every validation: the setters and AddSchema change it, and ValidateXml builds
        /// each reader from it.
        /// </summary>
        private readonly XmlReaderSettings _xmlReaderSettings;

        public DNXmlValidator()
        {
            // Defaults are DTDs skipped and XSD validation on.
            _xmlReaderSettings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Ignore,
                ValidationType = ValidationType.Schema
            };
            // Warnings are reported too; since the handler in ValidateXml counts any event, a
            // warning alone makes validation return false.
            _xmlReaderSettings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
        }

        public void SetDtdProcessingIgnore()
        {
            _xmlReaderSettings.DtdProcessing = DtdProcessing.Ignore;
        }

        public void SetDtdProcessingProhibit()
        {
            _xmlReaderSettings.DtdProcessing = DtdProcessing.Prohibit;
        }

        public void SetDtdProcessingParse()
        {
            _xmlReaderSettings.DtdProcessing = DtdProcessing.Parse;
        }

        public void SetValidationTypeNone()
        {
            _xmlReaderSettings.ValidationType = ValidationType.None;
        }

        public void SetValidationTypeDtd()
        {
            _xmlReaderSettings.ValidationType = ValidationType.DTD;
        }

        public void SetValidationTypeSchema()
        {
            _xmlReaderSettings.ValidationType = ValidationType.Schema;
        }

        public void ValidationFlagsClear()
        {
            _xmlReaderSettings.ValidationFlags = XmlSchemaValidationFlags.None;
        }

        /// <summary>
        /// Only adds flags; to drop one, including the default warning flag, call
        /// ValidationFlagsClear first.
        /// </summary>
        public void ValidationFlagsAdd(DNEnumXmlSchemaValidationFlags xmlSchemaValidationFlags)
        {
            if (xmlSchemaValidationFlags.HasFlag(DNEnumXmlSchemaValidationFlags.AllowXmlAttributes)) _xmlReaderSettings.ValidationFlags |= XmlSchemaValidationFlags.AllowXmlAttributes;
            if (xmlSchemaValidationFlags.HasFlag(DNEnumXmlSchemaValidationFlags.ProcessIdentityConstraints)) _xmlReaderSettings.ValidationFlags |= XmlSchemaValidationFlags.ProcessIdentityConstraints;
            if (xmlSchemaValidationFlags.HasFlag(DNEnumXmlSchemaValidationFlags.ProcessInlineSchema)) _xmlReaderSettings.ValidationFlags |= XmlSchemaValidationFlags.ProcessInlineSchema;
            if (xmlSchemaValidationFlags.HasFlag(DNEnumXmlSchemaValidationFlags.ProcessSchemaLocation)) _xmlReaderSettings.ValidationFlags |= XmlSchemaValidationFlags.ProcessSchemaLocation;
            if (xmlSchemaValidationFlags.HasFlag(DNEnumXmlSchemaValidationFlags.ReportValidationWarnings)) _xmlReaderSettings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
        }

        public void AddSchema(string xsdData, string targetNamespace)
        {
            using (StringReader rdr = new StringReader(xsdData))
            {
                var xmlSchema = XmlReader.Create(rdr);
                // An empty or null namespace becomes null, which makes the schema set use the
                // target namespace declared inside the schema itself.
                _xmlReaderSettings.Schemas.Add(string.IsNullOrEmpty(targetNamespace) ? null : targetNamespace, xmlSchema);
            }
        }

        public bool ValidateXml(string xml, out string validationErrors, out string exceptions)
        {
            validationErrors = "";
            exceptions = "";

            var hasExceptions = false;
            var hasErrors = false;
            var errorDetails = "";
            var exceptionDetails = "";

            // Each event appends one entry such as "Line: 3 LinePos: 5\tError: message\r\n" and
            // marks the result invalid, whatever its severity.
            ValidationEventHandler handler = (o, args) =>
            {
                hasErrors = true;
                errorDetails += "Line: " + args.Exception.LineNumber + " LinePos: " + args.Exception.LinePosition + "\t";
                switch (args.Severity)
                {
                    case XmlSeverityType.Error:
                        errorDetails += "Error: " + args.Message + "\r\n";
                        break;
                    case XmlSeverityType.Warning:
                        errorDetails += "Warning: " + args.Message + "\r\n";
                        break;
                }

            };
            // The handler is attached only for this call and removed in finally, so repeated calls
            // do not accumulate handlers.
            _xmlReaderSettings.ValidationEventHandler += handler;

            using (StringReader rdr = new StringReader(xml))
            {
                var read = XmlReader.Create(rdr, _xmlReaderSettings);
                try
                {
                    // Reading to the end is what drives validation; the nodes themselves are not
                    // used.
                    while (read.Read())
                    { }
                }
                catch (XmlException exc)
                {
                    // Only XmlException, such as malformed markup, is caught, and its full
                    // ToString text is collected. Other exceptions propagate after the finally
                    // block has detached the handler.
                    hasExceptions = true;
                    exceptionDetails += exc.ToString();
                }
                finally
                {
                    read.Close();
                    _xmlReaderSettings.ValidationEventHandler -= handler;
                }
            }
            if (!string.IsNullOrEmpty(errorDetails))
            {
                validationErrors = errorDetails;
            }

            if (!string.IsNullOrEmpty(exceptionDetails))
            {
                exceptions = exceptionDetails;
            }

            // Both out strings stay empty when nothing was reported; the result is true only when
            // neither path saw a problem.
            return !hasExceptions && !hasErrors;
        }
    }
}
