/*
 * Supports planning a keyed scan of a member-key dictionary from LINQ comparisons.
 * HasPotentialForOptimisation checks that a call's receiver is a constant
 * MemberKeyDictionaryReader and returns that reader. GetDictionaryKeys reflects over the reader to
 * describe its key properties as DictKey entries. The remaining helpers decide whether a constant
 * can bound a scan for a given operator and key direction. They also supply minimum and maximum
 * sentinel values when no constant can, pick the operator that ends a scan, and name the start-key
 * call for an operator. GetAppropriateJadeParam wraps a constant in the matching JadeParam type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Security;
using System.Security.Permissions;

namespace SelroVel.Joob.Interop.QueryProvider
{
   internal static class OptimisationHelper
   {
       /// <summary>
       /// The try block turns every unsuitable receiver into a false result. A receiver that is not
       /// a constant fails at .Value. A non-generic or wrongly shaped type fails in
       /// MakeGenericType. enumerableObj keeps the constant's value whenever it was read, even when
       /// false is returned.
       /// </summary>
       internal static bool HasPotentialForOptimisation(MethodCallExpression m, out object enumerableObj)
       {
           enumerableObj = null;
           Type cType = null;
           Type[] genericDictType = null;
           Type cTypedAsMemOptBase = null;

           Expression receiver = QueryTranslator.GetReceiverArgFromMethod(m);

           try
           {
               enumerableObj = (receiver as ConstantExpression).Value;
               cType = enumerableObj.GetType();
               genericDictType = cType.GetGenericArguments();
               cTypedAsMemOptBase = typeof(MemberKeyDictionaryReader<,>);
               cTypedAsMemOptBase = cTypedAsMemOptBase.MakeGenericType(genericDictType);
           }
           catch
           {
               return false;
           }

           // The second generic argument is the dictionary's member type. The call qualifies only
           // if the receiver's type is exactly the closed reader type, and the lambda in
           // Arguments[1] declares a parameter of that member type.
           Type dictMemberType = genericDictType[1];
           if (cType != cTypedAsMemOptBase || ((LambdaExpression)m.Arguments[1]).Parameters.Where(param => param.Type == dictMemberType).FirstOrDefault() == null)
           {
               return false;
           }

           return true;
       }

       [SecuritySafeCritical]
       private static string GetPropertyName(Internals.PropertyDesc propDesc)
       {
          return propDesc.PropertyName;
       }

       [SecuritySafeCritical]
       internal static Dictionary<MemberInfo, DictKey> GetDictionaryKeys(object enumerableObj, out JoobDictionaryKey dictionaryKey)
       {
          PropertyInfo dictionaryProp = enumerableObj.GetType().GetProperty("dictionary", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Instance);
          Dictionary<MemberInfo, DictKey> dict = new Dictionary<MemberInfo, DictKey>(new MemberInfoComparer());
          object dictObj = dictionaryProp.GetValue(enumerableObj, null);
          MethodInfo keyTypeMethodInfo = dictObj.GetType().GetProperty("KeyType").GetGetMethod();
          // GetGetMethod returns null when the KeyType getter is not public, so this reports that
          // case by name.
          if (keyTypeMethodInfo == null)
          {
             throw new MissingMemberException(String.Format(CultureInfo.CurrentCulture, "No {0} property defined for type: {1}", "KeyType", dictObj.GetType().Name));
          }
          Type keyType = keyTypeMethodInfo.Invoke(dictObj, null) as Type;
          ConstructorInfo cons = keyType.GetConstructor(new Type[0]);
          dictionaryKey = cons.Invoke(null) as JoobDictionaryKey;
          if (dictionaryKey != null)
          {
             // Each DictKey takes its direction from the inverse of Descending and its case and
             // sort settings from the metadata. A key with no key path gets an empty list of
             // names. Two metadata entries resolving to the same property make Dictionary.Add
             // throw.
             foreach (var item in dictionaryKey.KeyMetadata)
             {
                Internals.KeyDesc key = item.KeyDesc;
                PropertyInfo propInfo = key.PropDescOwner.JoobClassType().GetProperty(((Internals.PropertyDesc)key).PropertyName.FirstCharToUpper());
                dict.Add(propInfo, new DictKey(propInfo, !key.Descending, key.CaseInsensitive, key.SortOrder, key.Keypath != null ? key.Keypath.Select(GetPropertyName).ToList() : new List<string>(), (int)((Internals.PropertyDesc)key).Length));
             }
          }
          return dict;
       }

      /// <summary>
      /// Decides whether a comparison's constant can serve as the scan's start value. On an
      /// ascending key, x &gt; 5 starts at 5, so true is returned. On a descending key, only &lt;
      /// and &lt;= start at their constant. Equality always can, and any other operator cannot.
      /// </summary>
      internal static bool CanUseConstValueForActionAndKey(ExpressionType action, DictKey key)
      {
         switch (action)
         {
            case ExpressionType.GreaterThan:
            case ExpressionType.GreaterThanOrEqual:
               return key.Ascending;
            case ExpressionType.LessThan:
            case ExpressionType.LessThanOrEqual:
               return !key.Ascending;
            case ExpressionType.Equal:
               return true;
            default:
               return false;
         }
      }

      /// <summary>
      /// For range operators whose constant cannot start the scan, this supplies the key's extreme.
      /// It gives the minimum for ascending keys and the maximum for descending keys. The bool
      /// result reports whether a sentinel exists for the property type.
      /// </summary>
      internal static bool SetDefaultStartValueForActionAndKey(ExpressionType action, DictKey key, out object value)
      {
         value = null;
         switch (action)
         {
            case ExpressionType.LessThan:
            case ExpressionType.LessThanOrEqual:
            case ExpressionType.GreaterThan:
            case ExpressionType.GreaterThanOrEqual:
               {
                  if (!key.Ascending)
                  {
                     return GetMaximalValueForProp(key.MemberKey, out value);
                  }
                  else return GetMinimalValueForProp(key.MemberKey, out value);
               }
            default:
               return false;
         }
      }

      /// <summary>
      /// Mirrors SetDefaultStartValueForActionAndKey: an ascending key stops at the maximum and a
      /// descending key at the minimum.
      /// </summary>
      internal static bool SetDefaultStopValueForActionAndKey(ExpressionType action, DictKey key, out object value)
      {
         value = null;
         switch (action)
         {
            case ExpressionType.LessThan:
            case ExpressionType.LessThanOrEqual:
            case ExpressionType.GreaterThan:
            case ExpressionType.GreaterThanOrEqual:
               {
                  if (!key.Ascending)
                  {
                     return GetMinimalValueForProp(key.MemberKey, out value);
                  }
                  else return GetMaximalValueForProp(key.MemberKey, out value);
               }
            default:
               return false;
         }
      }

      
      /// <summary>
      /// Picks a sentinel by the property's TypeCode. An enum property reports its underlying
      /// type's code, so it receives a boxed integer limit rather than an enum value. Object-coded
      /// types other than the four listed return false with value null.
      /// </summary>
      internal static bool GetMaximalValueForProp(PropertyInfo propInfo, out Object value)
      {
         value = null;
         TypeCode typeCode = Type.GetTypeCode(propInfo.PropertyType);
         switch (typeCode)
         {
            case TypeCode.Boolean:
               value = true;
               return true;
            case TypeCode.Byte:
               value = Byte.MaxValue;
               return true;
            case TypeCode.Char:
               value = Char.MaxValue;
               return true;
            case TypeCode.DateTime:
               value = DateTime.MaxValue;
               return true;
            case TypeCode.Decimal:
               value = 99999999999999999999999m;
               return true;
            case TypeCode.Double:
               value = Double.MaxValue;
               return true;
            case TypeCode.Int16:
               value = Int16.MaxValue;
               return true;
            case TypeCode.Int32:
               value = Int32.MaxValue;
               return true;
            case TypeCode.Int64:
               value = Int64.MaxValue;
               return true;
            case TypeCode.Single:
               value = Single.MaxValue;
               return true;
            case TypeCode.UInt16:
               value = UInt16.MaxValue;
               return true;
            case TypeCode.UInt32:
               value = UInt32.MaxValue;
               return true;
            case TypeCode.UInt64:
               value = UInt64.MaxValue;
               return true;
            case TypeCode.String:
               {
                  // value starts as a boxed char. The six concatenations (i = 0 to 5) then produce
                  // a string of seven Char.MaxValue characters.
                  value = Char.MaxValue;
                  for (int i = 0; i <= 5; i++)
                  {
                     value = String.Concat(value, Char.MaxValue);
                  }
                  return true;
               }
            // Covers value types whose TypeCode is Object: TimeSpan, DateTimeOffset and Point. For
            // Point, both coordinates are set to the int limit.
            case TypeCode.Object:
               {
                  Type propType = propInfo.PropertyType;
                  if (propType == typeof(DateTime))
                  {
                     value = DateTime.MaxValue;
                  }
                  else if (propType == typeof(TimeSpan))
                  {
                     value = TimeSpan.MaxValue;
                  }
                  else if (propType == typeof(DateTimeOffset))
                  {
                     value = DateTimeOffset.MaxValue;
                  }
                  else if (propType == typeof(Point))
                  {
                     value = new Point(Int32.MaxValue, Int32.MaxValue);
                  }
                  else return false;
                  return true;
               }
            default:
               return false;
         }
      }

      /// <summary>
      /// The lower counterpart of GetMaximalValueForProp, with the same type dispatch and the same
      /// false result for unsupported types.
      /// </summary>
      internal static bool GetMinimalValueForProp(PropertyInfo propInfo, out Object value)
      {
         value = null;
         TypeCode typeCode = Type.GetTypeCode(propInfo.PropertyType);
         switch (typeCode)
         {
            case TypeCode.Boolean:
               value = false;
               return true;
            case TypeCode.Byte:
               value = Byte.MinValue;
               return true;
            case TypeCode.Char:
               value = Char.MinValue;
               return true;
            case TypeCode.DateTime:
               value = DateTime.MinValue;
               return true;
            case TypeCode.Decimal:
               value = -99999999999999999999999m;
               return true;
            case TypeCode.Double:
               value = Double.MinValue;
               return true;
            case TypeCode.Int16:
               value = Int16.MinValue;
               return true;
            case TypeCode.Int32:
               value = Int32.MinValue;
               return true;
            case TypeCode.Int64:
               value = Int64.MinValue;
               return true;
            case TypeCode.Single:
               value = Single.MinValue;
               return true;
            case TypeCode.UInt16:
               value = UInt16.MinValue;
               return true;
            case TypeCode.UInt32:
               value = UInt32.MinValue;
               return true;
            case TypeCode.UInt64:
               value = UInt64.MinValue;
               return true;
            case TypeCode.String:
               {
                  // The lowest string sentinel is a one-character string holding Char.MinValue.
                  value = Char.MinValue.ToString();
                  return true;
               }
            case TypeCode.Object:
               {
                  Type propType = propInfo.PropertyType;
                  if (propType == typeof(DateTime))
                  {
                     value = DateTime.MinValue;
                  }
                  else if (propType == typeof(TimeSpan))
                  {
                     value = TimeSpan.MinValue;
                  }
                  else if (propType == typeof(DateTimeOffset))
                  {
                     value = DateTimeOffset.MinValue;
                  }
                  else if (propType == typeof(Point))
                  {
                     value = new Point(Int32.MinValue, Int32.MinValue);
                  }
                  else return false;
                  return true;
               }
            default:
               return false;
         }
      }

      /// <summary>
      /// Equal and NotEqual are the only node types reported here.
      /// </summary>
      internal static bool IsBreakOnFirstKeyType(ExpressionType nodeType)
      {
         return nodeType == ExpressionType.NotEqual || nodeType == ExpressionType.Equal;
      }
      
      /// <summary>
      /// Strings bypass the operator complement, so every string key ends its scan on NotEqual
      /// whatever the original comparison.
      /// </summary>
      internal static ExpressionType GetOppositeNodeTypeForDataType(ExpressionType nodeType, TypeCode typeCode)
      {
         // for string truncation always make breaker a NotEqual rather than something like LT, etc.
         if (typeCode == TypeCode.String)
         {
            return ExpressionType.NotEqual;
         }
         return GetBreakingOperatorForNodeType(nodeType);
      }
      
      /// <summary>
      /// Returns the logical complement of a comparison. For x &lt; 10 the result is
      /// GreaterThanOrEqual, which first holds when x reaches 10. Any non-comparison node type
      /// throws NotImplementedException.
      /// </summary>
      internal static ExpressionType GetBreakingOperatorForNodeType(ExpressionType nodeType)
      {
         ExpressionType newNodeType = nodeType;
         switch (nodeType)
         {
            case ExpressionType.LessThan:
               newNodeType = ExpressionType.GreaterThanOrEqual;
               break;
            case ExpressionType.LessThanOrEqual:
               newNodeType = ExpressionType.GreaterThan;
               break;
            case ExpressionType.GreaterThan:
               newNodeType = ExpressionType.LessThanOrEqual;
               break;
            case ExpressionType.GreaterThanOrEqual:
               newNodeType = ExpressionType.LessThan;
               break;
            case ExpressionType.Equal:
               newNodeType = ExpressionType.NotEqual;
               break;
            case ExpressionType.NotEqual:
               newNodeType = ExpressionType.Equal;
               break;
            default:
               throw new NotImplementedException(String.Format(CultureInfo.CurrentCulture, "No opposite of expression type: '{0}' has been implemented", nodeType));
         }
         return newNodeType;
      }
      
      /// <summary>
      /// Maps a comparison to the name of a start-key call. Equal shares StartKeyGeq with
      /// GreaterThanOrEqual, so an equality scan starts at the first key not below the constant.
      /// NotEqual, And and Or have no start call and give null. A null argument equals none of the
      /// listed types, so it reaches the NotSupportedException branch.
      /// </summary>
      internal static string TranslateBinary(ExpressionType? type)
      {
         string result = null;
         if (type == ExpressionType.Equal)
         {
            result = "StartKeyGeq";
         }
         else if (type == ExpressionType.LessThan)
         {
            result = "StartKeyLss";
         }
         else if (type == ExpressionType.LessThanOrEqual)
         {
            result = "StartKeyLeq";
         }
         else if (type == ExpressionType.GreaterThan)
         {
            result = "StartKeyGtr";
         }
         else if (type == ExpressionType.GreaterThanOrEqual)
         {
            result = "StartKeyGeq";
         }
         else if (type == ExpressionType.NotEqual)
         {
            result = null;
         }
         else if (type == ExpressionType.And)
         {
            result = null;
         }
         else if (type == ExpressionType.Or)
         {
            result = null;
         }
         else
         {
            throw new NotSupportedException(String.Format(CultureInfo.CurrentCulture, "The expression type '{0}' is not supported", type));
         }
         return result;
      }
      
      [SecuritySafeCritical]
      internal static JadeParam GetAppropriateJadeParam(object val)
       {
           JadeParam p;
           switch (Type.GetTypeCode(val.GetType()))
           {
               case TypeCode.Boolean:
                   p = new JadeParamBoolean((bool)val);
                   break;
               case TypeCode.String:
                   p = new JadeParamShortString((string)val);
                   break;
               case TypeCode.Int16:
               case TypeCode.Int32:
                   p = new JadeParamInteger(Convert.ToInt32(val, CultureInfo.InvariantCulture));
                   break;
               case TypeCode.Int64:
                   p = new JadeParamInteger64((long)val);
                   break;
               case TypeCode.Decimal:
                   p = new JadeParamDecimal((decimal)val);
                   break;
               case TypeCode.Object:
                   p = new JadeParamJadeObject((JoobObject)val);
                   break;
               default:
                   throw new NotSupportedException(String.Format(CultureInfo.CurrentCulture, "The type '{0}' is not supported", Type.GetTypeCode(val.GetType())));
           }
           return p;
       }
   }
}
