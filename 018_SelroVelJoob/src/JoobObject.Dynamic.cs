/*
 * Lets a JoobObject be used through C# dynamic. The runtime asks GetMetaObject for a
 * JoobMetaObject, whose Bind overrides build expression trees that call the object's internal
 * TryGetMember, TrySetMember, TryGetIndex or TrySetIndex, and use the binder's own result when
 * that call returns false. A member read or write named at the call site therefore ends in
 * GetPropertyValue or SetPropertyValue with the same name. Every rule returned is restricted to
 * the receiver's runtime type, so a call site reuses it only for objects of that exact type. The
 * helpers at the end shape argument lists: the binder constant goes first, and a result slot or
 * the assigned value goes last.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq.Expressions;
using System.Reflection;

namespace SelroVel.Joob
{
    public partial class JoobObject : IDynamicMetaObjectProvider
    {
        /// <summary>
        /// The DLR calls this when a dynamic operation on this object needs binding. The parameter
        /// is the expression that produces the receiver at the call site, and the meta-object keeps
        /// this instance as its Value so its runtime type can be inspected.
        /// </summary>
        public DynamicMetaObject GetMetaObject(Expression parameter)
        {
            return new JoobMetaObject(parameter, this);
        }

        /// <summary>
        /// Reached from the expression built by BuildCallMethodWithResult, with result bound to
        /// that block's temporary. It reports success whenever GetPropertyValue returns, so the
        /// binder's fallback branch is not taken for reads; whatever GetPropertyValue does with an
        /// unknown name is what the caller sees.
        /// </summary>
        internal virtual bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = GetPropertyValue(binder.Name);
            return true;
        }

        /// <summary>
        /// Reached from the expression built by CallMethodReturnLast, which evaluates to the
        /// assigned value once this returns true. The name goes through SetPropertyValue, which
        /// lowers its first character before writing.
        /// </summary>
        internal virtual bool TrySetMember(SetMemberBinder binder, object value)
        {
            SetPropertyValue(binder.Name, value);
            return true;
        }

        /// <summary>
        /// Receives the call-site indexes packed into one object array by GetArgArrayExpression,
        /// after the binder and before the result slot. It is internal virtual, so a subclass in
        /// this assembly can supply its own index handling.
        /// </summary>
        internal virtual bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
        {
            throw new NotImplementedException("TryGetIndex");
        }

        /// <summary>
        /// Receives, after the binder, the indexes as one object array and then the assigned value
        /// boxed to object.
        /// </summary>
        internal virtual bool TrySetIndex(SetIndexBinder binder, object[] indexes, object value)
        {
            throw new NotImplementedException("TrySetIndex");
        }

        /// <summary>
        /// Meta-object handed to the DLR for one JoobObject. It starts with empty restrictions, and
        /// each bound rule adds a type restriction on the receiver.
        /// </summary>
        private class JoobMetaObject : DynamicMetaObject
        {
            internal JoobMetaObject(Expression expression, JoobObject joobDynamicObject)
                : base(expression, BindingRestrictions.Empty, joobDynamicObject)
            {
            }

            public override DynamicMetaObject BindGetMember(GetMemberBinder binder)
            {
                // The Try method is looked up by name on the runtime type; if none is found, the
                // default DynamicMetaObject binding is used.
                if (IsDeclaredOrOverridden("TryGetMember"))
                {
                    // The fallback closure is called twice. With null it yields the binder's own
                    // result for the failure branch; with the built rule it lets the binder wrap
                    // the successful result.
                    Fallback fallback = (errorSuggestion) => binder.FallbackGetMember(this, errorSuggestion);
                    return CallMethodWithResult("TryGetMember", binder, new Expression[0], fallback);
                }

                return base.BindGetMember(binder);
            }

            public override DynamicMetaObject BindSetMember(SetMemberBinder binder, DynamicMetaObject value)
            {
                if (IsDeclaredOrOverridden("TrySetMember"))
                {
                    Fallback fallback = (errorSuggestion) => binder.FallbackSetMember(this, value, errorSuggestion);
                    // The value is boxed to object to match TrySetMember's parameter. It becomes
                    // the last call argument, which CallMethodReturnLast turns into an assignment.
                    return CallMethodReturnLast("TrySetMember", binder, GetObjectArgExpressionArray(value), fallback);
                }

                return base.BindSetMember(binder, value);
            }

            public override DynamicMetaObject BindGetIndex(GetIndexBinder binder, DynamicMetaObject[] indexes)
            {
                if (IsDeclaredOrOverridden("TryGetIndex"))
                {
                    Fallback fallback = (errorSuggestion) => binder.FallbackGetIndex(this, indexes, errorSuggestion);
                    // All indexes are packed into a single object array expression, matching the
                    // object[] parameter of TryGetIndex.
                    return CallMethodWithResult("TryGetIndex", binder, GetArgArrayExpression(indexes), fallback);
                }

                return base.BindGetIndex(binder, indexes);
            }

            public override DynamicMetaObject BindSetIndex(SetIndexBinder binder, DynamicMetaObject[] indexes, DynamicMetaObject value)
            {
                if (IsDeclaredOrOverridden("TrySetIndex"))
                {
                    Fallback fallback = (errorSuggestion) => binder.FallbackSetIndex(this, indexes, value, errorSuggestion);
                    return CallMethodReturnLast("TrySetIndex", binder, GetArgArrayExpression(indexes, value), fallback);
                }

                return base.BindSetIndex(binder, indexes, value);
            }

            /// <summary>
            /// Builds this.method(binder, args...) and assigns the last argument to a temporary as
            /// it is passed; the block yields that temporary when the method returns true. For a
            /// member set, args is [value], so the call arguments become [binder, resultVar =
            /// value]. For an index set they become [binder, indexes, resultVar = value], so the
            /// expression evaluates to the stored value as a C# assignment does.
            /// </summary>
            private DynamicMetaObject CallMethodReturnLast(string methodName, DynamicMetaObjectBinder binder, Expression[] args, Fallback fallback)
            {
                var callArgs = AddToFirst(args, GetConstantExpression(binder));
                var resultVar = Expression.Parameter(typeof(object), null);
                callArgs[args.Length] = Expression.Assign(resultVar, callArgs[args.Length]);

                // The failure branch is the binder's fallback with no suggestion. It is computed
                // before the rule so it can be embedded as the conditional's else part.
                var error = fallback(null);
                var result = new DynamicMetaObject(
                    Expression.Block(
                        new[] { resultVar },
                        Expression.Condition(
                            Expression.Call(GetSelfExpression(), typeof(JoobObject).GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance), callArgs),
                            resultVar,
                            error.Expression,
                            typeof(object)
                        )
                    ),
                    BindingRestrictions.GetTypeRestriction(Expression, LimitType)
                );

                // Passing the rule as the error suggestion lets the binder return it, or a rule
                // built from it.
                return fallback(result);
            }

            private DynamicMetaObject CallMethodWithResult(string methodName, DynamicMetaObjectBinder binder, Expression[] args, Fallback fallback)
            {
                return CallMethodWithResult(methodName, binder, args, fallback, null);
            }

            /// <summary>
            /// fallbackInvoke, when given, post-processes the success result before it is embedded;
            /// both callers in this class pass null.
            /// </summary>
            private DynamicMetaObject CallMethodWithResult(string methodName, DynamicMetaObjectBinder binder, Expression[] args, Fallback fallback, Fallback fallbackInvoke)
            {
                var error = fallback(null);
                var result = BuildCallMethodWithResult(methodName, binder, args, error, fallbackInvoke);
                return fallback(result);
            }

            /// <summary>
            /// Builds a block with one temporary that is passed as the last call argument; the Try
            /// method's out parameter writes the result into it. For a member get, args is empty
            /// and the call arguments are [binder, resultVar]. For an index get they are [binder,
            /// indexesArray, resultVar]. A true return yields the temporary; a false return yields
            /// the fallback expression.
            /// </summary>
            private DynamicMetaObject BuildCallMethodWithResult(
              string methodName, DynamicMetaObjectBinder binder, Expression[] args,
              DynamicMetaObject fallbackResult, Fallback fallbackInvoke)
            {
                // Returns the binder's fallback unchanged when no such method exists on the
                // runtime type.
                if (!IsDeclaredOrOverridden(methodName))
                    return fallbackResult;

                var resultVar = Expression.Parameter(typeof(object));
                var callArgs = new Expression[args.Length + 2];
                Array.Copy(args, 0, callArgs, 1, args.Length);
                callArgs[0] = GetConstantExpression(binder);
                callArgs[callArgs.Length - 1] = resultVar;

                var result = new DynamicMetaObject(resultVar, BindingRestrictions.Empty);

                // Both branches of the conditional must share the binder's ReturnType, so the
                // object temporary is converted when the binder expects another type.
                if (binder.ReturnType != typeof(object))
                    result = new DynamicMetaObject(Expression.Convert(result.Expression, binder.ReturnType), result.Restrictions);

                if (fallbackInvoke != null)
                    result = fallbackInvoke(result);

                var callExpr = Expression.Block(
                    new[] { resultVar },
                    Expression.Condition(
                        Expression.Call(GetSelfExpression(), typeof(JoobObject).GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance), callArgs),
                        result.Expression,
                        fallbackResult.Expression,
                        binder.ReturnType
                   )
                );
                // The restriction on the receiver's runtime type limits reuse of this rule to
                // receivers of the same type.
                return new DynamicMetaObject(callExpr, BindingRestrictions.GetTypeRestriction(Expression, LimitType));
            }

            /// <summary>
            /// Searches the non-public instance methods of the receiver's runtime type for the
            /// exact name. Any match counts, whatever its signature.
            /// </summary>
            private bool IsDeclaredOrOverridden(string method)
            {
                MemberInfo[] member = Value.GetType().GetMember(method, MemberTypes.Method, BindingFlags.NonPublic | BindingFlags.Instance);
                return member.Length != 0;
            }

            /// <summary>
            /// The call-site expression may be statically typed as object, but Expression.Call on a
            /// JoobObject method needs an instance of that type, so it is converted when the types
            /// differ.
            /// </summary>
            private Expression GetSelfExpression()
            {
                return Expression.Type == typeof(JoobObject) ? Expression : Expression.Convert(Expression, typeof(JoobObject));
            }

            /// <summary>
            /// Types the binder constant as its nearest public type by walking up base types. For a
            /// binder derived from GetMemberBinder, the walk ends at or before GetMemberBinder,
            /// which is public and is the type TryGetMember expects.
            /// </summary>
            private static ConstantExpression GetConstantExpression(DynamicMetaObjectBinder binder)
            {
                Type binderType = binder.GetType();
                while (!binderType.IsVisible)
                {
                    binderType = binderType.BaseType;
                }

                return Expression.Constant(binder, binderType);
            }

            /// <summary>
            /// Produces the two trailing arguments of an index set: an object array of the boxed
            /// indexes, then the boxed value.
            /// </summary>
            private static Expression[] GetArgArrayExpression(DynamicMetaObject[] args, DynamicMetaObject value)
            {
                return new Expression[]
                {
                    Expression.NewArrayInit(typeof(object), GetObjectArgExpressionArray(args)),
                    Expression.Convert(value.Expression, typeof(object))
                };
            }

            private static Expression[] GetArgArrayExpression(DynamicMetaObject[] args)
            {
                return new Expression[] { Expression.NewArrayInit(typeof(object), GetObjectArgExpressionArray(args)) };
            }

            /// <summary>
            /// Boxes each meta-object's expression to object and returns one expression per input,
            /// in the same order. With params, a single meta-object can be passed directly.
            /// </summary>
            private static Expression[] GetObjectArgExpressionArray(params DynamicMetaObject[] args)
            {
                Expression[] argExprs = GetExpressionArray(args);
                for (int i = 0; i < argExprs.Length; i++)
                {
                    argExprs[i] = Expression.Convert(args[i].Expression, typeof(object));
                }

                return argExprs;
            }

            private static Expression[] GetExpressionArray(params DynamicMetaObject[] objects)
            {
                var result = new Expression[objects.Length];
                for (int i = 0; i < objects.Length; i++)
                {
                    Expression expr = objects[i].Expression;
                    result[i] = expr;
                }

                return result;
            }

            /// <summary>
            /// Returns a new array with item first, followed by the list's elements; for example,
            /// [a, b] with x gives [x, a, b]. The input list is not changed.
            /// </summary>
            private static T[] AddToFirst<T>(IList<T> list, T item)
            {
                var result = new T[list.Count + 1];
                result[0] = item;
                list.CopyTo(result, 1);
                return result;
            }

            /// <summary>
            /// Shape of the binder fallback closures: given null, build the binder's default
            /// result; given a meta-object, treat it as the suggestion.
            /// </summary>
            private delegate DynamicMetaObject Fallback(DynamicMetaObject errorSuggestion);
        }
    }
}
