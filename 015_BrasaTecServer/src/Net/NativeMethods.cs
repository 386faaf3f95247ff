/*
 * Declares the Windows IP helper and kernel32 imports and the enums and structs that TcpTable uses
 * to read the system TCP table with owning process ids. Buffers are marshaled straight into these
 * structs, so member order, widths and enum values must match the native layout;
 * HasGetExtendedTcpTable checks that the export exists.
 */
using System;
using System.Runtime.InteropServices;

namespace BrasaTec.Server.Net
{
    internal class NativeMethods
    {
        public enum TcpTableClass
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
        /// Starts at 1 so each member equals the raw MibTcprowOwnerPid.State value, e.g. Listen is
        /// 2 and Estab is 5.
        /// </summary>
        public enum TcpState
        {
            MibTcpStateClosed = 1,
            MibTcpStateListen,
            MibTcpStateSynSent,
            MibTcpStateSynRcvd,
            MibTcpStateEstab,
            MibTcpStateFinWait1,
            MibTcpStateFinWait2,
            MibTcpStateCloseWait,
            MibTcpStateClosing,
            MibTcpStateLastAck,
            MibTcpStateTimeWait,
            MibTcpStateDeleteTcb
        }

        /// <summary>
        /// A 24-byte native row copied in declared field order; the four port bytes hold the port
        /// in the first two, high byte first.
        /// </summary>
        public struct MibTcprowOwnerPid
        {
            public readonly uint State;
            public readonly uint LocalAddr;
            public readonly byte LocalPort1;
            public readonly byte LocalPort2;
            public readonly byte LocalPort3;
            public readonly byte LocalPort4;
            public readonly uint RemoteAddr;
            public readonly byte RemotePort1;
            public readonly byte RemotePort2;
            public readonly byte RemotePort3;
            public readonly byte RemotePort4;
            public readonly int OwningPid;

            /// <summary>
            /// Swaps the bytes for the little-endian BitConverter: port 8080 (0x1F90) has
            /// LocalPort1 0x1F and LocalPort2 0x90, so {0x90, 0x1F} reads as 0x1F90 on a
            /// little-endian host.
            /// </summary>
            public ushort LocalPort => BitConverter.ToUInt16(new[] {LocalPort2, LocalPort1}, 0);

            public ushort RemotePort => BitConverter.ToUInt16(new[] {RemotePort2, RemotePort1}, 0);
        }

        public struct MibTcptableOwnerPid
        {
            public readonly uint DwNumEntries;
        }

        /// <summary>
        /// Called first with a null buffer to get the needed size in dwOutBufLen, then with a
        /// buffer of that size.
        /// </summary>
        [DllImport("iphlpapi.dll", SetLastError = true)]
        internal static extern uint GetExtendedTcpTable(IntPtr pTcpTable, ref int dwOutBufLen,
            [MarshalAs(UnmanagedType.Bool)] bool sort, int ipVersion, TcpTableClass tblClass, int reserved);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr GetModuleHandle(string moduleName);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        /// <summary>
        ///     Checks to see if a given module contains a given function
        /// </summary>
        /// <param name="moduleName"> The module name with file extension, e.g., "kernel32.dll"</ param>
        /// <param name="methodName"> The method name in the module, e.g., "GetTickCount"</ param>
        /// <returns>true if the module is loaded and it contains the function</returns>
        private static bool ModuleContainsFunction(string moduleName, string methodName)
        {
            // GetModuleHandle only finds modules already loaded in this process, so an unloaded
            // iphlpapi.dll yields false.
            var moduleHandle = GetModuleHandle(moduleName);
            if (moduleHandle != IntPtr.Zero)
                return GetProcAddress(moduleHandle, methodName) != IntPtr.Zero;
            return false;
        }

        public static bool HasGetExtendedTcpTable => ModuleContainsFunction("iphlpapi.dll", "GetExtendedTcpTable");
    }
}
