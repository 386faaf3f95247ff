/*
 * Builds the metadata for ClassNumberDict against a connection: a ClassMetadata for the class in
 * RootSchema, plus a key descriptor for its Int32 "number" member. That key is declared
 * case-sensitive and ascending, with Class as the member type.
 */
using System;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob.MetaSchema
{
    public class ClassNumberDict_Metadata : IDomainMetadata
    {
        internal ClassMetadata metaClass;

        internal KeyMetadata numberMeta;

        private ClassNumberDict_Metadata()
        {

        }

        public ClassNumberDict_Metadata(IJoobConnection connection)
        {
            metaClass = new ClassMetadata(connection, typeof(ClassNumberDict), "ClassNumberDict", "RootSchema");

            InitializeProperties(connection);
        }

        /// <summary>
        /// Must run after metaClass is assigned, since CheckMemberKey is called on it.
        /// </summary>
        private void InitializeProperties(IJoobConnection connection)
        {
			numberMeta = metaClass.CheckMemberKey(typeof(ClassNumberDict), typeof(Class),"number", typeof(Int32), 0u, CaseSensitivityOption.Sensitive, KeyOrderOption.Ascending);
        }
    }
}
