using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;
using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;
using System.ComponentModel.DataAnnotations;

namespace SelroVel.Joob
{
	/// <summary>
	/// The external key dictionary class is the base class for all dictionaries created in JADE with
	/// an external key type. It can be used for both collection and member dictionaries but cannot be used
	/// for user defined dictionaries. Collection dictionaries have no dictionary indices, while member
	/// dictionaries have only dictionary indices.
	/// </summary>
	/// <seealso cref="DynamicDictionary{TJoobObject}"/>
	/// <typeparam name="TKey">Any type that is valid for use as an external key in JADE</typeparam>
	/// <typeparam name="TValue">Any type in the focus schema that is based on a JADE Object.</typeparam>
	[CollectionDataContract(IsReference = true)]
	[MetadataType(typeof(ExternalKeyDictionaryMetadata))]
	[JomlType(JomlTypeKind.ExternalKeyDictionary, "ExtKeyDictionary", typeof(JoobDictionary<,>), MembershipType = typeof(JoobObject))]
	[JoobClass("ExtKeyDictionary", "RootSchema")]
    public abstract class ExtKeyDictionary<TKey, TValue> : JoobDictionary<TKey, TValue> where TKey : IJoobDictionaryKey, new() where TValue : JoobObject
	{
        /// <summary>
        /// Static fields in a generic class are per closed type, so each TKey/TValue pair has its
        /// own copy. All copies are filled from the same MetadataCache entry.
        /// </summary>
        private static readonly ExternalKeyDictionaryMetadata _metaModel;

        /// <summary>
        /// This runs before any constructor of the closed type. That guarantees
        /// _metaModel.metaClass is set when the constructors pass it to the base class.
        /// </summary>
        static ExtKeyDictionary()
        {
            _metaModel = MetadataCache<ExternalKeyDictionaryMetadata>.GetData();
        }

		/// <summary>
		/// Initializes a new instance of the ExtKeyDictionary class
		/// </summary>
        protected ExtKeyDictionary() : base(ClassPersistence.Transient, typeof(ExtKeyDictionary<TKey, TValue>), _metaModel.metaClass)
		{
        }

		/// <summary>
		/// Initializes a new instance of the ExtKeyDictionary class with a specified lifetime.
		/// </summary>
		/// <param name="lifetime">The required lifetime of the new object as a <see cref="ClassPersistence"/></param>
        protected ExtKeyDictionary(ClassPersistence lifetime) : base(lifetime, typeof(ExtKeyDictionary<TKey, TValue>), _metaModel.metaClass)
		{
        }

        /// <summary>Initializes a new instance of the ExternalKeyDictionary class with the specified type and
        /// class metadata</summary>
        /// <param name="lifetime">Instance lifetime for created object.</param>
        /// <param name="type">Derived type being constructed.</param>
        /// <param name="metaClass">Constructed derived meta class.</param>
        protected ExtKeyDictionary(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
          : base(lifetime, type, metaClass)
        {
        } 

		/// <summary>
		/// Adds an object to a dictionary with the specified key
		/// </summary>
		/// <param name="key">The dictionary key</param>
		/// <param name="item">The value of the item, which must exsit on the server</param>
		public void Add(TKey key, TValue item)
		{
			// Add delegates to the indexer setter. Its behaviour for an existing key is therefore
			// the indexer's, with no separate duplicate check here.
			this[key] = item;
		}

		/// <summary>
		/// Try to remove an item from a dictionary with the specified key
		/// If the dictionary contains duplicates of the specified key (member dictionary) only the first value found will be deleted
		/// If there is no item matching the specified key, null is returned and no exception is thrown
		/// </summary>
		/// <param name="key">The key of the item to be removed</param>
		/// <returns>The value of the item removed from the dictionary, or null if the key value is not found</returns>
		[SecuritySafeCritical]
		public TValue TryRemoveDeferred(TKey key)
		{
            // The method descriptor is resolved on each call against the current
            // Context.ProcessAgent, so it follows whichever agent the context holds at the time.
            MethodDesc methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.tryRemoveKeyDeferred);
            // The remote call targets this dictionary by its DiskObjectId. The dictionary must
            // therefore already have a server object for the removal to reach it.
            return Context.ProcessAgent.TryRemoveKey<TValue>(methodDesc, this.DiskObjectId, key);
		}
	}
}
