/*
 * Parses an OpenAPI document held in a string with Microsoft.OpenApi's string reader and answers
 * the host's questions about it through the public methods. ParseSpec must run first: it stores
 * the document and its diagnostics, records every path in document order, and builds two
 * registries of proxy classes and proxy arrays under generated names. Those names come from the
 * path, operation type and response key, and several query methods rebuild them on their own, so
 * the naming helpers are shared by both sides. Most queries take a path string plus an int cast to
 * OperationType, wrap the lookup in try/catch, and return null or false on any failure instead of
 * throwing.
 */
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.OpenApi;
using Microsoft.OpenApi.Any;
using Microsoft.OpenApi.Extensions;
using Microsoft.OpenApi.Models;
using Microsoft.OpenApi.Readers;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using YamlDotNet.Serialization;

namespace OpenAPIParser
{
    /// <summary>
    /// The Guid attribute fixes the identifier this class carries in interop type information, so
    /// it stays the same across rebuilds.
    /// </summary>
    [JadeDotNetTypes.JadeImportClassAttribute()]
    [Guid("2e169f6a-34d2-361b-aa67-05ebbf835645")]
    public class OASParser
    {
        /// <summary>
        /// These media-type strings are compared with == and with ContainsKey against request and
        /// response content keys, so a key spelled differently is not recognised.
        /// </summary>
        const string ContentType_Json = "application/json";
        const string ContentType_XML = "application/xml";
        const string ContentType_FormUrlEncoded = "application/x-www-form-urlencoded";
        const string ContentType_MultipartFormData = "multipart/form-data";

        /// <summary>
        /// Returned by GetPolymorphicObjectTypeFromSchema for an object schema that names no
        /// referenced type; GetLocationOfParameter and GetClassOfObjectProperty test for this exact
        /// value.
        /// </summary>
        const string UnknownType = "unknown";
        const string OpenAPIDictionary = "Dictionary";

        /// <summary>
        /// Compared with OpenApiSchema.Type, which holds the JSON Schema type as a plain lower-case
        /// string.
        /// </summary>
        const string OpenAPIArray = "array";
        const string OpenAPIObject = "object";
        const string OpenAPISchema = "Schema";
        const string OpenAPIBody = "body";

        const string EmbeddedType = "embedded";

        /// <summary>
        /// Null until ParseSpec has run; nearly every public query dereferences it, so calling them
        /// first raises NullReferenceException or returns null from a catch.
        /// </summary>
        OpenApiDocument document;

        /// <summary>
        /// ParseSpec replaces this with the reader's output, after which SuppressWarnings removes
        /// entries from it; the error query methods read it directly and so also need ParseSpec to
        /// have run.
        /// </summary>
        OpenApiDiagnostic diagnostic;

        /// <summary>
        /// Holds the message of an exception thrown inside ParseSpec; GetFirstError falls back to
        /// it only when the diagnostic has no errors.
        /// </summary>
        string exceptionInfo;

        /// <summary>
        /// The path objects are not in an enumerable list, but as properties of the
        /// path object for a spec in the memory structure of microsoft OpenApIParser so
        /// any further paths must be processed as a flat list and position used to link
        ////back and for methods etc. After the spec is parsed, the paths are stored in,
        ///this list in the same order as PI would expect, which should be the
        ///order that will be reported to PI by the GetPaths method
        /// </summary>
        List<string> paths;

        /// <summary>
        /// Additional processing to record distinct class names and theirions (objects, arrays etc)
        /// for PI to generate in export proxies.  There is no proxy for top level arrays so
        /// those wont occur in this list
        /// </summary>
        Dictionary<string, ProxyClass> proxyClasses;
        /// <summary>
        /// Maps each generated array proxy name to a ProxyArray that records the member type name;
        /// GetModelArrays walks it by position and GetMembershipOfArray reads it by name.
        /// </summary>
        Dictionary<string, ProxyArray> proxyArrays;

        /// <summary>
        /// Only the registries and the path list are created here; document and diagnostic stay
        /// null until ParseSpec.
        /// </summary>
        public OASParser()
        {
            proxyClasses = new Dictionary<string, ProxyClass>();
            proxyArrays = new Dictionary<string, ProxyArray>();
            paths = new List<string>();
        }


        /// <summary>
        /// For example path "/pets/{petId}" with OperationType.Post gives "PetspetId_Post_body",
        /// because GetPathNameValidJADE strips slashes and braces and upper-cases the first letter,
        /// and the enum value prints as its member name.
        /// </summary>
        private string GetProxyClassNameForOperationBody(string path, OperationType operation)
        {
            return $"{GetPathNameValidJADE(path)}_{operation}_body";
        }

        /// <summary>
        /// For example "/pets", OperationType.Get and response key "200" give
        /// "Pets_Get_200_return"; GetReturnTypeForResponse rebuilds this name later from the
        /// response code it finds, so both sides must keep using this method.
        /// </summary>
        private string GetProxyClassNameForOperationReturn(string path, OperationType operation, string responseKey)
        {
            return $"{GetPathNameValidJADE(path)}_{operation}_{responseKey}_return";
        }

        /// <summary>
        /// For example class "Order" and property "customer" give "Order_customer";
        /// GetClassOfObjectProperty builds the same pattern inline.
        /// </summary>
        private string GetProxyClassNameForObjectProperty(string clsName, string propName)
        {
            return clsName + "_" + propName;
        }

        /// <summary>
        /// For example "Order" and "items" give "Order_itemsArray".
        /// </summary>
        private string GetProxyClassNameForArrayProperty(string clsName, string propName)
        {
            return clsName + "_" + propName + "Array";
        }

        /// <summary>
        /// For example "Pets_Get_200_return" gives "Pets_Get_200_return_membership", the class that
        /// describes one element of that array.
        /// </summary>
        private string GetProxyClassNameForArrayMembership(string arrayName)
        {
            return arrayName + "_membership";
        }

        /// <summary>
        /// Upper-cases only the first character and appends "Array", so "Pet" gives "PetArray" and
        /// "string" gives "StringArray"; an empty string throws IndexOutOfRangeException on
        /// membership[0].
        /// </summary>
        private string GetProxyClassNameForArrayReference(string membership)
        {
            return membership[0].ToString().ToUpper() + membership.Substring(1) + "Array";
        }


        /// <summary>
        /// Prefers the reference on the items and falls back to the array schema's own reference,
        /// returning null when neither exists; schema.Items must not be null.
        /// </summary>
        private OpenApiReference GetMembershipForArraySchema(OpenApiSchema schema)
        {
            var reference = schema.Items.Reference;
            if (reference == null)
                reference = schema.Reference;

            return reference;
        }
        /// <summary>
        /// Registers an array proxy under the given name whose member is either a referenced type
        /// or a membership proxy generated here from the items, recursing through nested arrays.
        /// </summary>
        private void GenerateProxyArrayFromSchema(string name, OpenApiSchema schema)
        {
            // Don't regenerate
            if (proxyArrays.ContainsKey(name))
                return;
            string memberTypeName = "";
            string arrayName = name;

            var reference = GetMembershipForArraySchema(schema);
            bool isReferenceArray = false;
            bool hasCircularReference = false;

            // For a component named "Pets" that is an array of $ref Pet, the items reference "Pet"
            // is found, so the member type becomes "Pet".
            if (reference != null)
            {
                isReferenceArray = IsReferenceArray(schema) || IsArrayOfReferences(schema);
                // Counts as circular when the only reference found is the array's own name, which
                // happens when the items carry no reference and the schema's own reference names
                // this array; using it as the member type would make the array contain itself.
                hasCircularReference = (reference.Id == arrayName);
            }
            if (isReferenceArray && !hasCircularReference)
            {
                memberTypeName = reference.Id;
            }
            else
            {

                var membershipClsName = GetProxyClassNameForArrayMembership(name);
                // Nested arrays recurse with the membership name, so "Grid" as an array of arrays
                // of integer yields "Grid" holding "Grid_membership", whose own membership is
                // built the same way.
                if (schema.Items.Type == "array")
                {
                    GenerateProxyArrayFromSchema(membershipClsName, schema.Items);
                }
                else
                { 
                // A primitive item schema has no properties and no allOf, so this yields a class
                // with no properties that still serves as the member type.
                GenerateProxyClassFromSchema(membershipClsName, schema.Items);
                }

                memberTypeName = membershipClsName;
            }

            // generate proxy array
            if (!proxyArrays.ContainsKey(arrayName))
            {
                var clsArray = new ProxyArray(arrayName, memberTypeName);
                proxyArrays.Add(arrayName, clsArray);
            }
        }


        //
        // Generating proxies
        private void GenerateProxyClassFromSchema(string name, OpenApiSchema schema)
        {
            // Don't regenerate
            if (proxyClasses.ContainsKey(name))
                return;
            // Builds one proxy class from the schema's own properties; only when it has none are
            // the properties of each allOf member used instead, so allOf [$ref Pet, {bark}] yields
            // Pet's properties plus bark, while a schema with its own properties ignores its
            // allOf.
            var newClass = new ProxyClass(name);
            var allPropertiesList = new List<IDictionary<string, OpenApiSchema>>();
            if (schema.Properties != null)
            {
                allPropertiesList.Add(schema.Properties);
            }
            if (schema.Properties == null || schema.Properties.Count == 0)
            {
                foreach (var s in schema.AllOf)
                {
                    allPropertiesList.Add(s.Properties);
                }
            }
            foreach (var properties in allPropertiesList)
            {
                GeneratePropertiesForProxyClass(newClass, properties);
            }
            // The class is stored only after all its properties, and any nested proxies they need,
            // have been generated.
            proxyClasses.Add(name, newClass);
        }


        /// <summary>
        /// Decides a type name for each property and records it on the proxy class, creating nested
        /// proxy classes and arrays for inline definitions as it goes.
        /// </summary>
        private void GeneratePropertiesForProxyClass(ProxyClass proxyClass, IDictionary<string, OpenApiSchema> properties)
        {
            var proxyClassTypeName = proxyClass.Name;
            foreach (var prop in properties)
            {
                // Entries with a null schema are skipped and add no property.
                if (prop.Value != null)
                {

                    var schema = prop.Value;
                    string type;

                    // Object and untyped schemas resolve, in order, to a reference, the first
                    // oneOf branch, a single allOf parent, or a newly generated inline class.
                    if (schema.Type == OpenAPIObject || schema.Type == null)
                    {
                        if (schema.Reference != null)
                        {
                            type = schema.Reference.Id;
                        }
                        else if (schema.OneOf.Count() > 0)
                        {
                            // Takes the reference of the first allOf member of the first oneOf
                            // branch; when any step is missing the chain yields null and null is
                            // recorded as the type.
                            type = schema.OneOf?.FirstOrDefault()?.AllOf?.FirstOrDefault()?.Reference?.Id;
                        }
                        else if (schema.AllOf.Count == 1)
                        {
                            // Only a single allOf member is handled this way, and that member is
                            // expected to be a reference.
                            type = schema.AllOf.First().Reference.Id;
                        }
                        else
                        {
                            // An inline object property gets its own class, for example
                            // "Order_customer", generated recursively before the type is recorded.
                            var newClsName = GetProxyClassNameForObjectProperty(proxyClassTypeName, prop.Key);
                            GenerateProxyClassFromSchema(newClsName, schema);
                            type = newClsName;
                        }
                    }
                    else if (schema.Type == OpenAPIArray)
                    {
                        // Primitive item types map straight to a name such as "StringArray"; no
                        // array proxy is registered here for that name.
                        var itemType = schema.Items?.Type;
                        if (itemType != OpenAPIObject && itemType != null)
                        {
                            type = GetProxyClassNameForArrayReference(itemType);
                        }
                        else if (schema.Items?.Reference != null)
                        {

                            // Items that reference a type get an array proxy named after the owner
                            // and property, such as "Order_itemsArray" with member "Item". The Add
                            // is unguarded: a clash throws, and ParseSpec's catch reports it as a
                            // failed parse.
                            var memberType = schema.Items.Reference.Id;
                            var arrayClsName = GetProxyClassNameForArrayProperty(proxyClassTypeName, prop.Key);
                            var clsArray = new ProxyArray(arrayClsName, memberType);
                            proxyArrays.Add(arrayClsName, clsArray);
                            type = arrayClsName;
                        }
                        else if (schema.Reference != null)
                        {
                            // An array schema that itself carries a reference resolves to that
                            // referenced name.
                            type = schema.Reference.Id;
                        }
                        else
                        {
                            // Inline object items produce both a member class "Owner_prop" and an
                            // array proxy "Owner_propArray" whose member type is that class.
                            var clsName = GetProxyClassNameForObjectProperty(proxyClassTypeName, prop.Key);
                            GenerateProxyClassFromSchema(clsName, schema.Items);
                            itemType = clsName;

                            var arrayClsName = GetProxyClassNameForArrayProperty(proxyClassTypeName, prop.Key);
                            var clsArray = new ProxyArray(arrayClsName, itemType);
                            proxyArrays.Add(arrayClsName, clsArray);
                            type = arrayClsName;
                        }
                    }
                    else
                    {
                        // Any other type, such as "integer" or "string", is recorded as the schema
                        // type string.
                        type = schema.Type;
                    }

                    proxyClass.AddProperty(prop.Key, type);
                }
            }
        }


        /// <summary>
        /// True for an object or untyped schema that has no reference, no oneOf and is not form
        /// content; a null contentType counts as not form.
        /// </summary>
        private bool IsEmbeddedClass(OpenApiSchema schema, string contentType)
        {
            if (schema == null)
            {
                return false;
            }
            // Form media types are excluded because their properties are listed as individual
            // parameters by GetParametersForPath instead of being wrapped in a proxy.
            var isFormData = new string[] { ContentType_FormUrlEncoded, ContentType_MultipartFormData }.Contains(contentType);
            var isObjectType = schema.Type == OpenAPIObject || schema.Type == null;
            var hasReference = schema.Reference != null || schema.OneOf.Count > 0;
            return isObjectType && !isFormData && !hasReference;
        }


        /// <summary>
        /// Recurses through nested items, so an array of arrays of inline objects is embedded while
        /// an array of references or of primitives is not.
        /// </summary>
        private bool IsEmbeddedArray(OpenApiSchema schema, string contentType)
        {
            if (schema == null || schema.Type != OpenAPIArray)
            {
                return false;
            }
            var isEmbeddedArray = false;
            if (schema.Items != null)
            {
                isEmbeddedArray = IsEmbeddedClass(schema.Items, contentType) || IsEmbeddedArray(schema.Items, contentType);
            }

            return isEmbeddedArray;
        }

        /// <summary>
        /// True for an array that references a type, through its own reference or its items; arrays
        /// whose items are themselves arrays are excluded.
        /// </summary>
        private bool IsReferenceArray(OpenApiSchema schema)
        {
            if (schema.Type != OpenAPIArray)
            {
                return false;
            }
            if (schema.Items != null && schema.Items.Type == OpenAPIArray)
            {
                return false;
            }
            var hasReference = schema.Reference != null;
            var hasItemsReference = schema.Items != null && schema.Items.Reference != null;
            return hasReference || hasItemsReference;
        }

        /// <summary>
        /// True only when the items reference a type and the array schema itself has none, for
        /// example an inline response of type array with items $ref Pet.
        /// </summary>
        private bool IsArrayOfReferences(OpenApiSchema schema)
        {
            if (schema == null || schema.Type != OpenAPIArray)
            {
                return false;
            }
            return schema.Reference == null && schema.Items != null && schema.Items.Reference != null;
        }

        /// <summary>
        /// True for an array schema carrying its own reference, such as a response whose schema is
        /// $ref to an array component.
        /// </summary>
        private bool IsReferenceToArray(OpenApiSchema schema)
        {
            if (schema == null || schema.Type != OpenAPIArray)
            {
                return false;
            }

            return schema.Reference != null;
        }


        /// <summary>
        /// Chooses which proxies a body, response or component schema needs. A null contentType
        /// marks a component schema. The order of the branches matters: component objects and
        /// arrays come first, then inline classes, then arrays of references, then references to
        /// arrays, then inline arrays. Primitive schemas and plain references fall through and
        /// generate nothing.
        /// </summary>
        private void GenerateRequiredProxiesForContent(OpenApiSchema schema, string contentType, string proxyName)
        {
            if (schema == null)
            {
                return;
            }

            // For components every object or untyped schema becomes a class and every array an
            // array proxy, even when the schema carries its own reference.
            var schemaIsObjectType = contentType == null && (schema.Type == OpenAPIObject || schema.Type == null);
            var schemaIsArrayType = contentType == null && schema.Type == OpenAPIArray;
            if (schemaIsObjectType || IsEmbeddedClass(schema, contentType))
            {
                GenerateProxyClassFromSchema(proxyName, schema);
                return;
            }
            else if (schemaIsArrayType)
            {
                GenerateProxyArrayFromSchema(proxyName, schema);
                return;
            }
            //
            // Schema is an array of references
            else if (IsArrayOfReferences(schema))
            {
                //
                // Generate an array for the members    
                var memberType = GetMembershipForArraySchema(schema);

                // The array proxy is named from the member type, for example items $ref Pet gives
                // "PetArray", not from proxyName, so every operation returning Pet[] shares one
                // registered array.
                var arrayClassName = GetProxyClassNameForArrayReference(memberType.Id);
                GenerateProxyArrayFromSchema(arrayClassName, schema);
                return;
            }
            //
            // Schema is array defined by reference so we only need to
            // add a property to the scope that references
            else if (contentType != null && IsReferenceToArray(schema))
            {
                // Nothing is generated; the referenced array component gets its own proxy when
                // components are processed.
                return;
            }
            else if (IsEmbeddedArray(schema, contentType))
            //
            // Create the classes that will be referenced by the operation
            // and generate a proxy array for them
            {
                // Form content never reaches this branch with objects, because IsEmbeddedClass and
                // IsEmbeddedArray both reject form media types, so form bodies create no proxies.
                var arrayMemberProxyName = GetProxyClassNameForArrayMembership(proxyName);
                GenerateRequiredProxiesForContent(schema.Items, contentType, arrayMemberProxyName);
                //
                // Generate array using the name based on the response key
                GenerateProxyArrayFromSchema(proxyName, schema);
                return;
            }
        }

        //
        // Actual spec parser    
        //
        public bool ParseSpec(string openAPIStr)
        {
            var settings = new OpenApiReaderSettings();

            OpenApiStringReader reader = new OpenApiStringReader(null);
            // Created before the try so the error queries have an empty diagnostic, and
            // GetFirstError falls through to exceptionInfo, when Read throws before assigning the
            // out parameter.
            diagnostic = new OpenApiDiagnostic();
            try
            {
                // Problems in the text are collected in the diagnostic rather than thrown; only
                // unexpected failures reach the catch below.
                document = reader.Read(openAPIStr, out diagnostic);

                string proxyName;
                //
                // enumerate the paths
                var spaths = document.Paths;
                var components = document.Components;

                // For each path, body proxies are generated first, then proxies for each response,
                // and the path is appended only after its operations, so the list's order follows
                // the enumeration of document.Paths.
                foreach (var pathString in spaths)
                {
                    //
                    // enumerate the operations inside the path
                    var operations = pathString.Value.Operations;
                    foreach (var operation in operations)
                    {
                        var operationObj = operation.Value;
                        // Only the first media type of the request body is used to generate body
                        // proxies.
                        var body = operationObj?.RequestBody?.Content?.FirstOrDefault();
                        var schema = body?.Value?.Schema;
                        proxyName = GetProxyClassNameForOperationBody(pathString.Key, operation.Key);
                        // A missing body gives a null schema, which
                        // GenerateRequiredProxiesForContent ignores.
                        GenerateRequiredProxiesForContent(schema, body?.Key, proxyName);
                        //
                        // Check if there are any return objects that we need
                        // to generate proxy classes for
                        foreach (var responseCode in operation.Value.Responses)
                        {
                            // Responses without content, such as a bare 204, produce no return
                            // proxy.
                            if (responseCode.Value.Content == null || responseCode.Value.Content.Count == 0)
                                continue;

                            // Only the first media type of each response is used, whatever it is;
                            // GetReturnTypeForResponse later looks only at JSON content.
                            var ContentKVPairOfInterest = responseCode.Value.Content.First();
                            var returnSchema = ContentKVPairOfInterest.Value?.Schema;

                            proxyName = GetProxyClassNameForOperationReturn(pathString.Key, operation.Key, responseCode.Key);
                            GenerateRequiredProxiesForContent(returnSchema, ContentKVPairOfInterest.Key, proxyName);
                        }
                    }
                    // GetPaths reads this list by index, so a path's position here is the index
                    // the host passes back.
                    paths.Add(pathString.Key);
                }

                //
                // enumerate the schemas
                if (components != null)
                {
                    // Components are processed after all paths, so a name already registered from
                    // an operation, such as "PetArray", is kept and not built again.
                    foreach (var component in components.Schemas)
                    {
                        var name = component.Key;
                        GenerateRequiredProxiesForContent(component.Value, null, name);
                    }
                }

                // Tolerated messages are removed before the result is decided, so they neither
                // make the parse fail nor appear in the error queries.
                SuppressWarnings();
                // Only the Errors collection decides the result; any remaining error makes the
                // parse report failure even though the document was read.
                return diagnostic.Errors.Count() > 0 ? false : true;
            }
            catch (Exception ex)
            {
                // Paths and proxies built before the exception stay in place; the message is kept
                // for GetFirstError.
                exceptionInfo = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Removes two kinds of reader messages: an exact data and type mismatch text and any
        /// message matching the discriminator required-field pattern.
        /// </summary>
        private void SuppressWarnings()
        {
            // Matches are gathered first and removed afterwards because removing from a list while
            // a foreach walks it throws InvalidOperationException.
            List<OpenApiError> SuppressedWarnings = new List<OpenApiError>();
            foreach (var error in diagnostic.Errors)
            {
                // The first test is an exact string match; the second is a regex that accepts any
                // schema and discriminator names inside that sentence.
                if (error.Message == "Data and type mismatch found." || Regex.IsMatch(error.Message, ".*Schema .* must contain property specified in the discriminator .* in the required field list.*"))
                {
                    SuppressedWarnings.Add(error);
                }
            }
            foreach (var w in SuppressedWarnings)
            {
                diagnostic.Errors.Remove(w);
            }
        }

        /// <summary>
        /// Works on its argument alone and needs no parsed state: Json.NET reads the JSON into an
        /// ExpandoObject tree and YamlDotNet writes that tree out as YAML. Invalid JSON throws to
        /// the caller because nothing here catches it.
        /// </summary>
        public string ConvertJsonToYaml(string json)
        {
            var converter = new ExpandoObjectConverter();
            dynamic deserializedObject = JsonConvert.DeserializeObject<ExpandoObject>(json, converter);
            var serializer = new YamlDotNet.Serialization.Serializer();
            return serializer.Serialize(deserializedObject);
        }

        // Used to retrieve the first error or exception so the PI code can report it
        // in a popup dialog
        public string GetFirstError()
        {
            // Requires ParseSpec to have run, since diagnostic is null before that.
            if (diagnostic.Errors.Count > 0)
            {
                return diagnostic.Errors[0].Message;
            }
            return exceptionInfo;
        }

        public int GetErrorCount()
        {
            // Counts only errors that remain after SuppressWarnings has removed the tolerated
            // ones.
            return diagnostic.Errors.Count;
        }

        public string GetErrorByIndex(int index)
        {
            // An index at or past the count gives null instead of throwing.
            if (diagnostic.Errors.Count <= index)
            {
                return null;
            }
            return diagnostic.Errors[index].Message;
        }

        public string GetInfoDescription()
        {
            // Reads straight from the parsed document, so it needs a prior ParseSpec that did not
            // throw while reading.
            return document.Info.Description;
        }

        public string GetSpecAsString()
        {
            // Always writes Swagger 2.0 JSON, whatever version the input used.
            return document.SerializeAsJson(OpenApiSpecVersion.OpenApi2_0);
        }


        public string GetInfoTitle()
        {
            return document.Info.Title;
        }
        public string GetInfoVersion()
        {
            return document.Info.Version;
        }
        public string GetExternalDocs()
        {
            // Null when the document has no external docs or no URL; otherwise the URL text as
            // written in the spec.
            return document.ExternalDocs?.Url?.OriginalString;
        }

        /// <summary>
        /// An index outside the recorded paths is caught and gives null, which lets the host loop
        /// until null.
        /// </summary>
        public string GetPaths(int pos)
        {
            try
            {
                return paths[pos];
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Lists the operation names upper-cased and each followed by a semicolon, for example
        /// "GET;POST;"; an unknown path throws to the caller because there is no try here.
        /// </summary>
        public string GetOperationsForPath(string path)
        {
            string operations = "";
            foreach (var p in document.Paths[path].Operations)
            {
                operations += p.Key.ToString().ToUpper() + ";";
            }
            return operations;
        }

        //
        // This function currently returns details of body 
        // which is arguably wrong for models where we generate
        // a proxy call
        public string GetParametersForPath(string path, int operationId, int pos)
        {
            // Builds a flat list of declared parameter names in order, then either "body" for a
            // JSON or XML body or each form property name, and returns the entry at pos; for
            // example query "id" plus a multipart body with "file" and "name" gives ["id", "file",
            // "name"].
            try
            {
                var sList = new List<string>();
                // The int is cast to OperationType; an operation missing from the path throws
                // KeyNotFoundException, and the catch returns null.
                var operation = document.Paths[path].Operations[(OperationType)operationId];
                var parameters = operation.Parameters;


                foreach (var parameter in parameters)
                {
                    sList.Add(parameter.Name);
                }
                if (operation.RequestBody != null)
                {
                    var schemas = operation.RequestBody.Content;
                    // When JSON or XML content is present the body is one parameter, even if form
                    // content is also declared.
                    if (schemas.ContainsKey(ContentType_Json) || schemas.ContainsKey(ContentType_XML))
                    {
                        sList.Add(OpenAPIBody);
                    }
                    else if (schemas.ContainsKey(ContentType_FormUrlEncoded) || schemas.ContainsKey(ContentType_MultipartFormData))
                    {
                        // Every media type's schema is walked, not just the form one, so each
                        // schema's property names are appended in turn.
                        foreach (var schema in schemas.Values)
                        {
                            foreach (var prop in schema.Schema.Properties.Keys)
                            {
                                sList.Add(prop);
                            }
                        }
                    }
                }

                // A pos beyond the list throws and the catch returns null, which ends the host's
                // loop.
                return sList[pos];
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Turns a schema into the type name the host sees: a referenced name, a primitive type,
        /// "array", or UnknownType for an inline object. For example a resolved $ref Pet gives
        /// "Pet", oneOf [{allOf [$ref Cat]}] with no type gives "Cat", and an inline object gives
        /// "unknown".
        /// </summary>
        private string GetPolymorphicObjectTypeFromSchema(OpenApiSchema schema)
        {
            if (schema == null)
            {
                return null;
            }
            var hasOneOfSchemaCombine = schema.OneOf.Count > 0 && schema.OneOf[0].AllOf.Count > 0;
            var hasAllOfSchemaCombine = schema.AllOf.Count > 0;
            var hasProperties = schema.Properties.Count > 0;
            var hasAdditionalProperties = schema.AdditionalProperties != null && schema.Properties.Count == 0;
            var hasReference = schema.Reference != null;
            var type = schema.Type;

            //
            // If the json/yaml schema does not contain a type but 
            // contains a reference to subschema,  assume that subschema is a class
            // and send that type to PI.....

            // Some smarts if we hit a schema that follows the pattern type: object and contains
            // a reference to a sub schema then in theory we should be able to generate
            // an extended class.  Not working yet in PI because the procy classes it generates doesnt match the spec
            // so subclasses that refer to a parents properties in the spec wont match the proxies when
            // mapping to class properties. For now lets just return the name of the subschema
            // as in the reference id to allow the user to hook up accessors on that page themselves.
            if (type == null && hasOneOfSchemaCombine)
            {
                // With no type of its own, the type is taken from the first allOf member of the
                // first oneOf branch.
                type = schema.OneOf[0].AllOf[0].Type;
            }
            if (type == null && hasAllOfSchemaCombine)
            {
                // Otherwise a schema without a type takes it from its first allOf member.
                type = schema.AllOf[0].Type;
            }
            if (type == null && hasReference)
            {
                // A still untyped schema with a reference returns the reference id directly.
                return schema.Reference.Id;
            }
            // Object types are replaced by a referenced name when one can be found through the
            // schema, its oneOf or its allOf.
            if (type == OpenAPIObject)
            {
                if (schema.Reference != null)
                {
                    type = schema.Reference.Id;
                }
                else if (hasOneOfSchemaCombine && schema.OneOf[0].AllOf[0].Reference != null)
                {
                    type = schema.OneOf[0].AllOf[0].Reference.Id;
                }
                else if (hasAllOfSchemaCombine && schema.AllOf[0].Reference != null)
                {
                    type = schema.AllOf[0].Reference.Id;
                }
                else
                {
                    // An inline object with no reference anywhere yields the UnknownType marker,
                    // which callers treat as an anonymous class.
                    type = UnknownType;
                }
            }

            // Non-object types such as "string" or "array" come back unchanged, and a schema with
            // no type, composition or reference gives null.
            return type;
        }

        /// <summary>
        /// Reports where a named parameter travels: "Query", "Path", "Body", "FormData" or
        /// "MultiPartFormData". A declared parameter is answered from its In value alone; header
        /// and cookie parameters give null. Otherwise the request body is searched.
        /// </summary>
        public string GetLocationOfParameter(string path, int operation, string parameter)
        {
            try
            {
                var pathObj = this.document.Paths[path];
                var operationObj = pathObj.Operations[(OperationType)operation];
                //
                // parameter.Name is not unique it seems so there is a grey area if a parameter
                // is provided in a JSON body and as a param, which one takes precedence.
                // Force return the parameter if its explicitly listed as a parameter object.
                var parameterDictionary = operationObj.Parameters.ToDictionary(p => p.Name);
                if (parameterDictionary.ContainsKey(parameter))
                {
                    OpenApiParameter specifiedParameter = parameterDictionary[parameter];

                    if (specifiedParameter.In == ParameterLocation.Query)
                    {
                        return "Query";
                    }
                    else if (specifiedParameter.In == ParameterLocation.Path)
                    {
                        return "Path";
                    }
                }
                else if (operationObj.RequestBody != null)
                {
                    var contentObjects = operationObj.RequestBody.Content;
                    foreach (var content in contentObjects)
                    {
                        var schema = content.Value.Schema;

                        // An inline form object resolves to UnknownType, so it passes on to the
                        // property check; a body resolving to a named or primitive type is
                        // reported as "Body" for any parameter name.
                        var type = GetPolymorphicObjectTypeFromSchema(schema);
                        // Any body whose schema resolves to a named type, and any JSON or XML body,
                        // is reported as "Body", before its properties are checked.
                        if ((type != null && type != UnknownType) || content.Key == ContentType_Json || content.Key == ContentType_XML)
                        {
                            return "Body";
                        }

                        // Content types other than the two form types never return from here, so
                        // the loop moves on to the next media type.
                        var contentSchemaContainsParameter = content.Value.Schema.Properties.ContainsKey(parameter);
                        if (contentSchemaContainsParameter)
                        {
                            if (content.Key == ContentType_FormUrlEncoded)
                            {
                                return "FormData"; 
                            }
                            else if (content.Key == ContentType_MultipartFormData)
                            {
                                return "MultiPartFormData";
                            }
                        }
                    }


                }
            }
            catch (Exception e)
            {
                return null;
            }

            // Reached when nothing matched, including declared header parameters and names absent
            // from every form schema.
            return null;
        }
        /// <summary>
        /// Gives the element type of an array parameter through GetPolymorphicObjectTypeFromSchema.
        /// A declared parameter is answered only when its schema is an array; otherwise only a
        /// multipart body is searched.
        /// </summary>
        public string GetArrayTypeOfParameter(string path, int operation, string parameter)
        {
            try
            {
                var pathObj = this.document.Paths[path];
                var operationObj = pathObj.Operations[(OperationType)operation];
                //
                // parameter.Name is not unique it seems so there is a grey area if a parameter
                // is provided in a JSON body and as a param, which one takes precedence.
                // Force return the parameter if its explicitly listed as a parameter object.
                var parameterDictionary = operationObj.Parameters.ToDictionary(p => p.Name);
                if (parameterDictionary.ContainsKey(parameter))
                {
                    OpenApiParameter specifiedParameter = parameterDictionary[parameter];
                    // A declared parameter without a schema throws here and the catch returns
                    // null.
                    if (specifiedParameter.Schema.Type == OpenAPIArray)
                    {
                        return GetPolymorphicObjectTypeFromSchema(specifiedParameter.Schema.Items);
                    }
                }
                else if (operationObj.RequestBody != null)
                {
                    var contentObjectIsMultipartFormDataType = operationObj.RequestBody.Content.ContainsKey(ContentType_MultipartFormData);
                    if (contentObjectIsMultipartFormDataType)
                    {
                        var contentSchema = operationObj.RequestBody.Content[ContentType_MultipartFormData].Schema;

                        var schemaContainsParameterDefn = contentSchema.Properties != null && contentSchema.Properties.ContainsKey(parameter);
                        if (schemaContainsParameterDefn)
                        {
                            // The property's Items is passed in, so a property that is not an
                            // array has null Items and the result is null.
                            return GetPolymorphicObjectTypeFromSchema(contentSchema.Properties[parameter].Items);
                        }
                        else
                        {
                            // When the name is not a multipart property, the type of the whole
                            // multipart schema is returned, which is UnknownType for an inline
                            // object.
                            return GetPolymorphicObjectTypeFromSchema(contentSchema);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Returns the response key at pos in enumeration order, such as "200" or "default"; an
        /// index out of range is caught and gives null.
        /// </summary>
        public string GetResponseForPath(string path, int operation, int pos)
        {
            try
            {
                var response = document.Paths[path].Operations[(OperationType)operation].Responses.ToList()[pos];
                return response.Key;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up the response by its key; an unknown path, operation or key is caught and gives
        /// null.
        /// </summary>
        public string GetDescriptionForResponse(string path, int operation, string response)
        {
            try
            {
                return document.Paths[path].Operations[(OperationType)operation].Responses[response].Description;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Falls back from the schema type to the first oneOf branch's type and then to the
        /// reference id; a content with no schema gives null.
        /// </summary>
        private string GetTypeFromContent(OpenApiMediaType content)
        {
            var schema = content.Schema;
            if (schema == null)
            {
                return null;
            }
            var type = schema.Type;
            if (type == null)
            {
                if (schema.OneOf != null && schema.OneOf.Count > 0)
                {
                    type = schema.OneOf.First().Type;
                }
                else if (schema.Reference != null)
                {
                    type = schema.Reference.Id;
                }
            }
            return type;
        }

        /// <summary>
        /// Names the type returned by the first 2xx JSON response, rebuilding the same proxy names
        /// ParseSpec registered. Any exception, including a non-numeric response code from
        /// GetContentForResponse, puts its message in error and yields null.
        /// </summary>
        public string GetReturnTypeForResponse(string path, int operation, out string error)
        {
            try
            {
                error = null;
                string schemaKey;
                var content = GetContentForResponse(path, operation, out schemaKey);

                if (content == null || content.Schema == null)
                {
                    return null;
                }
                var schema = content.Schema;
                // An inline object maps to the response proxy name, for example
                // "Pets_Get_200_return", using the response code that GetContentForResponse found.
                if (IsEmbeddedClass(schema, ContentType_Json))
                {
                    return GetProxyClassNameForOperationReturn(path, (OperationType)operation, schemaKey);
                }
                else if (schema.Reference != null)
                {
                    return schema.Reference.Id;
                }
                // Write-through for subclass schemas
                else if (schema.OneOf.Count > 0 && schema.OneOf[0].AllOf.Count > 0)
                {
                    // For a subclass body the first oneOf branch's first allOf member is expected
                    // to be a reference.
                    return schema.OneOf[0].AllOf[0].Reference.Id;
                }
                else if (schema.Type == OpenAPIArray)
                {
                    //
                    // Check if the response is an array of classes
                    if (schema.Items.Reference != null)
                    {
                        // Items referencing "Pet" give "PetArray", the same name ParseSpec
                        // registers for an array of references.
                        return GetProxyClassNameForArrayReference(schema.Items.Reference.Id);
                    }
                    else if (schema.Items.Type == OpenAPIObject ||    // i.e. its an embedded class
                             schema.Items.Type == OpenAPIArray || // i.e. its an embedded array
                             schema.Items.Type == null)   // i.e.no class or array defined explicity so assume an array of anonymous classes
                    {

                        // Inline items map to the response proxy name itself, which ParseSpec
                        // registered as an array proxy in its embedded-array branch.
                        return GetProxyClassNameForOperationReturn(path, (OperationType)operation, schemaKey);
                    }
                    // Primitive items give a name such as "IntegerArray".
                    return GetProxyClassNameForArrayReference(schema.Items.Type);

                }
                
                // A primitive response such as "string" returns the type itself; an untyped schema
                // with nothing else returns null.
                return schema.Type;

            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            return null;
        }

        /// <summary>
        /// Strips slashes and braces and upper-cases the first letter, so "/store/order/{orderId}"
        /// becomes "StoreorderorderId" and "/" becomes "", giving names like "_Get_body". Paths
        /// that differ only in those characters give the same name, and the first proxy registered
        /// under it is kept.
        /// </summary>
        private string GetPathNameValidJADE(string pathName)
        {
            if (pathName == string.Empty)
                return string.Empty;

            var str = pathName.Replace("/", string.Empty).Replace("{", string.Empty).Replace("}", string.Empty);
            if (str == string.Empty)
                return string.Empty;

            return char.ToUpper(str[0]) + str.Substring(1);
        }


        /// <summary>
        /// Returns "" when the items of the response array are an embedded class, so the host gets
        /// a non-null marker.
        /// </summary>
        public string GetTypeOfResponseArray(string path, int operation, out string error)
        {
            // Cleared before the try so callers see null whenever a type comes back.
            error = null;
            try
            {
                string responseCode;
                // When no 2xx JSON response exists, content is null; the next line throws, and the
                // catch reports the message through error.
                var content = GetContentForResponse(path, operation, out responseCode);
                var schema = content.Schema;
                // An array schema that carries its own reference returns that name, the array
                // component itself.
                if (schema.Type == OpenAPIArray && schema.Reference != null)
                { 
                    return schema.Reference.Id;
                }
                var itemType = content.Schema.Items.Type;
                // The item type string is passed where a media type is expected; it never equals a
                // form media type, so the test reduces to whether the items are an inline object
                // with no reference or oneOf.
                if (IsEmbeddedClass(content.Schema.Items, itemType))
                {
                    return "";

                }
                // Untyped items with oneOf take the first branch's type; an object branch resolves
                // to its first allOf member's reference id.
                if (itemType == null && content.Schema.Items.OneOf.Count > 0)
                {
                    itemType = content.Schema.Items.OneOf[0].Type;
                    if (itemType == OpenAPIObject)
                    {
                        return content.Schema.Items.OneOf[0].AllOf[0].Reference.Id;
                    }
                    return itemType;
                }
                // Object items are expected to carry a reference, as resolved $ref items do.
                if (itemType == OpenAPIObject)
                {
                    return content.Schema.Items.Reference.Id;
                }
                // Primitive items return their type, for example "integer".
                return itemType;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Requires JSON content on the request body; object or untyped schemas go to
        /// GetTypeOfObjectBodyParam, arrays give "array", and primitive bodies give null.
        /// </summary>
        private string GetTypeOfBodyParam(string path, int operation)
        {
            var type = document.Paths[path].Operations[(OperationType)operation]
                              .RequestBody.Content[ContentType_Json].Schema.Type;
            if (type == OpenAPIObject || type == null) return GetTypeOfObjectBodyParam(path, operation);
            if (type == OpenAPIArray) return GetTypeOfArrayBodyParam(path, operation);
            return null;
        }
        /// <summary>
        /// Resolves the body's class name: its own reference, then the first oneOf branch's first
        /// allOf reference, otherwise the body proxy name such as "Pets_Post_body" that ParseSpec
        /// registers when JSON is the body's first media type.
        /// </summary>
        private string GetTypeOfObjectBodyParam(string path, int operation)
        {
            var requestBodySchema = document.Paths[path].Operations[(OperationType)operation]
                                    .RequestBody.Content[ContentType_Json].Schema;
            var propertiesForSchemaObject = requestBodySchema.OneOf?.FirstOrDefault()?.AllOf?.FirstOrDefault();
            var inlineSchemaIsSubClassOfAnotherSchemaInDocument = propertiesForSchemaObject != null;
            string typeName;
            if (requestBodySchema.Reference != null)
            {
                typeName = requestBodySchema.Reference.Id;
            }
            else if (inlineSchemaIsSubClassOfAnotherSchemaInDocument && propertiesForSchemaObject.Reference != null)
            {
                typeName = propertiesForSchemaObject.Reference.Id;
            }
            else
                typeName = GetProxyClassNameForOperationBody(path, (OperationType)operation);
            return typeName;
        }

        /// <summary>
        /// The element type of an array body is found separately through GetArrayTypeOfPutPost.
        /// </summary>
        private string GetTypeOfArrayBodyParam(string path, int operation)
        {
            return OpenAPIArray;
        }
        /// <summary>
        /// Returns the type of the first multipart property that declares one, for example "string"
        /// for file and name properties; a properties list with no typed entry gives null.
        /// </summary>
        private string GetTypeOfFormDataParam(IDictionary<string, OpenApiMediaType> content)
        {
            var properties = content[ContentType_MultipartFormData].Schema.Properties;
            foreach (var property in properties)
            {
                if (property.Value.Type != null)
                {
                    return property.Value.Type;
                }
            }
            return null;
        }
        /// <summary>
        /// JSON content wins over multipart; a form-urlencoded-only body, or no request body at
        /// all, gives null, the latter through the catch.
        /// </summary>
        public string GetPutPostForPath(string path, int operation)
        {
            try
            {
                var content = document.Paths[path].Operations[(OperationType)operation].RequestBody.Content;
                if (content.ContainsKey(ContentType_Json))
                {
                    return GetTypeOfBodyParam(path, operation);
                }
                //
                // Don't  think we can return anything as this would be the
                // first param but inputted as multipart....
                else if (content.ContainsKey(ContentType_MultipartFormData))
                {
                    return GetTypeOfFormDataParam(content);
                }
            }
            catch (Exception e)
            {
                return null;
            }
            return null;

        }
        /// <summary>
        /// Gives the element type of an array body: for JSON the body schema's items, for multipart
        /// the items of the first array property, each resolved by
        /// GetPolymorphicObjectTypeFromSchema.
        /// </summary>
        public string GetArrayTypeOfPutPost(string path, int operation)
        {
            try
            {
                var content = document.Paths[path].Operations[(OperationType)operation].RequestBody.Content;
                string type = null;
                if (content.ContainsKey(ContentType_Json))
                {
                    type = content[ContentType_Json].Schema.Type;
                }
                else if (content.ContainsKey(ContentType_MultipartFormData))
                {
                    //
                    // This function only returns the embedded array object name
                    foreach (var arrayEntry in content[ContentType_MultipartFormData].Schema.Properties)
                    {
                        type = GetPolymorphicObjectTypeFromSchema(arrayEntry.Value);
                        if (type == OpenAPIArray && arrayEntry.Value.Items != null)
                        {
                            // Returns from inside the loop, so only the first array property with
                            // items is reported.
                            return GetPolymorphicObjectTypeFromSchema(arrayEntry.Value.Items);
                        }
                    }
                }
                if (type == OpenAPIArray)
                {
                    // Reads the JSON body's items again, so with multipart content a trailing
                    // "array" type hits a missing JSON key and the catch returns null.
                    return GetPolymorphicObjectTypeFromSchema(content[ContentType_Json].Schema.Items);
                }
            }
            catch (Exception e)
            {
                return null;
            }
            return null;


        }

        /// <summary>
        /// Scans response keys from 200 to 299 in enumeration order and returns the content of the
        /// first one that has JSON, also passing back its code. "default" is skipped before
        /// parsing, but any other non-numeric key such as "2XX" makes int.Parse throw
        /// FormatException to the caller.
        /// </summary>
        private OpenApiMediaType GetContentForResponse(string path, int operation, out string responseCode)
        {
            responseCode = null;
            var responses = document.Paths[path].Operations[(OperationType)operation].Responses;
            // Current contract with PI is to mess with response codes 200 -299 as desired
            // and return content.
            var responseCodes = from response in responses.Keys
                                where response != "default" && int.Parse(response) >= 200 && !(int.Parse(response) > 299)
                                select response;
            foreach (var code in responseCodes)
            {
                var responseObject = responses[code];
                if (responseObject.Content.Keys.Contains(ContentType_Json))
                {
                    responseCode = code;
                    return responseObject.Content[ContentType_Json];
                }
            }
            return null;
        }

        /// <summary>
        /// Reports a component's parent: "object" when it has no allOf, the referenced id when it
        /// has exactly one, and null with error "Multiple parents" when it has more. A name not
        /// among the components gives "object" with error "Not a class".
        /// </summary>
        public string GetSuperclassOfClass(string className, out string error)
        {
            var components = document.Components;
            error = null;
            if (components != null && components.Schemas.ContainsKey(className))
            {
                var schema = components.Schemas[className];
                if (schema.AllOf.Count == 0)
                {
                    return OpenAPIObject;
                }
                if (schema.AllOf.Count == 1)
                {
                    // The single allOf member is expected to be a reference; an inline member
                    // throws here because nothing in this method catches.
                    return schema.AllOf[0].Reference.Id;
                }
                error = "Multiple parents";

            }
            else
            {
                error = "Not a class";
                return OpenAPIObject;
            }

            return null;
        }

        /// <summary>
        /// Returns the discriminator's property name for a component schema; unknown names and
        /// schemas without a discriminator give null.
        /// </summary>
        public string GetDiscriminatorForClass(string className)
        {
            var components = document.Components;
            if (components != null && components.Schemas.ContainsKey(className))
            {
                var schema = components.Schemas[className];
                if (schema.Discriminator != null)
                {
                    return schema.Discriminator.PropertyName;
                }
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A declared parameter's schema type, such as "integer", is returned directly; any other
        /// name is looked up in the request body. An unknown path or operation throws to the
        /// caller, since there is no try here.
        /// </summary>
        public string GetTypeOfParameter(string pathName, int opId, string parameterName)
        {
            var path = this.document.Paths[pathName];
            var opType = (OperationType)opId;
            var parameters = path.Operations[opType].Parameters;

            foreach (var parameter in parameters)
            {
                if (parameter.Name == parameterName)
                {

                    return parameter.Schema.Type;
                }
            }
            return GetTypeOfBodyParameter(pathName, opId, parameterName);
        }

        /// <summary>
        /// Gives the type of a body parameter. Nearly every branch returns on the first media type:
        /// a form property by its own type, an array as "array", an object by oneOf type, reference
        /// id or body proxy name, and a primitive body as its type. Only an object whose oneOf
        /// members carry no typed allOf entry lets the loop go on to the next media type.
        /// </summary>
        private string GetTypeOfBodyParameter(string pathName, int opId, string parameterName)
        {
            var path = this.document.Paths[pathName];
            var opType = (OperationType)opId;
            var requestBody = path.Operations[opType].RequestBody;
            if (requestBody == null)
            {
                return null;
            }
            foreach (var content in requestBody.Content)
            {
                var schema = content.Value.Schema;
                var isFormData = content.Key == ContentType_FormUrlEncoded ||
                                 content.Key == ContentType_MultipartFormData;
                // The property lookup is guarded against a missing properties map; a form schema
                // without the named property falls through to the whole-schema checks below.
                var hasBodyProperties = schema.Properties != null;
                if (isFormData && hasBodyProperties)
                {
                    var schemaProperties = schema.Properties;
                    if (schemaProperties.ContainsKey(parameterName))
                    {
                        return schemaProperties[parameterName].Type;
                    }
                }
                //
                // This only works on proxies which have an array defined
                // use memberType
                if (schema.Type == OpenAPIArray)
                {
                    // The element type is then found through the array proxy's member type.
                    return OpenAPIArray;
                }
                else if (schema.Type == OpenAPIObject || schema.Type == null)
                {
                    if (schema.OneOf.Count > 0)
                    {
                        foreach (var schemaOneOf in schema.OneOf)
                        {
                            foreach (var schemaAllOf in schemaOneOf.AllOf)
                            {
                                if (schemaAllOf.Type != null)
                                {
                                    // Returns the first typed allOf member found across all oneOf
                                    // branches, in order.
                                    return schemaAllOf.Type;
                                }
                            }
                        }
                    }
                    else if (schema.Reference != null)
                    {
                        return schema.Reference.Id;
                    }
                    else
                    {
                        // An inline object body maps to the body proxy name, for example
                        // "Pets_Post_body".
                        return GetProxyClassNameForOperationBody(pathName, (OperationType)opId);
                    }
                }
                else
                {
                    return schema.Type;
                }
            }
            return null;
        }


        /// <summary>
        /// Returns the URL of the server at pos, replacing only the first server variable's
        /// placeholder with its default value; other placeholders stay in the text. An index out of
        /// range is caught and gives null.
        /// </summary>
        public string GetEndpoints(int pos)
        {
            try
            {
                var server = this.document.Servers[pos];
                if (server.Variables.Count > 0)
                {
                    var variable = server.Variables.First();
                    var variableName = "{" + variable.Key + "}";
                    return server.Url.Replace(variableName, variable.Value.Default);
                }
                else
                {
                    return server.Url;
                }
            }
            catch (Exception e)
            {
                return null;
            }
        }


        /// <summary>
        /// Returns the proxy class name at pos by walking the dictionary with ElementAt; past the
        /// end the exception is caught and null is returned, ending the host's loop.
        /// </summary>
        public string GetModelClasses(int pos)
        {
            try
            {
                var cls = proxyClasses.ElementAt(pos);
                return cls.Key;
            }
            catch (Exception e)
            {
                return null;
            }
        }


        /// <summary>
        /// Walks the array proxy registry the same way as GetModelClasses, returning null past the
        /// end.
        /// </summary>
        public string GetModelArrays(int pos)
        {
            try
            {
                var array = proxyArrays.ElementAt(pos);
                return array.Key;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Looks the array up by its proxy name; unknown names give null.
        /// </summary>
        public string GetMembershipOfArray(string arrayName)
        {
            if (proxyArrays.TryGetValue(arrayName, out var arrayCls))
            {
                return arrayCls.MemberType;
            }
            return null;
        }

        /// <summary>
        /// An unknown class or a position past its last property is caught and gives null.
        /// </summary>
        public string GetPropertiesForClass(string className, int pos)
        {
            try
            {
                var property = proxyClasses[className].PropertiesDict.ElementAt(pos);
                return property.Key;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        // Just returns true if the swagger or yaml spec says it is readOnly..
        // we could override the setter to throw an exception or something interesting.

        public bool IsPropertyReadOnly(string className, string propertyName)
        {
            // Reads the component schema, not the proxy registry, so inline proxy classes such as
            // "Order_customer" and unknown properties give false.
            var components = document.Components;

            IDictionary<string, OpenApiSchema> schemas = components?.Schemas;
            OpenApiSchema propSchema = null;
            if (schemas != null && schemas.ContainsKey(className))
            {
                if (schemas[className].Properties.ContainsKey(propertyName))
                {
                    propSchema = schemas[className].Properties[propertyName];
                }
            }
            if (propSchema == null)
            {
                return false;
            }
            return propSchema.ReadOnly;
        }

        /// <summary>
        /// Maps a component property to a type name; an inline object that resolves to UnknownType
        /// becomes "className_propertyName", the same pattern GetProxyClassNameForObjectProperty
        /// produces. A name that is not a property falls back to the component's reference id, and
        /// any lookup failure gives null.
        /// </summary>
        private string GetClassOfObjectProperty(string className, string propertyName)
        {

            IDictionary<string, OpenApiSchema> schemas = document.Components.Schemas;
            OpenApiSchema schema;
            string type = null;
            try
            {
                if (schemas[className].Properties.Keys.Contains(propertyName))
                {
                    schema = schemas[className].Properties[propertyName];
                    type = GetPolymorphicObjectTypeFromSchema(schema);

                    if (type == UnknownType)
                    {
                        type = className + "_" + propertyName;
                    }
                }
                else if (schemas[className].Reference != null)
                {
                    type = schemas[className].Reference.Id;
                }

            }
            catch (Exception e)
            {
                return null;
            }
            return type;
        }


        /// <summary>
        /// Answers from the proxy registry built by ParseSpec, not from the document, so inline
        /// classes are found too; an unknown class gives null.
        /// </summary>
        public string GetTypeOfProperty(string className, string propertyName)
        {
            try
            {
                return proxyClasses[className].GetPropertyType(propertyName);
            }
            catch (Exception e)
            {
                return null;
            }
        }


        /// <summary>
        /// Follows the property's recorded type into the array registry. Primitive arrays such as
        /// "StringArray" are never registered by GeneratePropertiesForProxyClass, so those
        /// properties give null through the catch.
        /// </summary>
        public string GetMemberTypeForArrayProperty(string className, string propertyName)
        {
            try
            {
                var type = proxyClasses[className].GetPropertyType(propertyName);
                return proxyArrays[type].MemberType;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Performs the same two lookups as GetMemberTypeForArrayProperty and so returns the same
        /// value.
        /// </summary>
        public string GetMemberTypeClassNameForArrayProperty(string className, string propertyName)
        {
            try
            {
                var type = proxyClasses[className].GetPropertyType(propertyName);
                return proxyArrays[type].MemberType;
            }
            catch (Exception e)
            {
                return null;
            }
        }


        /// <summary>
        /// Any lookup failure, such as an unknown path or operation, is reported as not deprecated.
        /// </summary>
        public bool IsOperationDeprecated(string path, int operation)
        {
            try
            {
                return document.Paths[path].Operations[(OperationType)operation].Deprecated;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        //
        // This function is potentially wrong for classes as it returns the key to the first object, 
        // which is assumed to be the body (wrong).   It should check if there even is a body
        //
        public string GetContentTypeForOperation(string path, int operation, int pos)
        {
            // Microsoft OpenAPI Parser gives us the body as the first argument so we need to use
            // content keys in that order.
            try
            {
                // Returns the request body's media-type key at pos in enumeration order; a missing
                // body or a position past the end gives null through the catch.
                return document.Paths[path].Operations[(OperationType)operation].RequestBody.Content.Keys.ToArray()[pos];
            }
            catch (Exception e)
            {
                return null;
            }
        }

    }
}
