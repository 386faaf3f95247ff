using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Dynamic;
using SelroVel.Joob.Metadata;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Client;
using System.Reflection;

namespace SelroVel.Joob
{
    /// <summary>
    /// The JoobDynamicObject class exposes the entire Jade Developer's API for the
    /// DynamicObject class to the C# developer, as well as implements the JADE API.
    /// </summary>
    [DataContract( IsReference = true )]
    [MetadataType( typeof( JoobDynamicObjectMetadata ) )]
    public class JoobDynamicObject : 
        JoobObject, IDynamicMetaObjectProvider
    {
        /// <summary>
        /// MetaModel definition for the type.  Allows convenient access to type and metamodel aspects without repeated casting.
        /// </summary>
        private static JoobDynamicObjectMetadata _metaModel;

        /// <summary>
        /// Shared metadata is loaded once, before any constructor that reads _metaModel.metaClass.
        /// </summary>
        static JoobDynamicObject()
        {
            _metaModel = MetadataCache<JoobDynamicObjectMetadata>.GetData( null );
        }

        /// <summary>
        /// Default constructor, creates a JoobDynamicObject instance with normal lifetime persistence
        /// </summary>
        public JoobDynamicObject()
            : base( ClassPersistence.Normal, typeof( JoobDynamicObject ), _metaModel.metaClass )
        {
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lifetime">Lifetime persistence</param>
        public JoobDynamicObject( ClassPersistence lifetime )
            : base( lifetime, typeof( JoobDynamicObject ), _metaModel.metaClass )
        {
        }

        /// <summary>
        /// Constructor for specified lifetime and type info
        /// </summary>
        /// <param name="lifetime">Lifetime persistence</param>
        /// <param name="type">The type</param>
        protected JoobDynamicObject( ClassPersistence lifetime, Type type, ClassMetadata metaClass )
            : base( lifetime, type, metaClass )
        {
        }

        /// <summary>
        /// Tries to get the value of a property.
        /// </summary>
        /// <param name="binder">The binder.</param>
        /// <param name="result">The result.</param>
        /// <returns>Boolean value indicating whether it succeeded or not.</returns>
        public virtual bool TryGetMember( GetMemberBinder binder, out object result )
        {
            // Every dynamic member read is forwarded to the remote object by name and reports
            // success, so a missing property surfaces as whatever the remote call throws, not as a
            // binder fallback.
            result = this.GetPropertyValue( binder.Name );

            return true;
        }

        /// <summary>
        /// Tries the set a value of a property.
        /// </summary>
        /// <param name="binder">The binder.</param>
        /// <param name="value">The value.</param>
        /// <returns>Boolean value indicating whether it succeeded or not.</returns>
        public virtual bool TrySetMember( SetMemberBinder binder, object value )
        {
            // Always returns true, so the binder's own member-set fallback is not used once this
            // runs.
            this.SetPropertyValue( binder.Name, value );

            return true;
        }

        /// <summary>
        /// Tries to the get a value of a property with the specified index.
        /// </summary>
        /// <param name="binder">The binder.</param>
        /// <param name="indexes">The indexes.</param>
        /// <param name="result">The result.</param>
        /// <returns>Boolean value indicating whether it succeeded or not.</returns>
        public virtual bool TryGetIndex( GetIndexBinder binder, object[] indexes, out object result )
        {
            // A null index array is rejected up front so the count check below never sees null.
            _ = indexes ?? throw new ArgumentNullException( nameof(indexes), "Argument cannot be null." );

            int arrayLength = indexes.Count();
            // Only a single index is supported; obj[1, 2] and an empty index list both throw.
            if ( arrayLength == 0 || arrayLength > 1 )
            {
                throw new ArgumentException( "indexes must contain one and only one index.", nameof(indexes));
            }

            int index = -1;
            // The index is converted through its string form with the current culture, so an int,
            // a long within range or a numeric string such as "3" all work; a null element throws
            // at ToString.
            if ( Int32.TryParse( indexes[0].ToString(), NumberStyles.Integer, CultureInfo.CurrentCulture.NumberFormat, out index ) )
            {
                // The parsed value is passed unchanged, with no zero-to-one-based shift as in
                // JoobBytes.
                result = this.GetPropertyValueByIndex( index );

                return true;
            }

            // Throws instead of returning false, so a non-integer index never reaches the binder
            // fallback.
            throw new ArgumentException( "Only integers can be used as indexes.", nameof(indexes));
        }

        /// <summary>
        /// Tries to the set a value of a property with the specified index.
        /// </summary>
        /// <param name="binder">The binder.</param>
        /// <param name="indexes">The indexes.</param>
        /// <param name="value">The value.</param>
        /// <returns>Boolean value indicating whether it succeeded or not.</returns>
        public virtual bool TrySetIndex( SetIndexBinder binder, object[] indexes, object value )
        {
            _ = indexes ?? throw new ArgumentNullException( nameof(indexes), "Argument cannot be null." );

            int arrayLength = indexes.Count();
            if ( arrayLength == 0 || arrayLength > 1 )
            {
                throw new ArgumentException( "indexes must contain one and only one index.", nameof(indexes));
            }

            int index = -1;
            // Same parsing rules as TryGetIndex, with current-culture number format.
            if ( Int32.TryParse( indexes[0].ToString(), NumberStyles.Integer, CultureInfo.CurrentCulture.NumberFormat, out index ) )
            {
                this.SetPropertyValueByIndex( index, value );

                return true;
            }

            throw new ArgumentException( "Only integers can be used as indexes.", nameof(indexes));
        }

        /// <summary>
        /// Routes C# dynamic operations to the virtual Try* methods above, in the style of
        /// System.Dynamic.DynamicObject, so subclasses can override them.
        /// </summary>
        private class JoobDynamicMetaObject : DynamicMetaObject
        {
            private delegate DynamicMetaObject Fallback( DynamicMetaObject errorSuggestion );

            internal JoobDynamicMetaObject( Expression expression, JoobDynamicObject joobDynamicObject )
                : base( expression, BindingRestrictions.Empty, joobDynamicObject )
            {
            }

            /// <summary>
            /// The fallback result is built first and kept as the else branch, so a false return
            /// from TryGetMember falls back to normal binding.
            /// </summary>
            public override DynamicMetaObject BindGetMember( GetMemberBinder binder )
            {
                if ( IsDeclaredOrOverridden( nameof(TryGetMember) ) )
                {
                    Fallback fallback = null;
                    // Declared before assignment so the lambda captures the binder and this
                    // meta-object.
                    fallback = e => binder.FallbackGetMember( this, e );
                    // Member gets pass no extra arguments; only the binder and the out result go
                    // to the call.
                    return CallMethodWithResult( nameof(TryGetMember), binder, new Expression[0], fallback );
                }

                return base.BindGetMember( binder );
            }

            public override DynamicMetaObject BindSetMember( SetMemberBinder binder, DynamicMetaObject value )
            {
                if ( IsDeclaredOrOverridden( nameof(TrySetMember) ) )
                {
                    Fallback fallback = null;
                    fallback = e => binder.FallbackSetMember( this, value, e );
                    // Set operations return the assigned value rather than an out result, so the
                    // "return last" form is used.
                    return CallMethodReturnLast( nameof(TrySetMember), binder, GetObjectArgExpressionArray( value ), fallback );
                }

                return base.BindSetMember( binder, value );
            }

            public override DynamicMetaObject BindGetIndex( GetIndexBinder binder, DynamicMetaObject[] indexes )
            {
                if ( IsDeclaredOrOverridden( nameof(TryGetIndex) ) )
                {
                    Fallback fallback = null;
                    fallback = e => binder.FallbackGetIndex( this, indexes, e );
                    // Indexes are packed into one object[] to match the object[] indexes parameter
                    // of TryGetIndex.
                    return CallMethodWithResult( nameof(TryGetIndex), binder, GetArgArrayExpression( indexes ), fallback );
                }

                return base.BindGetIndex( binder, indexes );
            }

            public override DynamicMetaObject BindSetIndex( SetIndexBinder binder, DynamicMetaObject[] indexes, DynamicMetaObject value )
            {
                if ( IsDeclaredOrOverridden( nameof(TrySetIndex) ) )
                {
                    Fallback fallback = null;
                    fallback = e => binder.FallbackSetIndex( this, indexes, value, e );
                    // Produces two arguments: the packed index array and the value cast to object,
                    // matching TrySetIndex.
                    return CallMethodReturnLast( nameof(TrySetIndex), binder, GetArgArrayExpression( indexes, value ), fallback );
                }

                return base.BindSetIndex( binder, indexes, value );
            }

            private DynamicMetaObject CallMethodReturnLast( string methodName, DynamicMetaObjectBinder binder, Expression[] args, Fallback fallback )
            {
                // The binder goes first so arguments line up with the (binder, ..., value)
                // signature of the Try* methods.
                Expression[] callArgs = AddToFirst<Expression>( args, GetConstantExpression( binder ) );

                ParameterExpression value = Expression.Parameter( typeof( object ), null );
                // The last argument, the value, is stored in a block variable so the expression
                // returns it after a successful call instead of evaluating it twice.
                callArgs[ args.Length ] = Expression.Assign( value, callArgs[ args.Length ] );

                // Called with null to get the plain fallback, used when the Try* method returns
                // false.
                DynamicMetaObject callBinding = fallback( null );
                DynamicMetaObject binding = new DynamicMetaObject(
                    Expression.Block( new[] { value },
                        Expression.Condition( Expression.Call( GetSelfExpression() , typeof( JoobDynamicObject ).GetMethod( methodName ), callArgs ),
                            value,
                            callBinding.Expression,
                            typeof( object ) ) ),
                    BindingRestrictions.GetTypeRestriction( Expression, LimitType ) );
                // Passing the built binding as errorSuggestion lets the binder combine it with its
                // own fallback rules.
                return fallback( binding );
            }

            private DynamicMetaObject CallMethodWithResult( string methodName, DynamicMetaObjectBinder binder, Expression[] args, Fallback fallback )
            {
                return CallMethodWithResult( methodName, binder, args, fallback, null );
            }

            private DynamicMetaObject CallMethodWithResult( string methodName, DynamicMetaObjectBinder binder, Expression[] args, Fallback fallback, Fallback fallbackInvoke )
            {
                // Fallback built with no suggestion first; it becomes the else branch of the
                // conditional.
                DynamicMetaObject fallbackResult = fallback( null );

                DynamicMetaObject callDynamic = BuildCallMethodWithResult( methodName, binder, args, fallbackResult, fallbackInvoke );

                return fallback( callDynamic );
            }

            private DynamicMetaObject BuildCallMethodWithResult( string methodName, DynamicMetaObjectBinder binder, Expression[] args, DynamicMetaObject fallbackResult, Fallback fallbackInvoke )
            {
                // If the method is declared we'll build the full binding, if not we'll just return the fallback result.
                if ( !IsDeclaredOrOverridden( methodName ) )
                {
                    return fallbackResult;
                }

                ParameterExpression result = Expression.Parameter( typeof( object ) );

                // Two extra slots: the binder first and the out result last, with user arguments
                // in between; with no arguments the array is [binder, result].
                Expression[] callArgs = new Expression[ args.Length + 2];
                Array.Copy( args, 0, callArgs, 1, args.Length );
                callArgs[ 0 ] = GetConstantExpression( binder );
                // Passed by reference, so the Try* method's out value lands in this variable.
                callArgs[ callArgs.Length - 1 ] = result;

                DynamicMetaObject callDynamic = new DynamicMetaObject( result, BindingRestrictions.Empty );

                // The result is object, so it is cast when the call site expects another type,
                // such as int from (int)obj.X.
                if ( binder.ReturnType != typeof( object ) )
                {
                    callDynamic = new DynamicMetaObject(
                        Expression.Convert( callDynamic.Expression, binder.ReturnType ),
                        callDynamic.Restrictions );
                }

                if ( fallbackInvoke != null )
                {
                    callDynamic = fallbackInvoke( callDynamic );
                }

                DynamicMetaObject binding = new DynamicMetaObject(
                    Expression.Block( new[] { result },
                    Expression.Condition(
                        Expression.Call( GetSelfExpression(), typeof( JoobDynamicObject ).GetMethod( methodName ), callArgs ),
                        callDynamic.Expression,
                        fallbackResult.Expression,
                        binder.ReturnType ) ),
                    BindingRestrictions.GetTypeRestriction( Expression, LimitType ) );

                return binding;
            }

            private bool IsDeclaredOrOverridden( string method )
            {
                // Looks for public instance methods with this name on the runtime type;
                // JoobDynamicObject declares all four Try* methods publicly, so this is true for
                // every instance.
                MemberInfo[] memberInfo = Value.GetType().GetMember( method, MemberTypes.Method, BindingFlags.Public | BindingFlags.Instance );
                return memberInfo.Length > 0;
            }

            private Expression GetSelfExpression()
            {
                // Avoids a redundant cast when the expression is already statically typed as
                // JoobDynamicObject.
                if ( Expression.Type == typeof( JoobDynamicObject ) )
                {
                    return Expression;
                }

                return Expression.Convert( Expression, typeof( JoobDynamicObject ) );
            }

            private static ConstantExpression GetConstantExpression( DynamicMetaObjectBinder binder )
            {
                Type type = binder.GetType();
                // Binders are often non-public types; walking to a public base lets the constant
                // be typed as something the method signature accepts.
                while ( !type.IsVisible )
                {
                    type = type.BaseType;
                }
                return Expression.Constant( binder, type );
            }

            private static Expression[] GetArgArrayExpression( DynamicMetaObject[] args, DynamicMetaObject value )
            {
                return new Expression[] { Expression.NewArrayInit( typeof( object ), GetObjectArgExpressionArray( args ) ), Expression.Convert( value.Expression, typeof( object ) ) };
            }

            private static Expression[] GetArgArrayExpression( DynamicMetaObject[] args )
            {
                return new Expression[] { Expression.NewArrayInit( typeof( object ), GetObjectArgExpressionArray( args ) ) };
            }

            private static Expression[] GetObjectArgExpressionArray( params DynamicMetaObject[] args )
            {
                Expression[] result = GetExpressionArray( args );
                for ( int i = 0; i < result.Length; i++ )
                {
                    result[ i ] = Expression.Convert( args[ i ].Expression, typeof( object ) );
                }

                return result;
            }

            private static Expression[] GetExpressionArray( params DynamicMetaObject[] objects )
            {
                Expression[] result = new Expression[ objects.Length ];
                for ( int i = 0; i < objects.Length; i++ )
                {
                    Expression expression = objects[ i ].Expression;
                    result[ i ] = expression;
                }

                return result;
            }

            private static T[] AddToFirst<T>( IList<T> list, T item )
            {
                // Builds a new array one longer with the item at position 0; the input list is not
                // changed.
                T[] array = new T[ list.Count + 1 ];
                array[ 0 ] = item;
                list.CopyTo( array, 1 );
                return array;
            }
        }

        /// <summary>
        /// Returns the <see cref="T:System.Dynamic.DynamicMetaObject" /> responsible for binding operations performed on this object.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The <see cref="T:System.Dynamic.DynamicMetaObject" /> to bind this object.</returns>
        public DynamicMetaObject GetMetaObject( Expression parameter )
        {
            // Called by the runtime for each dynamic operation on this object.
            return new JoobDynamicMetaObject( parameter, this );
        }

        /////////////////////
        // Jade Developer's Reference Implementation
        // Defines access to the Jade object as defined in the Jade documentation
        /////////////////////

        #region JADE API

        /// <summary>
        /// Gets the name of the current DynamicObject.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public String Name
        {
            get
            {
                return SendMsgString( "getName" );
            }
        }
        
        /// <summary>
        /// Gets the PropertyCount for the current DynamicObject.
        /// </summary>
        public int PropertyCount
        {
            get
            {
                return SendMsgInteger( "propertyCount" );
            }
        }

        /// <summary>
        /// Clears all the property information of this JoobDynamicObject
        /// </summary>
        public void Clear()
        {
            SendMsgVoid( "clear" );
        }

        /// <summary>
        /// Clears all the property value information of this JoobDynamicObject
        /// </summary>
        public void ClearValues()
        {
            SendMsgVoid( "clearValues" );
        }

        /// <summary>
        /// Adds a property to this JoobDynamicObject
        /// </summary>
        /// <param name="name">The name of the property to add</param>
        /// <param name="type">The type of the property</param>
        [System.Security.SecuritySafeCritical] // Auto-generated
        public void AddProperty( String name, Type type )
        {
            using ( JadeParamString jname = new JadeParamString( name ) )
            {
                SelroVel.Joob.Interop.DskObjectId port;
                // Database object types are described by their class instance; other .NET types
                // are mapped to a root-schema primitive, which fails if no mapping exists.
                if ( typeof( IJoobObject ).IsAssignableFrom( type ) )
                {
                    port = Context.ProcessAgent.GetJoobClassInstance( type ).ObjectId;
                }
                else
                {
                    port = (SelroVel.Joob.Interop.DskObjectId)Context.NodeAgent.GetRootSchemaDesc().GetPrimOidForType( RootSchemaDesc.GetNativePrimitiveTypeFromType( type ) );
                }
                // The name parameter stays open until addProperty has been sent with both
                // arguments.
                using ( JadeParamObjectId jport = new JadeParamObjectId( port ) )
                {
                    SendMsgVoid( "addProperty", new JadeParam[] { jname, jport } );
                }
            }
        }

        /// <summary>
        /// Gets the name of the property in this JoobDynamicObject at the given index.
        /// </summary>
        /// <param name="index">the index of the property</param>
        /// <returns>The name of the property</returns>
        [System.Security.SecuritySafeCritical] // Auto-generated
        public String GetPropertyName( int index )
        {
            using ( JadeParamInteger jindex = new JadeParamInteger( index ) )
            {
                return SendMsgString( "getPropertyName", new JadeParam[] { jindex } );
            }
        }

        /// <summary>
        /// Gets the type of the property in this JoobDynamicObject having the given  name.
        /// </summary>
        /// <param name="name">the name of the property</param>
        /// <returns>The type of the property (a primitive type or a registry type)</returns>
        [System.Security.SecuritySafeCritical] // Auto-generated
        public object GetPropertyType( String name )
        {
            using ( JadeParamString jname = new JadeParamString( name ) )
            {
                return SendMsgAny( "getPropertyType", new JadeParam[] { jname } );
            }
        }

        /// <summary>
        /// Gets the type of the property in this JoobDynamicObject at the given index.
        /// </summary>
        /// <param name="index">the index of the property</param>
        /// <returns>The type of the property (a primitive type or a registry type)</returns>
        [System.Security.SecuritySafeCritical] // Auto-generated
        public object GetPropertyTypeByIndex( int index )
        {
            using ( JadeParamInteger jindex = new JadeParamInteger( index ) )
            {
                return SendMsgAny( "getPropertyTypeByIndex", new JadeParam[] { jindex } );
            }
        }

        /// <summary>
        /// Gets the value of the property in this JoobDynamicObject having the given name.
        /// </summary>
        /// <param name="name">the name of the property</param>
        /// <returns>The type of the property (a primitive type or a registry type)</returns>
        public object GetPropertyValue( String name )
        {
            return GetPropertyValue<object>( name );
        }

        /// <summary>
        /// Gets the value of the property in this JoobDynamicObject having the given name and the given type.
        /// </summary>
        /// <typeparam name="T">The type of the property</typeparam>
        /// <param name="name">the name of the property</param>
        /// <returns>The value of the property</returns>
        [System.Security.SecuritySafeCritical] // Auto-generated
        public T GetPropertyValue<T>( String name )
        {
            using ( JadeParamString jname = new JadeParamString( name ) )
            {
                // The unboxing cast throws InvalidCastException if T does not match the returned
                // value's type exactly.
                return (T)SendMsgAny( "getPropertyValue", new JadeParam[] { jname } );
            }
        }

        /// <summary>
        /// Gets the value of the property at the given index in this JoobDynamicObject.
        /// </summary>
        /// <param name="index">the index of the property</param>
        /// <returns>The value of the property</returns>
        public object GetPropertyValueByIndex( int index )
        {
            return GetPropertyValueByIndex<object>( index );
        }

        /// <summary>
        /// Gets the value of the property at the given index in this JoobDynamicObject.
        /// </summary>
        /// <typeparam name="T">The type of the property</typeparam>
        /// <param name="index">the index of the property</param>
        /// <returns>The value of the property</returns>
        [System.Security.SecuritySafeCritical] // Auto-generated
        public T GetPropertyValueByIndex<T>( int index )
        {
            using ( JadeParamInteger jindex = new JadeParamInteger( index ) )
            {
                // Same cast rules as GetPropertyValue<T>.
                return (T)SendMsgAny( "getPropertyValueByIndex", new JadeParam[] { jindex } );
            }
        }
        
        /// <summary>
        /// Sets the value of the property in this JoobDynamicObject to the given specified value by the given name.
        /// </summary>
        /// <param name="name">the name of the property</param>
        /// <param name="value">The value to be set</param>
        [System.Security.SecuritySafeCritical]
        public void SetPropertyValue( String name, object value )
        {
            using ( JadeParamString jname = new JadeParamString( name ) )
            {
            // Any value, including null, goes through a general parameter; type checks against the
            // declared property happen remotely.
            using ( JadeParamAny jvalue = new JadeParamAny( value ) )
            {
                SendMsgVoid( "setPropertyValue", new JadeParam[] { jname, jvalue } );
            }
            }
        }

        /// <summary>
        /// Sets the value of the property at the given index in this JoobDynamicObject to the given specified value.
        /// </summary>
        /// <param name="index">the index of the property</param>
        /// <param name="value">The value to be set</param>
        [System.Security.SecuritySafeCritical]
        public void SetPropertyValueByIndex( int index, object value )
        {
            using ( JadeParamInteger jindex = new JadeParamInteger( index ) )
            {
            using ( JadeParamAny jvalue = new JadeParamAny( value ) )
            {
                SendMsgVoid( "setPropertyValueByIndex", new JadeParam[] { jindex, jvalue } );
            }
            }
        }

       /// <summary>
        /// Returns the String representation of this JoobObject
        /// </summary>
        /// <returns>String representation of this JoobObject</returns>
        public override String ToString()
        {
            // Each ToString call is a remote round trip, including calls made by debuggers and
            // string formatting.
            return SendMsgString( "display" );
        }

    #endregion
    }
}
