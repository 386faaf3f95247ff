using BrasaTec.Common.FileIO;

namespace BrasaTec.Common.JadeBatch
{
	/// <summary>
	/// Turns a restored system into a Synchronized Database Service secondary (jade.ini
	/// [SyncDbService]), the role SDS reads back as SecondaryRole.
	/// </summary>
	public static class SDSSetup
	{
		public static void MakeSDSSecondary(string jadeIniPath)
		{
			IniStatic.IniWriteValue("SyncDbService", "DatabaseRole", "SecondaryRole", jadeIniPath);
			var nodeName = IniStatic.IniReadValue("JadeServer", "NodeName", "JadeService", jadeIniPath);
			IniStatic.IniWriteValue("SyncDbService", "MyName", "SecondaryOn" + nodeName, jadeIniPath);
		}
	}
}
