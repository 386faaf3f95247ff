/*
 * Holds the name, feature number and level number of a method on a ClassDesc, plus a native
 * feature handle that starts as IntPtr.Zero.
 */
using System;
using System.Runtime.InteropServices;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Internals;

internal class MethodDesc
{
    public string MethodName => _jomMethodName;
    /// <summary>
    /// Read from the owner on each access, not stored here.
    /// </summary>
    public uint ClassNumber => _owner.ClassNumber;
    /// <summary>
    /// Settable, unlike the name and level, so the number can be replaced after construction.
    /// </summary>
    public ushort MethodNumber { get => _jomFeatureNumber; set => _jomFeatureNumber = value; }
    public ushort LevelNumber => _jomLevelNumber;

    public MethodDesc(ClassDesc owner, string jomMethodName, ushort jomFeatureNumber,
                      ushort jomLevelNumber)
    {
        _owner = owner;
        _jomMethodName = jomMethodName;
        _jomFeatureNumber = jomFeatureNumber;
        _jomLevelNumber = jomLevelNumber;
    }

    // I don't know what the real maximum is so this is just an estimate.
    internal static readonly int MaxShortOidListEntries = 512 / Marshal.SizeOf(typeof(DskShortObjectId));

    internal IntPtr _jomFeatureHandle = IntPtr.Zero;

    private readonly ClassDesc _owner;
    private readonly string _jomMethodName;
    private ushort _jomFeatureNumber;
    private readonly ushort _jomLevelNumber;
}
