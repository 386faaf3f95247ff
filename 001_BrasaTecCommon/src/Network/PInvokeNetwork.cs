/*
 * Declares the Windows IP Helper function GetExtendedTcpTable and the managed shapes of its
 * owner-PID tables and rows, for IPv4 and IPv6. The structs have no explicit layout attribute, so
 * they use sequential layout, and their field order and sizes must match the native rows exactly.
 * TcpTable passes a buffer to the function and then reads these structs out of it. The computed
 * properties turn raw row fields into IPAddress, port number and state values.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;

namespace BrasaTec.Common.Network
{
    public class PInvokeNetwork
    {
        public const string Iphlpapi = "iphlpapi.dll";

        [DllImport(Iphlpapi, SetLastError = true)]
        public static extern uint GetExtendedTcpTable(
            IntPtr pTcpTable,
            ref int dwOutBufLen,
            [MarshalAs(UnmanagedType.Bool)]
            bool sort,
            int ipVersion,
            MibTcpTableClass tblClass,
            int reserved);

        /// <summary>
        /// Values 1 to 12 are the native TCP state codes, so a raw state number casts directly to
        /// this enum.
        /// </summary>
        public enum MibTcpState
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

        /// <summary>
        /// No values are given, so members count up from 0 and their order must stay in step with
        /// the native table class numbers the function expects.
        /// </summary>
        public enum MibTcpTableClass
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

        // TCP table for IPV4 and port PID owner
        public struct MibTcpTableOwnerPid
        {
            /// <summary>
            /// Row count written by the function; the rows follow it in the same buffer.
            /// </summary>
            public readonly uint dwNumEntries;

            /// <summary>
            /// Declared with room for one row only; TcpTable reads every row itself from the buffer
            /// after the count.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1, ArraySubType = UnmanagedType.Struct)]
            public MibTcpRowOwnerPid[] table;
        }

        public struct MibTcp6TableOwnerPid
        {
            public readonly uint dwNumEntries;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1, ArraySubType = UnmanagedType.Struct)]
            public MibTcp6RowOwnerPid[] table;
        }

        /// <summary>
        /// IPv4 owner-PID row: state, local address and port, remote address and port, then owning
        /// process id.
        /// </summary>
        public readonly struct MibTcpRowOwnerPid
        {
            public readonly uint state;
            public readonly uint localAddress;

            /// <summary>
            /// The port occupies four bytes with the number in network byte order in the first two.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public readonly byte[] localPort;

            public readonly uint remoteAddress;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public readonly byte[] remotePort;

            /// <summary>
            /// The raw address value goes straight to the IPAddress constructor in the byte order
            /// it has in memory.
            /// </summary>
            public IPAddress LocalAddress => new IPAddress(localAddress);

            /// <summary>
            /// Swaps the two port bytes before a little-endian read. Port 8080 is stored as 0x1F,
            /// 0x90; the swap gives 0x90, 0x1F, which reads as 0x1F90, i.e. 8080.
            /// </summary>
            public ushort LocalPort => BitConverter.ToUInt16(new[] {localPort[1], localPort[0]}, 0);

            public IPAddress RemoteAddress => new IPAddress(remoteAddress);

            public ushort RemotePort => BitConverter.ToUInt16(new[] {remotePort[1], remotePort[0]}, 0);

            public MibTcpState State => (MibTcpState) state;

            public readonly uint OwningPid;
        }

        /// <summary>
        /// The IPv6 row has a different field order: addresses are 16 bytes, each followed by a
        /// scope id, and the state comes after both endpoints rather than first.
        /// </summary>
        public struct MibTcp6RowOwnerPid
        {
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

            /// <summary>
            /// The 16 address bytes are passed to IPAddress unchanged; the scope id is not
            /// included.
            /// </summary>
            public IPAddress LocalAddress => new IPAddress(localAddress);

            public ushort LocalPort => BitConverter.ToUInt16(new[] { localPort[1], localPort[0] }, 0);

            public IPAddress RemoteAddress => new IPAddress(remoteAddress);

            public ushort RemotePort => BitConverter.ToUInt16(new[] { remotePort[1], remotePort[0] }, 0);

            public MibTcpState State => (MibTcpState)state;     

            public readonly uint OwningPid;
        }
    }
}
