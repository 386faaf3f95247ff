/*
 * Declares byte-packed structs and enums that mirror native notification records and class
 * metadata records for marshalling, plus a delegate type that takes a process agent. Pack=1
 * removes all padding, so field order and field sizes must match the native layout exactly.
 */
using System;
using System.Runtime.InteropServices;
using DskObjectId = SelroVel.Joob.Interop.DskObjectId;

namespace SelroVel.Joob.Internals;

[StructLayout(LayoutKind.Sequential, Pack=1)]
internal struct NotificationInfoPassBack
{
    public Int64 userInfo;
    public IntPtr userInfoPtr;
    public int eventNo;
    public int tag;
    public int userInfoLength;
    public Int16 userInfoType;
    public DskObjectId subscriber;
    public DskObjectId target;
    public DskObjectId userInfoObjId;
    public byte isSystemNote;
}

internal enum NotifyType
{
    LocalNotifyType = 0,    //  Entry is interested in local notifications. 
    SdeNotifyType = 1,
    SdsNotifyType = 2   //  indication that setNotifier() has been called
}

[StructLayout(LayoutKind.Sequential, Pack=1)]
internal struct MetadataClass
{
    public uint classNo;
    public DskObjectId oid;
    public ushort propertyCount;
    public ushort methodCount;
    public ushort keyCount;
    public byte allowDuplicates;
}

// Start of meta-data driven structs
//
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
internal struct MetadataMethod
{
    /// <summary>
    /// ByValTStr with SizeConst 101 marshals the name as a fixed 101-byte ANSI buffer inside the
    /// struct; longer strings are cut short to leave room for the terminating null.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=101)]
    public string name;
    public uint classNo;
    public ushort number;
    public byte level;
    public byte isJade;
    public byte isSafe;
    public byte executionLocation;
}

/// <summary>
/// Both name and refClass use the same fixed 101-byte ANSI buffers, so the struct's size does not
/// depend on string length.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
internal struct MetadataProperty
{
    public ushort number;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=101)]
    public string name;
    public byte type;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=101)]
    public string refClass;
    public uint refClassNumber;
    public byte precision;
    public byte scaleFactor;
    public uint length;
    public byte level;
    public ushort subID;
}
[StructLayout(LayoutKind.Sequential, Pack=1)]
internal struct MetadataKey
{
    /// <summary>
    /// A full MetadataProperty is embedded inline as the first member, so its fixed-size string
    /// buffers count toward this struct's layout.
    /// </summary>
    public MetadataProperty key;
    public byte descending;
    public uint sortOrder;
    public byte caseInsensitive;
    public ushort keypathCount;
}
// End of meta-data driven structs
//

internal delegate void ReleaseJomProcessAgent(JomProcessAgent procAgent);
