/*
 * Class-level attribute that records one collection class type, given at construction and
 * read-only afterwards.
 */
using System;

namespace SelroVel.Joob.Client
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JoobDictionaryKeyClassAttribute : Attribute
    {
        public JoobDictionaryKeyClassAttribute(Type collectionClassType)
        {
            CollectionClassType = collectionClassType;
        }
        public Type CollectionClassType { get; private set; }
    }
}
