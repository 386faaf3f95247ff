/*
 * Checks the server's JSON, XML and regex helpers: parsing JSON and BSON token by token,
 * converting between XML and JSON both ways, validating and matching regexes and extracting
 * groups, and validating against an XSD with error reports. ReadAll turns a pull-style reader into
 * a list of type:value strings, so whole token sequences can be compared at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BrasaTec.Server;
using BrasaTec.Server.Json;
using BrasaTec.Server.RegularExpressions;
using BrasaTec.Server.Xml;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrasaTecServer.Tests
{
    public class DataTests
    {
        private static List<string> ReadAll(Func<(bool, string, string)> read)
        {
            var tokens = new List<string>();
            // Each read returns false at the end of input, and the loop stops there without
            // recording that last call's type and value.
            for (var (more, type, value) = read(); more; (more, type, value) = read())
                tokens.Add(type + ":" + value);
            return tokens;
        }

        [Fact]
        public void ParsesJsonAndBsonTokens()
        {
            var json = new DNJson();
            json.ParseStringInitialise("{\"id\":7,\"when\":\"2024-01-02T03:04:05Z\"}");
            // The date-shaped value must come back as a String token with its text unchanged.
            Assert.Equal(new[] { "StartObject:", "PropertyName:id", "Integer:7", "PropertyName:when", "String:2024-01-02T03:04:05Z", "EndObject:" },
                ReadAll(() => (json.ParseStringRead(out var t, out var v), t, v)));

            var stream = new MemoryStream();
            // The BSON input is built with Newtonsoft's BsonDataWriter and then base64-encoded,
            // the form the wrapper takes.
            using (var writer = new BsonDataWriter(stream)) JObject.Parse("{\"name\":\"Ann\",\"n\":2}").WriteTo(writer);
            var bson = Convert.ToBase64String(stream.ToArray());
            Assert.Equal("{\"name\":\"Ann\",\"n\":2}", json.BsonBase64ToJson(bson, false));
            json.ParseBsonBase64Initialise(bson);
            Assert.Contains("String:Ann", ReadAll(() => (json.ParseBsonRead(out var t, out var v), t, v)));
        }

        [Fact]
        public void ConvertsXmlAndJson()
        {
            var json = new DNJson();
            Assert.Equal("{\"pay\":{\"@id\":\"1\",\"amount\":\"10.50\"}}", json.XmlToJson("<pay id=\"1\"><amount>10.50</amount></pay>", false, false));
            // The third argument drops the root element and leaves its attribute and child at the
            // top level. The attribute becomes a property prefixed with @.
            Assert.Equal("{\"@id\":\"1\",\"amount\":\"10.50\"}", json.XmlToJson("<pay id=\"1\"><amount>10.50</amount></pay>", false, true));
            var xml = json.JsonToXml("{\"amount\":\"10.50\",\"id\":1}", "pay", false, false);
            // Newlines are turned into the platform's own, so the indented output compares equal
            // on any OS. The properties keep their input order.
            Assert.Equal("<pay>\r\n  <amount>10.50</amount>\r\n  <id>1</id>\r\n</pay>".Replace("\r\n", Environment.NewLine), xml);
        }

        [Fact]
        public void RegexValidatesMatchesAndParses()
        {
            var regex = new DNRegex();
            Assert.True(regex.ValidateRegularExpression(@"^(?<key>\w+)=(\d+)$"));
            Assert.False(regex.ValidateRegularExpression("(unclosed"));
            // With the default settings, ^ and $ match at line breaks, so the pattern finds b=2 on
            // the second line. Turning AllowMultiLineInput off anchors them to the whole input.
            Assert.True(regex.MatchesRegularExpression("a=1\nb=2", @"^b=\d$"));
            regex.AllowMultiLineInput = false;
            Assert.False(regex.MatchesRegularExpression("a=1\nb=2", @"^b=\d$"));

            Assert.True(regex.ParseWithRegularExpression("x=10", @"(?<key>\w+)=(\d+)", out var xml));
            // Named groups appear in the returned XML with their name and their captured value.
            Assert.Contains("<Name>key</Name>", xml);
            Assert.Contains("<Value>10</Value>", xml);
            Assert.False(regex.ParseWithRegularExpression("none", @"\d+", out _));
        }

        private const string Xsd = @"<xs:schema xmlns:xs=""http://www.w3.org/2001/XMLSchema"">
  <xs:element name=""pay""><xs:complexType><xs:sequence>
    <xs:element name=""amount"" type=""xs:decimal""/>
  </xs:sequence></xs:complexType></xs:element>
</xs:schema>";

        [Fact]
        public void ValidatesXmlAgainstASchemaAndReportsErrors()
        {
            var validator = new DNXmlValidator();
            validator.AddSchema(Xsd, "");
            Assert.True(validator.ValidateXml("<pay><amount>1.5</amount></pay>", out var errors, out var exceptions));
            // Joining the two outputs checks both at once: neither may hold any text.
            Assert.Equal("", errors + exceptions);

            Assert.False(validator.ValidateXml("<pay>\n<amount>abc</amount></pay>", out errors, out exceptions));
            // Validation errors go to errors with their line and position. The line is 2 because
            // the bad amount comes after the newline.
            Assert.StartsWith("Line: 2 LinePos: ", errors);
            Assert.Contains("\tError: ", errors);

            Assert.False(validator.ValidateXml("<pay><amount>", out errors, out exceptions));
            // Malformed XML is reported through exceptions instead, which names the exception
            // type.
            Assert.Contains("XmlException", exceptions);
        }
    }
}
