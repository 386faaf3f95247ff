/*
 * Holds the attributes copied for one directory user. Its group list is replaced as a whole by
 * SetMemberOf and can be read by index, by count or as CRLF-joined text.
 */
using System.Collections.Generic;

namespace BrasaTec.Server.Auth
{

	public class DNActiveDirectoryUser
	{
		private List<string> _memberOf = new List<string>();

		/// <summary>
		/// Always starts a new list, so null input clears the groups instead of keeping the old
		/// ones.
		/// </summary>
		internal void SetMemberOf(string[] memberOf)
		{
			_memberOf = new List<string>();
			if (memberOf == null)
				return;

			foreach (var token in memberOf)
			{
				_memberOf.Add(token);
			}
		}

		public int GetMemberOfCount()
		{
			return _memberOf.Count;
		}

		public string GetMemberOf(int index)
		{
			return _memberOf[index];
		}

		public string GetMemberOfValues()
		{
			return string.Join("\r\n", _memberOf);
		}

		public string DistinguishedName;
		public string SAMAccountName;
		public string UPNAccountName;
		public string DisplayName;
		public string EmailAddress;
		public string PhoneNumber;
	}
}
