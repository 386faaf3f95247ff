/*
 * Class-level attribute that holds a class name and schema name fixed at construction, along with
 * a type, namespace, class number and duplicates flag that can be set afterwards; the flag starts
 * false.
 */
using System;

namespace SelroVel.Joob.Client
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JoobClassAttribute : Attribute
    {
        public JoobClassAttribute(string className, string schemaName)
        {
            SchemaName = schemaName;
            ClassName = className;
            DuplicatesAllowed = false;
        }

        public Type ClassType { get; set; }

        public string SchemaName { get; private set; }

        public string ClassNamespace { get; set; }

        public string ClassName { get; private set; }

        public uint ClassNumber { get; set; }

        public bool DuplicatesAllowed { get; set; }
    }
}
