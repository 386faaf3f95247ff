/*
 * Compares and rewrites the operators and constant values used when working out key ranges.
 * GetSimplifiedAction widens strict comparisons to inclusive ones.
 * GetOppositeBinOperatorForDescending flips a comparison's direction for descending keys. The two
 * isLeftConstVal methods order two boxed constants of the same type, which lets callers keep the
 * tighter of two bounds.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;

namespace SelroVel.Joob.Interop.QueryProvider
{
   internal static class ProcessorHelper
   {
      /// <summary>
      /// Only GreaterThan and LessThan change, to GreaterThanOrEqual and LessThanOrEqual. Every
      /// other node type is returned as given.
      /// </summary>
      internal static ExpressionType GetSimplifiedAction(ExpressionType action)
      {
         if (action == ExpressionType.GreaterThan)
         {
            return ExpressionType.GreaterThanOrEqual;
         }
         else if (action == ExpressionType.LessThan)
         {
            return ExpressionType.LessThanOrEqual;
         }
         return action;
      }

      /// <summary>
      /// Mirrors rather than negates, unlike OptimisationHelper.GetBreakingOperatorForNodeType. On
      /// a descending key, x &lt; 5 becomes GreaterThan, while Equal and NotEqual stay the same.
      /// Non-comparison node types throw NotImplementedException.
      /// </summary>
      internal static ExpressionType GetOppositeBinOperatorForDescending(ExpressionType nodeType)
      {
         ExpressionType newNodeType = nodeType;
         switch (nodeType)
         {
            case ExpressionType.LessThan:
               newNodeType = ExpressionType.GreaterThan;
               break;
            case ExpressionType.LessThanOrEqual:
               newNodeType = ExpressionType.GreaterThanOrEqual;
               break;
            case ExpressionType.GreaterThan:
               newNodeType = ExpressionType.LessThan;
               break;
            case ExpressionType.GreaterThanOrEqual:
               newNodeType = ExpressionType.LessThanOrEqual;
               break;
            case ExpressionType.Equal:
               newNodeType = ExpressionType.Equal;
               break;
            case ExpressionType.NotEqual:
               newNodeType = ExpressionType.NotEqual;
               break;
            default:
               throw new NotImplementedException(String.Format(CultureInfo.CurrentCulture, "No mapping for ascending expression type: '{0}' has been specified", nodeType));
         }
         return newNodeType;
      }

      /// <summary>
      /// A null left value is never greater, and a non-null left value is greater than a null right
      /// value, so null ranks lowest. The switch reads the TypeCode of leftVal only, and unboxing
      /// rightVal to that type throws InvalidCastException if the two boxed types differ.
      /// </summary>
      internal static bool isLeftConstValGreater(Object leftVal, Object rightVal, PropertyInfo propInfo)
      {
         if (leftVal == null)
         {
            return false;
         }
         else if (rightVal == null)
         {
            return true;
         }
         TypeCode typeCode = Type.GetTypeCode(leftVal.GetType());
         switch (typeCode)
         {
            case TypeCode.Boolean:
               {
                  // For booleans the result is leftVal itself, without reading rightVal.
                  return (Boolean)leftVal;
               }
            case TypeCode.Byte:
               {
                  return (Byte)leftVal > (Byte)rightVal;
               }
            case TypeCode.Char:
               {
                  return (Char)leftVal > (Char)rightVal;
               }
            case TypeCode.DateTime:
               {
                  return (DateTime)leftVal > (DateTime)rightVal;
               }
            case TypeCode.Decimal:
               {
                  return (Decimal)leftVal > (Decimal)rightVal;
               }
            case TypeCode.Double:
               {
                  return (Double)leftVal > (Double)rightVal;
               }
            case TypeCode.Int16:
               {
                  return (Int16)leftVal > (Int16)rightVal;
               }
            case TypeCode.Int32:
               {
                  return (Int32)leftVal > (Int32)rightVal;
               }
            case TypeCode.Int64:
               {
                  return (Int64)leftVal > (Int64)rightVal;
               }
            case TypeCode.Single:
               {
                  return (Single)leftVal > (Single)rightVal;
               }
            case TypeCode.UInt16:
               {
                  return (UInt16)leftVal > (UInt16)rightVal;
               }
            case TypeCode.UInt32:
               {
                  return (UInt32)leftVal > (UInt32)rightVal;
               }
            case TypeCode.UInt64:
               {
                  return (UInt64)leftVal > (UInt64)rightVal;
               }
            case TypeCode.String:
               {
                  // Strings are ordered with current-culture rules, so the result can change with
                  // the thread's culture.
                  return String.Compare((String)leftVal, (String)rightVal, StringComparison.CurrentCulture) > 0;
               }
            // For Object-coded values, propInfo's declared type picks the comparison. Any type
            // besides TimeSpan, DateTimeOffset and Point returns false.
            case TypeCode.Object:
               {
                  Type propType = propInfo.PropertyType;
                  if (propType == typeof(DateTime))
                  {
                     return (DateTime)leftVal > (DateTime)rightVal;
                  }
                  else if (propType == typeof(TimeSpan))
                  {
                     return (TimeSpan)leftVal > (TimeSpan)rightVal;
                  }
                  else if (propType == typeof(DateTimeOffset))
                  {
                     return (DateTimeOffset)leftVal > (DateTimeOffset)rightVal;
                  }
                  else if (propType == typeof(Point))
                  {
                     // A Point is greater only when both coordinates are greater. (3,4) against
                     // (1,2) is true, but (3,1) against (1,2) is false because Y is not greater.
                     return (((Point)leftVal).X > ((Point)rightVal).X ? ((Point)leftVal).Y > ((Point)rightVal).Y : false);
                  }
                  else return false;
               }
            default:
               return false;
         }
      }

      /// <summary>
      /// A null left value counts as less, even when rightVal is also null. For two nulls this
      /// returns true while isLeftConstValGreater returns false. A non-null left value is never
      /// less than a null.
      /// </summary>
      internal static bool isLeftConstValLess(Object leftVal, Object rightVal, PropertyInfo propInfo)
      {
         if (leftVal == null)
         {
            return true;
         }
         else if (rightVal == null)
         {
            return false;
         }
         TypeCode typeCode = Type.GetTypeCode(leftVal.GetType());
         switch (typeCode)
         {
            case TypeCode.Boolean:
               {
                  // For booleans the result is true exactly when leftVal is false, without reading
                  // rightVal.
                  return !(Boolean)leftVal;
               }
            case TypeCode.Byte:
               {
                  return (Byte)leftVal < (Byte)rightVal;
               }
            case TypeCode.Char:
               {
                  return (Char)leftVal < (Char)rightVal;
               }
            case TypeCode.DateTime:
               {
                  return (DateTime)leftVal < (DateTime)rightVal;
               }
            case TypeCode.Decimal:
               {
                  return (Decimal)leftVal < (Decimal)rightVal;
               }
            case TypeCode.Double:
               {
                  return (Double)leftVal < (Double)rightVal;
               }
            case TypeCode.Int16:
               {
                  return (Int16)leftVal < (Int16)rightVal;
               }
            case TypeCode.Int32:
               {
                  return (Int32)leftVal < (Int32)rightVal;
               }
            case TypeCode.Int64:
               {
                  return (Int64)leftVal < (Int64)rightVal;
               }
            case TypeCode.Single:
               {
                  return (Single)leftVal < (Single)rightVal;
               }
            case TypeCode.UInt16:
               {
                  return (UInt16)leftVal < (UInt16)rightVal;
               }
            case TypeCode.UInt32:
               {
                  return (UInt32)leftVal < (UInt32)rightVal;
               }
            case TypeCode.UInt64:
               {
                  return (UInt64)leftVal < (UInt64)rightVal;
               }
            case TypeCode.String:
               {
                  return String.Compare((String)leftVal, (String)rightVal, StringComparison.CurrentCulture) < 0;
               }
            case TypeCode.Object:
               {
                  Type propType = propInfo.PropertyType;
                  if (propType == typeof(DateTime))
                  {
                     return (DateTime)leftVal < (DateTime)rightVal;
                  }
                  else if (propType == typeof(TimeSpan))
                  {
                     return (TimeSpan)leftVal < (TimeSpan)rightVal;
                  }
                  else if (propType == typeof(DateTimeOffset))
                  {
                     return (DateTimeOffset)leftVal < (DateTimeOffset)rightVal;
                  }
                  else if (propType == typeof(Point))
                  {
                     // As in the greater test, a Point is less only when X and Y are both less.
                     // (0,0) against (1,2) is true, and (0,5) against (1,2) is false.
                     return (((Point)leftVal).X < ((Point)rightVal).X ? ((Point)leftVal).Y < ((Point)rightVal).Y : false);
                  }
                  else return false;
               }
            default:
               return false;
         }
      }
   }
}
