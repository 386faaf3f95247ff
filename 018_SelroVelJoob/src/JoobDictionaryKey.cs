/*
 * Base for key classes whose parts are described by KeyMetadata passed to the constructor. The
 * constructor creates one null value slot per metadata entry, so slot i of Keys pairs with entry i
 * of KeyMetadata. Subclasses and the IJoobDictionaryKey interface then fill the slots by index.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob
{
	[DataContract(IsReference = true)]
	[DebuggerDisplay("Type={Type}, Length={Length}, Precision.Scale={Precision}.{Scale}")]
	public abstract class JoobDictionaryKey : IJoobDictionaryKey
	{
		private readonly Collection<Object> _keys;
		private readonly Collection<KeyMetadata> _metadata = new Collection<KeyMetadata>();

		protected internal Collection<Object> Keys
		{
			get { return _keys; }
		}

        ReadOnlyCollection<object> IJoobDictionaryKey.Keys
		{
            // The read-only wrapper sits over the live collection, so later slot assignments are
            // visible through it.
            get { return new ReadOnlyCollection<Object>(_keys); }
		}

        [SecurityCritical]
	    void IJoobDictionaryKey.AssignKey(int index, Object value)
		{
			// There is no range check here. An index outside the slots makes the Collection
			// indexer throw ArgumentOutOfRangeException.
			_keys[index] = value;
		}

        [SecurityCritical]
	    protected void AssignKey(int index, Object value)
		{
			_keys[index] = value;
		}

        ReadOnlyCollection<IKeyDescriptor> IJoobDictionaryKey.Descriptors
        {
            get { return new ReadOnlyCollection<IKeyDescriptor>(_metadata.ToList<IKeyDescriptor>()); }
        }

        protected Collection<IKeyDescriptor> Descriptors
        {
            // Returns a new copy on each call, so adding to it does not change KeyMetadata.
            get { return new Collection<IKeyDescriptor>(_metadata.ToList<IKeyDescriptor>()); }
        }
        
        protected internal Collection<KeyMetadata> KeyMetadata
        {
            get { return _metadata; }
        }

	    protected JoobDictionaryKey(params KeyMetadata[] metadata)
		{
			_keys = new Collection<Object>();
			_metadata = new Collection<KeyMetadata>();

			foreach (var desc in metadata)
			{
				_keys.Add(null);
				_metadata.Add(desc);
			}
		}
	}
}
