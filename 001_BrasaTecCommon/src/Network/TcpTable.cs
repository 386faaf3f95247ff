/*
 * Reads the machine's TCP connection table through GetExtendedTcpTable, for IPv4, IPv6 or both,
 * and returns family-independent TcpTableRow objects. GetAllTCPConnections picks the families,
 * optionally filters by state and converts the rows. The two family getters call one generic
 * reader that asks for the buffer size, fills an unmanaged buffer, copies each native row into a
 * managed struct and frees the buffer. Under Mono nothing is read and the result is empty.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Linq;

namespace BrasaTec.Common.Network
{
    public static class TcpTable
    {
        /// <summary>
        /// Windows address family values; on Windows, IPv6 is 23.
        /// </summary>
        public const int AF_INET = 2;    // IP_v4
        public const int AF_INET6 = 23;  // IP_v6

        // Purpose: All TCP Connections on the LocalMachine
        public static List<TcpTableRow> GetAllTCPConnections(bool ipv4 = true, bool ipv6 = true, List<PInvokeNetwork.MibTcpState> states = null)
        {
            var results = new List<TcpTableRow>();
            // The TCP table (iphlpapi) is a Windows host: under Mono it is empty.
            if (Machine.Arch.IsRunningOnMono)
                return results;
            if (ipv4)
            {
                var connections = GetAllTCPv4Connections();
                var items = (states?.Count > 0 ? connections.Where(x => states.Contains(x.State)).ToList() : connections);
                results.AddRange(items.Select(tcpRowOwnerPid => new TcpTableRow(tcpRowOwnerPid)));
            }

            if (ipv6)
            {
                var connections = GetAllTCPv6Connections();
                var items = (states?.Count > 0 ? connections.Where(x => states.Contains(x.State)).ToList() : connections);
                results.AddRange(items.Select(tcp6RowOwnerPid => new TcpTableRow(tcp6RowOwnerPid)));
            }
            return results;
        }

        // Purpose: Get all TCPv4 Connections
        public static List<PInvokeNetwork.MibTcpRowOwnerPid> GetAllTCPv4Connections() =>
            GetTCPConnections<PInvokeNetwork.MibTcpRowOwnerPid, PInvokeNetwork.MibTcpTableOwnerPid>(AF_INET);


        // Purpose: Get all TCPv6 Connections
        public static List<PInvokeNetwork.MibTcp6RowOwnerPid> GetAllTCPv6Connections() =>
            GetTCPConnections<PInvokeNetwork.MibTcp6RowOwnerPid, PInvokeNetwork.MibTcp6TableOwnerPid>(AF_INET6);


        // Purpose: Setup in reusable format for all TCP versions
        internal static List<ITcpRowOwnerPid> GetTCPConnections<ITcpRowOwnerPid, ITcpTableOwnerPid>(int ipVersion)
        {
            ITcpRowOwnerPid[] tableRows;
            int buffSize = 0;
            var dwNumEntriesField = typeof(ITcpTableOwnerPid).GetField("dwNumEntries");

            // The first call passes no buffer only so buffSize is set to the needed size; its
            // return code is not used.
            PInvokeNetwork.GetExtendedTcpTable(IntPtr.Zero, ref buffSize, true, ipVersion, PInvokeNetwork.MibTcpTableClass.TcpTableOwnerPidAll, 0);

            IntPtr tcpTablePtr = Marshal.AllocHGlobal(buffSize);
            try
            {
                var rc = PInvokeNetwork.GetExtendedTcpTable(tcpTablePtr, ref buffSize, true, ipVersion, PInvokeNetwork.MibTcpTableClass.TcpTableOwnerPidAll, 0);
                // Any non-zero code, for example a too-small buffer because connections appeared
                // between the two calls, gives an empty list.
                if (rc != 0)
                    return new List<ITcpRowOwnerPid>();

                var o = Marshal.PtrToStructure(tcpTablePtr, typeof(ITcpTableOwnerPid));
                if (o == null || dwNumEntriesField == null)
                    return new List<ITcpRowOwnerPid>();

                var tcpRecord = (ITcpTableOwnerPid)o;
                int rowStructSize = Marshal.SizeOf(typeof(ITcpRowOwnerPid));

                var v = dwNumEntriesField.GetValue(tcpRecord);
                if (v == null)
                    return new List<ITcpRowOwnerPid>();
                // The unboxing cast requires dwNumEntries to be declared as uint in the table
                // struct.
                uint count = (uint)v;

                tableRows = new ITcpRowOwnerPid[count];

                // Rows start right after the 4-byte count, so the first row is read at offset 4.
                IntPtr rowPtr = (IntPtr)((long)tcpTablePtr + 4);
                for (int i = 0; i < count; i++)
                {
                    var o1 = Marshal.PtrToStructure(rowPtr, typeof(ITcpRowOwnerPid));
                    if (o1 == null)
                        return new List<ITcpRowOwnerPid>();

                    var tcpRow = (ITcpRowOwnerPid)o1;
                    tableRows[i] = tcpRow;
                    rowPtr = (IntPtr)((long)rowPtr + rowStructSize); // later inc by bytes of struct size
                }
            }
            finally
            {
                // Runs on every path, including the early returns, so the buffer is freed exactly
                // once.
                Marshal.FreeHGlobal(tcpTablePtr);
            }

            return tableRows == null || tableRows.Length == 0 ?
                new List<ITcpRowOwnerPid>() :
                tableRows.ToList();
        }
    }

    /// <summary>
    /// Address-family-independent copy of one connection row; IPv6 records which kind of native row
    /// it was built from.
    /// </summary>
    public class TcpTableRow
    {
        public readonly bool IPv6;

        public System.Net.IPAddress LocalAddress;
        public ushort LocalPort;
        public System.Net.IPAddress RemoteAddress;
        public ushort RemotePort;

        public PInvokeNetwork.MibTcpState State;
        public int OwningPid;

        public TcpTableRow(PInvokeNetwork.MibTcpRowOwnerPid row)
        {
            IPv6 = false;
            LocalAddress  = row.LocalAddress;
            LocalPort     = row.LocalPort;
            RemoteAddress = row.RemoteAddress;
            RemotePort    = row.RemotePort;
            State         = row.State;
            // The native uint process id is cast to int.
            OwningPid     = (int)row.OwningPid;
        }

        public TcpTableRow(PInvokeNetwork.MibTcp6RowOwnerPid row)
        {
            IPv6 = true;
            LocalAddress  = row.LocalAddress;
            LocalPort     = row.LocalPort;
            RemoteAddress = row.RemoteAddress;
            RemotePort    = row.RemotePort;
            State         = row.State;
            OwningPid     = (int)row.OwningPid;
        }
    }
}
