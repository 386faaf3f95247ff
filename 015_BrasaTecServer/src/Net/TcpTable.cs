/*
 * Reads the system IPv4 TCP table, listeners and connections alike, with the owning process id of
 * each row, and copies it into managed MibTcprowOwnerPid values. The native call is made twice,
 * first to size an unmanaged buffer and then to fill it; the buffer is freed before returning, and
 * any error gives an empty array.
 */
using System;
using System.Runtime.InteropServices;

namespace BrasaTec.Server.Net
{
    internal static class TcpTable
    {
        private const int IpV4 = 2;

        public static NativeMethods.MibTcprowOwnerPid[] GetAllTcpConnections
        {
            get
            {
                var buffSize = 0;

                // how much memory do we need?
                uint ret = NativeMethods.GetExtendedTcpTable(IntPtr.Zero, ref buffSize, true, IpV4,
                    NativeMethods.TcpTableClass.TcpTableOwnerPidAll, 0);
                // The sizing call passes a null buffer, so it reports 0 or 122, the Win32
                // insufficient-buffer code, with buffSize set to the bytes required; anything else
                // is an error.
                if ((ret != 0) && (ret != 122))
                {
                    // error
                    return new NativeMethods.MibTcprowOwnerPid[0];
                }

                NativeMethods.MibTcprowOwnerPid[] tcpRows;

                var tcpTablePointer = Marshal.AllocHGlobal(buffSize);
                try
                {
                    ret = NativeMethods.GetExtendedTcpTable(tcpTablePointer, ref buffSize, true, IpV4,
                        NativeMethods.TcpTableClass.TcpTableOwnerPidAll, 0);
                    if (ret != 0)
                    {
                        // error
                        return new NativeMethods.MibTcprowOwnerPid[0];
                    }

                    var table =
                        (NativeMethods.MibTcptableOwnerPid) Marshal.PtrToStructure(tcpTablePointer,
                            typeof(NativeMethods.MibTcptableOwnerPid));
                    // Rows start right after the 4-byte count header and each row is 24 bytes, so
                    // with 3 entries they sit at offsets 4, 28 and 52.
                    var rowPtr =
                        (IntPtr) (tcpTablePointer.ToInt64() + Marshal.SizeOf<uint>(table.DwNumEntries));

                    tcpRows = new NativeMethods.MibTcprowOwnerPid[table.DwNumEntries];

                    for (var i = 0; i < table.DwNumEntries; i++)
                    {
                        var tcpRow =
                            (NativeMethods.MibTcprowOwnerPid) Marshal.PtrToStructure(rowPtr,
                                typeof(NativeMethods.MibTcprowOwnerPid));
                        tcpRows[i] = tcpRow;
                        rowPtr = (IntPtr) (rowPtr.ToInt64() + Marshal.SizeOf(tcpRow));
                    }
                }
                finally
                {
                    // Runs on the early error return too; rows were already copied into managed
                    // structs, so none refer to the freed memory.
                    Marshal.FreeHGlobal(tcpTablePointer);
                }

                return tcpRows;
            }
        }
    }
}
