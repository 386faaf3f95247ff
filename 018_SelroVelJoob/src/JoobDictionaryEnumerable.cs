/*
 * Lets a dictionary be enumerated from a chosen key onward. StartAtKey only records the key and
 * strategy. Every enumerator created later is a fresh JoobDictionaryEnumerator over the same
 * collection, positioned from that record, whether it comes through the base CreateEnumerator or
 * the dictionary-typed GetEnumerator. Repeated enumeration therefore restarts at the same place.
 */
using System.Collections.Generic;

namespace SelroVel.Joob
{
	internal class JoobDictionaryEnumerable<TKey, TValue> : JoobIteratorEnumerable<TValue>, IJoobDictionaryEnumerable<TKey, TValue>
		where TKey : IJoobDictionaryKey
		where TValue : JoobObject
	{
		/// <summary>
		/// Null until StartAtKey is called. While it is null, new enumerators are not positioned.
		/// </summary>
		private IteratorStartParams _startParams;

		public JoobDictionaryEnumerable(JoobObject coll) : base(coll)
		{
		}

		/// <summary>
		/// factory method
		/// Clones/resets the iterator
		/// </summary>
		/// <returns>Joob Dictionary Enumerator</returns>
		protected JoobDictionaryEnumerator<TKey, TValue> CreateDictionaryEnumerator()
		{
			var enumerator = new JoobDictionaryEnumerator<TKey, TValue>(_collection);

			if (_startParams != null)
			{
				enumerator.PositionAtKey(_startParams.Key, _startParams.Strategy);
			}

			return enumerator;
		}

		/// <summary>
		/// Creates a new enumerator positioned at 'key'
		/// </summary>
		protected override JoobIteratorEnumerator<TValue> CreateEnumerator()
		{
			return CreateDictionaryEnumerator();
		}

		IJoobDictionaryEnumerator<TKey, TValue> IJoobDictionaryEnumerable<TKey, TValue>.GetEnumerator()
		{
			return CreateDictionaryEnumerator();
		}

		internal void StartAtKey(TKey key, SearchStrategy strategy)
		{
			// A later call replaces the start point for enumerators created after it.
			_startParams = new IteratorStartParams(key, strategy);
		}

		private class IteratorStartParams
		{
			public TKey Key { get; set; }
			public SearchStrategy Strategy { get; set; }

			internal IteratorStartParams(TKey key, SearchStrategy strategy)
			{
				Key = key;
				Strategy = strategy;
			}
		}
	}

}
