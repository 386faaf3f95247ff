/*
 * Finds the element type of a sequence type. It returns the type itself when no IEnumerable<T> is
 * found.
 */
using System;
using System.Collections.Generic;

namespace SelroVel.Joob.Interop.QueryProvider
{
   internal static class TypeSystem
   {
      /// <summary>
      /// For example, List&lt;int&gt; and int[] give int. A string gives string, because strings
      /// are not treated as sequences here.
      /// </summary>
      internal static Type GetElementType(Type seqType)
      {
         Type iEnumerableType;
         iEnumerableType = FindIEnumerable(seqType);
         if (iEnumerableType == null)
         {
            return seqType;
         }
         else 
         {
            return iEnumerableType.GetGenericArguments()[0];
         }
      }

      /// <summary>
      /// Searches in a fixed order: arrays first, then IEnumerable&lt;T&gt; over each generic
      /// argument, then each implemented interface recursively, and finally the base type below
      /// object. The first match wins.
      /// </summary>
      private static Type FindIEnumerable(Type seqType)
      {
         if (seqType == null || seqType == typeof(string))
            return null;
         if (seqType.IsArray)
            return typeof(IEnumerable<>).MakeGenericType(
                   seqType.GetElementType());
         if (seqType.IsGenericType)
         {
            foreach (Type arg in seqType.GetGenericArguments())
            {
               Type ienum = typeof(IEnumerable<>).MakeGenericType(arg);
               if (ienum.IsAssignableFrom(seqType))
               {
                  return ienum;
               }
            }
         }
         Type[] ifaces = seqType.GetInterfaces();
         if (ifaces != null && ifaces.Length > 0)
         {
            foreach (Type iface in ifaces)
            {
               Type ienum = FindIEnumerable(iface);
               if (ienum != null) return ienum;
            }
         }
         if (seqType.BaseType != null && seqType.BaseType != typeof(object))
         {
            return FindIEnumerable(seqType.BaseType);
         }
         return null;
      }
   }
}
