using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using SelroVel.Joob;
using SelroVel.Joob.Client;
using SelroVel.Joob.Metadata;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Management
{
    /// <summary>
    /// Ties this wrapper to the schema class JadeDbFilePartition in RootSchema; IsReference makes
    /// the serializer write a shared instance once and keep the identity of references to it.
    /// </summary>
    [MetadataType(typeof(DatabaseFilePartition_Metadata))]
    [DataContract(IsReference=true)]
    [JomlType(JomlTypeKind.Class, "JadeDbFilePartition", typeof(DatabaseFilePartition))]
    [JoobClass("JadeDbFilePartition", "RootSchema")]
    public class DatabaseFilePartition : JoobObject
    {
        /// <summary>
        /// One metadata object is shared by every instance of this type.
        /// </summary>
        private static DatabaseFilePartition_Metadata _metaModel;

        /// <summary>
        /// Runs once, before the type is first used, so every constructor and call below can rely
        /// on _metaModel being set.
        /// </summary>
        static DatabaseFilePartition()
        {
            _metaModel = MetadataCache<DatabaseFilePartition_Metadata>.GetData(null);
        }

        /// <summary>
        /// Binds a new wrapper to this class's own metadata, which is resolved against the
        /// JadeDbFilePartition schema class.
        /// </summary>
        public DatabaseFilePartition(ClassPersistence lifetime)
            : base(lifetime, typeof(DatabaseFilePartition), _metaModel.metaClass)
        {
        }

        /// <summary>
        /// Lets a subclass supply its own type and class metadata in place of this class's.
        /// </summary>
        protected DatabaseFilePartition(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
            : base(lifetime, type, metaClass)
        {
        }

	/// <summary>
	/// Both properties are read-only; each get reads the current value through the class metadata.
	/// </summary>
	public SelroVel.Joob.MetaSchema.DatabaseFile DatabaseFile 
	{
		get
		{
			return GetPropertyReference<SelroVel.Joob.MetaSchema.DatabaseFile>(_metaModel.metaClass, _metaModel.dbFileMeta);
		}
	}

	public long PartitionId 
	{
		get
		{
			return GetPropertyInt64(_metaModel.metaClass, _metaModel.partitionIDMeta);
		}
	}
	/// <summary>
	/// Fills objArray with the DatabaseFilePartition instances existing in the database.
	/// </summary>
	/// <param name="objArray">
	///    Array of objects to hold the instances found. </param>
	/// <param name="maxEntries">
	///    Maximum number of instances to be added to objArray. </param>
	public void AllInstances(ObjectArray<JoobObject> objArray, long maxEntries)
	{
		// The using blocks dispose the parameters as soon as SendMsg returns, so no parameter may
		// be kept or read afterwards.
		using (JadeParam param1 = new JadeParamJadeObject(objArray))
		using (JadeParam param2 = new JadeParamInteger64(maxEntries)) {
		// The null result slot marks a call with no return value; the remaining arguments are
		// passed in declaration order.
		SendMsg(_metaModel.allInstancesMeta, null, param1, param2); }
	}
	/// <summary>
	/// Backs up the file partition. 
	/// </summary>
	/// <param name="backupDir">
	///    The directory to which the backup is to be written. </param>
	/// <param name="verifyChecksums">
	///    If true, verify the backup file after the backup. </param>
	/// <param name="compress">
	///    If true, compress the backup file. </param>
	/// <param name="overwriteDest">
	///    If true, the destination file overwrites the existing backup file. </param>
	public void BackupFilePartition(string backupDir, bool verifyChecksums, bool compress, bool overwriteDest)
	{
		using (JadeParam param1 = new JadeParamJadeString(backupDir))
		using (JadeParam param2 = new JadeParamBoolean(verifyChecksums))
		using (JadeParam param3 = new JadeParamBoolean(compress))
		using (JadeParam param4 = new JadeParamBoolean(overwriteDest)) {
		SendMsg(_metaModel.backupFilePartitionMeta, null, param1, param2, param3, param4); }
	}
	/// <summary>
	/// Certifies the file partition. 
	/// </summary>
	public int CertifyFile()
	{
		// The Inout parameter passed first is the result slot; Value must be read inside the using
		// block, before the parameter is disposed.
		using (JadeParamInteger param1 =  new JadeParamInteger(Usage.Inout)) {
		SendMsg(_metaModel.certifyFileMeta, param1);
		return param1.Value; }
	}
	/// <summary>
	/// Displays the database file partition. 
	/// </summary>
	public string Display()
	{
		using (JadeParamJadeString param1 =  new JadeParamJadeString(Usage.Inout)) {
		SendMsg(_metaModel.displayMeta, param1);
		return param1.Value; }
	}
	/// <summary>
	/// Freezes the file partition. 
	/// </summary>
	public void Freeze()
	{
		SendMsg(_metaModel.freezeMeta, null);
	}
	/// <summary>
	/// Returns the backup timestamp of the file partition.
	/// </summary>
	public DateTime GetBackupTimestamp()
	{
		using (JadeParamTimestamp param1 =  new JadeParamTimestamp(Usage.Inout)) {
		SendMsg(_metaModel.getBackupTimestampMeta, param1);
		return param1.Value; }
	}
	/// <summary>
	/// Gets the creation timestamp of the file partition. 
	/// </summary>
	public DateTime GetCreationTimestamp()
	{
		using (JadeParamTimestamp param1 =  new JadeParamTimestamp(Usage.Inout)) {
		SendMsg(_metaModel.getCreationTimestampMeta, param1);
		return param1.Value; }
	}
	/// <summary>
	/// Returns the file partition's file length.
	/// </summary>
	public long GetFileLength()
	{
		using (JadeParamInteger64 param1 =  new JadeParamInteger64(Usage.Inout)) {
		SendMsg(_metaModel.getFileLengthMeta, param1);
		return param1.Value; }
	}
	/// <summary>
	/// Returns the file partition's file status.
	/// </summary>
	public SelroVel.Joob.MetaSchema.DatabaseFileStatus GetFileStatus()
	{
		// The status comes back as an integer and is then cast to the enum.
		using (JadeParamInteger param1 =  new JadeParamInteger(Usage.Inout)) {
		SendMsg(_metaModel.getFileStatusMeta, param1);
		// C# allows the cast for any integer, so a status the enum does not name passes through as
		// an unnamed value rather than raising an error.
		return (SelroVel.Joob.MetaSchema.DatabaseFileStatus)param1.Value; }
	}
	/// <summary>
	/// Gets the file's free space and the file devices free space information in bytes.
	/// </summary>
	/// <param name="bytesFree">
	///    On exit, contains the device free space information, in bytes. </param>
	public int GetFreeSpace(out long bytesFree)
	{
		// Argument order matters: the first parameter receives the return value and the second
		// fills bytesFree.
		using (JadeParam param1 =  new JadeParamInteger(Usage.Inout))
		using (JadeParam param2 =  new JadeParamInteger64(Usage.Inout)) {
		SendMsg(_metaModel.getFreeSpaceMeta, param1, param2);
		// Both values are copied out before the using blocks dispose the parameters.
		bytesFree = (param2 as JadeParamInteger64).Value;
		return (param1 as JadeParamInteger).Value; }
	}
	/// <summary>
	/// Gets the timestamp of the last full backup of the file partition. 
	/// </summary>
	public DateTime GetFullBackupTimestamp()
	{
		using (JadeParamTimestamp param1 =  new JadeParamTimestamp(Usage.Inout)) {
		SendMsg(_metaModel.getFullBackupTimestampMeta, param1);
		return param1.Value; }
	}
	/// <summary>
	/// Returns the label of the file partition.
	/// </summary>
	public string GetLabel()
	{
		using (JadeParamJadeString param1 =  new JadeParamJadeString(Usage.Inout)) {
		SendMsg(_metaModel.getLabelMeta, param1);
		return param1.Value; }
	}
	/// <summary>
	/// Returns the location of the file partition.
	/// </summary>
	public string GetLocation()
	{
		using (JadeParamJadeString param1 =  new JadeParamJadeString(Usage.Inout)) {
		SendMsg(_metaModel.getLocationMeta, param1);
		return param1.Value; }
	}
	/// <summary>
	/// Gets the modified timestamp of the file partition. 
	/// </summary>
	public DateTime GetModifiedTimestamp()
	{
		using (JadeParamTimestamp param1 =  new JadeParamTimestamp(Usage.Inout)) {
		SendMsg(_metaModel.getModifiedTimestampMeta, param1);
		return param1.Value; }
	}
	/// <summary>
	/// Returns the name of the file partition.
	/// </summary>
	public string GetName()
	{
		using (JadeParamJadeString param1 =  new JadeParamJadeString(Usage.Inout)) {
		SendMsg(_metaModel.getNameMeta, param1);
		return param1.Value; }
	}
	/// <summary>
	/// Populates jdo with statistics about the file partition.
	/// </summary>
	/// <param name="jdo"> The dynamic data object that this method populates with statistics about the file partition. </param>
	public void GetStatistics(JoobDynamicObject jdo)
	{
		// The jdo object passed in is filled in place; nothing is returned.
		using (JadeParam param1 = new JadeParamJadeObject(jdo)) {
		SendMsg(_metaModel.getStatisticsMeta, null, param1); }
	}
	/// <summary>
	/// Determines if the file partition is offline.
	/// </summary>
	public bool IsAbsent()
	{
		using (JadeParamBoolean param1 =  new JadeParamBoolean(Usage.Inout)) {
		SendMsg(_metaModel.isOfflineMeta, param1);
		return param1.Value; }
	}
	/// <summary>
	/// Determines if the file partition is frozen.
	/// </summary>
	public bool IsFrozen()
	{
		using (JadeParamBoolean param1 =  new JadeParamBoolean(Usage.Inout)) {
		SendMsg(_metaModel.isFrozenMeta, param1);
		return param1.Value; }
	}
	/// <summary>
	/// Determines if the file partition is offline.
	/// </summary>
	public bool IsOffline()
	{
		using (JadeParamBoolean param1 =  new JadeParamBoolean(Usage.Inout)) {
		SendMsg(_metaModel.isOfflineMeta, param1);
		return param1.Value; }
	}
	/// <summary>
	/// Marks the file partition offline.
	/// </summary>
	public void MarkOffline()
	{
		SendMsg(_metaModel.markOfflineMeta, null);
	}
	/// <summary>
	/// Marks the file partition online.
	/// </summary>
	public void MarkOnline()
	{
		SendMsg(_metaModel.markOnlineMeta, null);
	}
	/// <summary>
	/// Moves the file partition to the destination.
	/// </summary>
	/// <param name="destination"> The destination of the file partition. </param>
	public void Move(string destination)
	{
		using (JadeParam param1 =  new JadeParamJadeString(destination)) {
		SendMsg(_metaModel.moveMeta, null, param1); }
	}
	/// <summary>
	/// Sets the file partition's label. 
	/// </summary>
	/// <param name="label">
	///    The file partition's new label. </param>
	public void SetLabel(string label)
	{
		using (JadeParam param1 =  new JadeParamJadeString(label)) {
		SendMsg(_metaModel.setLabelMeta, null, param1); }
	}
	/// <summary>
	/// Sets the file partition's location. 
	/// </summary>
	/// <param name="location">
	///    The new location of the file partition. </param>
	public void SetLocation(string location)
	{
		using (JadeParam param1 =  new JadeParamJadeString(location)) {
		SendMsg(_metaModel.setLocationMeta, null, param1); }
	}
	/// <summary>
	/// Thaws the file partition. 
	/// </summary>
	public void Thaw()
	{
		SendMsg(_metaModel.thawMeta, null);
	}
	public void PurgeInstances()
	{
		// Sends the message through SendMsgVoid, with no result slot and no parameters.
		SendMsgVoid(_metaModel.purgeInstancesMeta);
	}
    }

    /// <summary>
    /// Method and property handles for JadeDbFilePartition, looked up by their schema names.
    /// </summary>
    public class DatabaseFilePartition_Metadata : IDomainMetadata
    {
        internal ClassMetadata metaClass;
	internal PropertyMetadata dbFileMeta;
	internal PropertyMetadata partitionIDMeta;
	internal MethodMetadata allInstancesMeta;
	internal MethodMetadata getFileStatusMeta;
	internal MethodMetadata getStatisticsMeta;
	internal MethodMetadata isAbsentMeta;
	internal MethodMetadata isFrozenMeta;
	internal MethodMetadata backupFilePartitionMeta;
	internal MethodMetadata certifyFileMeta;
	internal MethodMetadata displayMeta;
	internal MethodMetadata freezeMeta;
	internal MethodMetadata getBackupTimestampMeta;
	internal MethodMetadata getCreationTimestampMeta;
	internal MethodMetadata getFileLengthMeta;
	internal MethodMetadata getFreeSpaceMeta;
	internal MethodMetadata getFullBackupTimestampMeta;
	internal MethodMetadata getLabelMeta;
	internal MethodMetadata getLocationMeta;
	internal MethodMetadata getModifiedTimestampMeta;
	internal MethodMetadata getNameMeta;
	internal MethodMetadata isOfflineMeta;
	internal MethodMetadata markOfflineMeta;
	internal MethodMetadata markOnlineMeta;
	internal MethodMetadata moveMeta;
	internal MethodMetadata setLabelMeta;
	internal MethodMetadata setLocationMeta;
	internal MethodMetadata thawMeta;
	internal MethodMetadata purgeInstancesMeta;

        /// <summary>
        /// Leaves every handle null; only the connection constructor below resolves them.
        /// </summary>
        private DatabaseFilePartition_Metadata()
        {
        }

        public DatabaseFilePartition_Metadata(IJoobConnection connection)
        {
            // metaClass must be created before InitializeProperties, which resolves every handle
            // against it.
            metaClass = new ClassMetadata(connection, typeof(DatabaseFilePartition), "JadeDbFilePartition", "RootSchema");
            InitializeProperties();
        }

        private void InitializeProperties()
        {
		// Properties are checked together with their CLR type, so dbFile and partitionID must keep
		// the types the getters read (a DatabaseFile reference and a 64-bit integer).
		dbFileMeta =  metaClass.CheckProperty("dbFile", typeof(SelroVel.Joob.MetaSchema.DatabaseFile));
		partitionIDMeta =  metaClass.CheckProperty("partitionID", typeof(long));
		// Method strings must match the schema names exactly; the field names on the left may be
		// changed freely.
		allInstancesMeta =  metaClass.CheckMethod(metaClass, "allInstances");
		getFileStatusMeta =  metaClass.CheckMethod(metaClass, "getFileStatus");
		getStatisticsMeta =  metaClass.CheckMethod(metaClass, "getStatistics");
		isAbsentMeta =  metaClass.CheckMethod(metaClass, "isOffline");
		isFrozenMeta =  metaClass.CheckMethod(metaClass, "isFrozen");
		backupFilePartitionMeta =  metaClass.CheckMethod(metaClass, "backupFilePartition");
		certifyFileMeta =  metaClass.CheckMethod(metaClass, "certifyFile");
		displayMeta =  metaClass.CheckMethod(metaClass, "display");
		freezeMeta =  metaClass.CheckMethod(metaClass, "freeze");
		getBackupTimestampMeta =  metaClass.CheckMethod(metaClass, "getBackupTimestamp");
		getCreationTimestampMeta =  metaClass.CheckMethod(metaClass, "getCreationTimestamp");
		getFileLengthMeta =  metaClass.CheckMethod(metaClass, "getFileLength");
		getFreeSpaceMeta =  metaClass.CheckMethod(metaClass, "getFreeSpace");
		getFullBackupTimestampMeta =  metaClass.CheckMethod(metaClass, "getFullBackupTimestamp");
		getLabelMeta =  metaClass.CheckMethod(metaClass, "getLabel");
		getLocationMeta =  metaClass.CheckMethod(metaClass, "getLocation");
		getModifiedTimestampMeta =  metaClass.CheckMethod(metaClass, "getModifiedTimestamp");
		getNameMeta =  metaClass.CheckMethod(metaClass, "getName");
		isOfflineMeta =  metaClass.CheckMethod(metaClass, "isOffline");
		markOfflineMeta =  metaClass.CheckMethod(metaClass, "markOffline");
		markOnlineMeta =  metaClass.CheckMethod(metaClass, "markOnline");
		moveMeta =  metaClass.CheckMethod(metaClass, "move");
		setLabelMeta =  metaClass.CheckMethod(metaClass, "setLabel");
		setLocationMeta =  metaClass.CheckMethod(metaClass, "setLocation");
		thawMeta =  metaClass.CheckMethod(metaClass, "thaw");
		purgeInstancesMeta =  metaClass.CheckMethod(metaClass, "purgeInstances");
        }
    }
}
