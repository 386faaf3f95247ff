/*
 * Records a schema's name, hierarchy name and owning node agent, together with a map from CLR type
 * to the ClassDesc that describes it.
 */
using System;
using System.Collections.Generic;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Internals;

internal class SchemaDesc
{
    public SchemaDesc(JomNodeAgent owner, string jomSchemaName, string jomSchemaHierarchyName)
    {
        _owner = owner;
        _jomSchemaName = jomSchemaName;
        _jomSchemaHierarchyName = jomSchemaHierarchyName;
    }

    public string SchemaName => _jomSchemaName;
    public JomNodeAgent Owner => _owner;

    public void Add(Type key, ClassDesc value)
    {
        // Dictionary.Add throws ArgumentException if the type is already registered, so each type
        // can be added only once.
        _classes.Add(key, value);
    }

    private readonly string _jomSchemaHierarchyName;
    private readonly string _jomSchemaName;
    private readonly JomNodeAgent _owner;
    private readonly Dictionary<Type, ClassDesc> _classes = new();
}
