/*
 * Makes a given security identifier the owner of a directory. While the using block holds the
 * take-ownership privilege enabled for the current process, it reads the directory's access
 * control, sets the owner and writes it back. Any exception comes back through exception with
 * false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Serilog;

namespace BrasaTec.Common.Security
{
	public class AccessOwnership
	{
		/// <summary>
		/// Taking Ownership and Granting Permissions
		/// </summary>
		/// <param name="path"></param>
		/// <param name="securityIdentifier"></param>
		/// <param name="exception"></param>
		public static bool TakeOwnershipOfDirectory(string path, SecurityIdentifier securityIdentifier, out Exception exception)
		{
			Log.ForContext(typeof(AccessOwnership)).Debug( "Attempting to take ownership of a directory");
			Log.ForContext(typeof(AccessOwnership)).Debug( "Ownership target is {DirectoryPath}", path);

			exception = null;
			try
			{
				using (new ProcessPrivileges.PrivilegeEnabler(Process.GetCurrentProcess(), ProcessPrivileges.Privilege.TakeOwnership))
				{
					DirectoryInfo directoryInfo = new DirectoryInfo(path);
					DirectorySecurity directorySecurity = directoryInfo.GetAccessControl();
					// A null identifier returns false with exception left null, after the access
					// control has already been read. So false with a null exception means no owner
					// was supplied.
					if (securityIdentifier == null)
						return false;
					directorySecurity.SetOwner(securityIdentifier);
					directoryInfo.SetAccessControl(directorySecurity);
					return true;
				}
			}
			catch (Exception exc)
			{
				exception = exc;
				return false;
			}
		}
	}
}
