namespace SelroVel.Joob.MetaSchema
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using SelroVel.Joob.Interop;
    using SelroVel.Joob.Internals;
    using SelroVel.Joob.Metadata;
    using SelroVel.Joob.Metadata.Internals;
    using SelroVel.Joob.Client;
    using SelroVel.Joob.Common;
    
    [KnownType(typeof(SelroVel.Joob.MetaSchema.CompAttribute))]
    [DataContract(IsReference=true)]
    [JomlType(JomlTypeKind.Class, "JadeDynamicCompAttribute", typeof(CompAttribute))]
    [JoobClass("JadeDynamicCompAttribute", "RootSchema")]
    [MetadataType(typeof(SelroVel.Joob.MetaSchema.DynamicCompAttribute_Metadata))]
    public partial class DynamicCompAttribute : SelroVel.Joob.MetaSchema.CompAttribute
    {
        private static DynamicCompAttribute_Metadata _metaModel;
        
        static DynamicCompAttribute()
        {
            _metaModel = MetadataCache<DynamicCompAttribute_Metadata>.GetData();
        }
        
        public DynamicCompAttribute(ClassPersistence lifetime) : 
                base(lifetime, typeof(CompAttribute), _metaModel.metaClass)
        {
        }
        
        protected DynamicCompAttribute(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : 
                base(lifetime, type, metaClass)
        {
        }
        
        public System.Boolean DynamicDefinition
        {
            get
            {
                return this.GetPropertyBoolean(_metaModel.metaClass, _metaModel.dynamicDefinitionMeta);
            }
        }
        
        public DynamicPropertyCluster DynamicPropertyCluster
        {
            get
            {
                return this.GetPropertyReference<DynamicPropertyCluster>(_metaModel.metaClass, _metaModel.dynamicPropertyClusterMeta);
            }
        }
        
        public override void ChangeExclusiveDynamicProperty(System.String propertyName)
        {
            this.ChangeExclusiveDynamicPropertyInternal(propertyName);
        }
    }
    
}
