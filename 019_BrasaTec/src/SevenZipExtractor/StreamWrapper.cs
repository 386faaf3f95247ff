/*
 * Base class that wraps a .NET Stream behind a seek call using a uint origin and a pointer for the
 * output position. Disposing it closes the wrapped stream.
 */
namespace SevenZipExtractor
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;

    internal class StreamWrapper : IDisposable
    {
        protected Stream BaseStream;

        protected StreamWrapper(Stream baseStream)
        {
            this.BaseStream = baseStream;
        }

        public void Dispose()
        {
            this.BaseStream.Close();
        }

        public virtual void Seek(long offset, uint seekOrigin, IntPtr newPosition)
        {
            // The uint is cast straight to SeekOrigin, so 0, 1 and 2 mean Begin, Current and End.
            long position = this.BaseStream.Seek(offset, (SeekOrigin)seekOrigin);

            // The new position is written as a 64-bit value only when a non-zero pointer is
            // supplied.
            if (newPosition != IntPtr.Zero)
                Marshal.WriteInt64(newPosition, position);
        }
    }
}
