/*
 * Reads the system TCP table through GetExtendedTcpTable and turns it into TcpTableRow objects
 * carrying addresses, ports, state and owning process id. The generic reader sizes and allocates
 * an unmanaged buffer and fills it. It then reads the entry count by reflection, copies each row
 * out and frees the buffer before returning. GetAllTCPConnections optionally filters by state and
 * lists IPv4 rows before IPv6 rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using System.Net;
using System.Net.Sockets;

using System.Reflection;
using System.Runtime.InteropServices;

namespace BrasaTec.Common.Network
{
    public static class TcpTable
    {
        // https://msdn.microsoft.com/en-us/library/windows/desktop/aa366073(v=vs.85).aspx
        // #define ADDRESS_FAMILY USHORT
        // #define AF_INET 2
        // https://msdn.microsoft.com/en-us/library/ms740496(v=vs.85).aspx
        // #define AF_INET 2        // internetwork: UDP, TCP, etc.
        public const int AF_INET = 2;
        /// <summary>
        /// 23 is the Windows numbering of the IPv6 family.
        /// </summary>
        public const int AF_INET6 = 23;    // Internetwork Version 6

        /// <summary>
        /// A null or empty states list means no filtering; otherwise only rows whose State is in
        /// the list are kept. Example: passing only MibTcpStateListen returns listeners from both
        /// families, IPv4 ones first.
        /// </summary>
        public static List<TcpTableRow> GetAllTCPConnections(bool ipv4 = true, bool ipv6 = true, List<PInvokeNetwork.MibTcpState> states = null)
        {
            var result = new List<TcpTableRow>();

            if (ipv4)
            {
                var tcpList = GetAllTCPv4Connections();

                IEnumerable<PInvokeNetwork.MibTcpRowOwnerPid> rowOwnerPids = (states?.Count > 0 ? tcpList.Where(x => states.Contains(x.State))
                                                                                                .ToList() : tcpList);

                result.AddRange(rowOwnerPids.Select(tcpRowOwnerPid => new TcpTableRow(tcpRowOwnerPid)));
            }

            if (ipv6)
            {
                var tcpList = GetAllTCPv6Connections();

                IEnumerable<PInvokeNetwork.MibTcp6RowOwnerPid> rowOwnerPids = (states?.Count > 0 ? tcpList.Where(x => states.Contains(x.State))
                                                                                                          .ToList() : tcpList);

                result.AddRange(rowOwnerPids.Select(tcp6RowOwnerPid => new TcpTableRow(tcp6RowOwnerPid)));
            }

            return result;
        }

        public static List<PInvokeNetwork.MibTcpRowOwnerPid> GetAllTCPv4Connections()
        {
            return GetTCPConnections<PInvokeNetwork.MibTcpRowOwnerPid, PInvokeNetwork.MibTcpTableOwnerPid>(AF_INET);
        }

        public static List<PInvokeNetwork.MibTcp6RowOwnerPid> GetAllTCPv6Connections()
        {
            return GetTCPConnections<PInvokeNetwork.MibTcp6RowOwnerPid, PInvokeNetwork.MibTcpTableOwnerPid>(AF_INET6);
        }

        /// <summary>
        /// The type parameters are the row struct and the header struct. The header needs a public
        /// uint field named dwNumEntries, because that field is found by reflection and unboxed as
        /// uint. A native error gives an empty list rather than an exception.
        /// </summary>
        private static List<ITcpRowOwnerPid> GetTCPConnections<ITcpRowOwnerPid, ITcpTableOwnerPid>(int ipVersion)
        {
            ITcpRowOwnerPid[] tableRows;
            int rowStructSize = 0;
            int bufferSize = 0;
            int numberOfEntriesInTable = 0;

            // the number of entries in the table
            FieldInfo dwNumEntriesField = typeof(ITcpTableOwnerPid).GetField("dwNumEntries");

            // how much memory do we need?
            PInvokeNetwork.GetExtendedTcpTable(IntPtr.Zero, ref bufferSize, true, ipVersion, PInvokeNetwork.MibTcpTableClass.TcpTableOwnerPidAll, 0);
            // The first call's return value is not checked; that call only fills bufferSize with
            // the byte count used for this allocation.
            IntPtr tcpTablePtr = Marshal.AllocHGlobal(bufferSize);

            try
            {
                var res = PInvokeNetwork.GetExtendedTcpTable(tcpTablePtr, ref bufferSize, true, ipVersion, PInvokeNetwork.MibTcpTableClass.TcpTableOwnerPidAll, 0);

                // Any nonzero code, for example when the table grew between the two calls and the
                // buffer became too small, yields an empty list. The finally block still frees the
                // buffer.
                if (res != 0)
                    return new List<ITcpRowOwnerPid>();   // zero result..

                ITcpTableOwnerPid tcpRecord = (ITcpTableOwnerPid)Marshal.PtrToStructure(tcpTablePtr, typeof(ITcpTableOwnerPid));

                // Marshalled size of one row, 24 bytes for the IPv4 row, used as the stride
                // between rows.
                rowStructSize = Marshal.SizeOf(typeof(ITcpRowOwnerPid));

                // number of entries in buffer..
                var dw = (uint)dwNumEntriesField.GetValue(tcpRecord);
                numberOfEntriesInTable = (int)dw;

                // dimension by # of entries..
                tableRows = new ITcpRowOwnerPid[numberOfEntriesInTable];

                // Rows start right after the 4-byte entry count. Example with 3 IPv4 rows: they
                // are read at offsets 4, 28 and 52 from the buffer start.
                IntPtr rowPtr = (IntPtr)((long)tcpTablePtr + 4);
                for (int i = 0; i < numberOfEntriesInTable; i++)
                {
                    // PtrToStructure copies each row into managed memory, so the rows stay valid
                    // after the buffer is freed.
                    ITcpRowOwnerPid tcpRow = (ITcpRowOwnerPid)Marshal.PtrToStructure(rowPtr, typeof(ITcpRowOwnerPid));
                    tableRows[i] = tcpRow;

                    // read next buffer..
                    rowPtr = (IntPtr)((long)rowPtr + rowStructSize);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(tcpTablePtr);
            }

            // Covers a table that reports zero entries.
            if (tableRows == null || tableRows.Length == 0)
                return new List<ITcpRowOwnerPid>();   // empty list

            return tableRows.ToList<ITcpRowOwnerPid>(); // cast the listing..
        }
    }

    /// <summary>
    /// Family-neutral copy of one native row with converted values, so callers can handle IPv4 and
    /// IPv6 connections in one list.
    /// </summary>
    public class TcpTableRow
    {
        /// <summary>
        /// Set by whichever constructor is used, so it records which native table the row came
        /// from.
        /// </summary>
        public readonly bool IPv6;

        public IPAddress LocalAddress;
        public ushort LocalPort;

        public IPAddress RemoteAddress;
        public ushort RemotePort;

        public PInvokeNetwork.MibTcpState State;
        /// <summary>
        /// Cast from the native unsigned process id.
        /// </summary>
        public int OwningPid;

        public TcpTableRow(PInvokeNetwork.MibTcpRowOwnerPid row)
        {
            IPv6 = false;

            LocalAddress = row.LocalAddress;
            LocalPort = row.LocalPort;

            RemoteAddress = row.RemoteAddress;
            RemotePort = row.RemotePort;

            State = row.State;
            OwningPid = (int)row.OwningPid;
        }

        /// <summary>
        /// IPv6 addresses are built from the 16 raw bytes; the scope ids of the native row are not
        /// copied.
        /// </summary>
        public TcpTableRow(PInvokeNetwork.MibTcp6RowOwnerPid row)
        {
            IPv6 = true;

            LocalAddress = row.LocalAddress;
            LocalPort = row.LocalPort;

            RemoteAddress = row.RemoteAddress;
            RemotePort = row.RemotePort;

            State = row.State;
            OwningPid = (int)row.OwningPid;
        }
    }
}
