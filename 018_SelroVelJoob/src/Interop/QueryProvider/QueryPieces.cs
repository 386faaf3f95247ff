using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace SelroVel.Joob.Interop.QueryProvider
{
    /// <summary>
    /// One key of a member key dictionary, as the Where optimiser sees it: the member it reads,
    /// its order and the path from the dictionary's member to the object that holds it.
    /// </summary>
    internal sealed class DictKey
    {
        internal DictKey(PropertyInfo memberKey, bool ascending, bool caseInsensitive, int sortOrder, List<string> keypath, int length)
        {
            MemberKey = memberKey;
            Ascending = ascending;
            CaseInsensitive = caseInsensitive;
            SortOrder = sortOrder;
            Keypath = keypath;
            Length = length;
        }

        internal PropertyInfo MemberKey { get; }
        internal bool Ascending { get; }
        internal bool CaseInsensitive { get; }
        internal int SortOrder { get; }
        internal List<string> Keypath { get; }
        internal int Length { get; }
    }

    /// <summary>
    /// A comparison of a dictionary key with a value known before the query runs.
    /// </summary>
    internal sealed class OptimisationCandidate
    {
        internal DictKey RelatedKey { get; set; }
        internal ExpressionType SimplifiedAction { get; set; }
        internal ExpressionType Action { get; set; }
        internal ExpressionType ProposedDictAction { get; set; }
        internal object ConstValue { get; set; }
        internal Expression OrigExpression { get; set; }
    }

    /// <summary>
    /// One check that ends a key range scan: the member reached through PathToKey compared with
    /// Value by Operator; the checks are AND'ed unless one says otherwise.
    /// </summary>
    internal sealed class EndCriteria
    {
        internal List<string> PathToKey { get; set; } = new List<string>();
        internal PropertyInfo MemberKey { get; set; }
        internal object Value { get; set; }
        internal ExpressionType? Operator { get; set; }
        internal bool AndTogether { get; set; } = true;
    }
}
