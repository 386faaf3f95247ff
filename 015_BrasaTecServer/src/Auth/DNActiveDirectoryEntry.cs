/*
 * Stores one directory entry's attributes as lines of name, binary values and string values. The
 * internal Add copies each line from an LdapAttribute, and the getters read the lines back by line
 * index and value index.
 */
using Novell.Directory.Ldap;

using System.Collections.Generic;

namespace BrasaTec.Server.Auth
{

	public class DNActiveDirectoryEntry
	{
		private readonly List<DNActiveDirectoryEntryLine> _values = new List<DNActiveDirectoryEntryLine>();

		internal void Clear()
		{
			_values.Clear();
		}

		/// <summary>
		/// Value arrays are kept only when they are non-empty. An attribute with no values
		/// therefore leaves both arrays null, and the count and value getters need a line that has
		/// values.
		/// </summary>
		internal void Add(LdapAttribute attribute)
		{
			var newLine = new DNActiveDirectoryEntryLine()
			              {
				              Name = attribute.Name,
			              };

			if (attribute.Size() > 0)
			{
				var byteVal = attribute.ByteValueArray;
				if (byteVal.Length > 0)
				{
					newLine.BinaryValues = byteVal;
				}

				var strVal = attribute.StringValueArray;
				if (strVal.Length > 0)
				{
					newLine.StringValues = strVal;
				}
			}

			_values.Add(newLine);
		}
		
		public int GetCount()
		{
			return _values.Count;
		}

		public string GetNameValue(int index)
		{		
			return _values[index].Name;
		}

		public int GetBinaryValuesCount(int index)
		{
			return _values[index].BinaryValues.Length;
		}

		public byte[] GetBinaryValue(int index, int itemIndex)
		{
			return _values[index].BinaryValues[itemIndex];
		}

		public int GetStringValuesCount(int index)
		{
			return _values[index].StringValues.Length;
		}
		
		public string GetStringValue(int index, int itemIndex)
		{
			return _values[index].StringValues[itemIndex];
		}
	}
}
