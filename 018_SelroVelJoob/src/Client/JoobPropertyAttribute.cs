/*
 * Property-level attribute whose name and type are fixed by the constructor. Database type name,
 * length, precision, scale and property number are optional named settings that default to null or
 * zero.
 */
using System;

namespace SelroVel.Joob.Client
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class JoobPropertyAttribute : Attribute
    {
        public JoobPropertyAttribute(string propertyName, Type propertyType)
        {
            PropertyName = propertyName;
            PropertyType = propertyType;
        }

        public string PropertyName { get; private set; }

        public Type PropertyType { get; private set; }

        public string DatabaseTypeName { get; set; }

        public uint Length { get; set; }

        public ushort Precision { get; set; }

        public ushort Scale { get; set; }

        public ushort PropertyNumber { get; set; }
    }
}
