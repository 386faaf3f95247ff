/*
 * Walks a LINQ Where call and records each comparison between a dictionary key member and a value
 * that can be reduced to a constant. All the walking happens in the constructor. After that, the
 * query methods only read the collected PossibleOptimisations. They report which keys lack any
 * comparison, the lowest or highest value per key and operator, and whether one operator covers
 * every key. EncounteredOr marks that an Or or OrElse appeared anywhere in the tree.
 */
using SelroVel.Joob;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace SelroVel.Joob.Interop.QueryProvider
{
    internal class WhereProcessor: ExpressionVisitor
    {

        internal Dictionary<MemberInfo, DictKey> DictionaryKeys { get; set; }
        internal List<OptimisationCandidate> PossibleOptimisations { get; set; }
        internal Type MemberType;
        internal MethodCallExpression OrigWhereMethodCall;
        internal bool EncounteredOr;

        internal WhereProcessor(Dictionary<MemberInfo, DictKey> dictKeys, Type memberType, MethodCallExpression whereMethodCall) 
        { 
            DictionaryKeys = dictKeys;
            PossibleOptimisations = new List<OptimisationCandidate>();
            MemberType = memberType;
            OrigWhereMethodCall = whereMethodCall;
            ProcessWhere();
        }

        private void ProcessWhere()
        {
            Visit(OrigWhereMethodCall);
        }

        protected override Expression VisitBinary(BinaryExpression b)
        {
            bool inverse = false;
            MemberExpression memberExp = null;
            // The flag is set for any Or node, including one nested under an And, so callers learn
            // only that one appeared, not where.
            if(b.NodeType == ExpressionType.Or || b.NodeType == ExpressionType.OrElse)
            {
                EncounteredOr = true;
            }
            // The left side is tried as the member whenever it is one; if that member is not a
            // key, the right side is not examined. A member on the right sets inverse, as in 5 <
            // x.
            if (b.Left is MemberExpression)
            {
                memberExp = (MemberExpression)b.Left;
            }
            else
            {
                inverse = true;
                memberExp = (b.Right as MemberExpression);
            }
            DictKey key;
            if (memberExp != null && DictionaryKeys.TryGetValue(memberExp.Member, out key))
            {
                Expression value = inverse ? b.Left : b.Right;
                ConstantExpression constValue = null;
                // Non-constant values, such as a captured local or a method call, are compiled and
                // run once here. If that fails, for instance because the value uses the lambda
                // parameter, the node is visited normally and nothing is recorded.
                if (value.NodeType != ExpressionType.Constant)
                {
                    try
                    {
                        //lambda expression and invoke to get scalar value
                        constValue = Expression.Constant(Expression.Lambda(value).Compile().DynamicInvoke(), value.Type);
                    }
                    catch
                    {
                        // cant optimise
                        return base.VisitBinary(b);
                    }
                }
                else
                {
                    constValue = (ConstantExpression)value;
                }
                object val = constValue.Value;
                // When the member is on the right, the operator passes through
                // ProcessorHelper.GetOppositeBinOperatorForDescending before it is stored as
                // Action and ProposedDictAction.
                ExpressionType etype = inverse ? ProcessorHelper.GetOppositeBinOperatorForDescending(b.NodeType) : b.NodeType;
                // The check uses the unflipped node type, so only comparisons other than NotEqual
                // are kept whichever side the member is on.
                if (b.NodeType == ExpressionType.Equal || b.NodeType == ExpressionType.GreaterThan || b.NodeType == ExpressionType.GreaterThanOrEqual || b.NodeType == ExpressionType.LessThan || b.NodeType == ExpressionType.LessThanOrEqual)
                {
                    PossibleOptimisations.Add(new OptimisationCandidate()
                    {
                        RelatedKey = key,
                        SimplifiedAction = ProcessorHelper.GetSimplifiedAction(etype),
                        Action = etype,
                        ConstValue = val,
                        OrigExpression = b,
                        ProposedDictAction = etype
                    });
                }
            }
            // Children are still visited, so comparisons nested inside And, Or or Not are
            // collected too.
            return base.VisitBinary(b);
        }

        internal List<DictKey> GetMissingKeys()
        {
            // Returns the keys that no candidate refers to; an empty result means every key got at
            // least one comparison.
            List<DictKey> res = new List<DictKey>();
            List<DictKey> foundKeys = new List<DictKey>();
            foreach (OptimisationCandidate candidate in PossibleOptimisations)
            {
                if(foundKeys.IndexOf(candidate.RelatedKey) == -1)
                    foundKeys.Add(candidate.RelatedKey);
            }
            foreach (KeyValuePair<MemberInfo, DictKey> kvp in DictionaryKeys)
            {
                DictKey key = kvp.Value;
                if(foundKeys.IndexOf(key) == -1)
                {
                    res.Add(key);
                }
            }
            return res;
        }

        internal OptimisationCandidate FindLowestCandidateForKeyAndAction(PropertyInfo key, ExpressionType action)
        {
            // Candidates are matched on MemberKey and simplified operator. The first match seeds
            // the result, and any later one that isLeftConstValLess ranks below it replaces it.
            // When nothing matches, the result is null.
            var intialElements = PossibleOptimisations.Where(candidate => candidate.RelatedKey.MemberKey == key && candidate.SimplifiedAction == action);
            OptimisationCandidate res = intialElements.FirstOrDefault();
            foreach (OptimisationCandidate candidate in intialElements)
            {
                if (ProcessorHelper.isLeftConstValLess(candidate.ConstValue, res.ConstValue, key))
                {
                    res = candidate;
                }
            }
            return res;
        }

        internal OptimisationCandidate FindHighestCandidateForKeyAndAction(PropertyInfo key, ExpressionType action)
        {
            // Mirror of the lowest search: a candidate is kept whenever isLeftConstValGreater
            // ranks it above the current one.
            var intialElements = PossibleOptimisations.Where(candidate => candidate.RelatedKey.MemberKey == key && candidate.SimplifiedAction == action);
            OptimisationCandidate res = intialElements.FirstOrDefault();
            foreach (OptimisationCandidate candidate in intialElements)
            {
                if (ProcessorHelper.isLeftConstValGreater(candidate.ConstValue, res.ConstValue, key))
                {
                    res = candidate;
                }
            }
            return res;
        }

        internal OptimisationCandidate FindLowestCandidateForKey(PropertyInfo key)
        {
            // Same search across every operator for this key, so an Equal candidate and a
            // GreaterThan candidate compete on value alone.
            var intialElements = PossibleOptimisations.Where(candidate => candidate.RelatedKey.MemberKey == key);
            OptimisationCandidate res = intialElements.FirstOrDefault();
            foreach (OptimisationCandidate candidate in intialElements)
            {
                if (ProcessorHelper.isLeftConstValLess(candidate.ConstValue, res.ConstValue, key))
                {
                    res = candidate;
                }
            }
            return res;
        }

        internal OptimisationCandidate FindHighestCandidateForKey(PropertyInfo key)
        {
            var intialElements = PossibleOptimisations.Where(candidate => candidate.RelatedKey.MemberKey == key);
            OptimisationCandidate res = intialElements.FirstOrDefault();
            foreach (OptimisationCandidate candidate in intialElements)
            {
                if (ProcessorHelper.isLeftConstValGreater(candidate.ConstValue, res.ConstValue, key))
                {
                    res = candidate;
                }
            }
            return res;
        }

        internal ExpressionType? FindFullyRepresentedAction()
        {
            // Operators are tried in this fixed order and the first one that every key has wins.
            // With keys A and B and candidates A == 1, B == 2 and A > 0, Equal is returned; with A
            // > 0 and B >= 3, the result is null.
            List<ExpressionType> actions = new List<ExpressionType>{ExpressionType.Equal, ExpressionType.GreaterThan, ExpressionType.GreaterThanOrEqual, ExpressionType.LessThan, ExpressionType.LessThanOrEqual};
            foreach (ExpressionType action in actions)
            {
                if (IsActionFullyRepresented(action))
                {
                    return action;
                }
            }
            return null;
        }

        internal bool IsActionFullyRepresented(ExpressionType action)
        {
            // Matches on the stored Action, not SimplifiedAction. When DictionaryKeys is empty the
            // loop never runs, so every action counts as fully represented.
            foreach (KeyValuePair<MemberInfo, DictKey> kvp in DictionaryKeys)
            {
                DictKey dictKey = kvp.Value;
                if(PossibleOptimisations.Where(candidate => candidate.RelatedKey.MemberKey == dictKey.MemberKey && candidate.Action == action).FirstOrDefault() == null)
                {
                    return false;
                }
            }
            return true;
        }

        internal ExpressionType? GetNextPossibleAction(List<ExpressionType> ignore)
        {
            ExpressionType? res = null;
            foreach (KeyValuePair<MemberInfo, DictKey> kvp in DictionaryKeys)
            {
                DictKey dictKey = kvp.Value;
                foreach (OptimisationCandidate candidate in PossibleOptimisations)
                {
                    // Break leaves only the inner loop, so later keys overwrite res. The returned
                    // value comes from the last key, in dictionary order, that has a candidate
                    // outside ignore, or is null when no key does.
                    if (candidate.RelatedKey.MemberKey == dictKey.MemberKey && ignore.IndexOf(candidate.SimplifiedAction) == -1)
                    {
                        res = candidate.SimplifiedAction;
                        break;
                    }
                }
            }
            return res;
        }
    }
}
