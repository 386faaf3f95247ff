/*
 * Declares P/Invoke bindings into the native library jomutil.dll, whose entry points carry a GEOS_
 * prefix and cover WKT and WKB reading and writing, measurements, predicates, set operations,
 * buffering and coordinate-sequence access. Apart from GetVersion, every binding takes as its
 * first argument the IntPtr handle that Init returns, so callers obtain that handle first and pass
 * it to Finish at the end. Bindings that yield a native object return it as an IntPtr and write a
 * separate out int errorCode. The others return an int and deliver any value through an out
 * parameter.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace SelroVel.Joob.Interop
{
    /// <summary>
    /// Under .NET Framework code access security this attribute marks the class as
    /// security-critical; runtimes that do not enforce code access security ignore it.
    /// </summary>
    [SecurityCritical]
    internal static class GeosNativeMethods
    {
        /// <summary>
        /// Every DllImport below names this constant, so changing it retargets all the bindings at
        /// once; the runtime resolves the file by this name when a binding is first called.
        /// </summary>
        private const string DllName = "jomutil.dll";
        /// <summary>
        /// LPStr marshals strings as null-terminated ANSI text on Windows and UTF-8 elsewhere, so
        /// characters outside that encoding may not round-trip through WKT strings or the
        /// StringBuilder buffers.
        /// </summary>
        private const UnmanagedType JoobStringMarshalType = UnmanagedType.LPStr;

        /// <summary>
        /// Holds the locator built from DllName in the static constructor.
        /// </summary>
        private static NativeLibraryLocator _dllLocator;

        /// <summary>
        /// Because the class declares an explicit static constructor, the runtime runs it exactly
        /// once, before the first access to any static member, and that includes the first call to
        /// any extern method here.
        /// </summary>
        static GeosNativeMethods() => _dllLocator = new NativeLibraryLocator(GeosNativeMethods.DllName);

        //
        // GEOMETRY FUNCTIONS
        //

        [DllImport(DllName, EntryPoint = "GEOS_GetVersion")] internal static extern int GetVersion([Out] [MarshalAs(JoobStringMarshalType)] StringBuilder version, [In] int size);
        /// <summary>
        /// The two delegates are marshaled to native function pointers. The caller must keep those
        /// delegate instances referenced for as long as native code may call them, because the
        /// garbage collector does not see references held by native code and a collected delegate
        /// leaves a dangling callback.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_Init")] internal static extern IntPtr Init([In] GeosMessageHandler noticeHandler, [In] GeosMessageHandler errorHandler);
        [DllImport(DllName, EntryPoint = "GEOS_Finish")] internal static extern int Finish([In] IntPtr handle);
        /// <summary>
        /// Returns the reader as an IntPtr and writes errorCode separately; every binding below
        /// that yields a native object uses this same IntPtr-plus-errorCode shape.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_WKTReaderCreate")] internal static extern IntPtr WktReaderCreate([In] IntPtr handle, out int errorCode);
        /// <summary>
        /// The managed wkt string is copied into unmanaged memory only for the duration of the
        /// call, and reader is the pointer obtained from WktReaderCreate.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_WKTReaderRead")] internal static extern IntPtr WktReaderRead([In] IntPtr handle, [In] IntPtr reader, [In] [MarshalAs(JoobStringMarshalType)] string wkt, out int errorCode);
        [DllImport(DllName, EntryPoint = "GEOS_WKTReaderDestroy")] internal static extern int WktReaderDestroy([In] IntPtr handle, [In] IntPtr reader);
        [DllImport(DllName, EntryPoint = "GEOS_WKTWriterCreate")] internal static extern IntPtr WktWriterCreate([In] IntPtr handle, out int errorCode);
        /// <summary>
        /// The [Out] StringBuilder is marshaled as a native buffer sized from its Capacity, and
        /// size is passed in and read back by reference. The caller therefore creates a builder
        /// with at least size capacity; for example, a builder of capacity 256 goes with size 256.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_WKTWriterWrite")] internal static extern int WktWriterWrite([In] IntPtr handle, [In] IntPtr writer, [In] IntPtr geom, [Out] [MarshalAs(JoobStringMarshalType)] StringBuilder wkt, [In][Out] ref int size);
        [DllImport(DllName, EntryPoint = "GEOS_WKTWriterDestroy")] internal static extern int WktWriterDestroy([In] IntPtr handle, [In] IntPtr writer);
        [DllImport(DllName, EntryPoint = "GEOS_WKBReaderCreate")] internal static extern IntPtr WkbReaderCreate([In] IntPtr handle, out int errorCode);
        /// <summary>
        /// The byte array reaches native code as a pointer to its first element while size travels
        /// separately, so size should not exceed wkb.Length; for a 21-byte array, size is 21.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_WKBReaderRead")] internal static extern IntPtr WkbReaderRead([In] IntPtr handle, [In] IntPtr reader, [In] byte[] wkb, [In] int size, out int errorCode);
        [DllImport(DllName, EntryPoint = "GEOS_WKBReaderDestroy")] internal static extern int WkbReaderDestroy([In] IntPtr handle, [In] IntPtr reader);
        [DllImport(DllName, EntryPoint = "GEOS_WKBWriterCreate")] internal static extern IntPtr WkbWriterCreate([In] IntPtr handle, out int errorCode);
        /// <summary>
        /// Unlike the WKT writer, this binding writes its output into an unmanaged buffer that the
        /// caller supplies as an IntPtr, for instance from Marshal.AllocHGlobal(size), with size
        /// passed in and read back by reference.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_WKBWriterWrite")] internal static extern int WkbWriterWrite([In] IntPtr handle, [In] IntPtr writer, [In] IntPtr geom, [In][Out] IntPtr wkbBuffer, [In][Out] ref int size);
        [DllImport(DllName, EntryPoint = "GEOS_WKBWriterDestroy")] internal static extern int WkbWriterDestroy([In] IntPtr handle, [In] IntPtr writer);
        /// <summary>
        /// Takes the handle and a raw buffer pointer, and only an int comes back.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_Free")] internal static extern int FreeBuffer([In] IntPtr handle, [In] IntPtr buffer);
        /// <summary>
        /// geom is passed by value, so the caller's IntPtr variable still holds the same address
        /// after this call returns.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_Destroy")] internal static extern int DestroyGeometry([In] IntPtr handle, [In] IntPtr geom);
        /// <summary>
        /// The same StringBuilder capacity rule as WktWriterWrite applies, except that size is
        /// passed by value and is not read back.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_GeometryType")] internal static extern int GetGeometryType([In] IntPtr handle, [In] IntPtr geom, [Out] [MarshalAs(JoobStringMarshalType)] StringBuilder type, [In] int size);
        [DllImport(DllName, EntryPoint = "GEOS_GetDimensions")] internal static extern int GetDimensions([In] IntPtr handle, [In] IntPtr geom, out int result);
        [DllImport(DllName, EntryPoint = "GEOS_GetCoordinateDimensions")] internal static extern int GetCoordDimensions([In] IntPtr handle, [In] IntPtr geom, out int result);
        /// <summary>
        /// Binds the same native entry point as GetPointSequenceDimension further down, but
        /// declares the result as int rather than uint; both are four-byte values.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_CoordSeq_GetDimensions")] internal static extern int CoordSeqGetDimensions([In] IntPtr handle, [In] IntPtr coord, out int result);
        [DllImport(DllName, EntryPoint = "GEOS_GetSRID")] internal static extern int GetSrid([In] IntPtr handle, [In] IntPtr geom, out int result);
        [DllImport(DllName, EntryPoint = "GEOS_SetSRID")] internal static extern int SetSrid([In] IntPtr handle, [In] IntPtr geom, [In] int srid);
        /// <summary>
        /// An out bool with no MarshalAs is marshaled as a four-byte Win32 BOOL, and any nonzero
        /// native value becomes true; the same default applies to every out bool binding in this
        /// class.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_HasZ")] internal static extern int HasZ([In] IntPtr handle, [In] IntPtr geom, out bool result);
        [DllImport(DllName, EntryPoint = "GEOS_IsEmpty")] internal static extern int IsEmpty([In] IntPtr handle, [In] IntPtr geom, out bool result);
        [DllImport(DllName, EntryPoint = "GEOS_IsSimple")] internal static extern int IsSimple([In] IntPtr handle, [In] IntPtr geom, out bool result);
        [DllImport(DllName, EntryPoint = "GEOS_IsRing")] internal static extern int IsRing([In] IntPtr handle, [In] IntPtr geom, out bool result);
        [DllImport(DllName, EntryPoint = "GEOS_IsValid")] internal static extern int IsValid([In] IntPtr handle, [In] IntPtr geom, out bool result);
        [DllImport(DllName, EntryPoint = "GEOS_Area")] internal static extern int Area([In] IntPtr handle, [In] IntPtr geom, out double result);
        [DllImport(DllName, EntryPoint = "GEOS_Length")] internal static extern int Length([In] IntPtr handle, [In] IntPtr geom, out double result);
        [DllImport(DllName, EntryPoint = "GEOS_Envelope")] internal static extern IntPtr Envelope([In] IntPtr handle, [In] IntPtr geom, out int errorCode);
        [DllImport(DllName, EntryPoint = "GEOS_Boundary")] internal static extern IntPtr Boundary([In] IntPtr handle, [In] IntPtr geom, out int errorCode);
        [DllImport(DllName, EntryPoint = "GEOS_UnionCascaded")] internal static extern IntPtr UnionCascaded([In] IntPtr handle, [In] IntPtr geom, out int errorCode);
        [DllImport(DllName, EntryPoint = "GEOS_PointOnSurface")] internal static extern IntPtr PointOnSurface([In] IntPtr handle, [In] IntPtr geom, out int errorCode);
        [DllImport(DllName, EntryPoint = "GEOS_GetCentroid")] internal static extern IntPtr GetCentroid([In] IntPtr handle, [In] IntPtr geom, out int errorCode);
        /// <summary>
        /// Unlike the two-geometry set operations that follow, Distance returns an int and delivers
        /// the measurement through an out double.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_Distance")] internal static extern int Distance([In] IntPtr handle, [In] IntPtr geom, [In] IntPtr geom2, out double result);
        [DllImport(DllName, EntryPoint = "GEOS_ConvexHull")] internal static extern IntPtr ConvexHull([In] IntPtr handle, [In] IntPtr geom, out int errorCode);
        [DllImport(DllName, EntryPoint = "GEOS_Intersection")] internal static extern IntPtr Intersection([In] IntPtr handle, [In] IntPtr geom, [In] IntPtr geom2, out int errorCode);
        [DllImport(DllName, EntryPoint = "GEOS_Difference")] internal static extern IntPtr Difference([In] IntPtr handle, [In] IntPtr geom, [In] IntPtr geom2, out int errorCode);
        [DllImport(DllName, EntryPoint = "GEOS_SymDifference")] internal static extern IntPtr SymDifference([In] IntPtr handle, [In] IntPtr geom, [In] IntPtr geom2, out int errorCode);
        [DllImport(DllName, EntryPoint = "GEOS_Union")] internal static extern IntPtr Union([In] IntPtr handle, [In] IntPtr geom, [In] IntPtr geom2, out int errorCode);
        /// <summary>
        /// width and quadsegs pass straight through with no managed range check, so any validation
        /// rests with the native side.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_Buffer")] internal static extern IntPtr Buffer([In] IntPtr handle, [In] IntPtr geom, [In] double width, [In] int quadsegs, out int errorCode);
        /// <summary>
        /// endCapStyle and joinStyle are plain ints, so any enum a caller uses must be cast and
        /// must match the numeric values the native library expects.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_BufferWithStyle")] internal static extern IntPtr BufferWithStyle([In] IntPtr handle, [In] IntPtr geom, [In] double width, [In] int quadsegs, [In] int endCapStyle, [In] int joinStyle, [In] double mitreLimit, out int errorCode);
        /// <summary>
        /// leftSide is an int rather than a bool, so the caller passes a number such as 0 or 1
        /// instead of a marshaled BOOL.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_BufferSingleSided")] internal static extern IntPtr BufferSingleSided([In] IntPtr handle, [In] IntPtr geom, [In] double width, [In] int quadsegs, [In] int joinStyle, [In] double mitreLimit, [In] int leftSide, out int errorCode);
        /// <summary>
        /// No new pointer comes back, so whatever the call does applies to the geometry passed in.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_Normalize")] internal static extern int Normalize([In] IntPtr handle, [In] IntPtr geom);
        [DllImport(DllName, EntryPoint = "GEOS_Disjoint")] internal static extern int Disjoint([In] IntPtr handle, [In] IntPtr geom, [In] IntPtr geom2, out bool result);
        [DllImport(DllName, EntryPoint = "GEOS_Touches")] internal static extern int Touches([In] IntPtr handle, [In] IntPtr geom, [In] IntPtr geom2, out bool result);
        [DllImport(DllName, EntryPoint = "GEOS_Intersects")] internal static extern int Intersects([In] IntPtr handle, [In] IntPtr geom, [In] IntPtr geom2, out bool result);
        [DllImport(DllName, EntryPoint = "GEOS_Crosses")] internal static extern int Crosses([In] IntPtr handle, [In] IntPtr geom, [In] IntPtr geom2, out bool result);
        [DllImport(DllName, EntryPoint = "GEOS_Within")] internal static extern int Within([In] IntPtr handle, [In] IntPtr geom, [In] IntPtr geom2, out bool result);
        [DllImport(DllName, EntryPoint = "GEOS_Contains")] internal static extern int Contains([In] IntPtr handle, [In] IntPtr geom, [In] IntPtr geom2, out bool result);
        [DllImport(DllName, EntryPoint = "GEOS_Overlaps")] internal static extern int Overlaps([In] IntPtr handle, [In] IntPtr geom, [In] IntPtr geom2, out bool result);
        /// <summary>
        /// This static Equals overload sits beside the inherited object.Equals methods, and its
        /// different parameter list keeps calls to it unambiguous.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_Equals")] internal static extern int Equals([In] IntPtr handle, [In] IntPtr geom, [In] IntPtr geom2, out bool result);
        [DllImport(DllName, EntryPoint = "GEOS_EqualsExact")] internal static extern int EqualsExact([In] IntPtr handle, [In] IntPtr geom, [In] IntPtr geom2, [In] double tolerance, out bool result);
        [DllImport(DllName, EntryPoint = "GEOS_GetNumGeometries")] internal static extern int GetGeometriesCount([In] IntPtr handle, [In] IntPtr geom, out int result);
        /// <summary>
        /// index is a signed int here and in GetInteriorRingN, while the coordinate-sequence
        /// accessors below take uint indices.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_GetGeometryN")] internal static extern IntPtr GetGeometryN([In] IntPtr handle, [In] IntPtr geom, [In] int index, out int errorCode);
        [DllImport(DllName, EntryPoint = "GEOS_GetNumInteriorRings")] internal static extern int GetInteriorRingsCount([In] IntPtr handle, [In] IntPtr geom, out int result);
        /// <summary>
        /// The [In] int named result is an input passed by value, not an output; it occupies the
        /// same argument position that index does in GetGeometryN.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_GetInteriorRingN")] internal static extern IntPtr GetInteriorRingN([In] IntPtr handle, [In] IntPtr geom, [In] int result, out int errorCode);
        [DllImport(DllName, EntryPoint = "GEOS_GetExteriorRing")] internal static extern IntPtr GetExteriorRing([In] IntPtr handle, [In] IntPtr geom, out int errorCode);
        [DllImport(DllName, EntryPoint = "GEOS_GetNumCoordinates")] internal static extern int GetPointsCount([In] IntPtr handle, [In] IntPtr geom, out int result);
        /// <summary>
        /// The returned IntPtr is the pointSeq value that the GetPoint and SetPoint bindings below
        /// expect.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_GetCoordSequence")] internal static extern IntPtr GetPointSequence([In] IntPtr handle, [In] IntPtr geom, out int errorCode);
        /// <summary>
        /// size is a uint, so a managed int count must be checked before it is cast; casting -1
        /// would send 4294967295.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_CoordSeq_Create")] internal static extern IntPtr CreatePointSequence([In] IntPtr handle, [In] uint size, [In] int dimension, out int errorCode);
        [DllImport(DllName, EntryPoint = "GEOS_CoordSeq_Destroy")] internal static extern int DestroyPointSequence([In] IntPtr handle, [In] IntPtr pointSeq);
        /// <summary>
        /// The size comes back as a uint, and the accessor indices are uint too, so an index equal
        /// to or greater than the size is not caught on the managed side.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_CoordSeq_GetSize")] internal static extern int GetPointSequenceSize([In] IntPtr handle, [In] IntPtr pointSeq, out uint result);
        [DllImport(DllName, EntryPoint = "GEOS_CoordSeq_GetDimensions")] internal static extern int GetPointSequenceDimension([In] IntPtr handle, [In] IntPtr pointSeq, out uint result);
        [DllImport(DllName, EntryPoint = "GEOS_CoordSeq_GetX")] internal static extern int GetPointX([In] IntPtr handle, [In] IntPtr pointSeq, [In] uint index, out double result);
        [DllImport(DllName, EntryPoint = "GEOS_CoordSeq_GetY")] internal static extern int GetPointY([In] IntPtr handle, [In] IntPtr pointSeq, [In] uint index, out double result);
        [DllImport(DllName, EntryPoint = "GEOS_CoordSeq_GetZ")] internal static extern int GetPointZ([In] IntPtr handle, [In] IntPtr pointSeq, [In] uint index, out double result);
        /// <summary>
        /// dimension selects the ordinate as a signed int while index is a uint, and both pass
        /// straight through.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_CoordSeq_GetOrdinate")] internal static extern int GetPointOrdinate([In] IntPtr handle, [In] IntPtr pointSeq, [In] uint index, [In] int dimension, out double result);
        [DllImport(DllName, EntryPoint = "GEOS_CoordSeq_SetX")] internal static extern int SetPointX([In] IntPtr handle, [In] IntPtr pointSeq, [In] uint index, [In] double value);
        [DllImport(DllName, EntryPoint = "GEOS_CoordSeq_SetY")] internal static extern int SetPointY([In] IntPtr handle, [In] IntPtr pointSeq, [In] uint index, [In] double value);
        [DllImport(DllName, EntryPoint = "GEOS_CoordSeq_SetZ")] internal static extern int SetPointZ([In] IntPtr handle, [In] IntPtr pointSeq, [In] uint index, [In] double value);
        [DllImport(DllName, EntryPoint = "GEOS_CoordSeq_SetOrdinate")] internal static extern int SetPointOrdinate([In] IntPtr handle, [In] IntPtr pointSeq, [In] uint index, [In] int dimension, [In] double value);
        /// <summary>
        /// The point, line string and linear ring creators each take a pointSeq and return their
        /// result as an IntPtr plus errorCode.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_CreatePoint")] internal static extern IntPtr CreatePoint([In] IntPtr handle, [In] IntPtr pointSeq, out int errorCode);
        [DllImport(DllName, EntryPoint = "GEOS_CreateLineString")] internal static extern IntPtr CreateLineString([In] IntPtr handle, [In] IntPtr pointSeq, out int errorCode);
        [DllImport(DllName, EntryPoint = "GEOS_CreateLinearRing")] internal static extern IntPtr CreateLinearRing([In] IntPtr handle, [In] IntPtr pointSeq, out int errorCode);
        /// <summary>
        /// holes is marshaled as a native array of pointers and holeCount travels separately, so
        /// holeCount should equal holes.Length; for a polygon with two holes, the array has two
        /// entries and holeCount is 2. A null array is passed as a null pointer.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_CreatePolygon")] internal static extern IntPtr CreatePolygon([In] IntPtr handle, [In] IntPtr shell, [In] IntPtr[] holes, [In] uint holeCount, out int errorCode);
        /// <summary>
        /// type is a plain int forwarded unchanged, and geomCount must match geometries.Length in
        /// the same way that holeCount does for CreatePolygon.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GEOS_CreateCollection")] internal static extern IntPtr CreateGeometryCollection([In] IntPtr handle, [In] int type, [In] IntPtr[] geometries, [In] uint geomCount, out int errorCode);
    }
}
