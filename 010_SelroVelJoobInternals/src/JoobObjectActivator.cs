/*
 * Creates IJoobObject instances of a Type known only at run time by calling its public constructor
 * that takes a ClassPersistence. For each type it caches one Factory wrapping a closed
 * GenericFactory<T>, whose delegate is a dynamic method emitted to call that constructor. The
 * first request for a type builds the factory under a lock; later requests take it from the
 * concurrent cache.
 */
using SelroVel.Joob.Exceptions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace SelroVel.Joob.Internals
{
    internal static class JoobObjectActivator
    {
        private static readonly ConcurrentDictionary<Type, Factory> _cachedFactories = new ConcurrentDictionary<Type, Factory>();
        private static readonly object _locker = new object();

        /// <summary>
        /// The lock makes sure each type's Factory, and with it the emitted method, is built at
        /// most once, even when threads race past the first check.
        /// </summary>
        private static void PrepareCache(Type t)
        {
            if (!_cachedFactories.ContainsKey(t))
            {
                lock (_locker)
                    if (!_cachedFactories.ContainsKey(t))
                    {
                        _cachedFactories.TryAdd(t, new Factory(t));
                    }
            }
        }

        public static object CreateInstance(Type instanceType,
                                            ClassPersistence lifetime)
        {
            PrepareCache(instanceType);
            return _cachedFactories[instanceType].Create(lifetime);
        }

        private abstract class GenericFactoryBase
        {
            public abstract object CreateObject(ClassPersistence lifetime);
        }

        private class Factory
        {
            private readonly GenericFactoryBase _genericFactory;

            /// <summary>
            /// MakeGenericType throws ArgumentException when t is not a class implementing
            /// IJoobObject.
            /// </summary>
            public Factory(Type t)
            {
                var factoryType = typeof(GenericFactory<>).MakeGenericType(t);
                _genericFactory = (GenericFactoryBase)Activator.CreateInstance(factoryType);
            }
            public object Create(ClassPersistence lifetime)
            {
                return _genericFactory.CreateObject(lifetime);
            }
        }

        private class GenericFactory<T> : GenericFactoryBase
            where T : class, IJoobObject
        {
            private readonly JoobActivator<T> _dynamicNewT;

            public GenericFactory()
            {
                _dynamicNewT = CreateJoobActivator<T>();
            }

            public override object CreateObject(ClassPersistence lifetime)
            {
                return _dynamicNewT(lifetime);
            }

            private delegate TJoobObject JoobActivator<out TJoobObject>(ClassPersistence lifetime) where TJoobObject : IJoobObject;
            /// <summary>
            /// Rejects abstract types and types without a public (ClassPersistence) constructor.
            /// The emitted body loads the argument, calls newobj on that constructor and returns,
            /// which is equivalent to lifetime =&gt; new T(lifetime).
            /// </summary>
            private static JoobActivator<TJoobObject> CreateJoobActivator<TJoobObject>() where TJoobObject : IJoobObject
            {
                var type = typeof(TJoobObject);
                if (type.IsAbstract)
                    throw new JoobClassIsAbstractException(string.Format("Type {0} is abstract", type));

                var classPersistenceTypeArray = new[] { typeof(ClassPersistence) };

                // The GUID prefix gives every dynamic method a unique name. Attaching the method
                // to this module lets it call the constructor.
                var dynamicMethod = new DynamicMethod(Guid.NewGuid().ToString() + "_JoobActivator" + type.Name, type, classPersistenceTypeArray, typeof(GenericFactory<>).Module);
                var dynamicIL = dynamicMethod.GetILGenerator();
                var ctor = type.GetConstructor(BindingFlags.Public | BindingFlags.Instance, null, classPersistenceTypeArray, null);
                if (ctor == null)
                    throw new MissingMethodException(type.FullName, string.Format("{0}({1})", type.Name, classPersistenceTypeArray[0].Name));

                dynamicIL.Emit(OpCodes.Ldarg_0);
                dynamicIL.Emit(OpCodes.Newobj, ctor);
                dynamicIL.Emit(OpCodes.Ret);

                return (JoobActivator<TJoobObject>)dynamicMethod.CreateDelegate(typeof(JoobActivator<TJoobObject>));
            }
        }
    }
}
