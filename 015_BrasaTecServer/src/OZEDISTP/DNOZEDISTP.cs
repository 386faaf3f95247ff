/*
 * Checks XML text against pairs of XSD schemas embedded in the assembly, hands whole-file checks
 * to the composite file validators, and sends HTTP GET, POST and multipart upload requests. The
 * versioned IsValidXML methods only pick a schema pair and call IsValidXML, which loads both
 * schemas through GetResourceContents and reads the document to collect validation messages.
 * DoGET, DoPOST and SubmitFile share one shape: reset the response and exception fields, set the
 * TLS protocols from EnableTls12 and EnableTls13, run the matching async sender synchronously,
 * then copy status and body into the fields. Each call overwrites these fields, so read them
 * before the next call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Schema;

namespace BrasaTec.Server.OZEDISTP
{
    public class DNOZEDISTP
    {
        /// <summary>
        /// Holds the trimmed validation messages from the last IsValidXML or IsValidXML2018Old run.
        /// It is reset to empty at the start of each run and stays empty when the method returns
        /// early or throws.
        /// </summary>
        public string XMLValidationErrors;

        /// <summary>
        /// Starts at -1 before any request. Each HTTP method resets it to 0, so 0 after a call
        /// means no response was received, for example when both TLS flags are off or the request
        /// failed.
        /// </summary>
        public int ResponseStatusCode = -1;
        public string ResponseContent = "";
        public bool ResponseIsSuccessStatusCode;
        /// <summary>
        /// Filled when validation or an HTTP call fails: ExceptionMessage holds short text for
        /// display, and ExceptionDetails holds the full exception strings including stack traces.
        /// </summary>
        public string ExceptionMessage = "";
        public string ExceptionDetails = "";

        /// <summary>
        /// Both default to true. GetTlsSecurityProtocolType turns them into the protocol set, and
        /// with both false every HTTP method returns false without sending anything.
        /// </summary>
        public bool EnableTls12 = true;
        public bool EnableTls13 = true;

        /// <summary>
        /// Finds an embedded resource whose full manifest name ends with the given name, ignoring
        /// case, so callers can pass just the file name without the namespace prefix. The first
        /// match in manifest order wins; with no match, the given name is tried as it is.
        /// </summary>
        Stream GetResourceContents(string resourceName)
        {
            var assembly = Assembly.GetExecutingAssembly();

            var resourceNames = assembly.GetManifestResourceNames();
            var fullResourceName = resourceName;
            try
            {
                // First throws InvalidOperationException when nothing matches, and the empty catch
                // turns that into the fallback to the name as given.
                var fullResourceNameTmp = resourceNames.First(s => s.EndsWith(resourceName, StringComparison.InvariantCultureIgnoreCase));
                if (!String.IsNullOrEmpty(fullResourceNameTmp))
                    fullResourceName = fullResourceNameTmp;
            }
            catch
            {
            }

            // Returns null when no resource has this name, and the schema loaders check for that.
            return assembly.GetManifestResourceStream(fullResourceName);
        }

        /// <summary>
        /// Same steps as IsValidXML but with the 2018.01.00 schema names written in, so it gives
        /// the same result as IsValidXML201800.
        /// </summary>
        public bool IsValidXML2018Old(string xmlData)
        {
            XMLValidationErrors = "";

            bool hasErrors = false;
            string errorDetails = "";


            if (string.IsNullOrEmpty(xmlData))
            {
                ExceptionMessage = "No XML data provided.";

                return false;
            }

            try
            {
                var settings = new XmlReaderSettings
                {
                    ValidationType = ValidationType.Schema,
                    DtdProcessing = DtdProcessing.Ignore
                };
                settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;

                using (var schemaStream = GetResourceContents(@"ato.payevnt.0003.2018.01.00.xsd"))
                {
                    if (schemaStream == null || schemaStream.Length <= 0)
                    {
                        ExceptionMessage = "Missing resource ato.payevnt.0003.2018.01.00.xsd";
                        return false;
                    }
                    var schemaReader = XmlReader.Create(schemaStream);
                    settings.Schemas.Add(null, schemaReader);
                }

                using (var schemaStream = GetResourceContents(@"ato.payevntemp.0003.2018.01.00.xsd"))
                {
                    if (schemaStream == null || schemaStream.Length <= 0)
                    {
                        ExceptionMessage = "Missing resource ato.payevntemp.0003.2018.01.00.xsd";
                        return false;
                    }
                    var schemaReader = XmlReader.Create(schemaStream);
                    settings.Schemas.Add(null, schemaReader);
                }

                settings.ValidationEventHandler += (object o, ValidationEventArgs args) =>
                {
                    hasErrors = true;
                    errorDetails += "Line: " + args.Exception.LineNumber + " LinePos: " + args.Exception.LinePosition + "\t";
                    switch (args.Severity)
                    {
                        case XmlSeverityType.Warning:
                            {
                                errorDetails += "Warning: " +  args.Message + "\r\n";
                                break;
                            }
                        case XmlSeverityType.Error:
                            {
                                errorDetails += "Error: " + args.Message + "\r\n";
                                break;
                            }
                    }
                };
                using (var stringReader = new StringReader(xmlData))
                using (var xmlReader = XmlReader.Create(stringReader, settings))
                {
                    while (xmlReader.Read()) { }
                }

                XMLValidationErrors = errorDetails.Trim();
            }
            catch (Exception e)
            {
                if (e.InnerException != null)
                {
                    ExceptionMessage = e.Message + "\r\n" + e.InnerException.Message;
                    ExceptionDetails = string.Format("{0}\r\n{1}", e, e.InnerException);
                }
                else
                {
                    ExceptionMessage = e.Message;
                    ExceptionDetails = string.Format("{0}", e);
                }

                hasErrors = true;
                throw;
            }

            return (!hasErrors);
        }

        /// <summary>
        /// The unversioned 2018 entry point uses the .01 schema pair, not the .00 pair.
        /// </summary>
        public bool IsValidXML2018(string xmlData)
        {
            return IsValidXML201801(xmlData);
        }

        /// <summary>
        /// Each versioned method only names the payevnt and payevntemp schema resources of one
        /// version and leaves loading and validation to IsValidXML.
        /// </summary>
        public bool IsValidXML201800(string xmlData)
        {
            var payevntXsdName = @"ato.payevnt.0003.2018.01.00.xsd";
            var payevntempXsdName = @"ato.payevntemp.0003.2018.01.00.xsd";

            return IsValidXML(xmlData, payevntXsdName, payevntempXsdName);
        }

        public bool IsValidXML201801(string xmlData)
        {
            var payevntXsdName = @"ato.payevnt.0003.2018.01.01.xsd";
            var payevntempXsdName = @"ato.payevntemp.0003.2018.01.01.xsd";

            return IsValidXML(xmlData, payevntXsdName, payevntempXsdName);
        }

        /// <summary>
        /// Forwards to the 2020 .01 pair, in the same way IsValidXML2018 does for 2018.
        /// </summary>
        public bool IsValidXML2020(string xmlData)
        {
            return IsValidXML202001(xmlData);
        }

        public bool IsValidXML202000(string xmlData)
        {
            var payevntXsdName = @"ato.payevnt.0004.2020.01.00.xsd";
            var payevntempXsdName = @"ato.payevntemp.0004.2020.01.00.xsd";

            return IsValidXML(xmlData, payevntXsdName, payevntempXsdName);
        }

        public bool IsValidXML202001(string xmlData)
        {
            var payevntXsdName = @"ato.payevnt.0004.2020.01.01.xsd";
            var payevntempXsdName = @"ato.payevntemp.0004.2020.01.01.xsd";

            return IsValidXML(xmlData, payevntXsdName, payevntempXsdName);
        }

        /// <summary>
        /// Runs the 2018 composite file validator over raw file bytes and flattens its error list
        /// into text. Validate's return value is passed back unchanged, and errorCount is the
        /// number of entries in the validator's Errors list.
        /// </summary>
        public bool IsValidXML2018File(byte[] fileData, string createdAt, bool isUpdate, out string errors, out int errorCount)
        {
            // Parsed with the current culture, so text that does not parse throws FormatException
            // before any validation runs.
            var created = DateTime.Parse(createdAt);
            var stpFileValidator = new BrasaTec.STP.STPFileValidation.CompositeSTPFileValidator2018(isUpdate);
            var validationResult = stpFileValidator.Validate(fileData, created);

            var stringBuilder = new StringBuilder();
            // Each error becomes five lines: the position line, for example "Line: 4 LinePos: 12",
            // followed by four tab-indented lines for Description, LongDescription, Location and
            // ErrorLocation.
            foreach (var error in stpFileValidator.Errors)
            {
                stringBuilder.AppendLine("Line: " + error.LineNumber + " LinePos: " + error.LinePosition);
                stringBuilder.AppendLine("\tDescription = " + error.Description);
                stringBuilder.AppendLine("\tLongDescription = " + error.LongDescription);
                stringBuilder.AppendLine("\tLocation = " + error.Location);
                stringBuilder.AppendLine("\tErrorLocation = " + error.ErrorLocation);
            }

            errors = stringBuilder.ToString();
            errorCount = stpFileValidator.Errors.Count;

            return validationResult;
        }

        /// <summary>
        /// Identical to IsValidXML2018File except that it builds the 2020 composite validator, so a
        /// change to the error text format belongs in both methods.
        /// </summary>
        public bool IsValidXML2020File(byte[] fileData, string createdAt, bool isUpdate, out string errors, out int errorCount)
        {
            var created = DateTime.Parse(createdAt);
            var stpFileValidator = new BrasaTec.STP.STPFileValidation.CompositeSTPFileValidator2020(isUpdate);
            var validationResult = stpFileValidator.Validate(fileData, created);

            var stringBuilder = new StringBuilder();
            foreach (var error in stpFileValidator.Errors)
            {
                stringBuilder.AppendLine("Line: " + error.LineNumber + " LinePos: " + error.LinePosition);
                stringBuilder.AppendLine("\tDescription = " + error.Description);
                stringBuilder.AppendLine("\tLongDescription = " + error.LongDescription);
                stringBuilder.AppendLine("\tLocation = " + error.Location);
                stringBuilder.AppendLine("\tErrorLocation = " + error.ErrorLocation);
            }

            errors = stringBuilder.ToString();
            errorCount = stpFileValidator.Errors.Count;

            return validationResult;
        }

        /// <summary>
        /// Validates xmlData against the two named embedded schemas and returns true only when the
        /// reader raises no validation event at all; warnings count as failures too. It returns
        /// false with ExceptionMessage set when the input is null or empty, or when a schema
        /// resource is missing or empty. Parsing and schema-loading exceptions are recorded and
        /// rethrown rather than turned into false.
        /// </summary>
        public bool IsValidXML(string xmlData, string payevntXsdName, string payevntempXsdName)
        {
            // Cleared before the input check so that a failed call never leaves messages from an
            // earlier document.
            XMLValidationErrors = "";

            bool hasErrors = false;
            string errorDetails = "";

            if (string.IsNullOrEmpty(xmlData))
            {
                ExceptionMessage = "No XML data provided.";
                return false;
            }

            try
            {
                // DtdProcessing.Ignore skips any DOCTYPE instead of throwing on it, which the
                // reader's default setting would do.
                var settings = new XmlReaderSettings
                {
                    ValidationType = ValidationType.Schema, 
                    DtdProcessing = DtdProcessing.Ignore
                };
                // Without this flag, warnings are not passed to the handler, so they would neither
                // appear in the messages nor fail the check.
                settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;

                // Schemas.Add parses the schema at once, so the resource stream can be closed when
                // the block ends. The null namespace argument takes the target namespace from the
                // schema itself.
                using (var schemaStream = GetResourceContents(payevntXsdName))
                {
                    // A missing resource comes back as null and an empty one has length 0. Either
                    // case ends the check as not valid before the document is read.
                    if (schemaStream == null || schemaStream.Length <= 0)
                    {
                        ExceptionMessage = "Missing resource " + payevntXsdName;
                        return false;
                    }
                    var schemaReader = XmlReader.Create(schemaStream);
                    settings.Schemas.Add(null, schemaReader);
                }

                using (var schemaStream = GetResourceContents(payevntempXsdName))
                {
                    if (schemaStream == null || schemaStream.Length <= 0)
                    {
                        ExceptionMessage = "Missing resource " + payevntempXsdName;
                        return false;
                    }
                    var schemaReader = XmlReader.Create(schemaStream);
                    settings.Schemas.Add(null, schemaReader);
                }

                // Every event, warning or error, marks the document invalid and appends one line,
                // such as Line: 3 LinePos: 7 followed by a tab, then Error: and the message. The
                // closure writes into the locals hasErrors and errorDetails, which the method
                // reads after the read loop.
                settings.ValidationEventHandler += (object o, ValidationEventArgs args) =>
                {
                    hasErrors = true;
                    errorDetails += "Line: " + args.Exception.LineNumber + " LinePos: " + args.Exception.LinePosition + "\t";
                    switch (args.Severity)
                    {
                        case XmlSeverityType.Warning:
                        {
                            errorDetails += "Warning: " + args.Message + "\r\n";
                            break;
                        }
                        case XmlSeverityType.Error:
                        {
                            errorDetails += "Error: " + args.Message + "\r\n";
                            break;
                        }
                    }
                };
                // The string is read as text, so any encoding named in the declaration does not
                // change how the characters are decoded.
                using (var stringReader = new StringReader(xmlData))
                using (var xmlReader = XmlReader.Create(stringReader, settings))
                {
                    // Reading to the end is what drives validation, because events fire during
                    // Read. A document that is not well-formed throws XmlException instead of
                    // raising an event.
                    while (xmlReader.Read()) { }
                }
                
                // Trim drops the line break after the last message; with no events, the result is
                // empty.
                XMLValidationErrors = errorDetails.Trim();
            }
            catch (Exception e)
            {
                // Records the message, plus the inner exception's message when there is one,
                // before rethrowing, so callers get both the exception and the filled fields.
                if (e.InnerException != null)
                {
                    ExceptionMessage = e.Message + "\r\n" + e.InnerException.Message;
                    ExceptionDetails = string.Format("{0}\r\n{1}", e, e.InnerException);
                }
                else
                {
                    ExceptionMessage = e.Message;
                    ExceptionDetails = string.Format("{0}", e);
                }

                hasErrors = true;
                throw;
            }

            return (!hasErrors);
        }

        /// <summary>
        /// Creates one client per request with a no-cache header. The bearer header is added only
        /// when idToken is non-empty.
        /// </summary>
        async Task<HttpResponseMessage> DoGETAsync(string url, string idToken)
        {
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.CacheControl = CacheControlHeaderValue.Parse("no-cache");

                if (idToken.Length > 0)
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", idToken ?? "");

                // GetAsync buffers the whole body by default, so the content can still be read
                // after the client is disposed on return.
                return await client.GetAsync(url);
            }
        }

        /// <summary>
        /// Sends a GET synchronously and returns whether the status code was in the success range.
        /// A non-success status still fills ResponseContent and returns false without throwing.
        /// </summary>
        public bool DoGET(string url, string idToken)
        {
            // Reset before anything else so that no field keeps values from an earlier request,
            // even when this call ends early or throws.
            ResponseIsSuccessStatusCode = false;
            ResponseStatusCode = 0;
            ResponseContent = "";
            ExceptionMessage = "";
            ExceptionDetails = "";

            try
            {
                if (!this.EnableTls12 && !this.EnableTls13)
                {
                    ExceptionMessage = "TLS 1.2 or TLS 1.3 is required";
                    return false;
                }

                // ServicePointManager.SecurityProtocol is process-wide, so this setting also
                // applies to connections the process opens afterwards.
                var securityProtocolType = GetTlsSecurityProtocolType();
                if (securityProtocolType != null)
                {
                    ServicePointManager.SecurityProtocol = (SecurityProtocolType)securityProtocolType;
                }

                // Task.Run with .Result blocks the caller until the response arrives. Failures
                // inside the task come out wrapped in AggregateException, which the catch below
                // unpacks.
                var responseMessageTask = Task.Run(() => DoGETAsync(url, idToken));
                var responseMessage = responseMessageTask.Result;

                ResponseIsSuccessStatusCode = responseMessage.IsSuccessStatusCode;
                ResponseStatusCode = (int)responseMessage.StatusCode;

                // With no content object there is nothing to read, and ResponseContent stays
                // empty.
                if (responseMessage.Content == null)
                    return ResponseIsSuccessStatusCode;

                var readAsStreamTask = responseMessage.Content.ReadAsStreamAsync();

                using (var ms = new MemoryStream())
                {
                    // The body is copied into memory and decoded as UTF-8, whatever charset the
                    // response declares.
                    readAsStreamTask.Result.CopyTo(ms);
                    ms.Position = 0;
                    byte[] data = new byte[ms.Length];
                    ms.Read(data, 0, data.Length);
                    ResponseContent = Encoding.UTF8.GetString(data);
                }
            }
            catch (AggregateException ex)
            {
                var socketError = false;
                var exceptionMessage = "";
                var exceptionDetails = "";
                foreach (var exception in ex.InnerExceptions)
                {
                    // This is an exact type match, so only a direct SocketException counts, not
                    // one nested inside another inner exception. When one is found, the last such
                    // message alone becomes ExceptionMessage; otherwise all inner messages are
                    // joined, one per line.
                    if (exception.GetType() == typeof(System.Net.Sockets.SocketException))
                    {
                        socketError = true;
                        ExceptionMessage = exception.Message;
                    }
                    exceptionMessage += exception.Message + "\r\n";
                    exceptionDetails += $"{exception}\r\n";
                }
                if (!socketError)
                    ExceptionMessage = exceptionMessage;
                ExceptionDetails = exceptionDetails;
                // Rethrown after the fields are filled. Exceptions other than AggregateException
                // pass through without filling them.
                throw;
            }

            return ResponseIsSuccessStatusCode;
        }

        /// <summary>
        /// Same flow as DoGET but sends body through DoPOSTAsync. When bodyType is non-empty, it
        /// becomes the request's media type.
        /// </summary>
        public bool DoPOST(string url, string body, string bodyType, string idToken)
        {
            ResponseIsSuccessStatusCode = false;
            ResponseStatusCode = 0;
            ResponseContent = "";
            ExceptionMessage = "";
            ExceptionDetails = "";

            try
            {
                if (!this.EnableTls12 && !this.EnableTls13)
                {
                    ExceptionMessage = "TLS 1.2 or TLS 1.3 is required";
                    return false;
                }

                var securityProtocolType = GetTlsSecurityProtocolType();
                if (securityProtocolType != null)
                {
                    ServicePointManager.SecurityProtocol = (SecurityProtocolType)securityProtocolType;
                }
                
                var responseMessageTask = Task.Run(() => DoPOSTAsync(url, body, bodyType, idToken));
                var responseMessage = responseMessageTask.Result;

                ResponseIsSuccessStatusCode = responseMessage.IsSuccessStatusCode;
                ResponseStatusCode = (int)responseMessage.StatusCode;

                if (responseMessage.Content == null)
                    return ResponseIsSuccessStatusCode;

                var readAsStreamTask = responseMessage.Content.ReadAsStreamAsync();

                using (var ms = new MemoryStream())
                {
                    readAsStreamTask.Result.CopyTo(ms);
                    ms.Position = 0;
                    byte[] data = new byte[ms.Length];
                    ms.Read(data, 0, data.Length);
                    ResponseContent = Encoding.UTF8.GetString(data);
                }
            }
            catch (AggregateException ex)
            {
                var socketError = false;
                var exceptionMessage = "";
                var exceptionDetails = "";
                foreach (var exception in ex.InnerExceptions)
                {
                    if (exception.GetType() == typeof(System.Net.Sockets.SocketException))
                    {
                        socketError = true;
                        ExceptionMessage = exception.Message;
                    }
                    exceptionMessage += exception.Message + "\r\n";
                    exceptionDetails += $"{exception}\r\n";
                }
                if (!socketError)
                    ExceptionMessage = exceptionMessage;
                ExceptionDetails = exceptionDetails;
                throw;
            }

            return ResponseIsSuccessStatusCode;
        }

        /// <summary>
        /// Like DoGETAsync: one client per request, a no-cache header and an optional bearer token.
        /// </summary>
        async Task<HttpResponseMessage> DoPOSTAsync(string url, string body, string bodyType, string idToken)
        {
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.CacheControl = CacheControlHeaderValue.Parse("no-cache");

                if (idToken.Length > 0)
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", idToken ?? "");

                // Without bodyType, the content keeps the default text/plain type of
                // StringContent. With bodyType set to application/json, the header becomes
                // application/json with a UTF-8 charset.
                var content = new StringContent(body);
                if (bodyType.Length > 0)
                    content = new StringContent(body, Encoding.UTF8, bodyType); // application/json

                return await client.PostAsync(url, content);
            }
        }

        /// <summary>
        /// Maps the two flags to a protocol set: TLS 1.3 only, TLS 1.2 only, or both combined as
        /// flags. Returns null when both are off; the callers check that case before calling.
        /// </summary>
        private SecurityProtocolType? GetTlsSecurityProtocolType()
        {
            if (!this.EnableTls12 && !this.EnableTls13)
                return null;

            SecurityProtocolType securityProtocolType;

            if (this.EnableTls13 && !this.EnableTls12)
                securityProtocolType = SecurityProtocolType.Tls13;
            else
            if (this.EnableTls12 && !this.EnableTls13)
                securityProtocolType = SecurityProtocolType.Tls12;
            else
            if (this.EnableTls12 && this.EnableTls13)
                securityProtocolType = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            else //default (tls 1.2 only)
                securityProtocolType = SecurityProtocolType.Tls12;

            return securityProtocolType;
        }

        /// <summary>
        /// Uploads fileContents with the four text fields as a multipart form through UploadAsync,
        /// using the same reset, TLS, blocking and error handling as DoGET.
        /// </summary>
        public bool SubmitFile(string url, 
            string idToken, 
            string abn, 
            string clientId, 
            string messageType, 
            string intermediary, 
            string fileName, 
            string fileContents)
        {
            ResponseIsSuccessStatusCode = false;
            ResponseStatusCode = 0;
            ResponseContent = "";
            ExceptionMessage = "";
            ExceptionDetails = "";

            try
            {
                if (!this.EnableTls12 && !this.EnableTls13)
                {
                    ExceptionMessage = "TLS 1.2 or TLS 1.3 is required";
                    return false;
                }

                var securityProtocolType = GetTlsSecurityProtocolType();
                if (securityProtocolType != null)
                {
                    ServicePointManager.SecurityProtocol = (SecurityProtocolType)securityProtocolType;
                }

                var responseMessageTask = Task.Run(() => UploadAsync(url, idToken, abn, clientId, messageType, intermediary, fileName, fileContents));
                var responseMessage = responseMessageTask.Result;

                ResponseIsSuccessStatusCode = responseMessage.IsSuccessStatusCode;
                ResponseStatusCode = (int)responseMessage.StatusCode;

                if (responseMessage.Content == null)
                    return ResponseIsSuccessStatusCode;

                var readAsStreamTask = responseMessage.Content.ReadAsStreamAsync();

                using (var ms = new MemoryStream())
                {
                    readAsStreamTask.Result.CopyTo(ms);
                    ms.Position = 0;
                    byte[] data = new byte[ms.Length];
                    ms.Read(data, 0, data.Length);
                    ResponseContent = Encoding.UTF8.GetString(data);
                }
            }
            catch (AggregateException ex)
            {
                var socketError = false;
                var exceptionMessage = "";
                var exceptionDetails = "";
                foreach (var exception in ex.InnerExceptions)
                {
                    if (exception.GetType() == typeof(System.Net.Sockets.SocketException))
                    {
                        socketError = true;
                        ExceptionMessage = exception.Message;
                    }
                    exceptionMessage += exception.Message + "\r\n";
                    exceptionDetails += $"{exception}\r\n";
                }
                if (!socketError)
                    ExceptionMessage = exceptionMessage;
                ExceptionDetails = exceptionDetails;
                throw;
            }

            return ResponseIsSuccessStatusCode;
        }

        /// <summary>
        /// Builds the multipart body. Unlike the GET and POST senders, it always sets the bearer
        /// header, even when idToken is empty.
        /// </summary>
        async Task<HttpResponseMessage> UploadAsync(
            string url, 
            string idToken, 
            string abn, 
            string clientId, 
            string messageType,
            string intermediary, 
            string fileName,
            string fileContents)
        {
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", idToken ?? "");
                client.DefaultRequestHeaders.CacheControl = CacheControlHeaderValue.Parse("no-cache");

                using (var formData = new MultipartFormDataContent())
                {
                    // These part names are passed with their own quotes, so the quoted form is
                    // what goes into each part's Content-Disposition name.
                    formData.Add(new StringContent(abn), "\"abn\"");
                    formData.Add(new StringContent(clientId), "\"clientId\"");
                    formData.Add(new StringContent(messageType), "\"messageType\"");
                    formData.Add(new StringContent(intermediary), "\"intermediary\"");

                    // The file text is sent as UTF-8 bytes under the part name payloadFile, with
                    // fileName as the part's file name.
                    var bytesContent = new ByteArrayContent(Encoding.UTF8.GetBytes(fileContents));
                    formData.Add(bytesContent, "payloadFile", "\"" + fileName + "\"");

                    // The form and the client are disposed only after PostAsync completes, because
                    // the await finishes inside both using blocks.
                    return await client.PostAsync(url, formData);
                }
            }
        }
    }
}
