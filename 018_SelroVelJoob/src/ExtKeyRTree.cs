using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;
using SelroVel.Joob.Client;
using System.ComponentModel.DataAnnotations;

namespace SelroVel.Joob
{
	/// <summary>
	/// Base for R-trees keyed by a multidimensional object. Every entry needs both a TMdo key and a
	/// TValue, so the single-argument Add and Remove always throw.
	/// </summary>
	[DataContract(IsReference = true)]
	[MetadataType(typeof(ExtKeyRTreeMetadata))]
	[JomlType(JomlTypeKind.ExternalKeyDictionary, "ExtKeyRTree", typeof(JoobRTree<,>), MembershipType = typeof(JoobObject) )]
    public abstract class ExtKeyRTree<TMdo, TValue> : JoobRTree<TMdo, TValue>
	  where TMdo : JoobObject, IMultiDimensionalObject where TValue : JoobObject
	{
        /// <summary>
        /// There is one copy per closed generic type, all filled from the same MetadataCache entry.
        /// </summary>
        private static readonly ExtKeyRTreeMetadata _metaModel;

        static ExtKeyRTree()
        {
			_metaModel = MetadataCache<ExtKeyRTreeMetadata>.GetData();
        }

		//----------------------------------------------------------------------
		// Construction Member Functions
		//----------------------------------------------------------------------
		protected ExtKeyRTree()
			: base(ClassPersistence.Transient, typeof(ExtKeyRTree<,>), _metaModel.metaClass)
		{
			// Constructor
		}

		/// <summary>
		/// Passes the base class's metaClass. A derived class that needs its own schema class uses
		/// the three-argument constructor instead.
		/// </summary>
		protected ExtKeyRTree(ClassPersistence lifetime) : base(lifetime, typeof(ExtKeyRTree<,>), _metaModel.metaClass)
		{
			//REQ: Constructor for instance in a given lifetime
		}

        /// <summary>Initializes a new instance of the JoobRTree class with
        /// the specified instance lifetime, type and class meta data.</summary>
        /// <param name="lifetime">Instance lifetime for created object.</param>
        /// <param name="type">Derived type being constructed.</param>
        /// <param name="metaClass">Derived meta class.</param>
        protected ExtKeyRTree(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base (lifetime, type, metaClass)
		{
            //REQ: Initialize the JOOB R-tree
        }

		//----------------------------------------------------------------------
		// Inherited members are inappropriate as tree entries require key values
		//----------------------------------------------------------------------

		/// <summary>
		/// This overload is prohibited.
		/// <para>To add an entry to this r-tree, use the overloaded method <see cref="ExtKeyRTree{TMdo, TValue}.Add(TMdo, TValue)"/></para>
		/// </summary>
		/// <param name="item">The item to add to the r - tree, whoes membership bounding box is used as the thing to be compared for overlap with other items</param>
		/// <exception cref="JoobNotSupportedException"></exception>
		public void Add(TValue item)
		{
			// Always throws, because an entry cannot be stored without an MDO key.
			throw new JoobNotSupportedException();
		}

		/// <summary>
		/// This method is prohibited.
		/// <para>To Delete an entry from this r-tree, use the overloaded method <see cref="ExtKeyRTree{TMdo,TValue}.Remove(TMdo, TValue)"/></para>
		/// </summary>
		/// <param name="item">The item to find, the first item found with the specified MDO key as it's index will be removed</param>
		/// <exception cref="JoobNotSupportedException"></exception>
		public void Remove(TValue item)
		{
			// Always throws, because an entry cannot be located without its MDO key.
			throw new JoobNotSupportedException();
		}

		//----------------------------------------------------------------------
		// Additional members used to pass MDO keys for r-tree indices
		//----------------------------------------------------------------------

		/// <summary>
		/// Adds an entry to the r-tree using the specified value as an index key.
		/// <para>To assign instances to more than one MDO key, use the overloaded <see cref="AddCountDuplicates(TMdo, TValue)"/> method</para>
		/// </summary>
		[SecuritySafeCritical]
		public void Add(TMdo mdo, TValue item) 
		{
            // Both arguments are checked before any parameter is built, so a null never reaches
            // the server call.
            if (mdo == null)
            {
                throw new ArgumentNullException("mdo");
            }

            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The using blocks release both parameters when the call returns or throws.
            using (JadeParamJadeObject paramMdo = new JadeParamJadeObject(mdo))
            using (JadeParamJadeObject paramValue = new JadeParamJadeObject(item))
			{
                MethodDesc methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.AddMeta);
                // The value is sent before the key, the reverse of this method's own parameter
                // order. Remove and AddCountDuplicates keep the same value-then-key order.
                this.SendMsgVoid(methodDesc.MethodName, paramValue, paramMdo);
			}
		}

		/// <summary>
		/// Removes an entry from the r-tree
		/// </summary>
		/// <param name="mdo">The MDO key index of the item to find</param>
		[SecuritySafeCritical]
		public void Remove(TMdo mdo, TValue item)
		{
            // Both the key and the value are required. A null throws before any server call.
            if (mdo == null)
            {
                throw new ArgumentNullException("mdo");
            }

            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            using (JadeParamJadeObject paramMdo = new JadeParamJadeObject(mdo))
            using (JadeParamJadeObject paramValue = new JadeParamJadeObject(item))
			{
                MethodDesc methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.RemoveMeta);
                // The order here matches Add: value first, then MDO key.
                this.SendMsgVoid(methodDesc.MethodName, paramValue, paramMdo);
			}
		}

        /// <summary>
        /// Adds an entry to the r-tree with the specified value as an index key, counting duplicates.
        /// <para>Use this method to Add an instance of the value type to more than one MDO key</para>
        /// </summary>
        /// <returns>The added item, or the duplicate if the item is already in the tree and the dupliate count has been incremented</returns>
		[SecuritySafeCritical]
		public TValue AddCountDuplicates(TMdo mdo, TValue item)
		{
            // The null checks run first, so a failed check leaves the tree untouched.
            if (mdo == null)
            {
                throw new ArgumentNullException("mdo");
            }

            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            using (JadeParamJadeObject paramMdo = new JadeParamJadeObject(mdo))
            using (JadeParamJadeObject paramValue = new JadeParamJadeObject(item))
            using (JadeParam returnValue = new JadeParamJadeObject(Usage.Out))
            {
                MethodDesc methodDesc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.AddCountDuplicatesMeta);
                this.SendMsg(methodDesc.MethodName, returnValue, paramValue, paramMdo);
                // The result is looked up by object id in this context. It can therefore be a
                // different instance from item when a duplicate was already present.
                return this.Context.FindInstance<TValue>((ObjectId)(returnValue as JadeParamObjectId).Value);
            }
		}

	}
}
