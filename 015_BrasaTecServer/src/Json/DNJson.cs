/*
 * Wraps Newtonsoft.Json so callers can walk JSON text or BSON token by token and convert between
 * XML, JSON and BSON. The streaming side keeps one reader in instance fields at a time. An
 * Initialise method calls Cleanup and opens a text or BSON reader over the input. The matching
 * Read method is then called repeatedly, handing back each token's type name and value as strings
 * until it returns false. The conversion methods do not use that state and create their own
 * readers on each call, and every reader here leaves date-like values as plain strings.
 */
#region "Usings"
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using RetVal = System.Int32;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

#endregion

namespace BrasaTec.Server.Json
{
    public class DNJson
    {
        #region "Members"
        /// <summary>
        /// Text reader set by ParseStringInitialise. It is null before that and after Cleanup, and
        /// ParseStringRead then returns false.
        /// </summary>
        private JsonTextReader _reader = null;
        private BsonDataReader _readerB = null;
        /// <summary>
        /// Backing stream for _readerB, kept so Cleanup can close it along with the reader.
        /// </summary>
        private MemoryStream _memoryStream = null;
        #endregion

        #region "Constructor Destructor"

        /// <summary>
        /// Finalizer that releases any reader or stream still open when the instance is collected.
        /// </summary>
        ~DNJson ()
        {
            Cleanup ();
        }
        #endregion

        #region "Cleanup"

        /// <summary>
        /// Closes and nulls each reader and the stream in its own try, swallowing close errors so
        /// one failure does not skip the rest. Fields that are already null are passed over, so
        /// calling it again does nothing further.
        /// </summary>
        public void Cleanup ()
        {
            try {
                _reader?.Close ();
            } catch {
            } finally {
                _reader = null;
            }
            try {
                _readerB?.Close ();
            } catch {
            } finally {
                _readerB = null;
            }
            try {
                _memoryStream?.Close ();
            } catch {
            } finally {
                _memoryStream = null;
            }
        }
        #endregion

        #region "Parse"

        #region "Methods"

        public void ParseStringInitialise (string json)
        {
            Cleanup ();
            // DateParseHandling.None keeps date-like text as String tokens, so values come back
            // exactly as written instead of as DateTime.
            _reader = new JsonTextReader (new StringReader (json))
            {
                DateParseHandling   = DateParseHandling.None,
                DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind
            };
        }

        public bool ParseStringRead (out string jsonTokenType, out string jsonValue)
        {
            jsonValue = null;
            // Comparing with true turns a missing reader (null) into false, so reading before
            // initialisation ends the loop instead of throwing.
            bool breturn = _reader?.Read () == true;
            if (breturn)
            {
                // The token type is returned as its enum name, e.g. StartObject, PropertyName or
                // String. Value is null for structural tokens such as StartObject or EndArray.
                jsonTokenType = Enum.GetName (typeof (JsonToken), _reader.TokenType);
                if (_reader.Value != null)
                {
                    if (_reader.TokenType == JsonToken.Bytes)
                    {
                        // Binary values are byte arrays, so they are returned as Base64 text, e.g.
                        // bytes 1, 2, 3 give "AQID".
                        jsonValue = Convert.ToBase64String ((byte[]) _reader.Value);
                    }
                    else
                    {
                        // Numbers go through ToString, so for a double the current culture decides
                        // the decimal separator.
                        jsonValue = _reader.Value.ToString ();
                    }
                }
            }
            else
            {
                // At end of input, or with no reader, the type is reported as None and the value
                // stays null.
                jsonTokenType = Enum.GetName (typeof (JsonToken), JsonToken.None);
            }
            return breturn;
        }

        public void ParseBsonBinaryInitialise (byte[] data)
        {
            Cleanup ();
            // The stream is held in a field because the BSON reader pulls from it during each
            // ParseBsonRead call.
            _memoryStream = new MemoryStream (data);
            _readerB = new BsonDataReader (_memoryStream)
            {
                DateParseHandling   = DateParseHandling.None,
                DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind
            };
        }

        public void ParseBsonBase64Initialise (string bsonBase64)
        {
            Cleanup ();
            // Invalid Base64 throws FormatException here, after Cleanup has already dropped the
            // previous reader.
            _memoryStream = new MemoryStream (Convert.FromBase64String (bsonBase64));
            _readerB = new BsonDataReader (_memoryStream)
            {
                DateParseHandling   = DateParseHandling.None,
                DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind
            };
        }

        /// <summary>
        /// Same contract as ParseStringRead, but over the reader set by either BSON Initialise
        /// method.
        /// </summary>
        public bool ParseBsonRead (out string jsonTokenType, out string jsonValue)
        {
            jsonValue = null;
            bool breturn = _readerB?.Read () == true;
            if (breturn)
            {
                jsonTokenType = Enum.GetName (typeof (JsonToken), _readerB.TokenType);
                if (_readerB.Value != null)
                {
                    if (_readerB.TokenType == JsonToken.Bytes)
                    {
                        jsonValue = Convert.ToBase64String ((byte[]) _readerB.Value);
                    }
                    else
                    {
                        jsonValue = _readerB.Value.ToString ();
                    }
                }
            }
            else
            {
                jsonTokenType = Enum.GetName (typeof (JsonToken), JsonToken.None);
            }
            return breturn;
        }
        #endregion
        #endregion

        #region "Convert"
        #region "Methods"

        public string XmlToJson (string xmlData, bool indent, bool omitRootObject)
        {
            // DTDs are skipped instead of processed, no schemas or validation flags are added, and
            // whitespace nodes are kept.
            var settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Ignore,
                ValidationType = ValidationType.Schema,
                ValidationFlags = XmlSchemaValidationFlags.None,
                IgnoreWhitespace = false
            };
            using (var stringReader = new StringReader (xmlData))
            {
                var xmlReader = XmlReader.Create (stringReader, settings);
                var xmlDocument = new XmlDocument ();
                // Malformed XML throws XmlException from Load.
                xmlDocument.Load (xmlReader);
                Newtonsoft.Json.Formatting formatting = (indent == true) ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None;
                // With omitRootObject true the root element is dropped, e.g. <a><b>1</b></a> gives
                // {"b":"1"} instead of {"a":{"b":"1"}}.
                return JsonConvert.SerializeXmlNode (xmlDocument, formatting, omitRootObject);
            }
        }

        public string JsonToXml (string jsonData, string deserializeRootElementName, bool encodeSpecialCharacters, bool writeArrayAttribute)
        {
            // deserializeRootElementName supplies a root element when the JSON has several
            // top-level properties. WriteArrayAttribute marks arrays so a one-item array can
            // round-trip, and EncodeSpecialCharacters escapes names that are not valid XML names.
            var cc = new XmlNodeConverter
            {
                DeserializeRootElementName = deserializeRootElementName,
                WriteArrayAttribute = writeArrayAttribute,
                EncodeSpecialCharacters = encodeSpecialCharacters
            };
            var xml = (XDocument) DeserializeObject (jsonData, typeof (XDocument), cc);
            return xml.ToString ();
        }

        private static object DeserializeObject (string value, Type type, params JsonConverter[] converters)
        {
            // With no converters the settings stay null, so CreateDefault falls back to the
            // default settings.
            JsonSerializerSettings settings = converters == null || converters.Length == 0 ? null : new JsonSerializerSettings
            {
                Converters = converters
            };
            return DeserializeObject (value, type, settings);
        }

        private static object DeserializeObject (string value, Type type, JsonSerializerSettings settings)
        {
            if ( value == null )
            {
                throw new ArgumentNullException (nameof (value));
            }
            JsonSerializer jsonSerializer = JsonSerializer.CreateDefault (settings);
            // Trailing content after the first JSON value raises an error instead of being
            // ignored.
            jsonSerializer.CheckAdditionalContent = true;
            var jsonTextReader = new JsonTextReader (new StringReader (value))
            {
                DateParseHandling    = DateParseHandling.None,
                DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind
            };
            using (jsonTextReader)
            {
                return jsonSerializer.Deserialize (jsonTextReader, type);
            }
        }

        public string BsonBase64ToJson (string base64data, bool indent)
        {
            using (var memoryStream = new MemoryStream (Convert.FromBase64String (base64data)))
            {
                var bsonDataReader = new BsonDataReader (memoryStream)
                {
                    DateParseHandling   = DateParseHandling.None,
                    DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind
                };
                // The cast needs the top level of the BSON to be a document. Any other token type
                // fails with InvalidCastException.
                var jObject = (JObject) JToken.ReadFrom (bsonDataReader);
                Newtonsoft.Json.Formatting formatting = (indent == true) ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None;
                return JsonConvert.SerializeObject (jObject, formatting);
            }
        }
        #endregion
        #endregion
    }
}
