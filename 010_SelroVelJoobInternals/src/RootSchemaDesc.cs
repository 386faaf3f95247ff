/*
 * Maps between CLR types, server primitive format numbers (PFormat), the NativePrimitiveType enum
 * and the object ids of native primitive types in the root schema. The constructor fills a table
 * that gives each enum value an ObjectId in class JoobPrimTypeClassId. The static methods convert
 * between types and enum values, and the instance methods look up an id from an enum value or a
 * CLR type from an id. The conversions are not exact inverses: several CLR types or format numbers
 * share one enum value, and each enum value maps back to a single CLR type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SelroVel.Joob;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Internals;

internal class RootSchemaDesc : SchemaDesc
{
    public RootSchemaDesc(JomNodeAgent owner, string jomSchemaName, string jomSchemaHierarchyName)
        : base(owner, jomSchemaName, jomSchemaHierarchyName)
    {
        PopulateNativePrimTypes();
    }

    /// <summary>
    /// These values only order the enum; they differ from the instance numbers in the ObjectIds
    /// built below, for example Byte is 3 here but 20 in its ObjectId.
    /// </summary>
    internal enum NativePrimitiveType
    {
        Any = 0,
        Binary = 1,
        Boolean = 2,
        Byte = 3,
        Character = 4,
        Date = 5,
        Decimal = 6,
        Integer = 7,
        Integer64 = 8,
        MemoryAddress = 9,
        Point = 10,
        Real = 11,
        String = 12,
        StringUtf8 = 13,
        Time = 14,
        TimeStamp = 15,
        TimeStampInterval = 16,
        TimeStampOffset = 17
    }

    /// <summary>
    /// JoobPrimTypeClassId is the class number of every ObjectId in the table.
    /// </summary>
    internal readonly uint JoobObjectClassId = 51;
    internal readonly uint JoobPrimTypeClassId = 6;

    private readonly Dictionary<NativePrimitiveType, ObjectId> _nativePrimTypes =
        new();

    /// <summary>
    /// Each of the eighteen enum members gets exactly one entry; Dictionary.Add would throw if a
    /// member were added twice.
    /// </summary>
    private void PopulateNativePrimTypes()
    {
        _nativePrimTypes.Add(NativePrimitiveType.Any, new ObjectId(JoobPrimTypeClassId, 1));
        _nativePrimTypes.Add(NativePrimitiveType.Binary, new ObjectId(JoobPrimTypeClassId, 2));
        _nativePrimTypes.Add(NativePrimitiveType.Boolean, new ObjectId(JoobPrimTypeClassId, 3));
        _nativePrimTypes.Add(NativePrimitiveType.Byte, new ObjectId(JoobPrimTypeClassId, 20));
        _nativePrimTypes.Add(NativePrimitiveType.Character, new ObjectId(JoobPrimTypeClassId, 4));
        _nativePrimTypes.Add(NativePrimitiveType.Date, new ObjectId(JoobPrimTypeClassId, 5));
        _nativePrimTypes.Add(NativePrimitiveType.Decimal, new ObjectId(JoobPrimTypeClassId, 6));
        _nativePrimTypes.Add(NativePrimitiveType.Integer, new ObjectId(JoobPrimTypeClassId, 7));
        _nativePrimTypes.Add(NativePrimitiveType.Integer64, new ObjectId(JoobPrimTypeClassId, 21));
        _nativePrimTypes.Add(NativePrimitiveType.MemoryAddress, new ObjectId(JoobPrimTypeClassId, 22));
        _nativePrimTypes.Add(NativePrimitiveType.Point, new ObjectId(JoobPrimTypeClassId, 9));
        _nativePrimTypes.Add(NativePrimitiveType.Real, new ObjectId(JoobPrimTypeClassId, 10));
        _nativePrimTypes.Add(NativePrimitiveType.String, new ObjectId(JoobPrimTypeClassId, 11));
        _nativePrimTypes.Add(NativePrimitiveType.StringUtf8, new ObjectId(JoobPrimTypeClassId, 23));
        _nativePrimTypes.Add(NativePrimitiveType.Time, new ObjectId(JoobPrimTypeClassId, 12));
        _nativePrimTypes.Add(NativePrimitiveType.TimeStamp, new ObjectId(JoobPrimTypeClassId, 13));
        _nativePrimTypes.Add(NativePrimitiveType.TimeStampInterval, new ObjectId(JoobPrimTypeClassId, 24));
        _nativePrimTypes.Add(NativePrimitiveType.TimeStampOffset, new ObjectId(JoobPrimTypeClassId, 25));
    }

    /// <summary>
    /// Matches exact types only, so nullable forms such as int? and enum types fall through to the
    /// exception. short, ushort, int and uint all give Integer, and float and double both give
    /// Real. DateTime gives TimeStamp, never Date.
    /// </summary>
    internal static NativePrimitiveType GetNativePrimitiveTypeFromType(Type typ)
    {
        if (typ == typeof(bool))
        {
            return NativePrimitiveType.Boolean;
        }

        if (typ == typeof(byte))
        {
            return NativePrimitiveType.Byte;
        }

        if (typ == typeof(byte[]))
        {
            return NativePrimitiveType.Binary;
        }

        if (typ == typeof(char))
        {
            return NativePrimitiveType.Character;
        }

        if (typ == typeof(DateTime))
        {
            return NativePrimitiveType.TimeStamp;
        }

        if (typ == typeof(DateTimeOffset))
        {
            return NativePrimitiveType.TimeStampOffset;
        }

        if (typ == typeof(TimeSpan))
        {
            return NativePrimitiveType.TimeStampInterval;
        }

        if (typ == typeof(short) || typ == typeof(ushort) ||
            typ == typeof(int) || typ == typeof(uint))
        {
            return NativePrimitiveType.Integer;
        }

        if (typ == typeof(long) || typ == typeof(ulong))
        {
            return NativePrimitiveType.Integer64;
        }

        if (typ == typeof(string))
        {
            return NativePrimitiveType.String;
        }

        if (typ == typeof(decimal))
        {
            return NativePrimitiveType.Decimal;
        }

        if (typ == typeof(float) || typ == typeof(double))
        {
            return NativePrimitiveType.Real;
        }

        if (typ == typeof(Point))
        {
            return NativePrimitiveType.Point;
        }

        // Any other type, object included, throws JoobInteropException naming the type.
        StringBuilder msg = new();
        _ = msg.AppendFormat("Cannot identify an appropriate JOOB native primitive type for {0}.", typ);
        throw new JoobInteropException(msg.ToString());
    }

    internal static NativePrimitiveType GetNativePrimitiveTypeFromPrimitiveTypeNumber(PFormat primTypeNo)
    {
        // PFormat is a DB Type Dictionary ID (i.e. 0, 1, 2, 3, 4, 5, 6...).
        // Native Primitives are not (directly) a DB Type Dictionary ones (i.e. they don't use that range), but are mapped somewhat belatedly.
        if (primTypeNo == PFormat.PfBoolean)
        {
            return NativePrimitiveType.Boolean;
        }

        if (primTypeNo == PFormat.PfUnsignedChar)
        {
            return NativePrimitiveType.Byte;
        }

        if (primTypeNo == PFormat.PfBinary)
        {
            return NativePrimitiveType.Binary;
        }

        if (primTypeNo == PFormat.PfCharacter)
        {
            return NativePrimitiveType.Character;
        }

        if (primTypeNo == PFormat.PfTimestamp)
        {
            return NativePrimitiveType.TimeStamp;
        }

        if (primTypeNo == PFormat.PfTimestampOffset)
        {
            return NativePrimitiveType.TimeStampOffset;
        }

        if (primTypeNo == PFormat.PfTimestampInterval)
        {
            return NativePrimitiveType.TimeStampInterval;
        }

        if (primTypeNo == PFormat.PfInteger_32)
        {
            return NativePrimitiveType.Integer;
        }

        if (primTypeNo == PFormat.PfJSS_Integer64)
        {
            return NativePrimitiveType.Integer64;
        }

        // Both string formats give String, so StringUtf8 is never returned here.
        if (primTypeNo == PFormat.PfString || primTypeNo == PFormat.PfStringUTF8)
        {
            return NativePrimitiveType.String;
        }

        if (primTypeNo == PFormat.PfDecimalInt)
        {
            return NativePrimitiveType.Decimal;
        }

        if (primTypeNo == PFormat.PfReal || primTypeNo == PFormat.PfFloat)
        {
            return NativePrimitiveType.Real;
        }

        if (primTypeNo == PFormat.PfPoint)
        {
            return NativePrimitiveType.Point;
        }

        // Any format not tested above throws JoobInteropException with the format in its message.
        StringBuilder msg = new();
        _ = msg.AppendFormat("Cannot identify an appropriate JOOB native primitive type for Primitive Type Number {0}.", primTypeNo);
        throw new JoobInteropException(msg.ToString());
    }

    /// <summary>
    /// Collapses pairs: TimeStamp and Date give DateTime, TimeStampInterval and Time give TimeSpan,
    /// and String and StringUtf8 give string. Integer gives int and Real gives double, so a ushort
    /// or float property comes back from a round trip as int or double. Any and MemoryAddress have
    /// no branch and throw.
    /// </summary>
    internal static Type GetTypeFromNativePrimitiveType(NativePrimitiveType type)
    {
        if (type == NativePrimitiveType.Boolean)
        {
            return typeof(bool);
        }

        if (type == NativePrimitiveType.Byte)
        {
            return typeof(byte);
        }

        if (type == NativePrimitiveType.Binary)
        {
            return typeof(byte[]);
        }

        if (type == NativePrimitiveType.Character)
        {
            return typeof(char);
        }

        if ((type == NativePrimitiveType.TimeStamp) ||
            (type == NativePrimitiveType.Date))
        {
            return typeof(DateTime);
        }

        if (type == NativePrimitiveType.TimeStampOffset)
        {
            return typeof(DateTimeOffset);
        }

        if ((type == NativePrimitiveType.TimeStampInterval) ||
            (type == NativePrimitiveType.Time))
        {
            return typeof(TimeSpan);
        }

        if (type == NativePrimitiveType.Integer)
        {
            return typeof(int);
        }

        if (type == NativePrimitiveType.Integer64)
        {
            return typeof(long);
        }

        if (type == NativePrimitiveType.String ||
            type == NativePrimitiveType.StringUtf8)
        {
            return typeof(string);
        }

        if (type == NativePrimitiveType.Decimal)
        {
            return typeof(decimal);
        }

        if (type == NativePrimitiveType.Point)
        {
            return typeof(Point);
        }

        if (type == NativePrimitiveType.Real)
        {
            return typeof(double);
        }

        StringBuilder msg = new();
        _ = msg.AppendFormat("Cannot identify an appropriate CLR Type for native primitive {0}.", type);
        throw new JoobInteropException(msg.ToString());
    }

    /// <summary>
    /// Searches the values linearly, since the table is keyed by enum. An id not in the table
    /// returns null, while the id for Any or MemoryAddress reaches GetTypeFromNativePrimitiveType
    /// and throws.
    /// </summary>
    internal Type GetTypeForNativePrimitive(ObjectId oid)
    {
        foreach (var kvp in _nativePrimTypes)
        {
            if (kvp.Value == oid)
            {
                return GetTypeFromNativePrimitiveType(kvp.Key);
            }
        }

        return null;
    }

    internal ObjectId GetPrimOidForType(NativePrimitiveType type)
    {
        // Since every member is in the table, only values outside the enum, such as a cast
        // integer, give ObjectId.NullId.
        if (!_nativePrimTypes.TryGetValue(type, out var prim))
        {
            prim = ObjectId.NullId;
        }

        return prim;
    }
}
