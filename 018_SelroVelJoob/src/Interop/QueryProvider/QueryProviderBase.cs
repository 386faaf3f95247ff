using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace SelroVel.Joob.Interop.QueryProvider
{
    /// <summary>
    /// The IQueryProvider side of the dictionaries' LINQ support: queries are built as expression
    /// trees over the dictionary and handed to <see cref="Execute"/> when they are enumerated or a
    /// single result is asked for.
    /// </summary>
    internal abstract class QueryProviderBase : IQueryProvider
    {
        internal abstract object Execute(Expression expression);

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
        {
            return new Query<TElement>(this, expression);
        }

        public IQueryable CreateQuery(Expression expression)
        {
            Type elementType = TypeSystem.GetElementType(expression.Type);
            try
            {
                return (IQueryable)Activator.CreateInstance(typeof(Query<>).MakeGenericType(elementType), new object[] { this, expression });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public TResult Execute<TResult>(Expression expression)
        {
            return (TResult)Execute(expression);
        }

        object IQueryProvider.Execute(Expression expression)
        {
            return Execute(expression);
        }
    }

    /// <summary>
    /// A query built over a dictionary; enumerating it executes the expression through the
    /// provider.
    /// </summary>
    internal sealed class Query<T> : IOrderedQueryable<T>
    {
        readonly QueryProviderBase _provider;
        readonly Expression _expression;

        public Query(QueryProviderBase provider, Expression expression)
        {
            _provider = provider ?? throw new ArgumentNullException(nameof(provider));
            _expression = expression ?? throw new ArgumentNullException(nameof(expression));
        }

        public Type ElementType => typeof(T);

        public Expression Expression => _expression;

        public IQueryProvider Provider => _provider;

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)_provider.Execute(_expression)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Turns a query over dictionaries into one LINQ to Objects can run: each dictionary constant
    /// becomes an enumerable over the dictionary (a <see cref="MemberKeyDictionaryReader{TKey,TValue}"/>
    /// for a member key dictionary), nested queries are inlined, and every Queryable operator
    /// becomes its Enumerable counterpart.
    /// </summary>
    internal sealed class QueryTranslator : ExpressionVisitor
    {
        internal Expression TranslatedExpression { get; private set; }

        internal QueryTranslator ReplaceDictConsts(Expression expression)
        {
            TranslatedExpression = Visit(expression);
            return this;
        }

        /// <summary>The sequence a query operator works on: its first argument, or its receiver.</summary>
        internal static Expression GetReceiverArgFromMethod(MethodCallExpression m)
        {
            return m.Object ?? (m.Arguments.Count > 0 ? m.Arguments[0] : null);
        }

        protected override Expression VisitConstant(ConstantExpression c)
        {
            var value = c.Value;
            if (value is IQueryable queryable)
            {
                if (queryable.Provider is QueryProviderBase && !ReferenceEquals(queryable.Expression, null)
                    && !(queryable.Expression is ConstantExpression constant && ReferenceEquals(constant.Value, value)))
                {
                    // A query built earlier over a dictionary.
                    return Visit(queryable.Expression);
                }

                Type type = value.GetType();
                Type mkd = FindGeneric(type, typeof(MemberKeyDictionary<,>));
                if (mkd != null)
                {
                    Type readerType = typeof(MemberKeyDictionaryReader<,>).MakeGenericType(mkd.GetGenericArguments());
                    return Expression.Constant(Activator.CreateInstance(readerType, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { value }, null));
                }

                Type queryableOf = type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IQueryable<>));
                Type elementType = queryableOf != null ? queryableOf.GetGenericArguments()[0] : queryable.ElementType;
                return Expression.Constant(value, typeof(IEnumerable<>).MakeGenericType(elementType));
            }
            return c;
        }

        protected override Expression VisitMethodCall(MethodCallExpression m)
        {
            if (m.Method.DeclaringType != typeof(Queryable))
                return base.VisitMethodCall(m);

            var args = m.Arguments.Select(a => Visit(StripQuotes(a))).ToArray();
            MethodInfo method = FindEnumerableMethod(m.Method);
            return Expression.Call(method, args.Select((a, i) => Adapt(a, method.GetParameters()[i].ParameterType)));
        }

        static Expression Adapt(Expression arg, Type parameterType)
        {
            return parameterType.IsAssignableFrom(arg.Type) ? arg : Expression.Convert(arg, parameterType);
        }

        static Expression StripQuotes(Expression e)
        {
            while (e.NodeType == ExpressionType.Quote)
                e = ((UnaryExpression)e).Operand;
            return e;
        }

        static Type FindGeneric(Type type, Type definition)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == definition)
                    return t;
            return null;
        }

        /// <summary>The Enumerable operator with the same name and the same parameters, queryables read as enumerables.</summary>
        static MethodInfo FindEnumerableMethod(MethodInfo queryableMethod)
        {
            Type[] typeArgs = queryableMethod.IsGenericMethod ? queryableMethod.GetGenericArguments() : Type.EmptyTypes;
            Type[] wanted = queryableMethod.GetParameters().Select(p => AsEnumerableType(p.ParameterType)).ToArray();
            foreach (var candidate in typeof(Enumerable).GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (candidate.Name != queryableMethod.Name || candidate.GetParameters().Length != wanted.Length)
                    continue;
                if (candidate.IsGenericMethodDefinition != queryableMethod.IsGenericMethod)
                    continue;
                MethodInfo closed = candidate;
                if (candidate.IsGenericMethodDefinition)
                {
                    if (candidate.GetGenericArguments().Length != typeArgs.Length) continue;
                    try { closed = candidate.MakeGenericMethod(typeArgs); }
                    catch (ArgumentException) { continue; }
                }
                var parameters = closed.GetParameters();
                if (parameters.Select(p => p.ParameterType).SequenceEqual(wanted))
                    return closed;
            }
            throw new NotSupportedException("The query operator '" + queryableMethod.Name + "' is not supported.");
        }

        static Type AsEnumerableType(Type type)
        {
            if (type.IsGenericType)
            {
                Type definition = type.GetGenericTypeDefinition();
                Type[] args = type.GetGenericArguments();
                if (definition == typeof(Expression<>)) return args[0];
                if (definition == typeof(IQueryable<>)) return typeof(IEnumerable<>).MakeGenericType(args);
                if (definition == typeof(IOrderedQueryable<>)) return typeof(IOrderedEnumerable<>).MakeGenericType(args);
            }
            if (type == typeof(IQueryable)) return typeof(IEnumerable);
            return type;
        }
    }

    /// <summary>
    /// Rewrites a Where over a member key dictionary whose predicate compares the dictionary's
    /// first key with values known up front, so that the scan starts at the first key that can
    /// match and stops after the last one. The predicate itself still filters every member.
    /// </summary>
    internal sealed class WhereOptimiser : ExpressionVisitor
    {
        internal WhereOptimisedResult OptimiseWhere(Expression expression)
        {
            return new WhereOptimisedResult { OptimisedExpression = Visit(expression) };
        }

        protected override Expression VisitMethodCall(MethodCallExpression m)
        {
            m = (MethodCallExpression)base.VisitMethodCall(m);
            if (m.Method.DeclaringType != typeof(Enumerable) || m.Method.Name != "Where" || m.Arguments.Count != 2
                || !(m.Arguments[1] is LambdaExpression lambda) || lambda.Parameters.Count != 1)
                return m;

            object enumerableObj;
            if (!OptimisationHelper.HasPotentialForOptimisation(m, out enumerableObj))
                return m;

            var dictKeys = OptimisationHelper.GetDictionaryKeys(enumerableObj, out JoobDictionaryKey dictionaryKey);
            if (dictionaryKey == null || dictKeys.Count == 0)
                return m;
            var processor = new WhereProcessor(dictKeys, lambda.Parameters[0].Type, m);
            if (processor.EncounteredOr)
                return m;

            DictKey firstKey = dictKeys.Values.First();
            // Only ascending keys compared exactly are narrowed: a case-blind string key may order
            // members that the predicate tells apart.
            if (!firstKey.Ascending || (firstKey.CaseInsensitive && firstKey.MemberKey.PropertyType == typeof(string)))
                return m;

            var equal = processor.FindLowestCandidateForKeyAndAction(firstKey.MemberKey, ExpressionType.Equal);
            var lower = equal ?? processor.FindHighestCandidateForKeyAndAction(firstKey.MemberKey, ExpressionType.GreaterThanOrEqual);
            var upper = equal ?? processor.FindLowestCandidateForKeyAndAction(firstKey.MemberKey, ExpressionType.LessThanOrEqual);
            if (lower == null && upper == null)
                return m;

            object start = null;
            if (lower != null && OptimisationHelper.CanUseConstValueForActionAndKey(lower.SimplifiedAction, firstKey))
                start = lower.ConstValue;
            else if (!OptimisationHelper.SetDefaultStartValueForActionAndKey(ExpressionType.GreaterThanOrEqual, firstKey, out start))
                return m;

            // The other parts of the start key begin at their lowest values.
            var startKeys = new List<object> { start };
            foreach (var key in dictKeys.Values.Skip(1))
            {
                if (!OptimisationHelper.GetMinimalValueForProp(key.MemberKey, out object min))
                    return m;
                startKeys.Add(key.Ascending ? min : (OptimisationHelper.GetMaximalValueForProp(key.MemberKey, out object max) ? max : min));
            }

            var stops = new List<EndCriteria>();
            if (upper != null)
            {
                ExpressionType boundary = upper.Action == ExpressionType.Equal || upper.Action == ExpressionType.LessThanOrEqual
                    ? ExpressionType.LessThanOrEqual : ExpressionType.LessThan;
                stops.Add(new EndCriteria
                {
                    PathToKey = firstKey.Keypath,
                    MemberKey = firstKey.MemberKey,
                    Value = upper.ConstValue,
                    Operator = OptimisationHelper.GetBreakingOperatorForNodeType(boundary)
                });
                if (Type.GetTypeCode(firstKey.MemberKey.PropertyType) == TypeCode.String
                    || firstKey.MemberKey.PropertyType.IsSubclassOf(typeof(JoobObject)))
                {
                    // Strings and references have no < or > operator: only an exact match can stop.
                    if (upper.Action != ExpressionType.Equal) stops.Clear();
                    else stops[0].Operator = OptimisationHelper.GetOppositeNodeTypeForDataType(ExpressionType.Equal, TypeCode.String);
                }
            }

            Type readerType = enumerableObj.GetType();
            MethodInfo range = readerType.GetMethod("Range", BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo build = typeof(DelegateBuilder).GetMethod("BuildStopPointDelegate", BindingFlags.Static | BindingFlags.NonPublic)
                .MakeGenericMethod(lambda.Parameters[0].Type);
            object stop = stops.Count == 0 ? null : build.Invoke(null, new object[] { stops });
            object ranged = range.Invoke(enumerableObj, new[] { startKeys.ToArray(), stop });
            return Expression.Call(m.Method, Expression.Constant(ranged, m.Arguments[0].Type), m.Arguments[1]);
        }
    }

    /// <summary>
    /// The enumerable form of a member key dictionary inside a translated query. It enumerates the
    /// whole dictionary, or a key range of it for the Where optimiser.
    /// </summary>
    internal sealed class MemberKeyDictionaryReader<TKey, TValue> : IEnumerable<TValue>
        where TKey : IJoobDictionaryKey
        where TValue : JoobObject
    {
        readonly object[] _startKeys;
        readonly Func<TValue, bool> _stop;

        internal MemberKeyDictionaryReader(MemberKeyDictionary<TKey, TValue> dictionary)
            : this(dictionary, null, null)
        {
        }

        MemberKeyDictionaryReader(MemberKeyDictionary<TKey, TValue> dictionary, object[] startKeys, Func<TValue, bool> stop)
        {
            this.dictionary = dictionary;
            _startKeys = startKeys;
            _stop = stop;
        }

        /// <summary>The dictionary read; the optimiser finds it by this name.</summary>
        MemberKeyDictionary<TKey, TValue> dictionary { get; }

        /// <summary>
        /// The members from the first key at or after startKeys, up to the first member for which
        /// stop answers true.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        MemberKeyDictionaryReader<TKey, TValue> Range(object[] startKeys, Func<TValue, bool> stop)
        {
            return new MemberKeyDictionaryReader<TKey, TValue>(dictionary, startKeys, stop);
        }

        [System.Security.SecuritySafeCritical]
        public IEnumerator<TValue> GetEnumerator()
        {
            IEnumerable<TValue> members = dictionary;
            if (_startKeys != null)
            {
                var key = (TKey)Activator.CreateInstance(typeof(TKey));
                for (int i = 0; i < _startKeys.Length; i++)
                    key.AssignKey(i, _startKeys[i]);
                members = dictionary.StartingAtKey(key, SearchStrategy.GreaterThanOrEqualTo);
            }
            foreach (var member in members)
            {
                if (_stop != null && _stop(member))
                    yield break;
                yield return member;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
