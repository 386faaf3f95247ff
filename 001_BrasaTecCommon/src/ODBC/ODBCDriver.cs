using System;
using System.Collections.Generic;

namespace BrasaTec.Common.ODBC
{
	/// <summary>
	/// An ODBC driver as registered under ODBCINST.INI: its name and its registry values.
	/// </summary>
	public class ODBCDriver
	{
		public string Name { get; private set; }
		public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public static ODBCDriver ParseForDriver(string driverName, string[] driverVars, string[] driverVals)
		{
			var driver = new ODBCDriver { Name = driverName };
			for (int i = 0; i < driverVars.Length && i < driverVals.Length; i++)
				driver.Properties[driverVars[i]] = driverVals[i];
			return driver;
		}

		/// <summary>
		/// The driver's UsageCount value; 0 when it is missing or not a number.
		/// </summary>
		public int GetUsageCount()
		{
			string value;
			int count;
			return Properties.TryGetValue("UsageCount", out value) && int.TryParse(value, out count) ? count : 0;
		}
	}

	/// <summary>
	/// An ODBC data source as registered under ODBC.INI: its name, driver name and values.
	/// </summary>
	public class ODBCDSN
	{
		public string DSNName { get; private set; }
		public string DSNDriverName { get; private set; }
		public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public static ODBCDSN ParseForODBCDSN(string dsnName, string driverName, string[] dsnVars, string[] dsnVals)
		{
			var dsn = new ODBCDSN { DSNName = dsnName, DSNDriverName = driverName };
			for (int i = 0; i < dsnVars.Length && i < dsnVals.Length; i++)
				dsn.Properties[dsnVars[i]] = dsnVals[i];
			return dsn;
		}

		/// <summary>
		/// The Driver value: the path of the driver library; empty when missing.
		/// </summary>
		public string GetDSNDriverPath()
		{
			string value;
			return Properties.TryGetValue("Driver", out value) ? value : string.Empty;
		}
	}
}
