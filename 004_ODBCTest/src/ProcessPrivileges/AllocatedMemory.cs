/*
 * Owns one block from Marshal.AllocHGlobal and frees it at most once, on Dispose or otherwise from
 * the finalizer.
 */
using System;
using System.Runtime.InteropServices;

namespace ProcessPrivileges
{
  internal sealed class AllocatedMemory : IDisposable
  {
    private IntPtr pointer;

    internal AllocatedMemory(int bytesRequired)
    {
      pointer = Marshal.AllocHGlobal(bytesRequired);
    }

    ~AllocatedMemory()
    {
      InternalDispose();
    }

    internal IntPtr Pointer
    {
      get { return pointer; }
    }

    public void Dispose()
    {
      InternalDispose();
      GC.SuppressFinalize(this);
    }

    private void InternalDispose()
    {
      // Zeroing the pointer after freeing makes any later Dispose or finalizer call do nothing.
      if (pointer != IntPtr.Zero)
      {
        Marshal.FreeHGlobal(pointer);
        pointer = IntPtr.Zero;
      }
    }
  }
}
