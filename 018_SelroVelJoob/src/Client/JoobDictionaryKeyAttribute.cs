/*
 * Property-level attribute that describes one key. Its name, order and type are fixed at
 * construction, and its length, case sensitivity, direction, sort order, precision and scale can
 * be set.
 */
using System;

namespace SelroVel.Joob.Client
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class JoobDictionaryKeyAttribute : Attribute
    {
        public JoobDictionaryKeyAttribute(string keyName, int keyOrder, Type keyType)
        {
            // Named arguments left unset keep these defaults: zero length, precision, scale and
            // sort order, case-insensitive and ascending.
            KeyName = keyName;
            KeyOrder = keyOrder;
            KeyType = keyType;
            Length = 0;
            CaseSensitive = false;
            Ascending = true;
            SortOrder = 0;
            Precision = 0;
            Scale = 0;
        }

        public int KeyOrder { get; private set; }

        public Type KeyType { get; private set; }

        public string KeyName { get; private set; }

        public bool CaseSensitive { get; set; }

        public bool Ascending { get; set; }

        public int SortOrder { get; set; }

        public uint Length { get; set; }

        public ushort Precision { get; set; }

        public ushort Scale { get; set; }
    }
}
