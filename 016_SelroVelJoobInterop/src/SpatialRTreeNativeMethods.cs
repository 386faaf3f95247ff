using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SelroVel.Joob.Interop
{
    /// <summary>
    /// The engine's spatial R-tree searches (in jomutil, beside the GEOS wrappers). A search fills a
    /// buffer of entries that the engine allocates and grows through buffer and count, and that
    /// FreeSearchBuffer releases.
    /// </summary>
    [SecurityCritical]
    internal static class SpatialRTreeNativeMethods
    {
        private const string DllName = "jomutil.dll";

        private static NativeLibraryLocator _dllLocator;

        static SpatialRTreeNativeMethods() => _dllLocator = new NativeLibraryLocator(SpatialRTreeNativeMethods.DllName);

        [DllImport(DllName, EntryPoint = "RTREE_Search")]
        internal static extern int Search([In] IntPtr handle, [In] int relationship, [In] ref DskObjectId tree, [In] ref DskObjectId geometryOid,
            [In] IntPtr geometry, ref IntPtr buffer, ref int count, ref int entryCount);

        [DllImport(DllName, EntryPoint = "RTREE_SearchNearestNeighbour")]
        internal static extern int SearchNearestNeighbour([In] IntPtr handle, [In] int options, [In] int k, [In] ref DskObjectId tree, [In] ref DskObjectId geometryOid,
            [In] IntPtr geometry, ref IntPtr buffer, ref int count, ref int entryCount, ref int zeroDistanceCount);

        [DllImport(DllName, EntryPoint = "RTREE_FreeSearchBuffer")]
        internal static extern void FreeSearchBuffer([In] IntPtr buffer);
    }
}
