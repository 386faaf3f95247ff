namespace SelroVel.Joob.Management {
    using MS = SelroVel.Joob.MetaSchema;
    using SelroVel.Joob.Client;

    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;
    using SelroVel.Joob;
    using SelroVel.Joob.Metadata;
    using SelroVel.Joob.Interop;
    using SelroVel.Joob.Internals;
    using JoobException=SelroVel.Joob.Client.JoobException;

    [JomlType( JomlTypeKind.Class, "JadeDatabaseAdmin", typeof(SelroVel.Joob.Management.DatabaseAdmin) )]
    [JoobClass( "JadeDatabaseAdmin", "RootSchema" )]
    [MetadataType( typeof(DatabaseAdmin_Metadata) )]
    [DataContract( IsReference = true )]
    public partial class DatabaseAdmin : SelroVel.Joob.JoobObject {

        /// <summary>
        /// Metadata for the server class, loaded once by the static constructor and shared by every
        /// instance; each SendMsg call below names one of its method entries.
        /// </summary>
        static SelroVel.Joob.Management.DatabaseAdmin_Metadata _metaModel;

        SelroVel.Joob.MetaSchema.DatabaseFile _currentDbFile;
        /// <summary>
        /// Set when a backup fails with an exception; once set, the remaining files in the loop are
        /// added to the dropped list instead of being backed up.
        /// </summary>
        bool _backupCancelled;
        /// <summary>
        /// Cleared before each file is backed up; if it is true afterwards, the file goes into the
        /// dropped list.
        /// </summary>
        bool _fileSkipped;
        /// <summary>
        /// When true, frozen files are left out unless they are system files and system files were
        /// requested.
        /// </summary>
        bool _excludeFrozenFiles;
        /// <summary>
        /// When true, partitioned files are backed up partition by partition and frozen partitions
        /// are left out.
        /// </summary>
        bool _excludeFrozenPartitions;

        static DatabaseAdmin() {
            _metaModel = MetadataCache<DatabaseAdmin_Metadata>.GetData(null);
        }
        
        /// <summary>
        /// Creates an admin object whose server class comes from the shared metadata; lifetime
        /// decides whether the object is transient or persistent.
        /// </summary>
        public DatabaseAdmin( ClassPersistence lifetime )
            : base( lifetime, typeof(DatabaseAdmin), _metaModel.metaClass )
        {}

        /// <summary>
        /// For subclasses that supply their own type and class metadata.
        /// </summary>
        protected DatabaseAdmin(ClassPersistence lifetime, System.Type type, ClassMetadata _metaModel)
            : base( lifetime, type, _metaModel)
        {}

        /// <summary>
        /// Tells the server to abort the backup, then raises the backup-aborted notification.
        /// </summary>
        public void AbortBackup()
        {
            _abortBackup();
            Notify(4000, true, false);
        }

        // @param backupDir - The directory where the database files are backed up.
        // @param includeSysFiles - Indicating whether to include system database files in the backup operation. 
        // @param verifyFiles - Set to true if the files are to be verified following the backup operation. 
        // @param compressFiles - Set to true if the backup files are to be compressed. 
        // @param overwriteFiles - Set to true if existing backup files are to be overwritten by the new 
        //                         backup files.
        // @param quiesce - Set to true if the database is to be quiesced during the backup.
        //
        // @returns the database files that could not be backed up.
        //
        public MS.DatabaseFileArray<MS.DatabaseFile> BackupAllDatabaseFiles( string backupDir,
                                                                             bool includeSysFiles,
                                                                             bool verifyFiles,
                                                                             bool compressFiles,
                                                                             bool overwriteFiles,
                                                                             bool quiesce ) {
            // Starts from every kind bit except SystemFile, so system files are included only when
            // asked for.
            var fileKinds = ~MS.DatabaseFileKind.SystemFile;  // all kinds except system files

            if ( includeSysFiles ) fileKinds |= MS.DatabaseFileKind.SystemFile; 
            return BackupDatabaseFiles( backupDir, fileKinds, verifyFiles, compressFiles, overwriteFiles, quiesce);
        }


        // @param backupDir - The directory where the database files are backed up.
        // @param fileKinds - OR'd values indicating the DatabaseFileKind(s) of DatabaseFiles to be backed up   
        // @param verifyFiles - Set to true if the files are to be verified following the backup operation. 
        // @param compressFiles - Set to true if the backup files are to be compressed. 
        // @param overwriteFiles - Set to true if existing backup files are to be overwritten by the new 
        //                         backup files.
        // @param quiesce - Set to true if the database is to be quiesced during the backup.
        //
        // @returns the database files that could not be backed up.
        // 
        // Raises a backup-complete notification when the backup is committed,
        // or a backup-failed notification when it was cancelled.
        //
        public MS.DatabaseFileArray<MS.DatabaseFile> BackupDatabaseFiles(string backupDir,
                                                                         MS.DatabaseFileKind fileKinds,
                                                                         bool verifyFiles,
                                                                         bool compressFiles,
                                                                         bool overwriteFiles,
                                                                         bool quiesce)
        {
            // Must run before any file is backed up, and every path after it ends in a commit or
            // an abort in the finally block.
            BeginBackup( backupDir, quiesce);
            // Never cleared in this method, so a cancelled backup always calls AbortBackup here.
            var throwAbort = true;
            // Holds the files that were not backed up. It is returned to the caller, who must
            // dispose it, except when an exception is thrown; then it is disposed here.
            var droppedFiles = new MS.DatabaseFileArray<MS.DatabaseFile>(ClassPersistence.Transient);

            try {
                using (var  dbFiles = GetDatabaseFiles(fileKinds) ) {
                    // Files that are excluded or have a bad status are put into droppedFiles
                    // during selection, before the loop runs.
                    using (var  filesToBackup = _selectFilesForBackup( dbFiles, droppedFiles, (fileKinds & MS.DatabaseFileKind.SystemFile) != 0 )) {
                        foreach (var file in filesToBackup) {
                            // After a cancel, the remaining files are still listed as dropped, so
                            // the caller sees every file that was not backed up.
                            if (_backupCancelled) {
                                droppedFiles.Add(file);
                                continue;
                            }

                            _fileSkipped = false;
                            _currentDbFile = file;
                            // Only partitioned files take this path, and only while frozen
                            // partitions are excluded; all other files are backed up as one unit.
                            if (_excludeFrozenPartitions && file.IsPartitioned()) {
                                using (var filePartitions = MS.DatabaseFile_Management.GetPartitions(file, 0)) {
                                    // The begin/end pair wraps the partition backups; if a
                                    // partition backup throws, EndPartitionedFileBackup is not
                                    // called, and the outer catch marks the backup cancelled.
                                    file.BeginPartitionedFileBackup( backupDir, verifyFiles, compressFiles, overwriteFiles);
                                    foreach (DatabaseFilePartition partition in filePartitions) {
                                        // The inner flag test always passes here, since this block
                                        // only runs when the outer test was true; only the frozen
                                        // check filters.
                                        if (!_excludeFrozenPartitions || !partition.IsFrozen())  {
                                            partition.BackupFilePartition( backupDir, verifyFiles, compressFiles, overwriteFiles);
                                        }
                                    }
                                    file.EndPartitionedFileBackup();                        
                                }
                            }
                            else {
                                file.BackupFile( backupDir, verifyFiles, compressFiles, overwriteFiles);                                
                            }

                            if (_fileSkipped)
                                droppedFiles.Add(file);                                                        
                        }
                    }
                }

            }
            catch (Exception ) {
                // The list is disposed because the exception means it will never be returned.
                droppedFiles.Dispose();
                _backupCancelled = true;
                throw;
            }
            finally {
                // Abort first, so the server drops the partial backup before the failure
                // notification is raised.
                if (throwAbort && _backupCancelled)
                    AbortBackup();

                // Either the failure notification or a commit followed by the completion
                // notification is raised, never both; a commit failure here still escapes to the
                // caller.
                if( _backupCancelled ) {
                    Notify(8000, true, 0);
                } else {
                    CommitBackup();
                    Notify(3000, true, 0);
                }
            }
            return droppedFiles;
        }
    }
}
