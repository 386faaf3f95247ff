/*
 * Holds the values of a composite key whose parts are defined at run time by a DynamicDictionary
 * rather than by fixed properties. The public constructor asks the dictionary for its key
 * definitions, which also set the membership class and the duplicates flag, and creates one empty
 * value slot per definition. Values can then be read or written by position or by property name.
 * Both AssignKey forms resolve a position to its definition's name before storing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security;

namespace SelroVel.Joob
{
	public class DynamicDictionaryKey<TValue> :  IJoobDictionaryKey
		where TValue : JoobObject
	{
		/// <summary>
		/// Ordered definitions. A definition's position in this list is the index used by
		/// AssignKey, by the int indexer and by _keyValues.
		/// </summary>
		private readonly List<KeyDefinition> _keyDefinitions = new List<KeyDefinition>();
		/// <summary>
		/// Maps definition position to value. The public constructor seeds keys 0 to Count-1 with
		/// null, and no key is added later, so Count equals the number of definitions.
		/// </summary>
		private readonly Dictionary<int, Object> _keyValues = new Dictionary<int, Object>();

		protected DynamicDictionaryKey()
		{
		}

		public DynamicDictionaryKey(DynamicDictionary<TValue> dynamicDictionary)
		{
			if (dynamicDictionary == null)
			{
				throw new ArgumentNullException("dynamicDictionary");
			}

			// GetKeyDefinitions receives this key and sets _membershipClass and
			// _keyDuplicatesAllowed through its out parameters.
			_keyDefinitions.AddRange(dynamicDictionary.GetKeyDefinitions(this, out _membershipClass, out _keyDuplicatesAllowed));

			for (int counter = 0; counter < _keyDefinitions.Count; counter++)
			{
				_keyValues.Add(counter, null);
			}
		}

		// This is a duplicate of the dictionary, but we do need a reference to know what key is which, and their lengths etc so that the dictionary enumerator can set the correct ones.
		private MetaSchema.Class _membershipClass;
		private bool _keyDuplicatesAllowed;

		public ReadOnlyCollection<object> Keys
		{
            // Builds a new snapshot on each call, so values assigned later don't appear in an
            // earlier result.
            get { return new ReadOnlyCollection<object>(_keyValues.Values.ToList()); }
		}

		public ReadOnlyCollection<IKeyDescriptor> Descriptors
		{
			get { return new ReadOnlyCollection<IKeyDescriptor>(_keyDefinitions.ToList<IKeyDescriptor>()); }
		}

        [SecurityCritical]
		public void AssignKey(int index, Object value)
		{
			// This checks only the index. The store can still throw KeyNotFoundException from the
			// name indexer.
			if (index < 0 || index >= _keyDefinitions.Count)
			{
				throw new System.ArgumentOutOfRangeException();
			}

			// Storing by name finds the first definition whose PropertyName equals the
			// MakeCamelCase form of that name. If two definitions share a name, the first one's
			// slot is written even when index points to the second.
			var key = _keyDefinitions[index];

			// Goes through the name indexer, so the value is stored under the definition's
			// property name.
			this[key.PropertyName] = value;
		}

        [SecurityCritical]
        void IJoobDictionaryKey.AssignKey(int index, object value)
		{
			// Takes the same path as the public AssignKey: check the range, then store through the
			// name indexer.
			if (index < 0 || index >= _keyDefinitions.Count)
			{
				throw new System.ArgumentOutOfRangeException();
			}

			var key = _keyDefinitions[index];
			
			this[key.PropertyName] = value;
		}

		public object this[int key]
		{
			get
			{
				// Slots are numbered 0 to Count-1 with no gaps, so this range test is the same as
				// asking whether the slot exists.
				if (key < 0 || key >= _keyValues.Count)
				{
					throw new System.Collections.Generic.KeyNotFoundException();
				}
				else
				{
					return _keyValues[key];
				}
			}
			set
			{
				if (key < 0 || key >= _keyValues.Count)
				{
					throw new System.Collections.Generic.KeyNotFoundException();
				}
				else
				{
					_keyValues[key] = value;
				}
			}
		}

		public object this[string key]
		{
			get
			{
				// The name is normalised by MakeCamelCase, then compared exactly and
				// case-sensitively with each PropertyName in definition order. A PropertyName that
				// differs from its MakeCamelCase form is never matched.
				key = DynamicDictionary<TValue>.MakeCamelCase(key);

				for (int counter = 0; counter < _keyDefinitions.Count; counter++)
				{
					if (_keyDefinitions[counter].PropertyName == key)
					{
						return _keyValues[counter];
					}
				}

				// No match found
				throw new System.Collections.Generic.KeyNotFoundException();
			}
			set
			{
				key = DynamicDictionary<TValue>.MakeCamelCase(key);

				for (int counter = 0; counter < _keyDefinitions.Count; counter++)
				{
					if (_keyDefinitions[counter].PropertyName == key)
					{
						_keyValues[counter] = value;
						return;
					}
				}

				// No match found
				throw new System.Collections.Generic.KeyNotFoundException();
			}
		}

		/// <summary>
		/// Cached description of one key part. It is immutable after construction and is exposed
		/// through Descriptors as IKeyDescriptor.
		/// </summary>
		internal class KeyDefinition : IKeyDescriptor
		{
			// Key definition is a cached set of information about a key
			public string PropertyName { get; private set; }
			public bool Descending { get; private set; }
			public bool CaseInsensitive { get; private set; }
			public int Length { get; private set; }
			public int Precision { get; private set; }
			public int Scale { get; private set; }
			public Type Type { get; private set; }
			public byte DBPrimitiveType { get; private set; }

			internal KeyDefinition(string propertyName, Type keyType, bool descending, bool caseInsensitive, int keyLength = 0, int keyPrecision = 0, int keyScale = 0, byte dbPrimitiveType = 0)
			{
				PropertyName = propertyName;
				Type = keyType;
				Descending = descending;
				CaseInsensitive = caseInsensitive;
				Length = keyLength;
				Precision = keyPrecision;
				Scale = keyScale;

				// For DateTime, TimeSpan and string keys, the dbPrimitiveType argument is ignored
				// and a fixed code is set. Any other type keeps the argument, which defaults to 0.
				if (keyType == typeof(DateTime)) { DBPrimitiveType = 18; } //getdatetime
				else if (keyType == typeof(TimeSpan)) { DBPrimitiveType = 53; } //Timespan
				else if (keyType == typeof(string)) { DBPrimitiveType = 25; } //string
				else DBPrimitiveType = dbPrimitiveType;
			}
		}
	}
}
