/*
 * Declares the platform-invoke bindings to the native jom and jomsupp libraries. Every method is
 * an extern stub, so each call goes straight to native code and its result comes back unconverted.
 * Handles pass from call to call in a chain the signatures fix. joobInitialize or
 * joobDbServiceOnStart writes a node handle, and joobPrepareProcess turns that node handle into a
 * process handle. Nearly every object, property, message, lock, notification and iterator call
 * then takes that process handle by reference. Strings cross as ANSI through one shared marshal
 * setting, and delegates cross as raw function pointers.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop.Annotations;

namespace SelroVel.Joob.Interop
{
    /// <summary>
    /// SecurityCritical marks the class as critical code under the .NET Framework transparency
    /// model, so security-transparent code cannot call these native entry points directly. Being
    /// internal also keeps callers within this assembly.
    /// </summary>
    [SecurityCritical]
    internal static class NativeMethods
    {
        /// <summary>
        /// Built from the file name "jom.dll" during static field initialisation. The imports below
        /// name the library "jom", which Windows library loading resolves to jom.dll.
        /// UsedImplicitly tells code analysis not to flag the field, since this class only creates
        /// it.
        /// </summary>
        [UsedImplicitly]
        private static NativeLibraryLocator _jomDll = new NativeLibraryLocator("jom.dll");
        /// <summary>
        /// Single switch for how each String and StringBuilder parameter that names it crosses the
        /// boundary. LPStr sends a null-terminated single-byte string in the system ANSI code page,
        /// so characters outside that code page may be replaced. Changing this constant changes all
        /// those imports together. A null String reaches native code as a null pointer.
        /// </summary>
        private const UnmanagedType JoobStringMarshalType = UnmanagedType.LPStr;

        /// <summary>
        /// Writes a node handle through nodeHandle. That handle is the input to joobPrepareProcess,
        /// joobEnvironmentUUIDs and the callback registrations, and joobFinalize takes it back at
        /// the end. The three strings are converted to ANSI, and the marshaller frees its temporary
        /// copies after the call returns.
        /// </summary>
        [DllImport("jom", CallingConvention = CallingConvention.StdCall, EntryPoint = "joobInitialize")]
        internal static extern Int32 joobInitialize(
            out DskHandle nodeHandle,
            [In, MarshalAs(JoobStringMarshalType)] String pathDir,
            [In, MarshalAs(JoobStringMarshalType)] String serverMode,
            [In, MarshalAs(JoobStringMarshalType)] String iniFile);

        /// <summary>
        /// Takes the node handle by reference, so native code receives a pointer to the caller's
        /// handle. disposing uses the default Boolean marshalling, a 4-byte BOOL that is nonzero
        /// for true.
        /// </summary>
        [DllImport("jom", CallingConvention = CallingConvention.StdCall, EntryPoint = "joobFinalize")]
        internal static extern Int32 joobFinalize([In] ref DskHandle nodeHandle, Boolean disposing);

        /// <summary>
        /// Each capacity argument must not exceed the matching StringBuilder's Capacity, because
        /// the marshaller sizes the native buffer from Capacity and copies the text back up to the
        /// first null. This import sets no CallingConvention, so the platform default applies,
        /// which is StdCall on Windows.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobEnvironmentUUIDs")]
        internal static extern Int32 joobEnvironmentUUIDs(
            [In] ref DskHandle nodeHandle,
            [In, Out, MarshalAs(JoobStringMarshalType)] StringBuilder environmentUuid,
            Int32 environmentUuidCapacity,
            [In, Out, MarshalAs(JoobStringMarshalType)] StringBuilder databaseUuid,
            Int32 databaseUuidCapacity);

        /// <summary>
        /// Binds to the shared native export joobRegisterManagedCallBack; the trailing id,
        /// defaulting to ProcessRequestSignOff, decides what is registered. The delegate is passed
        /// as a raw function pointer. The caller must keep the delegate object reachable for as
        /// long as native code may call it; otherwise the garbage collector can reclaim it while
        /// native code still holds the pointer.
        /// </summary>
        [DllImport("jom", CallingConvention = CallingConvention.StdCall, EntryPoint =
            "joobRegisterManagedCallBack")]
        internal static extern Int32 joobRegisterCallBackRequestProcessSignOff(
            [In] ref DskHandle nodeHandle,
            [In] [MarshalAs(UnmanagedType.FunctionPtr)] JoobRequestProcessSignOffCallbackDelegate
                requestProcessSignOffCallBack,
            [In] JoobManagedCallbackId joobCppCallbackId = JoobManagedCallbackId.ProcessRequestSignOff);

        /// <summary>
        /// Second managed view of joobRegisterManagedCallBack, differing from
        /// joobRegisterCallBackRequestProcessSignOff only in delegate type and default id. C#
        /// compiles optional parameter defaults into each call site, so changing a default here
        /// only takes effect once callers are recompiled.
        /// </summary>
        [DllImport("jom", CallingConvention = CallingConvention.StdCall, EntryPoint =
            "joobRegisterManagedCallBack")]
        internal static extern Int32 joobRegisterCallbackTerminateProcessOnDisconnect(
            [In] ref DskHandle nodeHandle,
            [In] [MarshalAs(UnmanagedType.FunctionPtr)] JoobTerminateProcessOnDisconnectDelegate callback,
            JoobManagedCallbackId joobCppCallbackId = JoobManagedCallbackId.TerminateProcessOnDisconnect);

        /// <summary>
        /// The managed name differs from the export joobSignOn. It takes the node handle and writes
        /// two handles: processHandle, which most later calls here take, and secHandle. Credentials
        /// travel as ANSI strings. The three delegates become raw function pointers, so the objects
        /// passed must stay reachable for as long as native code may invoke them.
        /// </summary>
        [DllImport("jom", CallingConvention = CallingConvention.StdCall, EntryPoint = "joobSignOn")]
        internal static extern Int32 joobPrepareProcess(
            [In] ref DskHandle nodeHandle,
            out DskHandle processHandle,
            out DskHandle secHandle,
            [In, MarshalAs(JoobStringMarshalType)] String schema,
            [In, MarshalAs(JoobStringMarshalType)] String app,
            [In, MarshalAs(JoobStringMarshalType)] String user,
            [In, MarshalAs(JoobStringMarshalType)] String password,
            Boolean useIntegratedSecurity,
            Int32 mode,
            Int32 usage,
            [In] [MarshalAs(UnmanagedType.FunctionPtr)] JadeExceptionCallbackDelegate excepCallBack,
            [In] [MarshalAs(UnmanagedType.FunctionPtr)] JadeNotificationCallbackDelegate noteCallback,
            [In] [MarshalAs(UnmanagedType.FunctionPtr)] InvokeGenericCallBackDelegate invokeGenericCallBack);

        /// <summary>
        /// Takes the process handle produced by joobPrepareProcess by reference, and disposing is a
        /// 4-byte BOOL. No CallingConvention is set, so the platform default applies, as for most
        /// imports below.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSignOff")]
        internal static extern Int32 joobSignOff([In] ref DskHandle processHandle, Boolean disposing);

        /// <summary>
        /// Takes no input handle. Native code writes a DskHandle into the caller's variable,
        /// overwriting whatever value it held.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobClearThreadContext")]
        internal static extern Int32 joobClearThreadContext(out DskHandle processHandle);

        /// <summary>
        /// Takes a process handle by reference, the mirror of joobClearThreadContext, which outputs
        /// one. A handle obtained there can be passed straight back here.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSetThreadContext")]
        internal static extern Int32 joobSetThreadContext([In] ref DskHandle processHandle);

        /// <summary>
        /// endNotifications and purgeTransients each cross as a 4-byte BOOL, nonzero for true.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobHibernateProcess")]
        internal static extern Int32 joobHibernateProcess(
            [In] ref DskHandle processHandle,
            Boolean endNotifications,
            Boolean purgeTransients);

        /// <summary>
        /// Writes a native pointer into metadata. The marshaller treats an IntPtr as a plain
        /// number, so it never frees that memory; joobFreeMetadata is the import here that takes
        /// such a pointer.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobGetMetaData")]
        internal static extern Int32 joobGetMetadata(
            [In] ref DskHandle processHandle,
            [MarshalAs(JoobStringMarshalType)] String schemaName,
            [MarshalAs(JoobStringMarshalType)] String className,
            out IntPtr metadata);

        /// <summary>
        /// Takes only the raw pointer and no process handle.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobFreeMetaData")]
        internal static extern Int32 joobFreeMetadata(IntPtr metadata);

        /// <summary>
        /// Writes two names into the caller's builders, each bounded by its own capacity argument,
        /// and sets isJadeUserClass. That flag is marshalled as one byte (U1), not a 4-byte BOOL.
        /// StringBuilder parameters are in/out by default, so the builders receive the text even
        /// without explicit In and Out attributes.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobGetSchemaAndClassNameFromClassNo")]
        internal static extern Int32 joobGetSchemaAndClassNameFromClassNo(
            [In] ref DskHandle processHandle,
            UInt32 classId,
            Boolean isJadeUserClassOk,
            [MarshalAs(JoobStringMarshalType)] StringBuilder schemaName,
            Int32 schemaNameCapacity,
            [MarshalAs(JoobStringMarshalType)] StringBuilder className,
            Int32 classNameCapacity,
            [MarshalAs(UnmanagedType.U1)] out Boolean isJadeUserClass);

        /// <summary>
        /// paramIn and paramOut are raw pointers to memory the caller prepares and releases. The
        /// marshaller passes these addresses through untouched.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobCreateObject")]
        internal static extern Int32 joobCreateObject(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId oid,
            ClassPersistence type,
            IntPtr paramIn,
            IntPtr paramOut);

        /// <summary>
        /// Same shape as joobCreateObject without the persistence kind: the object id by reference
        /// plus two caller-managed parameter pointers.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobDeleteObject")]
        internal static extern Int32 joobDeleteObject([In] ref DskHandle processHandle, [In] ref DskObjectId oid,
            IntPtr paramIn, IntPtr paramOut);

        /// <summary>
        /// joobEndTransaction and joobAbortTransaction take the same JomTransactionType argument as
        /// this call, so callers can close with the type they opened with.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobBeginTransaction")]
        internal static extern Int32 joobBeginTransaction([In] ref DskHandle processHandle, JomTransactionType type);

        [DllImport("jom", EntryPoint = "joobEndTransaction")]
        internal static extern Int32 joobEndTransaction([In] ref DskHandle processHandle, JomTransactionType type);

        [DllImport("jom", EntryPoint = "joobAbortTransaction")]
        internal static extern Int32 joobAbortTransaction([In] ref DskHandle processHandle, JomTransactionType type);

        [DllImport("jom", EntryPoint = "joobBeginLoad")]
        internal static extern Int32 joobBeginLoad([In] ref DskHandle processHandle);

        [DllImport("jom", EntryPoint = "joobEndLoad")]
        internal static extern Int32 joobEndLoad([In] ref DskHandle processHandle);

        /// <summary>
        /// The return value is the UInt32 class number itself, not the Int32 that nearly every
        /// other import returns, and no process handle is needed. isJadeUserClassOk is a 4-byte
        /// BOOL here, the same flag that joobGetSchemaAndClassNameFromClassNo takes.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobMapClassIdToClassNo")]
        internal static extern UInt32 joobMapClassIdToClassNo(UInt32 classId, Boolean isJadeUserClassOk);

        [DllImport("jom", EntryPoint = "joobGetDynaDictionaryMemberClass")]
        internal static extern Int32 joobGetDynaDictionaryMemberClass(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId oid,
            out UInt32 classId);

        /// <summary>
        /// Fills eight object ids in one call, in the order global, app, rootschema, schema,
        /// system, node, process, session. All eight share one type, so swapped arguments at a call
        /// site still compile; keep the order exact.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobGetExecInstances")]
        internal static extern Int32 joobGetExecInstances(
            [In] ref DskHandle processHandle,
            out DskObjectId global,
            out DskObjectId app,
            out DskObjectId rootschema,
            out DskObjectId schema,
            out DskObjectId system,
            out DskObjectId node,
            out DskObjectId process,
            out DskObjectId session);

        /// <summary>
        /// Six UInt32 values come back through out parameters in one call. pCurrMth is an input
        /// pointer passed through unchanged, so any memory it points at belongs to the caller.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobGetSystemStatus")]
        internal static extern Int32 joobGetSystemStatus(
            [In] ref DskHandle processHandle,
            out UInt32 inTransactionState,
            out UInt32 inTransientTransactionState,
            out UInt32 inLoadState,
            out UInt32 inLockState,
            out UInt32 inExceptionState,
            out UInt32 unicodeVersion,
            IntPtr pCurrMth);

        /// <summary>
        /// isValid is declared U1, so the native function writes a single byte. The Int32 return
        /// and isValid are separate results.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobIsValidObject")]
        internal static extern Int32 joobIsValidObject(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId oid,
            [MarshalAs(UnmanagedType.U1)] out Boolean isValid);

        /// <summary>
        /// waitTime and invokeHandler go in as plain integers. The outcome lands in success as a
        /// UInt32, separate from the Int32 return value.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobLockObject")]
        internal static extern Int32 joobLockObject(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            LockType type,
            LockDuration duration,
            Int32 waitTime,
            UInt32 invokeHandler,
            out UInt32 success);

        [DllImport("jom", EntryPoint = "joobUnlockObject")]
        internal static extern Int32 joobUnlockObject([In] ref DskHandle processHandle, [In] ref DskObjectId pOid);

        /// <summary>
        /// lockedBy is ref rather than out, so C# requires the caller to initialise a DskObjectId
        /// before the call; type and duration are pure outputs.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobGetLockStatus")]
        internal static extern Int32 joobGetLockStatus(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            out LockType type,
            out LockDuration duration,
            ref DskObjectId lockedBy);

        /// <summary>
        /// This is the only import that writes the IntPtr log handle taken by joobLogging and
        /// joobCloseLogFile. None of the three logging calls takes a process handle.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobOpenLogFile")]
        internal static extern Int32 joobOpenLogFile(
            out IntPtr logFileHandle,
            [MarshalAs(JoobStringMarshalType)] String selector,
            [MarshalAs(JoobStringMarshalType)] String fileName);

        /// <summary>
        /// flushMessage is a 4-byte BOOL. The message is converted to ANSI on every call into a
        /// temporary native copy that the marshaller frees once the call returns.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobLogging")]
        internal static extern Int32 joobLogging(
            [In] IntPtr logFileHandle,
            [In] Boolean flushMessage,
            [In, MarshalAs(JoobStringMarshalType)] String message);

        [DllImport("jom", EntryPoint = "joobCloseLogFile")]
        internal static extern Int32 joobCloseLogFile([In] IntPtr logFileHandle);

        /// <summary>
        /// subscriber and feature are raw pointers passed through unchanged.
        /// joobEndClassNotification takes the same classNo, persistence, eventType, subscriber,
        /// feature and subscriberType, leaving out only responseType and userTag.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobBeginClassNotification")]
        internal static extern Int32 joobBeginClassNotification(
            [In] ref DskHandle processHandle,
            IntPtr subscriber,
            IntPtr feature,
            UInt32 classNo,
            ClassPersistence persistence,
            UInt32 eventType,
            NotificationResponseType responseType,
            NotificationSubscriberType subscriberType,
            UInt32 userTag);

        /// <summary>
        /// Per-object form of joobBeginClassNotification: target replaces the class number and
        /// persistence, and eventNo is a signed Int32. joobEndNotification takes target, eventNo,
        /// subscriber, feature and subscriberType.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobBeginNotification")]
        internal static extern Int32 joobBeginNotification(
            [In] ref DskHandle processHandle,
            IntPtr subscriber,
            IntPtr feature,
            [In] ref DskObjectId target,
            Int32 eventNo,
            NotificationResponseType responseType,
            NotificationSubscriberType subscriberType,
            UInt32 userTag);

        [DllImport("jom", EntryPoint = "joobEndClassNotification")]
        internal static extern Int32 joobEndClassNotification(
            [In] ref DskHandle processHandle,
            UInt32 classNo,
            ClassPersistence persistence,
            UInt32 eventType,
            IntPtr subscriber,
            IntPtr feature,
            NotificationSubscriberType subscriberType);

        [DllImport("jom", EntryPoint = "joobEndNotification")]
        internal static extern Int32 joobEndNotification(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId target,
            Int32 eventNo,
            IntPtr subscriber,
            IntPtr feature,
            NotificationSubscriberType subscriberType);

        /// <summary>
        /// joobCauseEvent, joobCauseSdeEvent and joobCauseSdsEvent share one signature and differ
        /// only in export, so a call site switches between them by name alone. eventNo is UInt32
        /// here, while the notification calls take Int32. pCausedBy is ref, so the caller must
        /// initialise it first.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobCauseEvent")]
        internal static extern Int32 joobCauseEvent(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 eventNo,
            UInt16 imediate,
            IntPtr pInfo,
            ref DskObjectId pCausedBy);

        [DllImport("jom", EntryPoint = "joobCauseSDEEvent")]
        internal static extern Int32 joobCauseSdeEvent(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 eventNo,
            UInt16 imediate,
            IntPtr pInfo,
            ref DskObjectId pCausedBy);

        [DllImport("jom", EntryPoint = "joobCauseSDSEvent")]
        internal static extern Int32 joobCauseSdsEvent(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 eventNo,
            UInt16 imediate,
            IntPtr pInfo,
            ref DskObjectId pCausedBy);

        [DllImport("jom", EntryPoint = "joobGetDynamicPropertyClustersForClass")]
        internal static extern Int32 joobGetDynamicPropertyClustersForClass(
            [In] ref DskHandle pHandle,
            UInt32 classNumber,
            out DskObjectId value);

        /// <summary>
        /// Overloaded managed name. This form binds to the export joobGetPropertyObject and writes
        /// through a caller-supplied IntPtr buffer. The overload taking out DskObjectId binds to
        /// joobGetPropertyDskObjectId, so the type of the last argument decides which native
        /// function runs.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobGetPropertyObject")]
        internal static extern Int32 joobGetPropertyObject(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            IntPtr value);

        /// <summary>
        /// The result goes to caller-allocated memory at outParamParam; the marshaller passes only
        /// the address.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobGetPropertyValue")]
        internal static extern Int32 joobGetPropertyValue(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            IntPtr outParamParam);

        /// <summary>
        /// memory and size are both ref, so the caller's values go in and native code can replace
        /// them. The marshaller does not own the returned pointer; joobGetPropertyBlockFree is the
        /// import that takes such a pointer.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobGetPropertyBlock")]
        internal static extern Int32 joobGetPropertyBlock(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            PFormat typeNumber,
            ref IntPtr memory,
            ref UInt32 size);

        [DllImport("jom", EntryPoint = "joobGetPropertyBlockFree")]
        internal static extern Int32 joobGetPropertyBlockFree(IntPtr memory);

        /// <summary>
        /// Returns the id directly through an out DskObjectId, so no native buffer is needed,
        /// unlike the IntPtr overload of the same name.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobGetPropertyDskObjectId")]
        internal static extern Int32 joobGetPropertyObject(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            out DskObjectId value);

        /// <summary>
        /// Every integral format comes back widened to Int64, with typeNumber telling native code
        /// which PFormat to read; the caller narrows the value afterwards. featureHandle is ref, so
        /// native code can both read and update the caller's IntPtr.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobGetPropertyIntegral")]
        internal static extern Int32 joobGetPropertyIntegral(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            Byte levelNumber,
            ref IntPtr featureHandle,
            PFormat typeNumber,
            out Int64 value);

        [DllImport("jom", EntryPoint = "joobGetPropertyReal")]
        internal static extern Int32 joobGetPropertyReal(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            out Double value);

        /// <summary>
        /// maxLength bounds what native code writes and must not exceed value.Capacity, as with the
        /// other StringBuilder imports.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobGetPropertyString")]
        internal static extern Int32 joobGetPropertyString(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            [MarshalAs(JoobStringMarshalType)] StringBuilder value,
            Int32 maxLength);

        [DllImport("jom", EntryPoint = "joobGetPropertyTimeStampOffset")]
        internal static extern Int32 joobGetPropertyTimestampOffset(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            out DskTimestampOffset value);

        /// <summary>
        /// The array is passed as a pointer to its first element for the duration of the call.
        /// length is sent separately and must not exceed value.Length, or native code reads past
        /// the array.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSetPropertyBinaryBlock")]
        internal static extern Int32 joobSetPropertyBinaryBlock(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            Int32 length,
            Byte[] value);

        /// <summary>
        /// The value crosses as a plain Int32 rather than a marshalled Boolean, so the caller
        /// chooses the integer encoding.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSetPropertyBoolean")]
        internal static extern Int32 joobSetPropertyBoolean(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            Int32 value);

        /// <summary>
        /// The byte is widened to UInt32 for the call; a byte of 200 is passed as the UInt32 200.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSetPropertyByte")]
        internal static extern Int32 joobSetPropertyByte(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            UInt32 value);

        [DllImport("jom", EntryPoint = "joobSetPropertyCharacter")]
        internal static extern Int32 joobSetPropertyCharacter(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            DskCharacter value);

        [DllImport("jom", EntryPoint = "joobSetPropertyDate")]
        internal static extern Int32 joobSetPropertyDate(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            DskDate value);

        /// <summary>
        /// Passed by reference, so native code receives a pointer to the caller's Decimal rather
        /// than a copy.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSetPropertyDecimal")]
        internal static extern Int32 joobSetPropertyDecimal(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            [In] ref Decimal value);

        [DllImport("jom", EntryPoint = "joobSetPropertyInteger32")]
        internal static extern Int32 joobSetPropertyInteger32(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            Int32 value);

        [DllImport("jom", EntryPoint = "joobSetPropertyInteger64")]
        internal static extern Int32 joobSetPropertyInteger64(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            Int64 value);

        /// <summary>
        /// The managed name joobSetPropertyObject binds to the export joobSetPropertyDskObjectId.
        /// Both the target object and the assigned reference go by reference.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSetPropertyDskObjectId")]
        internal static extern Int32 joobSetPropertyObject(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            [In] ref DskObjectId value);

        /// <summary>
        /// The point crosses as two separate Int32 arguments, x then y, not as a struct.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSetPropertyPoint")]
        internal static extern Int32 joobSetPropertyPoint(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            Int32 x,
            Int32 y);

        [DllImport("jom", EntryPoint = "joobSetPropertyReal")]
        internal static extern Int32 joobSetPropertyReal(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            Double value);

        /// <summary>
        /// ANSI form of the string setter. joobSetPropertyStringUtf8 bypasses the ANSI conversion
        /// by taking bytes that are already encoded.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSetPropertyString")]
        internal static extern Int32 joobSetPropertyString(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            [In, MarshalAs(JoobStringMarshalType)] String value);

        /// <summary>
        /// Takes pre-encoded UTF-8 bytes together with both counts, since they differ for non-ASCII
        /// text. For "aé", charCount is 2 and byteCount is 3, because é encodes as two bytes.
        /// byteCount must not exceed value.Length.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSetPropertyStringUtf8")]
        internal static extern Int32 joobSetPropertyStringUtf8(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            Int32 charCount,
            Int32 byteCount,
            Byte[] value);

        [DllImport("jom", EntryPoint = "joobSetPropertyTime")]
        internal static extern Int32 joobSetPropertyTime(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            DskTime value);

        [DllImport("jom", EntryPoint = "joobSetPropertyTimeStamp")]
        internal static extern Int32 joobSetPropertyTimestamp(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            DskTimestamp value);

        [DllImport("jom", EntryPoint = "joobSetPropertyTimeStampInterval")]
        internal static extern Int32 joobSetPropertyTimestampInterval(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            DskTimestampInterval value);

        /// <summary>
        /// Set counterpart of joobGetPropertyTimestampOffset: the struct is passed by value here
        /// but received through an out parameter there.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSetPropertyTimeStampOffset")]
        internal static extern Int32 joobSetPropertyTimestampOffset(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            DskTimestampOffset value);

        /// <summary>
        /// Generic setter: the value is described by caller-prepared native memory at the IntPtr,
        /// unlike the typed setters above, which pass managed values.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSetPropertyViaParam")]
        internal static extern Int32 joobSetPropertyViaParam(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            UInt32 classNumber,
            UInt32 featureNumber,
            IntPtr value);

        /// <summary>
        /// Three overloads share the managed name joobSendMsg and bind to different exports, with
        /// C# choosing one by argument types. This one addresses the method by classNumber,
        /// featureNumber and levelNumber, and passes the arguments and the return slot as raw
        /// pointers.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSendMsgByFeatureLevel")]
        internal static extern Int32 joobSendMsg([In] ref DskHandle processHandle, [In] ref DskObjectId pOid,
            UInt32 classNumber, UInt32 featureNumber, Byte levelNumber, IntPtr inParams, IntPtr returnParam);

        /// <summary>
        /// Feature-name form. featureHandle is ref, so a caller can reuse the same IntPtr variable
        /// across calls and native code may read or replace it each time.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSendMsgByFeatureName")]
        internal static extern Int32 joobSendMsg(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            IntPtr inParams,
            IntPtr returnParam);

        /// <summary>
        /// Plain name form with no feature handle, so nothing is carried between calls.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSendMsgByName")]
        internal static extern Int32 joobSendMsg([In] ref DskHandle processHandle, [In] ref DskObjectId pOid,
            [MarshalAs(JoobStringMarshalType)] String mesg, IntPtr inParams, IntPtr returnParam);

        /// <summary>
        /// Sends to a type by classNumber instead of to an object, so no object id is involved.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSendTypeMsgByName")]
        internal static extern Int32 joobSendTypeMsg([In] ref DskHandle processHandle,
            UInt32 classNumber,
            [MarshalAs(JoobStringMarshalType)] String mesg,
            IntPtr inParams,
            IntPtr returnParam);

        /// <summary>
        /// joobGetProperty and joobSetProperty both take the property and value as raw pointers,
        /// leaving the layout and ownership of that memory to the caller.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobGetProperty")]
        internal static extern Int32 joobGetProperty(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            IntPtr prop,
            IntPtr value);

        [DllImport("jom", EntryPoint = "joobSetProperty")]
        internal static extern Int32 joobSetProperty(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            IntPtr prop,
            IntPtr value);

        /// <summary>
        /// The SendMsgBoolean overloads map to numbered exports 1 to 3 that add arguments in turn:
        /// none, then oidParam, then longParam plus oidParam. resultBool uses the default 4-byte
        /// BOOL marshalling, unlike isValid above, which is declared U1.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSendMsgBoolean1ByFeatureName")]
        internal static extern Int32 SendMsgBoolean(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            out Boolean resultBool);

        [DllImport("jom", EntryPoint = "joobSendMsgBoolean2ByFeatureName")]
        internal static extern Int32 SendMsgBoolean(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            [In] ref DskObjectId oidParam,
            out Boolean resultBool);

        [DllImport("jom", EntryPoint = "joobSendMsgBoolean3ByFeatureName")]
        internal static extern Int32 SendMsgBoolean(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            Int64 longParam,
            [In] ref DskObjectId oidParam,
            out Boolean resultBool);

        /// <summary>
        /// No capacity argument accompanies decimalResult, so the builder must already have room
        /// for the text native code writes. space and decimalPlaces are plain Int32 inputs.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSendMsgDecimal1ByFeatureName")]
        internal static extern Int32 SendMsgDecimal(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            Int64 longParam,
            [In] Int32 space,
            [In] Int32 decimalPlaces,
            [In, Out, MarshalAs(JoobStringMarshalType)] StringBuilder decimalResult);

        /// <summary>
        /// The SendMsgVoid overloads follow the same numbering as SendMsgBoolean: 1 takes no
        /// argument, 2 adds oidParam, and 3 adds longParam and oidParam. Only the Int32 comes back.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSendMsgVoid1ByFeatureName")]
        internal static extern Int32 SendMsgVoid(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle);

        [DllImport("jom", EntryPoint = "joobSendMsgVoid2ByFeatureName")]
        internal static extern Int32 SendMsgVoid(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            [In] ref DskObjectId oidParam);

        [DllImport("jom", EntryPoint = "joobSendMsgVoid3ByFeatureName")]
        internal static extern Int32 SendMsgVoid(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            Int64 longParam,
            [In] ref DskObjectId oidParam);

        /// <summary>
        /// SendMsgLong 1 takes no argument and 2 takes oidParam; both write their result into an
        /// Int64.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSendMsgLong1ByFeatureName")]
        internal static extern Int32 SendMsgLong(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            out Int64 resultLong);

        [DllImport("jom", EntryPoint = "joobSendMsgLong2ByFeatureName")]
        internal static extern Int32 SendMsgLong(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            [In] ref DskObjectId oidParam,
            out Int64 resultLong);

        /// <summary>
        /// SendMsgObject 1 to 3 write a DskObjectId and take, respectively, no argument, oidParam,
        /// or longParam.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSendMsgObject1ByFeatureName")]
        internal static extern Int32 SendMsgObject(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            out DskObjectId resultOid);

        [DllImport("jom", EntryPoint = "joobSendMsgObject2ByFeatureName")]
        internal static extern Int32 SendMsgObject(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            [In] ref DskObjectId oidParam,
            out DskObjectId resultOid);

        [DllImport("jom", EntryPoint = "joobSendMsgObject3ByFeatureName")]
        internal static extern Int32 SendMsgObject(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            Int64 longParam,
            out DskObjectId resultOid);

        /// <summary>
        /// The fourth SendMsgObject export has a different shape. It has no resultOid, state and
        /// longParam are raw pointers, and more and count are ref, so native code reads the
        /// caller's values and can write new ones.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSendMsgObject4ByFeatureName")]
        internal static extern Int32 SendMsgObject(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            IntPtr state,
            IntPtr longParam,
            ref Byte more,
            ref UInt16 count);

        /// <summary>
        /// This call and the key calls after it pass keys as keyCount plus a caller-filled native
        /// keyBuffer and its length. The marshaller copies nothing, so the buffer must stay
        /// allocated until the call returns.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSendMsgGetAtKey")]
        internal static extern Int32 SendMsgGetAtKey(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            Int32 keyCount,
            IntPtr keyBuffer,
            Int32 length,
            out DskObjectId resultOid);

        /// <summary>
        /// length is ref here and in SendMsgGetCurrentKeys, so native code can change the length
        /// the caller sees, unlike the by-value length in the other key calls.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSendMsgGetIteratorKeys")]
        internal static extern Int32 SendMsgGetIteratorKeys(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            Int32 keyCount,
            IntPtr keyBuffer,
            ref Int32 length,
            [In] ref DskObjectId iteratorOid);

        [DllImport("jom", EntryPoint = "joobSendMsgGetCurrentKeys")]
        internal static extern Int32 SendMsgGetCurrentKeys(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            Int32 keyCount,
            IntPtr keyBuffer,
            ref Int32 length);

        [DllImport("jom", EntryPoint = "joobSendMsgIncludesKey")]
        internal static extern Int32 SendMsgIncludesKey(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            Int32 keyCount,
            IntPtr keyBuffer,
            Int32 length,
            out Boolean found);

        [DllImport("jom", EntryPoint = "joobSendMsgPutAtKey")]
        internal static extern Int32 SendMsgPutAtKey(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            Int32 keyCount,
            IntPtr keyBuffer,
            Int32 length,
            [In] ref DskObjectId valueOid);

        [DllImport("jom", EntryPoint = "joobSendMsgRemoveKey")]
        internal static extern Int32 SendMsgRemoveKey(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            Int32 keyCount,
            IntPtr keyBuffer,
            Int32 length,
            [In] ref DskObjectId valueOid);

        /// <summary>
        /// SendMsgTryPutAtKey and SendMsgTryRemoveKeyEntry report through a separate Boolean
        /// success alongside the Int32 return, while SendMsgTryRemoveKey writes valueOid instead.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSendMsgTryPutAtKey")]
        internal static extern Int32 SendMsgTryPutAtKey(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            Int32 keyCount,
            IntPtr keyBuffer,
            Int32 length,
            [In] ref DskObjectId valueOid,
            out Boolean success);

        [DllImport("jom", EntryPoint = "joobSendMsgTryRemoveKey")]
        internal static extern Int32 SendMsgTryRemoveKey(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            Int32 keyCount,
            IntPtr keyBuffer,
            Int32 length,
            out DskObjectId valueOid);

        /// <summary>
        /// valueOid is ref here, unlike the out in SendMsgTryRemoveKey, so the caller supplies an
        /// initialised id that native code may also overwrite.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSendMsgTryRemoveKeyEntry")]
        internal static extern Int32 SendMsgTryRemoveKeyEntry(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            Int32 keyCount,
            IntPtr keyBuffer,
            Int32 length,
            ref DskObjectId valueOid,
            out Boolean success);

        /// <summary>
        /// Two SendMsgStartKey overloads bind to different exports. This one passes iteratorOid;
        /// the one without it binds to joobSendMsgStartKeyMergeIterator, so dropping that argument
        /// switches the native function.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSendMsgStartKey")]
        internal static extern Int32 SendMsgStartKey(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            Int32 keyCount,
            IntPtr keyBuffer,
            Int32 length,
            [In] ref DskObjectId iteratorOid);

        [DllImport("jom", EntryPoint = "joobSendMsgStartKeyMergeIterator")]
        internal static extern Int32 SendMsgStartKey(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            Int32 keyCount,
            IntPtr keyBuffer,
            Int32 length);

        /// <summary>
        /// typeNumber selects the PFormat, and the result arrives widened to Int64, as with
        /// joobGetPropertyIntegral.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobSendMsgIntegral1ByFeatureName")]
        internal static extern Int32 SendMsgIntegral(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            PFormat typeNumber,
            [In] Int64 longParam,
            out Int64 value);

        [DllImport("jom", EntryPoint = "joobSendMsgReal1ByFeatureName")]
        internal static extern Int32 SendMsgReal(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            [In, MarshalAs(JoobStringMarshalType)] String mesg,
            ref IntPtr featureHandle,
            [In] Int64 longParam,
            out Double value);

        /// <summary>
        /// The session is named by object id. sessionExists comes back as a 4-byte BOOL alongside
        /// the Int32 return.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobRequestSessionRestart")]
        internal static extern Int32 joobRequestSessionRestart(
            [In] ref DskHandle procHandle,
            [In] ref DskObjectId sessionOid,
            out Boolean sessionExists);

        /// <summary>
        /// Adds nodeOid and nodeOsId outputs to the same session lookup that
        /// joobRequestSessionRestart takes.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobRequestSessionDetails")]
        internal static extern Int32 joobRequestSessionDetails(
            [In] ref DskHandle procHandle,
            [In] ref DskObjectId sessionOid,
            out DskObjectId nodeOid,
            out Int32 nodeOsId,
            out Boolean sessionExists);

        /// <summary>
        /// The service calls chain in this order. joobDbServiceLoad writes hService and hLibrary,
        /// and joobDbServiceOnStart turns hService into a node handle. joobDbServiceOnCommand and
        /// joobDbServiceOnStop take hService, and joobDbServiceUnload takes both pointers from the
        /// load.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobDbServiceLoad")]
        internal static extern Int32 joobDbServiceLoad(
            [Out] out IntPtr hService,
            [Out] out IntPtr hLibrary,
            [In, MarshalAs(JoobStringMarshalType)] String serviceName,
            [In, MarshalAs(JoobStringMarshalType)] String inifileName,
            [In, MarshalAs(JoobStringMarshalType)] String databasePath);

        /// <summary>
        /// The second source of a node handle besides joobInitialize; the handle written here has
        /// the same type that joobPrepareProcess takes.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobDbServiceOnStart")]
        internal static extern Int32 joobDbServiceOnStart(
            [In] IntPtr hService,
            [Out] out DskHandle nodeHandle);

        /// <summary>
        /// command is an Int32 passed straight through.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobDbServiceOnCommand")]
        internal static extern Int32 joobDbServiceOnCommand(
            [In] IntPtr hService,
            [In] Int32 command);

        [DllImport("jom", EntryPoint = "joobDbServiceOnStop")]
        internal static extern Int32 joobDbServiceOnStop([In] IntPtr hService);

        /// <summary>
        /// Takes both pointers that joobDbServiceLoad wrote, so the caller must keep hLibrary until
        /// this point.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobDbServiceUnload")]
        internal static extern Int32 joobDbServiceUnload(
            [In] IntPtr hService,
            [In] IntPtr hLibrary);

        /// <summary>
        /// Binds to jomsupp, not jom. joobSetMethodCallback and joobSetClientNodeInitCallback share
        /// the export joobSetFunctionCallback and differ natively only by the id argument, which
        /// defaults to IsUserValid and ClientNodeInit respectively. Each delegate must stay
        /// reachable while native code may call it.
        /// </summary>
        [DllImport("jomsupp", EntryPoint = "joobSetFunctionCallback")]
        internal static extern Int32 joobSetMethodCallback(
            [In, MarshalAs(UnmanagedType.FunctionPtr)] JoobMethodCallbackDelegate callback,
            JoobManagedCallbackId joobCppCallbackId = JoobManagedCallbackId.IsUserValid);

        [DllImport("jomsupp", EntryPoint = "joobSetFunctionCallback")]
        internal static extern Int32 joobSetClientNodeInitCallback(
            [In, MarshalAs(UnmanagedType.FunctionPtr)] JoobClientNodeInitCallbackDelegate callback,
            JoobManagedCallbackId joobCppCallbackId = JoobManagedCallbackId.ClientNodeInit);

        /// <summary>
        /// The default id is Noop. The delegate becomes a raw function pointer with the same
        /// lifetime rule as the other callbacks.
        /// </summary>
        [DllImport("jomsupp", EntryPoint = "joobSetActionConfirmationCallback")]
        internal static extern Int32 joobSetActionConfirmationCallback(
            [In, MarshalAs(UnmanagedType.FunctionPtr)] JoobActionConfirmationDelegate callback,
            JoobManagedCallbackId joobCppCallbackId = JoobManagedCallbackId.Noop);

        /// <summary>
        /// Registers three function pointers in one call; each delegate instance must stay
        /// reachable for as long as native code may call it.
        /// </summary>
        [DllImport("jomsupp", EntryPoint = "joobSetDevelopmentSecurityCallbacks")]
        internal static extern Int32 joobSetDevelopmentSecurityCallbacks(
            [In, MarshalAs(UnmanagedType.FunctionPtr)] 
            JadeDevelopmentUserInfoDelegate userInfoCallback,
            [In, MarshalAs(UnmanagedType.FunctionPtr)] 
            JadeDevelopmentFunctionSelectedDelegate functionSelectedCallback,
            [In, MarshalAs(UnmanagedType.FunctionPtr)] JadeDevelopmentPatchControlDelegate
                patchControlCallback);

        /// <summary>
        /// joobLightIteratorCreate writes an opaque iterator pointer. Next, Back, StartAtIndex,
        /// StartAtObject, Reset and Delete each take that pointer back together with the process
        /// handle.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobLightIteratorCreate")]
        internal static extern Int32 joobLightIteratorCreate(
            [In] ref DskHandle processHandle,
            [In] ref DskObjectId pOid,
            out IntPtr pIterator);

        /// <summary>
        /// Next and Back share a signature, and each writes one object id into oid per call.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobLightIteratorNext")]
        internal static extern Int32 joobLightIteratorNext(
            [In] ref DskHandle processHandle,
            IntPtr iterator,
            out DskObjectId oid);

        [DllImport("jom", EntryPoint = "joobLightIteratorBack")]
        internal static extern Int32 joobLightIteratorBack(
            [In] ref DskHandle processHandle,
            IntPtr iterator,
            out DskObjectId oid);

        /// <summary>
        /// index is Int64, so positions beyond Int32.MaxValue can be expressed.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobLightIteratorStartAtIndex")]
        internal static extern Int32 joobLightIteratorStartAtIndex(
            [In] ref DskHandle processHandle,
            IntPtr iterator,
            Int64 index);

        [DllImport("jom", EntryPoint = "joobLightIteratorStartAtObject")]
        internal static extern Int32 joobLightIteratorStartAtObject(
            [In] ref DskHandle processHandle,
            IntPtr iterator,
            [In] ref DskObjectId oid);

        [DllImport("jom", EntryPoint = "joobLightIteratorReset")]
        internal static extern Int32 joobLightIteratorReset(
            [In] ref DskHandle processHandle,
            IntPtr iterator);

        [DllImport("jom", EntryPoint = "joobLightIteratorDelete")]
        internal static extern Int32 joobLightIteratorDelete(
            [In] ref DskHandle processHandle,
            IntPtr iterator);

        /// <summary>
        /// These older iterator entry points are marked Obsolete, so each call site gets a compiler
        /// warning. Unlike joobLightIteratorCreate, they take no process handle and return the
        /// iterator pointer directly instead of an Int32.
        /// </summary>
        [DllImport("jom", EntryPoint = "lightIterator__1create")]
        [Obsolete]
        internal static extern IntPtr lightIterator__1create(ref DskObjectId pOid);

        /// <summary>
        /// Three overloads named lightIterator__1next bind to the exports lightIterator__1next,
        /// __2next and __3next, and argument types choose among them.
        /// </summary>
        [DllImport("jom", EntryPoint = "lightIterator__1next")]
        [Obsolete]
        internal static extern Boolean lightIterator__1next(IntPtr iterator, IntPtr pParam); //boolean is DLL specific

        [DllImport("jom", EntryPoint = "lightIterator__2next")]
        [Obsolete]
        internal static extern Int32 lightIterator__1next(IntPtr iterator, out DskObjectId oid);

        /// <summary>
        /// dskObjectIdArray is caller-owned native memory sized for count entries, for example
        /// count * Marshal.SizeOf&lt;DskObjectId&gt;() bytes.
        /// </summary>
        [DllImport("jom", EntryPoint = "lightIterator__3next")]
        [Obsolete]
        internal static extern Int32 lightIterator__1next(IntPtr iterator, IntPtr dskObjectIdArray, Int32 count);

        /// <summary>
        /// Returns void, so there is no result value to check.
        /// </summary>
        [DllImport("jom", EntryPoint = "lightIterator__1delete")]
        [Obsolete]
        internal static extern void lightIterator__1delete(IntPtr iterator);

        /// <summary>
        /// Writes the converted value into caller-owned memory at dskDecimal; the managed Decimal
        /// goes by reference.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobDecimalFromCLRDecimal")]
        internal static extern Int32 joobDecimalFromDecimal([In] ref Decimal value, IntPtr dskDecimal);

        /// <summary>
        /// precision and scale steer the conversion, and bytesWritten reports how many bytes of
        /// jomDecimal were used. A caller packing several keys into one buffer can use that count
        /// to advance its offset.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobDecimalFromCLRDecimalMakeKeyCompatible")]
        internal static extern Int32 joobDecimalFromDecimalForKey([In] ref Decimal value,
            Byte precision,
            Byte scale,
            IntPtr jomDecimal,
            out Int32 bytesWritten);

        [DllImport("jom", EntryPoint = "joobDecimalToCLRDecimal")]
        internal static extern Int32 joobDecimalToDecimal(IntPtr dskDecimal, out Decimal dec);

        /// <summary>
        /// Reverse of the key-compatible conversion: reads from jomDecimal using the given
        /// precision and reports a length in decimalLength.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobDecimalToCLRDecimalKeyCompatible")]
        internal static extern Int32 joobDecimalToDecimalFromKey(IntPtr jomDecimal, Byte precision, out Decimal dec,
            out Int32 decimalLength);

        /// <summary>
        /// Unlike the other process calls, processHandle here is a raw IntPtr rather than a
        /// DskHandle by reference, so the caller supplies a pointer. pParam and pReturn are
        /// caller-owned buffers passed through unchanged.
        /// </summary>
        [DllImport("jom", EntryPoint = "jomMgmtRequest")]
        internal static extern Int32 jomMgmtRequest(
            [In] IntPtr processHandle,
            [In] IntPtr pTargetNode,
            UInt32 groupRequest,
            UInt32 request,
            Int32 priority,
            Int32 responseType,
            [In] IntPtr pParam,
            [In] IntPtr pReturn);

        /// <summary>
        /// The buffer calls below take a raw pBuffer pointer as their first argument instead of a
        /// process handle. Their exports use either a process or a joob prefix, so EntryPoint must
        /// carry the exact export name.
        /// </summary>
        [DllImport("jom", EntryPoint = "processNailBuffer")]
        internal static extern Int32 processNailBuffer([In] IntPtr pBuffer, [In] IntPtr pIn, [In] IntPtr pReturn);

        [DllImport("jom", EntryPoint = "processUnnailBuffers")]
        internal static extern Int32 processUnnailBuffers([In] IntPtr pBuffer, [In] IntPtr pIn, [In] IntPtr pReturn);

        [DllImport("jom", EntryPoint = "joobClearBuffers")]
        internal static extern Int32 joobClearBuffers([In] IntPtr pBuffer, [In] ref DskObjectId oid);

        [DllImport("jom", EntryPoint = "joobClearClassBuffers")]
        internal static extern Int32 joobClearClassBuffers([In] IntPtr pBuffer, [In] UInt32 classNumber);

        /// <summary>
        /// includePersistent and includeTransient are independent 4-byte BOOLs.
        /// </summary>
        [DllImport("jom", EntryPoint = "joobFlushBuffers")]
        internal static extern Int32 joobFlushBuffers(
        [In] IntPtr pBuffer, UInt32 classNumber, Boolean includePersistent, Boolean includeTransient);

        [DllImport("jom", EntryPoint = "processReorgingUserData")]
        internal static extern Int32 processReorgingUserData([In] IntPtr pBuffer, [In] IntPtr pIn, [In] IntPtr pReturn);

        /// <summary>
        /// processSetMRULimit and processSetMRUBuffers share the pBuffer, pParam and pReturn
        /// pointer shape and differ only in export.
        /// </summary>
        [DllImport("jom", EntryPoint = "processSetMRULimit")]
        internal static extern Int32 processSetMRULimit([In] IntPtr pBuffer, [In] IntPtr pParam, [In] IntPtr pReturn);

        [DllImport("jom", EntryPoint = "processSetMRUBuffers")]
        internal static extern Int32 processSetMRUBuffers([In] IntPtr pBuffer, [In] IntPtr pParam, [In] IntPtr pReturn);
    }
}
