/*
 * Holds Windows version numbers as major.minor decimals and compares the running OS against them.
 */
using System;

namespace BrasaTec.Common.Util
{
    public static class WindowsVersionUtil
    {
        /// <summary>
        /// Several releases share one number, e.g. Windows 7 and Server 2008 R2 are both 6.1, so
        /// these values cannot tell them apart.
        /// </summary>
        public static decimal WindowsXP => 5.1M;
        public static decimal WindowsVista => 6.0M;
        public static decimal WindowsServer2008 => 6.0M;
        public static decimal Windows7 => 6.1M;
        public static decimal WindowsServer2008R2 => 6.1M;
        public static decimal Windows8 => 6.2M;
        public static decimal WindowsServer2012 => 6.2M;
        public static decimal Windows81 => 6.3M;
        public static decimal WindowsServer2012R2 => 6.3M;
        public static decimal Windows10 => 10.0M;
        public static decimal Windows11 => 10.0M;
        public static decimal WindowsServer2016 => 10.0M;
        public static decimal WindowsServer2019 => 10.0M;
        public static decimal WindowsServer2022 => 10.0M;

        /// <summary>
        /// Minor is divided by 10, so version 6.1 gives 6 + 1/10 = 6.1M.
        /// </summary>
        public static decimal GetOSVersion => Environment.OSVersion.Version.Major + Environment.OSVersion.Version.Minor / 10M;
        public static bool IsVistaPlus => GetOSVersion >= WindowsVista;
        public static bool IsWin7Plus => GetOSVersion >= Windows7;
        public static bool IsWin10Plus => GetOSVersion >= Windows10;
    }
}
