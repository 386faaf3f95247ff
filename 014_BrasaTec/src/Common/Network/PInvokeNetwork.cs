/*
 * Declares the iphlpapi.dll entry point that returns the system TCP table with owning process ids.
 * It also declares the enums and the row and table structures that the marshaller maps that native
 * buffer onto. The row structs keep raw fields and expose converted addresses, host-order ports
 * and a typed state through properties. TcpTable makes the call and walks the buffer.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

using System.Net;
using System.Net.Sockets;

namespace BrasaTec.Common.Network
{
    public class PInvokeNetwork
    {
        // http://stackoverflow.com/questions/1233049/get-process-id-by-tcp-port-number

        // https://msdn.microsoft.com/en-us/library/windows/desktop/bb485772(v=vs.85).aspx
        // https://msdn.microsoft.com/en-us/library/windows/desktop/aa366536(v=vs.85).aspx

        public const string Iphlpapi = "iphlpapi.dll";

        /// <summary>
        /// Returns 0 on success and a nonzero error code otherwise. Calling with a null buffer is
        /// how the required byte count is obtained in dwOutBufLen. ipVersion takes an
        /// address-family value such as TcpTable.AF_INET.
        /// </summary>
        [DllImport(Iphlpapi, SetLastError = true)]
        public static extern uint GetExtendedTcpTable(IntPtr pTcpTable, ref int dwOutBufLen, [MarshalAs(UnmanagedType.Bool)] bool sort, int ipVersion, MibTcpTableClass tblClass, int reserved);

        /// <summary>
        /// Members take the values 0 to 8 in declaration order, and that order must match the
        /// native table-class numbering. TcpTableOwnerPidAll is 5 and requests both listeners and
        /// connections with owning process ids.
        /// </summary>
        public enum MibTcpTableClass : int
        {
            TcpTableBasicListener,
            TcpTableBasicConnections,
            TcpTableBasicAll,
            TcpTableOwnerPidListener,
            TcpTableOwnerPidConnections,
            TcpTableOwnerPidAll,
            TcpTableOwnerModuleListener,
            TcpTableOwnerModuleConnections,
            TcpTableOwnerModuleAll
        }

        /// <summary>
        /// Values 1 to 12 follow the native TCP state numbering and are used as they are when the
        /// raw state field is cast.
        /// </summary>
        public enum MibTcpState : int
        {
            MibTcpStateClosed = 1,
            MibTcpStateListen = 2,
            MibTcpStateSynSent = 3,
            MibTcpStateSynReceived = 4,
            MibTcpStateEstablished = 5,
            MibTcpStateFinWait1 = 6,
            MibTcpStateFinWait2 = 7,
            MibTcpStateCloseWait = 8,
            MibTcpStateClosing = 9,
            MibTcpStateLastAck = 10,
            MibTcpStateTimeWait = 11,
            MibTcpStateDeleteTcb = 12
        }

        // TCP for IPv4
        public readonly struct MibTcpRowOwnerPid
        {
            /// <summary>
            /// Field order and sizes must match the native IPv4 row, because PtrToStructure fills
            /// fields by position: six 4-byte fields, 24 bytes in all.
            /// </summary>
            public readonly uint state;
            public readonly uint localAddress;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public readonly byte[] localPort;
            public readonly uint remoteAddress;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public readonly byte[] remotePort;
            public readonly uint OwningPid;

            public IPAddress LocalAddress { get { return new IPAddress(localAddress); } }
            /// <summary>
            /// The port sits in network byte order in the first two bytes, and swapping them before
            /// BitConverter gives host order on a little-endian machine. Example: port 443 is
            /// stored as 0x01 0xBB, swapped to 0xBB 0x01, and read as 0x01BB = 443.
            /// </summary>
            public ushort LocalPort { get { return BitConverter.ToUInt16(new byte[2] { localPort[1], localPort[0] }, 0); } }

            public IPAddress RemoteAddress { get { return new IPAddress(remoteAddress); } }
            public ushort RemotePort { get { return BitConverter.ToUInt16(new byte[2] { remotePort[1], remotePort[0] }, 0); } }

            public MibTcpState State { get { return (MibTcpState)state; } }
        }

        // TCP for IPv6
        public struct MibTcp6RowOwnerPid
        {
            /// <summary>
            /// IPv6 row layout: a 16-byte address, a scope id and a 4-byte port for each end, then
            /// state and process id, 56 bytes in all.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public readonly byte[] localAddress;
            public readonly uint localScopeId;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public readonly byte[] localPort;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public readonly byte[] remoteAddress;
            public readonly uint remoteScopeId;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public readonly byte[] remotePort;

            public readonly uint state;
            public readonly uint OwningPid;

            public IPAddress LocalAddress { get { return new IPAddress(localAddress); } }
            public ushort LocalPort { get { return BitConverter.ToUInt16(new byte[2] { localPort[1], localPort[0] }, 0); } }

            public IPAddress RemoteAddress { get { return new IPAddress(remoteAddress); } }
            public ushort RemotePort { get { return BitConverter.ToUInt16(new byte[2] { remotePort[1], remotePort[0] }, 0); } }

            public MibTcpState State { get { return (MibTcpState)state; } }
        }

        // TCP for IPv4
        public struct MibTcpTableOwnerPid
        {
            /// <summary>
            /// Only dwNumEntries is read from this header. The one-element table array is a layout
            /// placeholder, and rows are read one by one from the buffer instead.
            /// </summary>
            public readonly uint dwNumEntries;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1, ArraySubType = UnmanagedType.Struct)]
            public MibTcpRowOwnerPid[] table;
        }

        // TCP for IPv6
        public struct MibTcp6TableOwnerPid
        {
            public readonly uint dwNumEntries;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1, ArraySubType = UnmanagedType.Struct)]
            public MibTcp6RowOwnerPid[] table;
        }
    }
}
