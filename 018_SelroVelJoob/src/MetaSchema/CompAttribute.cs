/*
 * Typed client wrapper for the CompAttribute schema class, a subclass of Attribute that adds no
 * members of its own. Its static constructor obtains CompAttribute_Metadata so the public
 * constructor can hand the class descriptor to the Attribute base.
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
    [KnownType(typeof(Attribute))]
    [JomlType(JomlTypeKind.DomSubclass, "CompAttribute", typeof(Attribute))]
    [JoobClass("CompAttribute", "RootSchema")]  
    [MetadataType(typeof(CompAttribute_Metadata))]
    [DataContract(IsReference=true)]
    public class CompAttribute : Attribute
    {

		private static CompAttribute_Metadata _metaModel;

        static CompAttribute()
        {
            _metaModel = MetadataCache<CompAttribute_Metadata>.GetData();
        }

        public CompAttribute(ClassPersistence lifetime) : base(lifetime, typeof(CompAttribute), _metaModel.metaClass)
        {
        }

        /// <summary>
        /// Lets subclasses pass their own runtime type and class metadata.
        /// </summary>
        protected CompAttribute(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass)
        {
        }
    }
}
