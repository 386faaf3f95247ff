/*
 * One attribute name with its binary and string values; either array may be null.
 */
namespace BrasaTec.Server.Auth
{
	internal class DNActiveDirectoryEntryLine
	{
		public string Name;
		public byte[][] BinaryValues;
		public string[] StringValues;
	}
}
