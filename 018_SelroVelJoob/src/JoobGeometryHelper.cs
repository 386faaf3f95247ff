/*
 * Converts between native geometry pointers and WKT strings or WKB byte arrays. Each call creates
 * a reader or writer on the given context, uses it once, and destroys it in a finally block, so it
 * is released even when parsing or writing throws. The read methods return a new native pointer
 * that the caller owns, and the write methods copy the result into managed memory. Null or blank
 * input, and a zero pointer or context, throw ArgumentNullException before any native call.
 */
namespace SelroVel.Joob
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;
    using SelroVel.Joob.Exceptions;
    using SelroVel.Joob.Internals;

    [SecuritySafeCritical]
    internal static class JoobGeometryHelper
    {
        public static IntPtr FromWellKnowText(this string wkt, IntPtr ctxHandle)
        {
            if (string.IsNullOrWhiteSpace(wkt))
            {
                throw new ArgumentNullException("wkt");
            }

            if (ctxHandle == IntPtr.Zero)
            {
                throw new ArgumentNullException("ctxHandle");
            }

            int ret;
            var readerHandle = Interop.GeosNativeMethods.WktReaderCreate(ctxHandle, out ret);
            SpatialExceptionHelper.CheckError(ret, readerHandle);

            try
            {
                // Always the GEOS reader convert so we need to force string to upper in invariant culture
                var geomHandle = Interop.GeosNativeMethods.WktReaderRead(ctxHandle, readerHandle, wkt.ToUpperInvariant(), out ret);
                SpatialExceptionHelper.CheckError(ret, geomHandle);
                return geomHandle;
            }
            finally
            {
                Interop.GeosNativeMethods.WktReaderDestroy(ctxHandle, readerHandle);
            }
        }

        public static string ToWellKnownText(this IntPtr geometry, IntPtr ctxHandle)
        {
            if (geometry == IntPtr.Zero)
            {
                throw new ArgumentNullException("geometry");
            }

            if (ctxHandle == IntPtr.Zero)
            {
                throw new ArgumentNullException("ctxHandle");
            }

            int ret;
            var writerHandle = Interop.GeosNativeMethods.WktWriterCreate(ctxHandle, out ret);
            SpatialExceptionHelper.CheckError(ret, writerHandle);

            try
            {
                // WKT output starts in a 1000-character buffer. If the writer reports it too
                // small, size holds the needed length and the write is repeated once, for example
                // growing the buffer from 1000 to 4200.
                var wkt = new System.Text.StringBuilder(1000);
                var size = wkt.Capacity;
                ret = Interop.GeosNativeMethods.WktWriterWrite(ctxHandle, writerHandle, geometry, wkt, ref size);
                try
                {
                    SpatialExceptionHelper.CheckError(ret);
                }
                catch (JoobBufferTooSmallException)
                {
                    if (size > wkt.Capacity)
                    {
                        wkt.Clear();
                        wkt.Capacity = size;
                        ret = Interop.GeosNativeMethods.WktWriterWrite(ctxHandle, writerHandle, geometry, wkt, ref size);
                        SpatialExceptionHelper.CheckError(ret);
                    }
                }

                return wkt.ToString();
            }
            finally
            {
                Interop.GeosNativeMethods.WktWriterDestroy(ctxHandle, writerHandle);
            }
        }

        public static IntPtr FromWellKnownBinary(this byte[] wkb, IntPtr ctxHandle)
        {
            if (wkb == null || wkb.Length == 0)
            {
                throw new ArgumentNullException("wkb");
            }

            if (ctxHandle == IntPtr.Zero)
            {
                throw new ArgumentNullException("ctxHandle");
            }
            
            int ret;
            var readerHandle = Interop.GeosNativeMethods.WkbReaderCreate(ctxHandle, out ret);
            SpatialExceptionHelper.CheckError(ret, readerHandle);

            try
            {
                // The byte count is passed explicitly because the native reader takes a raw buffer
                // and a length.
                var geomHandle = Interop.GeosNativeMethods.WkbReaderRead(ctxHandle, readerHandle, wkb, wkb.Length, out ret);
                SpatialExceptionHelper.CheckError(ret, geomHandle);
                return geomHandle;
            }
            finally
            {
                Interop.GeosNativeMethods.WkbReaderDestroy(ctxHandle, readerHandle);
            }
        }

        public static byte[] ToWellKnownBinary(this IntPtr geometry, IntPtr ctxHandle)
        {
            if (geometry == IntPtr.Zero)
            {
                throw new ArgumentNullException("geometry");
            }

            if (ctxHandle == IntPtr.Zero)
            {
                throw new ArgumentNullException("ctxHandle");
            }

            int ret;
            var writerHandle = Interop.GeosNativeMethods.WkbWriterCreate(ctxHandle, out ret);
            SpatialExceptionHelper.CheckError(ret, writerHandle);

            // Starts with a 1024-byte unmanaged buffer. The writer sets size to the bytes written,
            // or to the bytes needed when it reports the buffer too small.
            int size = 1024;
            var tmp = Marshal.AllocHGlobal(size);

            try
            {
                ret = Interop.GeosNativeMethods.WkbWriterWrite(ctxHandle, writerHandle, geometry, tmp, ref size);

                try
                {
                    ExceptionHelper.CheckJomResult(ret);
                }
                catch (JoobBufferTooSmallException)
                {
                    // We alloced too small... clear the ptr and alloc the correct amount
                    Marshal.FreeHGlobal(tmp);
                    // For example, a 3000-byte encoding first fails with size set to 3000 and is
                    // then written into a new 3000-byte buffer.
                    tmp = Marshal.AllocHGlobal(size);

                    // Try again and this time we should succeeded
                    ret = Interop.GeosNativeMethods.WkbWriterWrite(ctxHandle, writerHandle, geometry, tmp, ref size);
                    ExceptionHelper.CheckJomResult(ret);
                }

                // Copies only size bytes, so the array length equals the encoded length rather
                // than the buffer's capacity.
                var result = new byte[size];
                Marshal.Copy(tmp, result, 0, size);
                return result;
            }
            finally
            {
                // Frees whichever buffer is current, the first or the reallocated one, together
                // with the writer, on both success and failure.
                Marshal.FreeHGlobal(tmp);
                Interop.GeosNativeMethods.WkbWriterDestroy(ctxHandle, writerHandle);
            }
        }
    }
}
