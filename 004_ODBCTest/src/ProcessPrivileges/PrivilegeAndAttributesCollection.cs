/*
 * Exposes a list of privilege and attribute pairs as a read-only collection whose ToString prints
 * one aligned line per pair.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace ProcessPrivileges
{
#pragma warning disable 1591

  [Serializable]
  public sealed class PrivilegeAndAttributesCollection : ReadOnlyCollection<PrivilegeAndAttributes>
  {
    internal PrivilegeAndAttributesCollection(IList<PrivilegeAndAttributes> list) : base(list)
    {
    }

    public override string ToString()
    {
      var sb = new StringBuilder();
      var longestPriv = this.Max(privilegeAndAttributes => privilegeAndAttributes.Privilege.ToString().Length);
      foreach (var privilegeAndAttributes in this)
      {
        sb.Append(privilegeAndAttributes.Privilege);
        // Each privilege name is padded to the length of the longest one, so with lengths of 20
        // and 15 the shorter name gets 5 spaces and every => falls in the same column.
        var paddingRequired = longestPriv - privilegeAndAttributes.Privilege.ToString().Length;
        var padding = new char[paddingRequired];
        for (var index = 0; index < paddingRequired; index++)
        {
          padding[index] = ' ';
        }

        sb.Append(padding);
        sb.Append(" => ");
        sb.AppendLine(privilegeAndAttributes.PrivilegeAttributes.ToString());
      }

      return sb.ToString();
    }
  }
#pragma warning restore 1591
}
