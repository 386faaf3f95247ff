/*
 * Exercises OASParser against the spec texts in Specs. Each test parses one spec through Parsed,
 * then queries paths, operations, parameters, responses, model schemas and info by path, operation
 * number and position. Positional getters are expected to give null one past their last entry, and
 * Enumerate depends on that null to gather a whole list. Operations are picked by number: 0 stands
 * for get and 2 for post, as named in PathsOperationsAndParameters.
 */
using OpenAPIParser;
using Xunit;

public class OASParserTests
{
    /// <summary>
    /// Gives a parser that has already accepted the spec. GetFirstError is the assertion message,
    /// so a rejected spec fails the test with the parser's own first error text.
    /// </summary>
    static OASParser Parsed(string spec)
    {
        var parser = new OASParser();
        Assert.True(parser.ParseSpec(spec), parser.GetFirstError());
        return parser;
    }

    [Fact]
    public void ParsesYamlAndJsonAndReportsErrorsOfABadSpec()
    {
        Assert.Equal(0, Parsed(Specs.PetstoreYaml).GetErrorCount());
        var json = Parsed(Specs.MinimalJson);
        Assert.Equal("Json spec", json.GetInfoTitle());
        // Operations come back as upper-case method names, each ended by a semicolon; the JSON
        // spec's /items has only delete, hence "DELETE;".
        Assert.Equal("DELETE;", json.GetOperationsForPath("/items"));

        var bad = new OASParser();
        // In BadYaml the key b sits beside /a under paths, and the parse is expected to fail on
        // it.
        Assert.False(bad.ParseSpec(Specs.BadYaml));
        Assert.True(bad.GetErrorCount() > 0);
        Assert.Equal(bad.GetErrorByIndex(0), bad.GetFirstError());
        Assert.Contains("not a valid property", bad.GetFirstError());
        Assert.Null(bad.GetErrorByIndex(bad.GetErrorCount()));
    }

    [Fact]
    public void PathsOperationsAndParameters()
    {
        var p = Parsed(Specs.PetstoreYaml);
        Assert.Equal("/pets", p.GetPaths(0));
        Assert.Equal("/pets/{petId}", p.GetPaths(1));
        Assert.Null(p.GetPaths(2));
        Assert.Equal("GET;POST;", p.GetOperationsForPath("/pets"));
        const int get = 0, post = 2;
        Assert.Equal("limit", p.GetParametersForPath("/pets", get, 0));
        Assert.Equal("tags", p.GetParametersForPath("/pets", get, 1));
        Assert.Equal("Query", p.GetLocationOfParameter("/pets", get, "limit"));
        Assert.Equal("integer", p.GetTypeOfParameter("/pets", get, "limit"));
        Assert.Equal("string", p.GetArrayTypeOfParameter("/pets", get, "tags"));
        Assert.Equal("Path", p.GetLocationOfParameter("/pets/{petId}", get, "petId"));
        // The post declares a requestBody and no parameters, yet the body is expected as a
        // parameter named body in location Body. GetPutPostForPath gives Pet, the schema named in
        // its $ref.
        Assert.Equal("body", p.GetParametersForPath("/pets", post, 0));
        Assert.Equal("Body", p.GetLocationOfParameter("/pets", post, "body"));
        Assert.Equal("Pet", p.GetPutPostForPath("/pets", post));
        Assert.Equal("application/json", p.GetContentTypeForOperation("/pets", post, 0));
        Assert.True(p.IsOperationDeprecated("/pets/{petId}", get));
        Assert.False(p.IsOperationDeprecated("/pets", get));
    }

    [Fact]
    public void ResponsesAndReturnTypes()
    {
        var p = Parsed(Specs.PetstoreYaml);
        Assert.Equal("200", p.GetResponseForPath("/pets", 0, 0));
        Assert.Equal("A list of pets", p.GetDescriptionForResponse("/pets", 0, "200"));
        Assert.Equal("default", p.GetResponseForPath("/pets/{petId}", 0, 1));
        // The inline array of Pet references is named PetArray, the item schema's name followed by
        // Array, while GetTypeOfResponseArray gives the item name itself.
        Assert.Equal("PetArray", p.GetReturnTypeForResponse("/pets", 0, out var error));
        Assert.True(string.IsNullOrEmpty(error));
        Assert.Equal("Pet", p.GetTypeOfResponseArray("/pets", 0, out _));
        Assert.Equal("Pet", p.GetReturnTypeForResponse("/pets/{petId}", 0, out _));
        p.GetReturnTypeForResponse("/pets", 1, out var missing);
        // Operation 1 does not exist on /pets, and the error text names it 'Put'.
        Assert.Contains("'Put'", missing);
    }

    [Fact]
    public void ModelClassesArraysPropertiesSuperclassDiscriminator()
    {
        var p = Parsed(Specs.PetstoreYaml);
        Assert.Equal(new[] { "Pet", "Dog", "Owner", "Error" }, Enumerate(i => p.GetModelClasses(i)));
        // Expected arrays are PetArray from the /pets response and Owner_petsArray from Owner's
        // inline pets array (class, underscore, property, Array), plus the named schema Pets.
        // Pet.tags, typed StringArray below, is not listed.
        Assert.Equal(new[] { "PetArray", "Owner_petsArray", "Pets" }, Enumerate(i => p.GetModelArrays(i)));
        Assert.Equal("Pet", p.GetMembershipOfArray("Pets"));
        Assert.Equal(new[] { "id", "name", "petType", "tags" }, Enumerate(i => p.GetPropertiesForClass("Pet", i)));
        Assert.True(p.IsPropertyReadOnly("Pet", "id"));
        Assert.False(p.IsPropertyReadOnly("Pet", "name"));
        Assert.Equal("StringArray", p.GetTypeOfProperty("Pet", "tags"));
        // tags has plain string items, so there is no member type and the result is null, while
        // the items of Owner.pets refer to Pet.
        Assert.Null(p.GetMemberTypeForArrayProperty("Pet", "tags"));
        Assert.Equal("Pet", p.GetMemberTypeForArrayProperty("Owner", "pets"));
        Assert.Equal("Pet", p.GetMemberTypeClassNameForArrayProperty("Owner", "pets"));
        Assert.Equal("Pet", p.GetSuperclassOfClass("Dog", out _));
        Assert.Equal("object", p.GetSuperclassOfClass("Pet", out _));
        Assert.Equal("object", p.GetSuperclassOfClass("Nope", out var notClass));
        Assert.Equal("Not a class", notClass);
        Assert.Equal("petType", p.GetDiscriminatorForClass("Pet"));
        Assert.Null(p.GetDiscriminatorForClass("Dog"));
    }

    [Fact]
    public void EndpointsInfoYamlAndSpecString()
    {
        var p = Parsed(Specs.PetstoreYaml);
        Assert.Equal("https://eu.example.test/v1", p.GetEndpoints(0));
        Assert.Equal("https://example.test/v2", p.GetEndpoints(1));
        Assert.Null(p.GetEndpoints(2));
        Assert.Equal("Pet store", p.GetInfoTitle());
        Assert.Equal("1.2.3", p.GetInfoVersion());
        Assert.Equal("Pets for sale", p.GetInfoDescription());
        Assert.Equal("https://docs.example.test/pets", p.GetExternalDocs());
        Assert.Contains("\"swagger\": \"2.0\"", p.GetSpecAsString());
        // Nested keys indent by two spaces and list items start with "- " at their key's indent.
        // The Replace makes the expected text use the platform newline.
        Assert.Equal("a:\r\n  b:\r\n  - 1\r\n  - 2\r\nc: x\r\n".Replace("\r\n", System.Environment.NewLine),
            p.ConvertJsonToYaml("{\"a\":{\"b\":[1,2]},\"c\":\"x\"}"));
    }

    /// <summary>
    /// Calls at with 0, 1, 2 and so on, twice per index, and stops at the first null, so at must
    /// return null at some index.
    /// </summary>
    static string[] Enumerate(System.Func<int, string> at)
    {
        var list = new System.Collections.Generic.List<string>();
        for (int i = 0; at(i) != null; i++) list.Add(at(i));
        return list.ToArray();
    }
}
