/*
 * Typed client wrapper for the CollClass schema class, a subclass of Class whose read-only
 * properties describe a collection's member type, precision, scale factor and size. A static
 * constructor fetches CollClass_Metadata. Each getter passes the class and property descriptors
 * from that metadata to an inherited accessor, which returns the stored value.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Client;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob.MetaSchema 
{
    [KnownType(typeof(Class))]
	[KnownType(typeof(PrimType))]
    [JomlType(JomlTypeKind.DomSubclass, "CollClass", typeof(Class))]
    [JoobClass("CollClass", "RootSchema")]  
    [MetadataType(typeof(CollClass_Metadata))]
    [DataContract(IsReference=true)]
    public class CollClass : Class
    {

		private static CollClass_Metadata _metaModel;

        /// <summary>
        /// Runs before the first instance is built, so _metaModel.metaClass is ready when the
        /// public constructor hands it to the base.
        /// </summary>
        static CollClass()
        {
            _metaModel = MetadataCache<CollClass_Metadata>.GetData();
        }

        public CollClass(ClassPersistence lifetime) : base(lifetime, typeof(CollClass), _metaModel.metaClass)
        {
        }

        /// <summary>
        /// For subclasses, which supply their own runtime type and class metadata instead of
        /// CollClass's.
        /// </summary>
        protected CollClass(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass)
        {
        }

		public JomType MemberType
		{
		    get
            {
            	return GetPropertyReference<JomType>(_metaModel.metaClass, _metaModel.memberTypeMeta);
            }
		}

		public UInt16 MemberTypePrecision
		{
		    get
            {
            	// The stored character is read as its 16-bit code, so a character with code 5
            	// yields 5; char and UInt16 share the same range, so the cast loses nothing.
            	return (UInt16)GetPropertyCharacter(_metaModel.metaClass, _metaModel.memberTypePrecisionMeta);
            }
		}

		public UInt16 MemberTypeScaleFactor
		{
		    get
            {
            	return (UInt16)GetPropertyCharacter(_metaModel.metaClass, _metaModel.memberTypeSFactorMeta);
            }
		}

		public UInt32 MemberTypeSize
		{
		    get
            {
            	// Cast from Int32; in an unchecked context a stored -1 reads as 4294967295.
            	return (UInt32)GetPropertyInt32(_metaModel.metaClass, _metaModel.memberTypeSizeMeta);
            }
		}
    }
}
