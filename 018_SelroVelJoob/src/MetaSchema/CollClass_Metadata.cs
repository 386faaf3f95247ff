/*
 * Resolves, for one connection, the CollClass class descriptor in RootSchema and the four property
 * descriptors that CollClass's getters pass to the inherited accessors.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob.MetaSchema
{
    public class CollClass_Metadata : IDomainMetadata
    {
        internal ClassMetadata metaClass;

        internal PropertyMetadata memberTypeMeta, memberTypePrecisionMeta, memberTypeSFactorMeta, memberTypeSizeMeta;

        private CollClass_Metadata()
        {

        }

        public CollClass_Metadata(IJoobConnection connection)
        {
            metaClass = new ClassMetadata(connection, typeof(CollClass), "CollClass", "RootSchema");

            InitializeProperties();
        }

        /// <summary>
        /// Precision and scale factor are registered as char and size as int, and CollClass casts
        /// these to UInt16 and UInt32, so the types here must stay in step with those getters.
        /// </summary>
        private void InitializeProperties()
        {
            memberTypeMeta = metaClass.CheckProperty("memberType", typeof(JomType));
            memberTypePrecisionMeta = metaClass.CheckProperty("memberTypePrecision", typeof(char));
            memberTypeSFactorMeta = metaClass.CheckProperty("memberTypeSFactor", typeof(char));
            memberTypeSizeMeta = metaClass.CheckProperty("memberTypeSize", typeof(int));
        }
    }
}
