/*
 * Walks a dictionary's entries, can position itself by key and reads back the current entry's key.
 * Positioning maps the search strategy to one of the dictionary's start handles and asks the
 * process agent to start at the key for this enumerator. Reading the current key builds a new TKey
 * and has the agent fill it through the iterator's getCurrentKeys handle. The
 * IDictionaryEnumerator members expose these as Key, Value and Entry.
 */
using System;
using System.Collections;
using System.Security;

namespace SelroVel.Joob
{
	internal class JoobDictionaryEnumerator<TKey, TValue> : JoobIteratorEnumerator<TValue>, IJoobDictionaryEnumerator<TKey, TValue>, IDictionaryEnumerator
		where TKey : IJoobDictionaryKey
		where TValue : JoobObject
	{
		public JoobDictionaryEnumerator(JoobObject coll)
			: base(coll)
		{
		}

		/// <summary>
		/// Positions the enumerator at he next element greater than or equal to the supplied key
		/// </summary>
		public void PositionAtKey(IJoobDictionaryKey key)
		{
			PositionAtKey(key, SearchStrategy.GEq);
		}

        [SecuritySafeCritical]
		public void PositionAtKey(IJoobDictionaryKey key, SearchStrategy strategy)
		{
			var meta = MetadataCache<DictionaryMetadata>.GetData(Context.Connection);
			MethodMetadata methodMetadata;

			// Equal positions like GEq, and ExactOrNextLowest like LEq. Any other value falls back
			// to GEq, so unlike the dictionary's GetKeyValue this never throws for an unlisted
			// strategy.
			switch (strategy)
			{
				case SearchStrategy.Equal:
				case SearchStrategy.GEq:
					methodMetadata = meta.startKeyGeq;
					break;
				case SearchStrategy.Gtr:
					methodMetadata = meta.startKeyGtr;
					break;
				case SearchStrategy.Lss:
					methodMetadata = meta.startKeyLss;
					break;
				case SearchStrategy.LEq:
				case SearchStrategy.ExactOrNextLowest:
					methodMetadata = meta.startKeyLeq;
					break;
				default:
					methodMetadata = meta.startKeyGeq;
					break;
			}

			var methodDesc = meta.metaClass.GetMethodDesc(Context.ProcessAgent, methodMetadata);
			// Starting passes ColObjectId, while the current-key calls below pass DiskObjectId.
			Context.ProcessAgent.StartKey<TValue>(methodDesc,ColObjectId, key, this);
		}

        [SecuritySafeCritical]
		void IJoobDictionaryEnumerator<TKey, TValue>.AssignCurrentKeyInfo(TKey key)
		{
			// get all the key info of current
			var meta = MetadataCache<JoobIteratorMetadata>.GetData(Context.Connection);
			MethodMetadata methodMetadata;

			methodMetadata = meta.getCurrentKeys;

			var methodDesc = meta.metaClass.GetMethodDesc(Context.ProcessAgent, methodMetadata);
			// Fills the caller's key in place instead of returning a new one.
			Context.ProcessAgent.GetCurrentKeys<TValue>(methodDesc, DiskObjectId, key);
		}

		void IJoobDictionaryEnumerator<TKey, TValue>.PositionAtKey(TKey key)
		{
			PositionAtKey(key);
		}

		void IJoobDictionaryEnumerator<TKey, TValue>.PositionAtKey(TKey key, SearchStrategy strategy)
		{
			PositionAtKey(key, strategy);
		}

		DictionaryEntry IDictionaryEnumerator.Entry
		{
			// Reads CurrentKey, so each Entry access makes one agent call and yields a new key
			// object.
			get { return new DictionaryEntry(CurrentKey, Current); }
		}
			
		private object CurrentKey
		{
            // TKey must have a public parameterless constructor. Otherwise GetConstructor returns
            // null and the Invoke call throws. Each read creates a new key and asks the agent to
            // fill it.
            [SecuritySafeCritical]
			get
			{
				// create type of TKey
				var key = (TKey)typeof(TKey).GetConstructor(Type.EmptyTypes).Invoke(null);

				// get all the key info of current
				var meta = MetadataCache<JoobIteratorMetadata>.GetData(Context.Connection);
				MethodMetadata methodMetadata;

				methodMetadata = meta.getCurrentKeys;

				var methodDesc = meta.metaClass.GetMethodDesc(Context.ProcessAgent, methodMetadata);
				Context.ProcessAgent.GetCurrentKeys<TValue>(methodDesc, DiskObjectId, key);

				return key;
			}
		}

		Object IDictionaryEnumerator.Key
		{
			get { return CurrentKey; }
		}

		Object IDictionaryEnumerator.Value
		{
			get { return Current; }
		}
	}
}
