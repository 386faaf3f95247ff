/*
 * Describes one property of a ClassDesc: its name, its CLR type, and the numbering and size values
 * read from a MetadataProperty when the metadata constructor is used. The shorter constructor
 * leaves those values at zero.
 */
using System;

namespace SelroVel.Joob.Internals
{
    internal class PropertyDesc
    {
        public ClassDesc Owner { get; private set; }
        public string PropertyName { get; private set; }
        public byte DBPrimitiveType { get; private set; }  // native (Jadescript) type.
        public uint ClassNumber { get; private set; }
        public uint PropertyNumber { get; set; } // DB Type Dictionary number
        public ushort LevelNumber { get; private set; }
        public uint Length { get; set; }
        public ushort Scale { get; set; }
        public ushort Precision { get; set; }
        internal IntPtr FeatureHandle { get; set; } = IntPtr.Zero;
        public Type Type { get; private set; }  // CLR type.

        internal PropertyDesc(ClassDesc owner, string jomPropertyName, Type joobPropertyType)
        {
            Owner = owner;
            Type = joobPropertyType;
            PropertyName = jomPropertyName;
            // The class number is copied from the owner at construction and not read again later.
            ClassNumber = owner.ClassNumber;
        }

        internal PropertyDesc(ClassDesc owner, string jomPropertyName, Type joobPropertyType, MetadataProperty mdp)
            : this(owner, jomPropertyName, joobPropertyType)
        {
            PropertyNumber = mdp.number;
            LevelNumber = mdp.level;
            Length = mdp.length;
            Scale = mdp.scaleFactor;
            Precision = mdp.precision;
            DBPrimitiveType = mdp.type;
        }

        // Just use the CLR Type.  Jadescript types have no real role in JOOB.
        public bool CompatibleWith(PropertyDesc otherPropDesc)
        {
            // Type codes compare CLR types coarsely. int and uint differ (Int32 and UInt32), but
            // byte[] and any class type both give TypeCode.Object. Names, numbers and level are
            // not compared.
            return Type.GetTypeCode(Type) == Type.GetTypeCode(otherPropDesc.Type) &&
                   Length == otherPropDesc.Length &&
                   Precision == otherPropDesc.Precision &&
                   Scale == otherPropDesc.Scale;
        }
    }
}
