/*
 * Runs a query expression. It rewrites the expression, wraps it in a parameterless lambda,
 * compiles it, and invokes it to get the query's result.
 */
using System;
using System.Linq.Expressions;

namespace SelroVel.Joob.Interop.QueryProvider
{
   internal class JoobQueryProvider : QueryProviderBase
   {
      internal override object Execute(Expression expression)
      {
         LambdaExpression f = Expression.Lambda(Translate(expression));
         Delegate func = f.Compile();
         return func.DynamicInvoke();
      }

      /// <summary>
      /// Dictionary constants are replaced first, and the where-optimisation pass then works on
      /// that rewritten tree.
      /// </summary>
      private Expression Translate(Expression expression)
      {
         Expression preprocessed = new QueryTranslator().ReplaceDictConsts(expression).TranslatedExpression;
         preprocessed = new WhereOptimiser().OptimiseWhere(preprocessed).OptimisedExpression;
         return preprocessed;
      }
   }
}
