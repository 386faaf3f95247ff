/// <summary>
/// Holds, as constants, the spec texts that the parser tests parse, so every expected path,
/// parameter, schema and error in those tests traces back to one of these three strings. The order
/// of entries inside each string matters, since the tests read lists by position.
/// </summary>
static class Specs
{
    /// <summary>
    /// Whitespace in this verbatim string is the YAML structure. It gives two paths, a server with
    /// a region variable and its default, a deprecated get and a default response. Its schemas
    /// cover a discriminator (Pet), allOf inheritance (Dog), an inline object array (Owner.pets)
    /// and a named array (Pets).
    /// </summary>
    public const string PetstoreYaml = @"openapi: 3.0.1
info:
  title: Pet store
  description: Pets for sale
  version: 1.2.3
externalDocs:
  url: https://docs.example.test/pets
servers:
  - url: https://{region}.example.test/v1
    variables:
      region:
        default: eu
  - url: https://example.test/v2
paths:
  /pets:
    get:
      parameters:
        - name: limit
          in: query
          schema:
            type: integer
            format: int32
        - name: tags
          in: query
          schema:
            type: array
            items:
              type: string
      responses:
        '200':
          description: A list of pets
          content:
            application/json:
              schema:
                type: array
                items:
                  $ref: '#/components/schemas/Pet'
    post:
      requestBody:
        content:
          application/json:
            schema:
              $ref: '#/components/schemas/Pet'
      responses:
        '201':
          description: Created
  /pets/{petId}:
    get:
      deprecated: true
      parameters:
        - name: petId
          in: path
          required: true
          schema:
            type: string
      responses:
        '200':
          description: One pet
          content:
            application/json:
              schema:
                $ref: '#/components/schemas/Pet'
        default:
          description: Error
          content:
            application/json:
              schema:
                $ref: '#/components/schemas/Error'
components:
  schemas:
    Pet:
      type: object
      required: [name, petType]
      discriminator:
        propertyName: petType
      properties:
        id:
          type: integer
          format: int64
          readOnly: true
        name:
          type: string
        petType:
          type: string
        tags:
          type: array
          items:
            type: string
    Dog:
      allOf:
        - $ref: '#/components/schemas/Pet'
      properties:
        bark:
          type: boolean
    Owner:
      type: object
      properties:
        pets:
          type: array
          items:
            $ref: '#/components/schemas/Pet'
    Pets:
      type: array
      items:
        $ref: '#/components/schemas/Pet'
    Error:
      type: object
      properties:
        code:
          type: integer
        message:
          type: string
";

    /// <summary>
    /// One path, /items, with only a delete operation that carries a header parameter and a 204
    /// response.
    /// </summary>
    public const string MinimalJson = "{\"openapi\":\"3.0.1\",\"info\":{\"title\":\"Json spec\",\"version\":\"9\"},"
        + "\"paths\":{\"/items\":{\"delete\":{\"parameters\":[{\"name\":\"id\",\"in\":\"header\",\"schema\":{\"type\":\"string\"}}],"
        + "\"responses\":{\"204\":{\"description\":\"Gone\"}}}}}}";

    /// <summary>
    /// The \n escapes make the lines. b is indented as a sibling of /a under paths, which the parse
    /// is expected to reject.
    /// </summary>
    public const string BadYaml = "openapi: 3.0.1\ninfo:\n  title: x\npaths:\n  /a:\n    get:\n      responses: {}\n  b: {}\n";
}
