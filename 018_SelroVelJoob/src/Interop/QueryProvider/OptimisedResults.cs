/*
 * Small carrier structs for the query provider: a boxed value and a rewritten expression.
 */
using System.Linq.Expressions;

namespace SelroVel.Joob.Interop.QueryProvider
{
    internal struct OptimisationValue
    {
        internal object value;
    }

    internal struct WhereOptimisedResult
    {
        internal Expression OptimisedExpression;
    }
}
