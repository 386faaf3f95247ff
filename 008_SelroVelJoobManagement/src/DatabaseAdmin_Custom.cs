/*
 * Holds the helpers behind the backup path: server calls for aborting a backup and reading
 * timestamps, plus the local logic that gathers database files and decides which of them get
 * backed up. _getDatabasesVer collects databases from the root schema and its subschemas, and
 * _loadDbFiles flattens their files into one transient array. _selectFilesForBackup splits that
 * array into files to back up and files dropped into the caller's list, and throws on path,
 * missing-file or undefined-record errors. Each builder disposes its own new collection when it
 * fails, so callers own a result only when the method returns normally.
 */
using SelroVel.Joob.Client;

using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel.DataAnnotations;
using SelroVel.Joob;
using SelroVel.Joob.Metadata;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Internals;
using JoobException=SelroVel.Joob.Client.JoobException;


namespace SelroVel.Joob.Management {
    using MS = SelroVel.Joob.MetaSchema;
    public partial class DatabaseAdmin: SelroVel.Joob.JoobObject {

        /// <summary>
        /// These numbers are sent as integers to the server timestamp method, so changing a value
        /// changes which timestamp is requested.
        /// </summary>
        protected enum WhatTimestamp {
            Creation          = 1,
            Open              = 2,
            LatestBackup      = 3,
            LatestFullBackup  = 4
        }

        internal void _disableSdsSystemEvents() {
            base.SendMsg( _metaModel._disableSdsSystemEventsMeta, null);
        }

        /// <summary>
        /// AbortBackup calls this and then raises a notification, so this method itself only sends
        /// the server request.
        /// </summary>
        protected void _abortBackup() {
            base.SendMsg( _metaModel._abortBackupMeta, null);
        }


        /// <summary>
        /// Sends the WhatTimestamp code as an integer argument and reads the DateTime from the
        /// timestamp return parameter; for example, GetOpenTimestamp sends 2.
        /// </summary>
        protected DateTime GetTimeStamp(WhatTimestamp whatTimestamp) {
            using (JadeParam ts = new JadeParamTimestamp( Usage.Return)) {
                using (JadeParam wts = new JadeParamInteger( (int)whatTimestamp)) {
                    base.SendMsg( _metaModel._getTimestampMeta, ts, wts);
                    return (ts as JadeParamTimestamp).Value;
                }
            }
        }

        /// <summary>
        /// The database dictionary from _getDatabasesVer is disposed by the using block, while the
        /// flattened file array is returned to the caller. If any step throws, the partly filled
        /// array is disposed before the exception is rethrown.
        /// </summary>
        private MS.DatabaseFileArray<MS.DatabaseFile> _loadDbFiles(bool latest) {
            var dbFiles = new MS.DatabaseFileArray<MS.DatabaseFile>(ClassPersistence.Transient);

            try {
                using (var dbs = _getDatabasesVer( latest)) {
                    foreach (var odb in dbs) {
                        foreach (var dbFile in ((MS.Database)odb).DatabaseFiles) {
                            dbFiles.Add( (MS.DatabaseFile)dbFile);
                        }
                    }
                }
            }
            catch (Exception ) {
                dbFiles.Dispose();
                throw;
            }
            return dbFiles;
        }

        /// <summary>
        /// Seeds the collection with the root schema, passes it along with latest to
        /// AllSubschemasVer, then copies every collected schema's Databases into one dictionary.
        /// The temporary schema collection is always disposed, and the dictionary is disposed only
        /// on failure.
        /// </summary>
        private MS.DatabaseNDict _getDatabasesVer(bool latest) {
            var dbs = new MS.DatabaseNDict(ClassPersistence.Transient);

            try {
                using (var subschemas = new MS.SchemaColl(ClassPersistence.Transient)) {
                    subschemas.Add( MS.Schema.Rootschema());
                    MS.Schema.AllSubschemasVer( subschemas, latest);

                    foreach (var schema in subschemas) {
                        ((MS.Schema)schema).Databases.CopyTo( dbs);
                    }
                }
            }
            catch (Exception ) {
                dbs.Dispose();
                throw;
            }
            return dbs;
        }

        private void _backupLogWrite(bool isError, string msg) {
// stub
        }

        /// <summary>
        /// Files flagged ExcludeFromBackup are skipped without being added to either list, unless
        /// they are system files and includeSysFiles is true.
        /// </summary>
        MS.DatabaseFileArray<MS.DatabaseFile> _selectFilesForBackup(MS.DatabaseFileArray<MS.DatabaseFile> dbFiles, MS.DatabaseFileArray<MS.DatabaseFile> droppedFiles, bool includeSysFiles) {
            if (_excludeFrozenFiles)
                _backupLogWrite(false, "-- Excluding frozen files --");
            if (_excludeFrozenPartitions)
                _backupLogWrite(false, "-- Excluding frozen file partitions --");

            var filesToBackup = new MS.DatabaseFileArray<MS.DatabaseFile>(ClassPersistence.Transient);

            try {
                foreach (var file in dbFiles) {
                    // The file counts as an explicit backup only when its Kind has the SystemFile
                    // bit and the caller asked for system files.
                    var explicitBackup = (((MS.DatabaseFileKind)((int)MS.DatabaseFileKind.SystemFile & (int)file.Kind)) == MS.DatabaseFileKind.SystemFile) && includeSysFiles;
                    if( file.ExcludeFromBackup && ( !explicitBackup ))
                        continue;

                    // Holds the file being examined while the loop runs; the finally block clears
                    // it so no selection-phase value stays behind.
                    _currentDbFile = file;
#pragma warning disable CS0219
                    bool dontBackup = false;
                    String status = null;
#pragma warning restore CS0219

                    // BogusPath, NotFound and NotDefined throw and end the whole selection.
                    // BackupDatabaseFiles catches the exception, marks the backup cancelled and
                    // rethrows it.
                    switch (file.GetFileStatus()) {
                        case MS.DatabaseFileStatus.BogusPath:
                            status = "*** Error: cannot backup file: " + file.Name + " -- directory:" + file.Path + "is invalid  ***";
                            _backupLogWrite( true, status);
                            throw new DirectoryNotFoundException( status);           

                        case MS.DatabaseFileStatus.NotFound:
                            status = "*** Error: cannot backup file: " + file.Name + " -- file not found ***";
                            _backupLogWrite( true, status);
                            // The exception info carries the file path and this object's ObjectId;
                            // the same shape is used for the NotDefined case.
                            var exInfo = new JomExceptionInfo( 0, 3036, "", 0, file.Path, ObjectId, "", JomExceptionKind.HostException, 0, 0, default, default, default, default, default, default, null, null, null);
                            throw new Joob.Exceptions.JoobDatabaseFileNotFoundException( status, exInfo);           

                        case MS.DatabaseFileStatus.NotDefined:
                            status = "*** Error: cannot backup file: " + file.Name + " -- db control file record not assigned ***";
                            _backupLogWrite( true, status);
                            var exInfo1 = new JomExceptionInfo( 0, 3120, "", 0, file.Path, ObjectId, "", JomExceptionKind.HostException, 0, 0, default, default, default, default, default, default, null, null, null);
                            throw new Joob.Exceptions.JoobDatabaseFileNotDefinedException( status, exInfo1 );           

                        case MS.DatabaseFileStatus.Deleted:
                            status = "Deleted";
                            break;

                        case MS.DatabaseFileStatus.New:
                            status = "New";
                            break;

                        case MS.DatabaseFileStatus.Okay:
                            // With the frozen-file exclusion on, a frozen file that is not an
                            // explicit backup is only logged, so dontBackup stays false and the
                            // file is dropped.
                            if( _excludeFrozenFiles && file.IsFrozen() && !explicitBackup ) 
                                _backupLogWrite( false, "Frozen file: " + file.Name + " will not be backed up");
                            else
                                dontBackup = true;
                            break;

                        case MS.DatabaseFileStatus.Unmapped:
                            status = "Unmapped";
                            break;

                        case MS.DatabaseFileStatus.Offline:
                            status = "Offline";
                            break;
                    }

                    // Despite its name, dontBackup is true only for an Okay file that is not
                    // excluded as frozen, and only those files are queued for backup.
                    if( dontBackup)                        
                        filesToBackup.Add( file); 
                    else {
                        // Deleted, New, Unmapped and Offline files are dropped with a status
                        // message. A frozen file, or any status not listed in the switch, leaves
                        // status null and is dropped with no status message.
                        droppedFiles.Add( file);
                        if( !String.IsNullOrEmpty( status))
                            _backupLogWrite( false, "File: " + file.Name + " will not be backed up -- control file status: " + status);
                    }
                }
            }
            catch (Exception ) {
                // Disposes only the new selection list; files already added to the caller's
                // dropped list stay there.
                filesToBackup.Dispose();
                throw;
            }
            finally {
                _currentDbFile = null;
            }

            return filesToBackup;
        }
    }
}
