using System;
using System.Security.Permissions;
using SelroVel.Joob;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Client;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob
{
    /// <summary>
    /// Domain class JoobObjectMetadata
    /// </summary>
    /// <remarks>
    /// Metaproperties for the <see cref="JoobObject"/> class.
    /// </remarks>
    public class JoobObjectMetadata : IDomainMetadata
    {
        internal ClassMetadata metaClass;

        /// <summary>Metadata representing the JOM method Object._isVersioned()</summary>
        internal MethodMetadata _isVersionedMeta;
        /// <summary>Metadata representing the JOM method Object._getCurrentVersion()</summary>
        internal MethodMetadata _getCurrentVersionMeta;
        /// <summary>Metadata representing the JOM method Object._getLatestVersion()</summary>
        internal MethodMetadata _getLatestVersionMeta;
        /// <summary>Metadata representing the JOM method Object.moveToPartition(JadePartition)</summary>
        internal MethodMetadata moveToPartitionMeta;
        /// <summary>Metadata representing the JOM method Object.setPartitionIndex(String)</summary>
        internal MethodMetadata setPartitionIndexMeta;
        /// <summary>Metadata representing the JOM method Object.deletePropertyValue(String)</summary>
        internal MethodMetadata deletePropertyValueMeta;
        /// <summary>Metadata representing the JOM method Object.setPropertyValue(String,Any)</summary>
        internal MethodMetadata setPropertyValueMeta;
        /// <summary>Metadata representing the JOM method Object.getPropertyValue(String)</summary>
        internal MethodMetadata getPropertyValueMeta;
        /// <summary>Metadata representing the JOM method Object.tryGetPropertyValue(String)</summary>
        internal MethodMetadata tryGetPropertyValueMeta;
        /// <summary>Metadata representing the JOM method Object.setPartitionID(JadePartition)</summary>
        internal MethodMetadata setObjectPartitionIDMeta;
        /// <summary>Metadata representing the JOM method Object.getPartitionID()</summary>
        internal MethodMetadata getObjectPartitionIDMeta;

        /// <summary>
        /// Left empty so instances only come from the connection constructor; the fields stay null
        /// if this path is ever used.
        /// </summary>
        private JoobObjectMetadata()
        {
        }

        /// <summary>
        /// Constructor for the JoobObjectMetadata class.
        /// </summary>
        /// <param name="connection">An open <see cref="IJoobConnection"/> to the database.</param>
        public JoobObjectMetadata(IJoobConnection connection)
        {
            // Binds this wrapper to the RootSchema class "Object"; every method lookup below
            // resolves against this class metadata, so it must be assigned before
            // InitializeProperties runs.
            metaClass = new ClassMetadata(connection, typeof(SelroVel.Joob.JoobObject), "Object", "RootSchema");
            InitializeProperties();
        }

        private void InitializeProperties()
        {
            // Each lookup checks that the named method exists on the schema class; the string must
            // match the schema method name exactly, not the C# field name.
            _isVersionedMeta = metaClass.CheckMethod(metaClass, "_isVersioned");
            _getCurrentVersionMeta = metaClass.CheckMethod(metaClass, "_getCurrentVersion");
            _getLatestVersionMeta = metaClass.CheckMethod(metaClass, "_getLatestVersion");
            moveToPartitionMeta = metaClass.CheckMethod(metaClass, "moveToPartition");
            setPartitionIndexMeta = metaClass.CheckMethod(metaClass, "setPartitionIndex");
            deletePropertyValueMeta = metaClass.CheckMethod(metaClass, "deletePropertyValue");
            setPropertyValueMeta = metaClass.CheckMethod(metaClass, "setPropertyValue");
            getPropertyValueMeta = metaClass.CheckMethod(metaClass, "getPropertyValue");
            tryGetPropertyValueMeta = metaClass.CheckMethod(metaClass, "tryGetPropertyValue");
            // The schema method is "setPartitionID" although the field is named
            // setObjectPartitionIDMeta; keep the string, not the field name, in step with the
            // schema.
            setObjectPartitionIDMeta = metaClass.CheckMethod(metaClass, "setPartitionID");
            getObjectPartitionIDMeta = metaClass.CheckMethod(metaClass, "getPartitionID");
        }
    }
}
