/*
 * Compiles a list of end criteria into one predicate over a value. Each criterion becomes a
 * comparison between a property, reached through its key path, and a constant. HandleBinaries
 * calls GetBinaryExpression once per criterion, then calls BindExpressions repeatedly, joining the
 * comparisons in pairs until one expression is left. BuildStopPointDelegate places that expression
 * in a block and compiles it.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace SelroVel.Joob.Interop.QueryProvider
{
   internal static class DelegateBuilder
   {
      /// <summary>
      /// The compiled body assigns the combined comparison to the local res and then yields res,
      /// because the last expression of a block is its value.
      /// </summary>
      internal static Func<TValue, bool> BuildStopPointDelegate<TValue>(List<EndCriteria> crits)
      {
         ParameterExpression valueParam = Expression.Parameter(typeof(TValue), "TValue");
         ParameterExpression resultVar = Expression.Variable(typeof(bool), "res");

         Expression<Func<TValue, bool>> expr = 
            Expression.Lambda<Func<TValue, bool>>(
               Expression.Block(
                  new[] { resultVar },
                  Expression.Assign(resultVar, HandleBinaries(crits, valueParam)), resultVar
               ), valueParam);

         return expr.Compile();
      }

      /// <summary>
      /// Every comparison is joined with AndAlso, or every one with OrElse. A single criterion
      /// whose AndTogether is false switches the whole list to OrElse. An empty list builds no
      /// expression, so this returns null.
      /// </summary>
      private static Expression HandleBinaries(List<EndCriteria> crits, ParameterExpression param)
      {
         List<Expression> exps = new List<Expression>();
         bool andTogether = true;
         foreach (var crit in crits)
         {
            exps.Add(GetBinaryExpression(crit, param));
            if (!crit.AndTogether)
            {
               andTogether = false;
            }
         }

         int numExps = exps.Count;

         if (numExps == 1)
         {  // special case where little optimization can be done
            return exps[0];
         }

         // Each pass halves the count, rounding up. Five comparisons a to e become [a&&b, c&&d,
         // e], then [(a&&b)&&(c&&d), e], then one expression.
         List<Expression> newExps = BindExpressions(exps, andTogether);

         while (newExps.Count > 1)
         {
            newExps = BindExpressions(newExps, andTogether);
         }

         return newExps.Count == 1 ? newExps[0] : null;
      }

      private static List<Expression> BindExpressions(List<Expression> exps, bool andTogether)
      {
         List<Expression> boundExps = new List<Expression>();
         int numExps = exps.Count;
         for (int i = 0; i < numExps; i += 2)
         {
            Expression left;
            Expression right = null;
            left = exps[i];
            // With an odd count, the last expression has no partner and is carried into the next
            // pass unchanged.
            if (i + 1 <= numExps - 1)
            {
               right = exps[i + 1];
            }
            Expression expr;
            if (right != null)
            {
               expr = andTogether ? Expression.AndAlso(left, right) : Expression.OrElse(left, right);
            }
            else
            {
               expr = left;
            }
            boundExps.Add(expr);
         }

         return boundExps;
      }

      /// <summary>
      /// Builds param.Seg1.Seg2...MemberKey. It capitalises each path segment and looks it up as a
      /// public property on the type reached so far. It then compares the result with crit.Value
      /// using crit.Operator. Reading .Value on that nullable operator requires it to be set.
      /// </summary>
      private static BinaryExpression GetBinaryExpression(EndCriteria crit, ParameterExpression param)
      {
         Type type = param.Type;
         Expression expr = param;
         foreach (var item in crit.PathToKey)
         {
            var propInfo = type.GetProperty(item.FirstCharToUpper());
            expr = Expression.Property(expr, propInfo);
            type = propInfo.PropertyType;
         }
         Type memberKeyType = crit.MemberKey.PropertyType;
         Expression M = Expression.Property(expr, crit.MemberKey);
         // cannot perform Joob attribute equality by regular means so convert to JoobObject in these special cases
         if (memberKeyType.IsSubclassOf(typeof(JoobObject)))
         {
            M = Expression.Convert(M, typeof(JoobObject));
         }

         // A JoobObject value is typed as JoobObject too, so both operands match the converted
         // member for MakeBinary. A null Value stays a constant of static type object.
         Expression val = Expression.Constant(crit.Value);
         if (crit.Value != null)
         {
            var valType = crit.Value.GetType();
            if (valType.IsSubclassOf(typeof(JoobObject)))
            {
               val = Expression.Constant(crit.Value, typeof(JoobObject));
            }
         }

         ExpressionType type2 = crit.Operator.Value;
         var C = Expression.MakeBinary(type2, M, val);
         return C;
      }
   }
}
