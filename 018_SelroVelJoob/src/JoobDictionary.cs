/*
 * Base class for persisted dictionaries that map a composite key to stored objects. Every read,
 * write and removal is carried out as a call on the connection's process agent. Each operation
 * follows the same two steps: turn a method handle from the cached DictionaryMetadata into a call
 * descriptor, then pass that descriptor, this dictionary's DiskObjectId and the key to the agent.
 * Ranged reads choose a handle by SearchStrategy, ordered iteration goes through
 * JoobDictionaryEnumerable and JoobDictionaryEnumerator, and Merge combines several dictionaries
 * into one merged enumeration.
 */
using SelroVel.Joob.Interop;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob
{
	[CollectionDataContract(IsReference = true)]
	[MetadataType(typeof(DictionaryMetadata))]
	[JomlType(JomlTypeKind.Dictionary, "Dictionary", typeof(JoobCollection<>), MembershipType = typeof(JoobObject))]
	[JoobClass("Dictionary", "RootSchema")]
	public abstract class JoobDictionary<TKey, TValue> : JoobCollection<TValue>, IJoobDictionary<TValue>
		where TKey : IJoobDictionaryKey
		where TValue : JoobObject
	{
		/// <summary>
		/// Static fields of a generic type exist once per closed type, so each
		/// JoobDictionary&lt;TKey,TValue&gt; combination loads its own reference in its static
		/// constructor.
		/// </summary>
		private static readonly DictionaryMetadata _metaModel;

		static JoobDictionary()
		{
			// Fetched with a null connection. A call descriptor is still built from
			// Context.ProcessAgent on every operation.
			_metaModel = MetadataCache<DictionaryMetadata>.GetData(null);
		}

		protected JoobDictionary()
		{
		}

		protected JoobDictionary(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass)
		{
		}

		public TValue this[TKey key]
		{
			get
			{
				// A null result from the agent counts as a missing key. TryGetValue uses the same
				// test and returns false instead of throwing.
				TValue result = GetKeyValue(key, SearchStrategy.Equal);

				if (result == null)
				{
					throw new KeyNotFoundException();
				}

				return result;
			}
			[SecuritySafeCritical]
			set
			{
				// The setter and PutAtKey take the same path through the putAtKey handle. The
				// setter does not call the virtual PutAtKey, so overriding PutAtKey does not
				// change indexer writes.
				var methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.putAtKey);
			    Context.ProcessAgent.PutAtKey<TValue>(methodDesc, DiskObjectId, key, value);
			}
		}

        [SecuritySafeCritical]
		public virtual void PutAtKey(TKey key, TValue value)
		{
			var methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.putAtKey);
			Context.ProcessAgent.PutAtKey<TValue>(methodDesc, DiskObjectId, key, value);
		}

		/// <summary>
		/// A strategy other than Equal, GEq, Gtr, Lss or LEq makes GetKeyValue throw
		/// NotSupportedException. ExactOrNextLowest is one example.
		/// </summary>
		public bool TryGetValue(TKey key, SearchStrategy strategy, out TValue value)
		{
			value = GetKeyValue(key, strategy);

			return value != null;
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			value = GetKeyValue(key, SearchStrategy.Equal);

			return value != null;
		}

		[SecuritySafeCritical]
		public bool ContainsKey(TKey key)
		{
			var methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.includesKey);
			return Context.ProcessAgent.ContainsKey<TValue>(methodDesc, DiskObjectId, key);
		}

        [SecuritySafeCritical]
		public void Remove(TKey key)
		{
			var methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.removeKey);
			// Unlike the two-argument overload, this uses the removeKey handle and passes a zeroed
			// id in place of a value's DiskObjectId.
			Context.ProcessAgent.RemoveKey<TValue>(methodDesc, DiskObjectId, key, new DskObjectId(0,0));
		}

        [SecuritySafeCritical]
		public void Remove(TKey key, TValue value)
		{
			var methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.removeKeyEntry);
			// value must be non-null, because its DiskObjectId is read before the agent call.
			Context.ProcessAgent.RemoveKey<TValue>(methodDesc, DiskObjectId, key, value.DiskObjectId);
		}

        [SecuritySafeCritical]
		public virtual bool TryPutAtKey(TKey key, TValue value)
		{
			var methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.tryPutAtKey);
		    return Context.ProcessAgent.TryPutAtKey<TValue>(methodDesc, DiskObjectId, key, value);
		}

        [SecuritySafeCritical]
		public virtual bool TryPutAtKeyDeferred(TKey key, TValue value)
		{
			// Differs from TryPutAtKey only in the handle used. Both go to the agent's
			// TryPutAtKey.
			var methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.tryPutAtKeyDeferred);
		    return Context.ProcessAgent.TryPutAtKey<TValue>(methodDesc, DiskObjectId, key, value);
		}

        [SecuritySafeCritical]
		public TValue TryRemove(TKey key)
		{
			var methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.tryRemoveKey);
			// Returns what the agent gives back for the key. The overloads that take a value use
			// the tryRemoveKeyEntry handles and report the outcome as a bool.
			return Context.ProcessAgent.TryRemoveKey<TValue>(methodDesc, DiskObjectId, key);
		}

        [SecuritySafeCritical]
		public bool TryRemove(TKey key, TValue value)
		{
			var methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.tryRemoveKeyEntry);
		    return Context.ProcessAgent.TryRemoveKey<TValue>(methodDesc, DiskObjectId, key, value.DiskObjectId);
		}

        [SecuritySafeCritical]
		public bool TryRemoveDeferred(TKey key, TValue value)
		{
		    var methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.tryRemoveKeyEntryDeferred);
		    // value is dereferenced for its DiskObjectId, so a null value throws before any call
		    // is made.
		    return Context.ProcessAgent.TryRemoveKey<TValue>(methodDesc, DiskObjectId, key, value.DiskObjectId);
		}

		public IJoobDictionaryEnumerable<TKey, TValue> StartingAtKey(TKey key)
		{	
			// this uses GEq as the strategy to give >= behaviour
			return StartingAtKey(key, SearchStrategy.GEq);
		}

		/// <summary>
		/// Only stores the key and strategy; no agent call happens here. Each enumerator later
		/// created from the result is positioned afresh.
		/// </summary>
		public IJoobDictionaryEnumerable<TKey, TValue> StartingAtKey(TKey key, SearchStrategy strategy)
		{
			var enumerable = new JoobDictionaryEnumerable<TKey, TValue>(this);
			enumerable.StartAtKey(key, strategy);
			return enumerable;
		}

		public IJoobDictionaryEnumerator<TKey, TValue> GetJoobEnumerator()
		{
			return new JoobDictionaryEnumerator<TKey, TValue>(this);
		}

		public virtual Type MemberType
		{
			get
			{
				return typeof(TValue);
			}
		}

		public virtual Type KeyType
		{
			get
			{
				return typeof(TKey);
			}
		}

		/// <summary>
		/// Merges the current dictionary with the provided array of dictionaries
		/// </summary>
		public IMergedEnumerable<TKey, TValue> Merge(params IJoobDictionary<TValue>[] mergeWith)
		{
			var list = mergeWith.ToList();
			// This dictionary goes last in the array, after the mergeWith entries in their given
			// order. A null mergeWith throws from ToList.
			list.Add(this);
			// set ignore duplicates to true to make the merge more efficient
			return new JoobMergeEnumerable<TKey, TValue>(true, list.ToArray());
		}


		[SecuritySafeCritical]
		private TValue GetKeyValue(TKey key, SearchStrategy strategy)
		{
			MethodDesc methodDesc;
			// Each supported strategy picks its own getAtKey handle. The key and this DiskObjectId
			// are then sent the same way for all of them.
			switch (strategy)
			{
				case SearchStrategy.Equal:
					methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.getAtKey);
					break;
				case SearchStrategy.GEq:
					methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.getAtKeyGeq);
					break;
				case SearchStrategy.Gtr:
					methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.getAtKeyGtr);
					break;
				case SearchStrategy.Lss:
					methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.getAtKeyLss);
					break;
				case SearchStrategy.LEq:
					methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.getAtKeyLeq);
					break;
				default:
					throw new NotSupportedException(string.Format(CultureInfo.CurrentCulture, "{0} is not a supported option for indexation.", strategy.ToString()));
			}

		    return Context.ProcessAgent.GetAtKey<TValue>(methodDesc, DiskObjectId, key);
		}
	}
}
