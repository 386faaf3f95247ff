using System;
using System.CodeDom.Compiler;
using SelroVel.Joob.Exceptions;

namespace SelroVel.Joob {

    /// <summary>Exception factory for the <see cref="JoobJomException" /> exception hierarchy.</summary>
    [GeneratedCode("SelroVel.ExceptionBuilder", "1.0")]
    internal static class JoobJomExceptionFactory {

        /// <summary>Create a new instance of an exception based on JOOM error information.</summary>
        /// <param name="message">The message that describes the exception.</param>
        /// <param name="info"><see cref="JomExceptionInfo" /> that contains JOOM error information.</param>
        /// <returns>A new <see cref="JoobJomException" /> exception instance.</returns>
        internal static JoobJomException CreateException(string message, JomExceptionInfo info) => info.ErrorCode switch {

            -1251 => new JoobStackOverflowException(message, info),

            -120 => new JoobJomServerLoadException(message, info),

            -119 or -118 or -113 or -112 => new JoobNetworkException(message, info),

            -111 => new JoobHostNotFoundNetworkException(message, info),

            -110 => new JoobSignInDisabledNetworkException(message, info),

            -109 or -108 or -107 or -106 or -105 => new JoobNetworkException(message, info),

            -104 => new JoobNetConnectException(message, info),

            -103 or -102 or -101 => new JoobNetworkException(message, info),

            -100 => new JoobOutOfMemoryException(message, info),

            -99 => new JoobBufferOverrunException(message, info),

            4 => new JoobObjectNotFoundException(message, info),

            6 => new JoobBranchNotFoundException(message, info),

            8 => new JoobInvalidAddressException(message, info),

            10 => new JoobSubObjectLockedException(message, info),

            11 => new JoobOwnerObjectLockedException(message, info),

            12 => new JoobObjectNotFoundException(message, info),

            30 => new JoobTimeoutException(message, info),

            123 => new JoobInvalidLibraryException(message, info),

            125 => new JoobConfigurationFileNotFoundException(message, info),

            126 => new JoobBufferTooSmallException(message, info),

            1000 => new JoobArgumentException(message, info),

            1001 => new JoobInvalidDirectoryException(message, info),

            1002 => new JoobInvalidParameterValueException(message, info),

            1003 => new JoobClassNotFoundException(message, info),

            1006 => new JoobLibraryNotFoundException(message, info),

            1007 => new JoobSubObjectManualDeleteException(message, info),

            1008 => new JoobMissingMemberException(message, info),

            1009 => new JoobCannotSetSubObjectReferenceException(message, info),

            1010 or 1011 => new JoobMissingMemberException(message, info),

            1012 => new JoobCannotModifySystemObjectException(message, info),

            1013 => new JoobSharedReferenceToSubObjectException(message, info),

            1016 => new JoobSubObjectManualCreateException(message, info),

            1017 => new JoobInvalidServerModeException(message, info),

            1018 => new JoobOutOfMemoryException(message, info),

            1019 => new JoobSchemaLoadException(message, info),

            1020 => new JoobSchemaMaintenanceException(message, info),

            1021 or 1022 or 1023 => new JoobClassTypeMismatchException(message, info),

            1025 => new JoobAlreadyInTransactionException(message, info),

            1026 => new JoobNotInTransactionException(message, info),

            1027 => new JoobObjectLockedException(message, info),

            1034 => new JoobArgumentException(message, info),

            1035 => new JoobLengthExceededException(message, info),

            1036 or 1037 or 1038 or 1039 or 1040 or 1041 => new JoobSchemaLoadException(message, info),

            1043 => new JoobClassIsAbstractException(message, info),

            1046 => new JoobInvalidClassNumberException(message, info),

            1047 => new JoobInvalidLockTypeException(message, info),

            1048 => new JoobUpdateOutsideTransactionException(message, info),

            1049 => new JoobDatabaseIsUnavailableException(message, info),

            1051 => new JoobSchemaLoadException(message, info),

            1053 => new JoobAlreadyInLoadStateException(message, info),

            1054 => new JoobNotInLoadStateException(message, info),

            1056 => new JoobIncompatibleSchemaFileException(message, info),

            1060 or 1061 or 1063 or 1064 => new JoobSchemaMaintenanceException(message, info),

            1066 => new JoobNotificationNotFoundException(message, info),

            1068 => new JoobFeatureNotAvailableException(message, info),

            1072 => new JoobObjectDeletedException(message, info),

            1073 => new JoobInvalidAssignmentException(message, info),

            1074 => new JoobUserMustLogOffException(message, info),

            1075 => new JoobForceOffDeniedException(message, info),

            1078 => new JoobInvalidClientRequestException(message, info),

            1079 => new JoobAccessModeViolationException(message, info),

            1081 => new JoobDeadlockException(message, info),

            1082 => new JoobOutOfMemoryException(message, info),

            1085 => new JoobDatabaseIsReadOnlyException(message, info),

            1088 => new JoobUpdateOnAutomaticNotAllowedException(message, info),

            1090 => new JoobNullReferenceException(message, info),

            1091 => new JoobLengthExceededException(message, info),

            1093 => new JoobInvalidLockDurationException(message, info),

            1097 => new JoobExclusiveCollectionCannotHaveSubObjectException(message, info),

            1099 => new JoobNoInverseForKeyPathException(message, info),

            1104 => new JoobTerminateAllSessionsException(message, info),

            1106 => new JoobUpdateFrozenObjectException(message, info),

            1107 => new JoobInvalidTransientReferenceException(message, info),

            1109 => new JoobSchemaMaintenanceException(message, info),

            1112 => new JoobFeatureDeprecatedException(message, info),

            1119 => new JoobNodeIsFinalizingException(message, info),

            1120 => new JoobSessionLimitReachedException(message, info),

            1121 => new JoobDeleteVersionLockException(message, info),

            1124 => new JoobLengthExceededException(message, info),

            1126 => new JoobCannotThawClassInUseException(message, info),

            1130 => new JoobNotImplementedException(message, info),

            1131 => new JoobContentionStatsAlreadyActiveException(message, info),

            1138 => new JoobObjectTrackingAlreadyActiveException(message, info),

            1139 => new JoobObjectTrackingNotActiveException(message, info),

            1140 => new JoobLockStateObjectLockedException(message, info),

            1145 => new JoobCannotDeleteParentException(message, info),

            1146 => new JoobInterveningUpdateException(message, info),

            1148 => new JoobApplicationSignInRestrictedException(message, info),

            1149 => new JoobTooManyAuxiliaryNodesException(message, info),

            1151 or 1152 => new JoobDatabasePartitionException(message, info),

            1153 => new JoobLockTimeoutException(message, info),

            1159 => new JoobIllegalUpdateException(message, info),

            1160 => new JoobBackgroundRequestNotCompletedException(message, info),

            1161 => new JoobBackgroundSessionLockException(message, info),

            1164 => new JoobEditionMismatchException(message, info),

            1166 => new JoobNodeAlreadyInitializedException(message, info),

            1174 => new JoobClassInUseException(message, info),

            1200 => new JoobClassNeedsReorganizationException(message, info),

            1201 => new JoobStackOverflowException(message, info),

            1202 or 1203 or 1205 => new JoobJomMethodAbortedException(message, info),

            1206 => new JoobStackOverflowException(message, info),

            1207 => new JoobInvalidPrimeNumberException(message, info),

            1210 => new JoobDuplicatedRelationshipReferenceException(message, info),

            1211 => new JoobObjectHasReferencesException(message, info),

            1213 => new JoobInvalidSchemaException(message, info),

            1215 => new JoobInvalidTransientReferenceException(message, info),

            1220 => new JoobLocalFileMismatchException(message, info),

            1223 => new JoobCannotEstablishInverseException(message, info),

            1224 => new JoobAutomaticLockIgnoredException(message, info),

            1225 => new JoobLockCannotBeContinuedException(message, info),

            1227 => new JoobNotificationSubscriberNotFoundException(message, info),

            1235 => new JoobUpgradeNotRunException(message, info),

            1236 => new JoobSystemClassCreateNotAllowedException(message, info),

            1237 => new JoobSystemClassDeleteNotAllowedException(message, info),

            1240 => new JoobTooManySubObjectsException(message, info),

            1241 => new JoobTooManySlobsAndBlobsException(message, info),

            1246 => new JoobAutomaticUpdateAbortedException(message, info),

            1252 => new JoobTransactionMustBeAbortedException(message, info),

            1253 => new JoobApplicationStartupTimeoutException(message, info),

            1254 or 1255 or 1256 or 1257 or 1258 or 1259 or 1264 => new JoobInvalidTypeForPropertyException(message, info),

            1266 => new JoobInvalidTransientReferenceException(message, info),

            1267 => new JoobNotificationObjectTooBigException(message, info),

            1271 => new JoobOperationProhibitedException(message, info),

            1272 => new JoobDuplicatedArrayInverseValueException(message, info),

            1273 => new JoobInvalidConstraintException(message, info),

            1278 => new JoobEstablishedInverseException(message, info),

            1279 => new JoobAutomaticDeleteAbortedException(message, info),

            1284 => new JoobSignInDisabledException(message, info),

            1288 => new JoobMaximumInstanceIdReachedException(message, info),

            1289 => new JoobInvalidTransientReferenceException(message, info),

            1292 => new JoobStackOverflowException(message, info),

            1293 => new JoobUpgradeNotCompleteException(message, info),

            1294 => new JoobObjectIsDirtyException(message, info),

            1296 => new JoobSynchronizedDatabaseServiceException(message, info),

            1297 => new JoobKernelException(message, info),

            1298 => new JoobSynchronizedDatabaseServiceException(message, info),

            1300 => new JoobIndexOutOfRangeException(message, info),

            1301 => new JoobCollectionEntryNotFoundException(message, info),

            1302 => new JoobCollectionDescriptionInvalidException(message, info),

            1303 => new JoobCollectionNotAttachedException(message, info),

            1304 => new JoobCollectionStartNotSupportedException(message, info),

            1307 => new JoobCollectionInvalidSubObjectReferenceException(message, info),

            1308 => new JoobCollectionUpdatedException(message, info),

            1309 => new JoobDuplicatedBTreeValueException(message, info),

            1310 => new JoobDuplicatedKeyException(message, info),

            1311 => new JoobNullReferenceException(message, info),

            1312 => new JoobClassTypeMismatchException(message, info),

            1313 => new JoobCollectionException(message, info),

            1314 => new JoobIndexOutOfRangeException(message, info),

            1315 or 1316 or 1317 => new JoobCollectionException(message, info),

            1318 => new JoobDynamicDictionaryIncompleteException(message, info),

            1322 => new JoobLengthExceededException(message, info),

            1329 => new JoobCollectionBlockSizeExceededException(message, info),

            1332 => new JoobIndexOutOfRangeException(message, info),

            1333 => new JoobNotSupportedException(message, info),

            1334 => new JoobLengthExceededException(message, info),

            1336 => new JoobInvalidAssignmentException(message, info),

            1345 => new JoobSpatialException(message, info),

            1402 => new JoobOverflowException(message, info),

            1403 => new JoobArgumentNullException(message, info),

            1404 => new JoobArgumentException(message, info),

            1405 => new JoobInstallDirectoryException(message, info),

            1406 => new JoobOverflowException(message, info),

            1407 => new JoobArgumentException(message, info),

            1413 => new JoobIndexOutOfRangeException(message, info),

            1416 => new JoobUnicodeToAnsiException(message, info),

            1417 => new JoobAnsiToUnicodeException(message, info),

            1418 => new JoobIllegalUtf8ByteSequenceException(message, info),

            1419 => new JoobStartAppLockException(message, info),

            1420 => new JoobBase64DecodeException(message, info),

            1422 => new JoobOverflowException(message, info),

            1423 or 1424 => new JoobIndexOutOfRangeException(message, info),

            1425 => new JoobLengthExceededException(message, info),

            1426 => new JoobArgumentException(message, info),

            1429 or 1430 or 1431 or 1432 => new JoobAuditAccessException(message, info),

            1433 => new JoobArgumentException(message, info),

            1434 => new JoobUnicodeCodePointException(message, info),

            1435 => new JoobTimeoutException(message, info),

            1436 => new JoobLogFileNotOpenException(message, info),

            1437 => new JoobUnicodeFatCodePointException(message, info),

            1438 => new JoobUtf8CharToNativeException(message, info),

            1440 or 1441 => new JoobOverflowException(message, info),

            1442 => new JoobUtf8SurrogateCharacterException(message, info),

            1444 => new JoobUtf16SurrogateSequenceException(message, info),

            1445 => new JoobNotSupportedException(message, info),

            1446 or 1447 => new JoobOverflowException(message, info),

            1456 => new JoobOverflowException(message, info),

            1700 => new JoobSecurityViolationException(message, info),

            1701 => new JoobSecurityInvalidIdException(message, info),

            1702 or 1703 => new JoobSecurityEncryptionException(message, info),

            1704 => new JoobSecurityException(message, info),

            1705 => new JoobSecurityInitializeException(message, info),

            1706 or 1707 or 1708 => new JoobSecurityEncryptionException(message, info),

            1711 or 1712 or 1713 => new JoobSecurityException(message, info),

            3001 or 3002 => new JoobDatabaseEngineException(message, info),

            3003 => new JoobDatabaseMaxFilesExceededException(message, info),

            3004 or 3005 => new JoobDatabaseEngineException(message, info),

            3010 => new JoobDatabaseInvalidUpdateVersionException(message, info),

            3011 => new JoobDatabaseEngineException(message, info),

            3012 => new JoobDatabaseNotInTransactionException(message, info),

            3013 => new JoobDatabaseFreeSpaceException(message, info),

            3014 => new JoobDatabaseWrongLogFileException(message, info),

            3015 => new JoobDatabaseRoleChangeInProgressException(message, info),

            3016 => new JoobDatabaseEngineException(message, info),

            3017 => new JoobDatabaseTransactionInProgressException(message, info),

            3018 => new JoobOutOfMemoryException(message, info),

            3019 => new JoobDatabaseDirectoryNotFoundException(message, info),

            3020 => new JoobDatabaseFileAccessDeniedException(message, info),

            3021 => new JoobDatabaseFileOpenException(message, info),

            3022 => new JoobDatabaseIncompatibleFileFormatException(message, info),

            3023 => new JoobDatabaseFileRequiresRecoveryException(message, info),

            3024 => new JoobDatabaseAlreadyInTransactionException(message, info),

            3025 => new JoobDatabaseDirectoryNotFoundException(message, info),

            3026 => new JoobDatabaseModeConflictException(message, info),

            3027 => new JoobDatabaseUsageConflictException(message, info),

            3028 => new JoobDatabaseFileSharingViolationException(message, info),

            3029 => new JoobDatabaseAuditException(message, info),

            3030 => new JoobDatabaseControlFileVersionMismatchException(message, info),

            3031 => new JoobDatabaseControlFileMissingException(message, info),

            3032 => new JoobDatabaseDuplicateVersionInformationException(message, info),

            3033 => new JoobDatabaseDiskFullException(message, info),

            3034 => new JoobDatabaseCompactException(message, info),

            3035 => new JoobDatabaseCertifyException(message, info),

            3036 => new JoobDatabaseFileNotFoundException(message, info),

            3037 => new JoobDatabaseNoWriteAccessException(message, info),

            3038 => new JoobDatabaseInvalidObjectTypeException(message, info),

            3039 => new JoobDatabaseSizeMismatchException(message, info),

            3040 => new JoobDatabaseLockedNoAuditException(message, info),

            3041 => new JoobDatabaseControlFileException(message, info),

            3044 => new JoobDatabaseBackupFileMissingException(message, info),

            3045 => new JoobDatabaseDirectoryNotFoundException(message, info),

            3046 => new JoobDatabaseReorganizationException(message, info),

            3047 => new JoobDatabaseReorganizationInterruptedException(message, info),

            3048 => new JoobDatabaseEditionInvalidException(message, info),

            3049 => new JoobDatabaseEditionOutOfDateException(message, info),

            3050 => new JoobDatabaseRebuildException(message, info),

            3051 => new JoobDatabaseUserAbortException(message, info),

            3052 => new JoobDatabaseNotInitializedException(message, info),

            3053 => new JoobDatabaseInvalidFileNameException(message, info),

            3054 => new JoobDatabaseInvalidFileNumberException(message, info),

            3055 => new JoobDatabaseAlreadyInitializedException(message, info),

            3056 => new JoobDatabaseFileCloseException(message, info),

            3057 => new JoobDatabaseFileTimestampMismatchException(message, info),

            3058 => new JoobDatabaseInitializeException(message, info),

            3059 => new JoobDatabaseLockedExclusiveException(message, info),

            3062 => new JoobDatabaseIOException(message, info),

            3065 => new JoobDatabaseLogSynchronizationException(message, info),

            3067 => new JoobDatabaseInvalidDatabaseRoleException(message, info),

            3068 => new JoobDatabaseIncompatibleLogFormatException(message, info),

            3071 => new JoobDatabaseFileExistsException(message, info),

            3072 => new JoobDatabaseLockedExclusiveException(message, info),

            3073 => new JoobDatabaseStateDiscontinuityException(message, info),

            3074 => new JoobDatabaseDirectoryNotFoundException(message, info),

            3077 => new JoobDatabaseQuietPointTimeoutException(message, info),

            3079 => new JoobDatabaseLockedForArchiveException(message, info),

            3080 => new JoobDatabaseSchemaNotReadOnlyException(message, info),

            3081 => new JoobDatabaseUserBusyException(message, info),

            3082 => new JoobDatabaseIllegalFileNameChangeException(message, info),

            3083 => new JoobDatabaseIllegalSystemFileUpdateException(message, info),

            3084 => new JoobDatabaseNotInBackupStateException(message, info),

            3086 => new JoobDatabaseDirectoryNotFoundException(message, info),

            3088 => new JoobDatabaseUpgradeException(message, info),

            3089 => new JoobDatabaseUpgradeNotRequiredException(message, info),

            3090 => new JoobDatabaseUpgradeException(message, info),

            3091 => new JoobDatabaseAlreadyInBackupStateException(message, info),

            3092 => new JoobDatabaseInvalidBackupModeException(message, info),

            3093 => new JoobDatabaseCannotCloseLogException(message, info),

            3094 => new JoobDatabaseRecoveryRequiredException(message, info),

            3096 => new JoobDatabaseOperationInvalidModeException(message, info),

            3097 => new JoobDatabaseWrongLogFileVersionException(message, info),

            3098 or 3099 => new JoobDatabaseEngineException(message, info),

            3100 => new JoobInvalidTransientReferenceException(message, info),

            3102 => new JoobDatabaseBackupInvalidException(message, info),

            3103 => new JoobDatabaseCharacterEncodingMismatchException(message, info),

            3105 => new JoobDatabaseNonlocalDriveException(message, info),

            3107 or 3108 or 3109 => new JoobDatabaseEngineException(message, info),

            3110 => new JoobDatabaseRollForwardDateTimeException(message, info),

            3111 => new JoobDatabaseSystemResourceException(message, info),

            3112 => new JoobDatabaseAuditSizeException(message, info),

            3113 => new JoobDatabaseRecoveryException(message, info),

            3114 => new JoobDatabaseChecksumException(message, info),

            3115 => new JoobDatabaseRequestBufferTooSmallException(message, info),

            3116 => new JoobDatabaseFileLockedForReorganizationException(message, info),

            3119 => new JoobDatabaseInvalidControlAttributeException(message, info),

            3120 => new JoobDatabaseFileNotDefinedException(message, info),

            3121 => new JoobDatabaseFileNotCreatedException(message, info),

            3122 => new JoobDatabaseArgumentOutOfRangeException(message, info),

            3123 => new JoobDatabaseAccessDisabledException(message, info),

            3124 => new JoobDatabaseBackupIncompleteException(message, info),

            3125 => new JoobDatabaseJournalNotFoundException(message, info),

            3126 => new JoobDatabaseJournalEndException(message, info),

            3127 => new JoobDatabaseEngineException(message, info),

            3128 => new JoobDatabaseSizeExceededException(message, info),

            3129 => new JoobDatabaseControlFileAlreadyUpgradedException(message, info),

            3130 => new JoobDatabaseEngineException(message, info),

            3131 => new JoobDatabaseClassVersionMismatchException(message, info),

            3132 => new JoobDatabaseEngineException(message, info),

            3133 => new JoobDatabaseClassNotDefinedException(message, info),

            3134 => new JoobDatabaseEngineException(message, info),

            3140 or 3141 => new JoobDatabasePartitionException(message, info),

            3142 => new JoobDatabasePartitionStateFrozenException(message, info),

            3143 or 3144 or 3145 or 3146 or 3147 => new JoobDatabasePartitionException(message, info),

            3148 or 3149 or 3150 or 3151 => new JoobDatabaseReorganizationException(message, info),

            3156 => new JoobDatabaseInBackupStateException(message, info),

            3157 => new JoobDatabaseReorganizationPredecessorJobException(message, info),

            3158 or 3159 or 3160 or 3161 => new JoobDatabasePartitionException(message, info),

            3162 => new JoobDatabaseFileOfflineException(message, info),

            3163 => new JoobDatabasePartitionException(message, info),

            3164 => new JoobDatabaseEngineException(message, info),

            3165 or 3166 or 3167 => new JoobDatabasePartitionException(message, info),

            3173 => new JoobDatabaseFileNotBackedUpException(message, info),

            3174 => new JoobDatabaseMakeBackupInfoTimestampException(message, info),

            3175 => new JoobDatabasePartitionException(message, info),

            3176 => new JoobDatabaseMakeBackupInfoBaseNotFullBackupException(message, info),

            3200 => new JoobSynchronizedDatabaseServiceIncompleteJournalException(message, info),

            3201 => new JoobSynchronizedDatabaseServiceNotInitializedException(message, info),

            3202 => new JoobSynchronizedDatabaseServiceMissingNameException(message, info),

            3203 => new JoobSynchronizedDatabaseServiceMissingPrimaryNameException(message, info),

            3204 => new JoobSynchronizedDatabaseServiceSecondaryNotAttachedException(message, info),

            3205 => new JoobSynchronizedDatabaseServiceInvalidCommandException(message, info),

            3206 => new JoobSynchronizedDatabaseServiceIllegalOnSecondaryException(message, info),

            3207 => new JoobSynchronizedDatabaseServiceIllegalOnPrimaryException(message, info),

            3208 => new JoobSynchronizedDatabaseServiceSecondaryNotFoundException(message, info),

            3209 => new JoobSynchronizedDatabaseServiceTakeoverException(message, info),

            3210 => new JoobSynchronizedDatabaseServiceMaxSecondariesExceededException(message, info),

            3211 => new JoobSynchronizedDatabaseServiceTrackerBusyException(message, info),

            3212 => new JoobSynchronizedDatabaseServiceResponseTimeoutException(message, info),

            3213 => new JoobSynchronizedDatabaseServiceReorganizationInvalidatesBackupException(message, info),

            3214 => new JoobSynchronizedDatabaseServiceLegalOnlyOnSecondaryException(message, info),

            3215 => new JoobSynchronizedDatabaseServiceTransactionNotFoundException(message, info),

            3216 => new JoobSynchronizedDatabaseServiceInvalidTranStatusException(message, info),

            3217 => new JoobSynchronizedDatabaseServiceUpgradeVersionMismatchException(message, info),

            3218 => new JoobSynchronizedDatabaseServiceNameConflictException(message, info),

            3219 => new JoobSynchronizedDatabaseServiceSecondarySingleUserNotAllowedException(message, info),

            3400 or 3401 or 3403 => new JoobDatabaseReorganizationException(message, info),

            3404 => new JoobDatabaseReorganizationUserCanceledException(message, info),

            3405 or 3406 or 3407 or 3408 or 3409 or 3411 or 3412 or 3413 or 3414 or 3415 or 3416 or 3417 or 3418 or 3419 or 3420 or 3421 or 3422 or 3423 or 3424 or 3425 or 3426 or 3427 => new JoobDatabaseReorganizationException(message, info),

            3500 or 3501 or 3502 or 3503 or 3504 or 3505 or 3506 or 3507 or 3508 or 3509 or 3510 or 3511 or 3512 or 3513 or 3514 or 3515 or 3516 or 3517 or 3518 or 3519 or 3520 or 3521 or 3522 => new JoobServerRemoteInterfaceException(message, info),

            4011 or 4012 or 4013 or 4014 => new JoobOverflowException(message, info),

            5200 => new JoobOutOfResourceException(message, info),

            5500 or 5501 or 5502 => new JoobLicenseException(message, info),

            5503 or 5504 => new JoobLicensesExceededException(message, info),

            5505 or 5506 or 5507 or 5510 => new JoobLicenseException(message, info),

            5512 => new JoobRegisterGeneralException(message, info),

            5513 => new JoobArgumentException(message, info),

            5517 => new JoobVersionInvalidException(message, info),

            5518 or 5519 or 5520 => new JoobLicenseException(message, info),

            5700 or 5701 or 5702 or 5703 or 5704 or 5705 or 5706 => new JoobDataInterchangeException(message, info),

            5707 or 5708 or 5709 or 5710 => new JoobDataInterchangeException(message, info),

            5900 or 5901 or 5902 or 5903 or 5904 or 5905 or 5906 or 5907 => new JoobManagementException(message, info),

            8500 or 8501 or 8502 or 8503 or 8504 or 8505 or 8506 or 8507 or 8508 or 8509 or 8510 or 8511 => new JoobSchemaLoadException(message, info),

            8512 => new JoobLoadCanceledException(message, info),

            8513 or 8514 or 8515 => new JoobSchemaLoadException(message, info),

            8516 or 8517 or 8518 or 8519 or 8520 or 8521 or 8522 or 8523 or 8524 => new JoobPatchSetException(message, info),

            8525 or 8526 or 8527 => new JoobSchemaLoadException(message, info),

            8701 or 8705 or 8706 or 8722 or 8723 => new JoobUpgradeException(message, info),

            31000 or 31001 or 31002 or 31003 or 31004 or 31005 or 31006 or 31007 or 31008 or 31009 or 31010 or 31011 or 31012 or 31013 or 31014 or 31015 or 31016 or 31017 or 31018 or 31019 or 31020 or 31021 or 31022 or 31023 or 31024 or 31025 or 31026 or 31027 => new JoobConnectionException(message, info),

            31028 => new JoobConnectionAuthenticationException(message, info),

            31029 or 31030 or 31031 or 31032 or 31033 or 31034 or 31035 or 31036 or 31037 or 31038 or 31039 or 31040 or 31041 or 31042 or 31043 or 31044 or 31045 or 31046 or 31047 or 31048 or 31049 or 31050 or 31051 or 31101 or 31102 or 31103 or 31104 or 31105 or 31106 or 31107 or 31108 => new JoobConnectionException(message, info),

            31109 or 31110 or 31111 or 31112 or 31113 or 31114 or 31115 => new JoobMultiWorkerTcpException(message, info),

            31116 or 31117 => new JoobConnectionException(message, info),

            31118 or 31119 or 31120 or 31121 => new JoobMultiWorkerTcpException(message, info),

            31122 or 31123 => new JoobConnectionException(message, info),

            31124 or 31125 or 31126 => new JoobMultiWorkerTcpException(message, info),

            31127 or 31128 or 31129 => new JoobConnectionException(message, info),

            31500 or 31501 => new JoobNetworkProxyException(message, info),

            31502 => new JoobNetworkProxyRequestCanceledException(message, info),

            31503 or 31504 or 31505 or 31506 or 31507 or 31508 or 31509 or 31510 or 31511 or 31512 or 31513 => new JoobNetworkProxyException(message, info),

            32500 or 32501 or 32502 or 32503 or 32504 or 32505 or 32506 or 32507 or 32508 or 32509 or 32510 or 32511 or 32512 or 32513 or 32514 or 32515 or 32516 or 32517 or 32518 => new JoobX509CertificateException(message, info),

            33500 or 33501 or 33502 or 33503 or 33504 or 33505 or 33506 or 33507 or 33508 or 33509 => new JoobSharedMemoryException(message, info),

            34000 => new JoobInvalidSecondaryServerException(message, info),

            34001 => new JoobAlreadySignedInException(message, info),

            34003 => new JoobServerAlreadyInitializedException(message, info),

            35000 or 35001 or 35002 or 35003 or 35004 or 35005 or 35006 or 35007 or 35008 or 35009 or 35010 or 35011 or 35012 or 35014 or 35015 or 35016 or 35017 or 35018 or 35019 or 35020 or 35021 or 35022 or 35023 => new JoobInterNodeCommunicationException(message, info),

            _ when info.ErrorCode >= 6000 && info.ErrorCode <= 6999 => new JoobJomException(message, info),

            _ when info.ErrorCode >= 7000 => new JoobJomException(message, info),

            _ => new JoobJomException(message, info)
        };
    }
}
