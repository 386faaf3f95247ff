/*
 * An ordered list of directory entries that only this assembly can add or clear. Callers get a
 * count, index access and a separate ExceptionMessage field.
 */
using System.Collections.Generic;

namespace BrasaTec.Server.Auth
{

	public class DNActiveDirectoryEntries
	{
		private readonly List<DNActiveDirectoryEntry> _entryList = new List<DNActiveDirectoryEntry>();

		internal void Clear()
		{
			_entryList.Clear();
		}

		internal void Add(DNActiveDirectoryEntry entry)
		{
			_entryList.Add(entry);
		}

		public int GetCount()
		{
			return _entryList.Count;
		}

		public DNActiveDirectoryEntry GetEntry(int index)
		{
			// An out-of-range index throws ArgumentOutOfRangeException from the list.
			return _entryList[index];
		}

		public string ExceptionMessage;
	}
}
