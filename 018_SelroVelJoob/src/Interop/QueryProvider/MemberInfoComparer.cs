using System.Collections.Generic;
using System.Reflection;

namespace SelroVel.Joob.Interop.QueryProvider
{
   //this class is used for dictionary of PropertyInfos (in JoobKeyObject), this is necessary due to a dodgy override of Equals & GetHashCode in PropertyInfo
   internal class MemberInfoComparer : IEqualityComparer<MemberInfo>
   {
      #region IEqualityComparer<MemberInfo> Members

      /// <summary>
      /// Identity is the metadata token and module, so PropertyInfos reached through different
      /// reflected types compare equal.
      /// </summary>
      public bool  Equals(MemberInfo x, MemberInfo y)
      {
         return x.MetadataToken == y.MetadataToken && x.Module == y.Module;
      }

      public int GetHashCode(MemberInfo obj)
      {
         return obj.MetadataToken.GetHashCode() ^ obj.Module.GetHashCode();
      }

      #endregion
   }
}
