using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SelroVel.Joob.Interop
{
// The engine's value types, laid out as the native blocks they overlay. Their sizes are bound by
// the structs that embed them: DskShortObjectId by ObjectVersion (16 bytes with a four-byte
// version), DskObjectId by DskBuffer (72 bytes with Oid at offset 50), every value of a short
// parameter body by ShortDskBytes (32 bytes).

/// <summary>
/// A full object id: class, instance, and for a subobject its parent class, sublevel and subid.
/// 4 + 8 + 4 + 1 + 2 = 19 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct DskObjectId : IEquatable<DskObjectId>
{
    public uint classNo;
    public ulong instId;
    public uint parentClassNo;
    public byte sublevel;
    public ushort subId;

    public DskObjectId(uint classNumber, ulong instanceId)
    {
        classNo = classNumber;
        instId = instanceId;
        parentClassNo = 0;
        sublevel = 0;
        subId = 0;
    }

    public uint ClassId
    {
        get { return classNo; }
    }

    public ulong InstanceId
    {
        get { return instId; }
    }

    public bool IsNullObjectId()
    {
        return classNo == 0 && instId == 0 && parentClassNo == 0 && sublevel == 0 && subId == 0;
    }

    public void SetNullObjectId()
    {
        this = default(DskObjectId);
    }

    /// <summary>Transient ids carry bit 22 or 23 of the class id, as <see cref="ObjectId.IsTransient"/>.</summary>
    public bool IsTransient
    {
        get { return ((ObjectId)this).IsTransient; }
    }

    public static implicit operator ObjectId(DskObjectId oid)
    {
        return new ObjectId(oid.classNo, oid.instId, oid.parentClassNo, oid.sublevel, oid.subId);
    }

    public static implicit operator DskObjectId(ObjectId oid)
    {
        return new DskObjectId(oid.ClassId, oid.InstanceId)
        {
            parentClassNo = oid.ParentClassId,
            sublevel = oid.Sublevel,
            subId = oid.SubId
        };
    }

    public static explicit operator DskShortObjectId(DskObjectId oid)
    {
        return new DskShortObjectId { classNo = oid.classNo, instId = oid.instId };
    }

    public static explicit operator DskObjectId(DskShortObjectId oid)
    {
        return new DskObjectId(oid.classNo, oid.instId);
    }

    public bool Equals(DskObjectId other)
    {
        return classNo == other.classNo && instId == other.instId && parentClassNo == other.parentClassNo
               && sublevel == other.sublevel && subId == other.subId;
    }

    public override bool Equals(object obj)
    {
        return obj is DskObjectId other && Equals(other);
    }

    public override int GetHashCode()
    {
        return (int)classNo ^ instId.GetHashCode() ^ (int)parentClassNo ^ (subId << 8) ^ sublevel;
    }

    public static bool operator ==(DskObjectId left, DskObjectId right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(DskObjectId left, DskObjectId right)
    {
        return !left.Equals(right);
    }

    public override string ToString()
    {
        return ((ObjectId)this).ToString();
    }
}

/// <summary>
/// The short form of an object id, class and instance only: 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct DskShortObjectId
{
    public uint classNo;
    public ulong instId;

    public bool IsNullObjectId()
    {
        return classNo == 0 && instId == 0;
    }

    public static explicit operator ObjectId(DskShortObjectId oid)
    {
        return new ObjectId(oid.classNo, oid.instId);
    }

    public static explicit operator DskShortObjectId(ObjectId oid)
    {
        return new DskShortObjectId { classNo = oid.ClassId, instId = oid.InstanceId };
    }
}

/// <summary>
/// The engine's handle of a node or process: its number and the engine's own pointer.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct DskHandle
{
    public uint number;

    [SecurityCritical]
    public IntPtr pInternals;

    public bool IsNull
    {
        [SecuritySafeCritical]
        get { return number == 0 && pInternals == IntPtr.Zero; }
    }

    [SecuritySafeCritical]
    public void SetNullDksHandle()
    {
        number = 0;
        pInternals = IntPtr.Zero;
    }
}

/// <summary>
/// A date as its Julian day number.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct DskDate
{
    /// <summary>Julian day number of 1 January 0001 (proleptic Gregorian), DateTime.MinValue.</summary>
    internal const uint JulianDayOfMinValue = 1721426;

    public uint value;

    public DskDate(uint julianDay)
    {
        value = julianDay;
    }

    public static explicit operator DateTime(DskDate date)
    {
        // Zero and anything before DateTime.MinValue read back as DateTime.MinValue.
        return date.value <= JulianDayOfMinValue ? DateTime.MinValue : DateTime.MinValue.AddDays(date.value - JulianDayOfMinValue);
    }

    public static explicit operator DskDate(DateTime date)
    {
        return new DskDate((uint)(date.Date - DateTime.MinValue).Days + JulianDayOfMinValue);
    }
}

/// <summary>
/// A time of day in milliseconds since midnight.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct DskTime
{
    public uint milliseconds;

    public static explicit operator TimeSpan(DskTime time)
    {
        return TimeSpan.FromMilliseconds(time.milliseconds);
    }

    public static explicit operator DskTime(TimeSpan time)
    {
        return new DskTime { milliseconds = unchecked((uint)(long)time.TotalMilliseconds) };
    }
}

/// <summary>
/// A date and a time of day: 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct DskTimestamp
{
    public DskDate date;
    public DskTime time;

    public static explicit operator DateTime(DskTimestamp ts)
    {
        return ((DateTime)ts.date).Add((TimeSpan)ts.time);
    }

    public static explicit operator DskTimestamp(DateTime dt)
    {
        return new DskTimestamp { date = (DskDate)dt, time = (DskTime)dt.TimeOfDay };
    }
}

/// <summary>
/// A timestamp with its offset from UTC in seconds: 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct DskTimestampOffset
{
    public DskTimestamp timestamp;
    public int offsetSeconds;

    public static explicit operator DateTimeOffset(DskTimestampOffset ts)
    {
        return new DateTimeOffset((DateTime)ts.timestamp, TimeSpan.FromSeconds(ts.offsetSeconds));
    }

    public static explicit operator DskTimestampOffset(DateTimeOffset dto)
    {
        return new DskTimestampOffset { timestamp = (DskTimestamp)dto.DateTime, offsetSeconds = (int)dto.Offset.TotalSeconds };
    }
}

/// <summary>
/// One UTF-16 character.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
public struct DskCharacter
{
    public char character;
}

/// <summary>
/// A point with integer coordinates: 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct DskPoint
{
    public int x;
    public int y;

    public static explicit operator Point(DskPoint p)
    {
        return new Point(p.x, p.y);
    }

    public static explicit operator DskPoint(Point p)
    {
        return new DskPoint { x = p.X, y = p.Y };
    }
}

/// <summary>
/// Names a feature (property or method) of a class by class number, feature number and level.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct JomClassFeature
{
    public uint classNo;
    public ushort featureNo;
    public byte level;
}

/// <summary>
/// The engine's form of an object reference, taken from the object's id.
/// </summary>
internal static class JoobObjectInteropExtensions
{
    internal static DskObjectId DiskObjectId(this IJoobObject joobObject)
    {
        return (DskObjectId)joobObject.ObjectId;
    }
}

/// <summary>
/// Status of a request sent to the engine; Success is the value passed where no exception class
/// applies.
/// </summary>
internal static class JadeReturnStatus
{
    internal const int Success = 0;
}

/// <summary>
/// Engine result codes that the callers name.
/// </summary>
internal static class JdlError
{
    internal const int E_SUCCESS = 0;
}

/// <summary>
/// Reads a 32-bit engine date value (a Julian day number) as a DateTime.
/// </summary>
internal static class DskDateExtensions
{
    internal static DateTime ToDateTime(this uint dskDate)
    {
        return (DateTime)new DskDate(dskDate);
    }
}
}
