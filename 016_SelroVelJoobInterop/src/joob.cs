using SelroVel.Joob.Interop.Annotations;
using System.Runtime.InteropServices;
using System;
using System.Security;

namespace SelroVel.Joob.Interop
{
  [SecuritySafeCritical]
  internal delegate void GeosMessageHandler(string message);

  /// <summary>
  /// StdCall must match the convention the native side uses to call through this pointer. A
  /// delegate handed to native code must stay referenced for as long as the native side may call
  /// it, or the garbage collector can reclaim it.
  /// </summary>
  [SecurityCritical]
  [UnmanagedFunctionPointer(CallingConvention.StdCall)]
  internal delegate int InvokeGenericCallBackDelegate([In] IntPtr jadeGenericCallBack, [In] ref DskHandle pHandle, [In] IntPtr pVoid);

  // This is the definition of the callback the Jade Virtual Machine will use to send and receive messages from the client.
  [SecurityCritical]
  [UnmanagedFunctionPointer(CallingConvention.StdCall)]
  internal delegate int JoobMethodCallbackDelegate(ref DskObjectId pOid, IntPtr pParams, IntPtr pReturn);

  // The callbacks registered by clients running in Jade development mode and report features.

  // Client Methods
  [SecurityCritical]
  [UnmanagedFunctionPointer(CallingConvention.StdCall)]
  internal delegate bool JadeDevelopmentPatchControlDelegate([MarshalAs(UnmanagedType.LPWStr)] string userName, [MarshalAs(UnmanagedType.LPWStr)] string patchDetails, [MarshalAs(UnmanagedType.LPWStr)] string entityName, [MarshalAs(UnmanagedType.LPWStr)] string entityType, [MarshalAs(UnmanagedType.LPWStr)] string operation);

  /// <summary>
  /// A bool result is marshaled as a 4-byte Win32 BOOL by default. LPWStr arguments must arrive as
  /// null-terminated UTF-16 text and are copied into managed strings.
  /// </summary>
  [SecurityCritical]
  [UnmanagedFunctionPointer(CallingConvention.StdCall)]
  internal delegate bool JadeDevelopmentUserInfoDelegate([MarshalAs(UnmanagedType.LPWStr)] string userName, [MarshalAs(UnmanagedType.LPWStr)] string password);

  [SecurityCritical]
  [UnmanagedFunctionPointer(CallingConvention.StdCall)]
  internal delegate void JadeNotificationCallbackDelegate(IntPtr notificationInfo);

  /// <summary>
  /// i1 is a long, so the native side must pass a 64-bit value.
  /// </summary>
  [SecurityCritical]
  [UnmanagedFunctionPointer(CallingConvention.StdCall)]
  internal delegate int JoobActionConfirmationDelegate(int id, [MarshalAs(UnmanagedType.LPWStr)] string s1, [MarshalAs(UnmanagedType.LPWStr)] string s2, long i1);

  // This callback is used to signal disconnect from a process connection.
  [SecurityCritical]
  [UnmanagedFunctionPointer(CallingConvention.StdCall)]
  internal delegate int JoobTerminateProcessOnDisconnectDelegate(int shutdownStatus, bool goingAway);

#region Unmanaged XFC exception callback

  [SecurityCritical]
  [UnmanagedFunctionPointer(CallingConvention.StdCall)]
  internal delegate int JadeExceptionCallbackDelegate(IntPtr exceptionInfo);

#endregion

#region Client Callbacks for Autonomous Clients

  [SecurityCritical]
  [UnmanagedFunctionPointer(CallingConvention.StdCall)]
  internal delegate bool JadeDevelopmentFunctionSelectedDelegate([MarshalAs(UnmanagedType.LPWStr)] string userName, [MarshalAs(UnmanagedType.LPWStr)] string taskName, [MarshalAs(UnmanagedType.LPWStr)] string entityName);

  // This callback is invoked when the client requests user authentication on client start-up or connect.
  // Returns
  //   It can return -3 to indicate its login dialog has terminated at the users request. In this case
  //   the client<->VM connection will be closed. Any other value indicates there is no such dialog.

  [SecurityCritical]
  [UnmanagedFunctionPointer(CallingConvention.StdCall)]
  internal delegate int JoobClientNodeInitCallbackDelegate();
#endregion

// This is the set of callbacks triggered by VM requests
  internal enum JoobManagedCallbackId
  {
    /// <summary>
    /// Values are implicit from 0, so inserting or reordering names renumbers every later entry.
    /// </summary>
    Noop,
    GetAndValidateUser,
    IsUserValid,
    MethodCallback,
    SendMsg,
    ClientNodeInit,
    TerminateProcessOnDisconnect,
    ProcessRequestSignOff,
    AppConfigIniFileRead,
    AppConfigIniFileWrite,

    // The same callbacks under the names that the node agent uses.
    TerminateProcessOnDisconnectCallBackId = TerminateProcessOnDisconnect,
    RequestProcessSignOffCallBackId = ProcessRequestSignOff
  }

  // This callback is used to coordinate process disconnect and sign off processing between the VM and its clients.
  [SecurityCritical]
  [UnmanagedFunctionPointer(CallingConvention.StdCall)]
  internal delegate int JoobRequestProcessSignOffCallbackDelegate([MarshalAs(UnmanagedType.LPWStr)] string processOidList);

  internal enum JomTransactionType : byte
  {
    Persistent, 
    Transient,
    ReadOnly = Persistent
  }

}

namespace SelroVel.Joob.Interop
{
  /// <summary>
  /// ushort because this type fills the 2-byte format field of DskHeader.
  /// </summary>
  internal enum PFormat : ushort
  {
    DSKUNDEF = 0,
    DSKNONE = DSKUNDEF,
    DSKCSTRING = 1,
    DSKPSTRING = 2,
    DSKOBJECTID = 3,
    DSKINTEGER = 4,
    DSKANY = 5,
    DSKCHARACTER = 6,
    DSKBOOLEAN = 7,
    DSKPOINT = 8,
    DSKOIDKEYLIST = 9,
    DSKINTEGERLIST = 10,
    DSKBINARY = 11,
    DSKPOINTERLIST = 12,
    DSKSHORTOIDLIST = 13,
    DSKCHARBLOCKPOINTER = 14,
    DSKCLASSFEATURE = 15,
    DSKDATE = 16,
    DSKTIME = 17,
    DSKTIMESTAMP = 18,
    DSKDECIMAL = 19,
    DSKFLOAT = 20,
    DSKDOUBLE = 21,
    /// <summary>
    /// DSKDOUBLE and DSKREAL share 21, so a switch cannot list both as cases, and ToString of 21
    /// may return either name.
    /// </summary>
    DSKREAL = 21,
    DSKSHORTOBJECTID = 24,
    DSKJADESTRING = 25,
    DSKBUFFERPTR = 26,
    DSKJADEPRIMITIVE = 27,
    DSKPROPERTYDESC = 28,
    DSKPARAMLIST = 30,
    DSKSTRINGLIST = 31,
    JADEPARAMETERLIST = 32,
    DSKJADEBINARY = 33,
    DSKBINARYBLOCKPOINTER = 34,
    DSKANYLIST = 35,
    DSKNULL = 36,
    DSKBUFFERLIST = 38,
    DSKJOMLOCKREQUEST = 39,
    DSKRECTANGLE2D = 40,
    DSKNULLPOINTER = 41,
    DSKINTEGER64 = 42,
    DSKDBCONTROLINFO = 43,
    DSKMEMORYADDRESS = 44,
    DSKPRIMFEATURE = 45,
    DSKCLASSFEATURELEVEL = 46,
    DSKDBMETHODDESC = 47,
    DSKFEATURENAME = 48,
    DSKINTERFACEFEATURE = 49,
    DSKOBJECTUPDATEDESC = 50,
    DSKSTRINGUTF8 = 51,
    DSKBYTE = 52,
    DSKTIMESTAMPINTERVAL = 53,
    DSKJADESTRINGUTF8 = 54,
    DSKINTEGER64LIST = 55,
    DSKJOSUTCTIMESTAMP = 56,
    DSKTIMESTAMPOFFSET = 57,

    // The primitive-type numbers that property access, notifications and the class metadata use
    // name the same formats.
    P_BOOLEAN = DSKBOOLEAN,
    P_BYTE = DSKBYTE,
    P_CHARACTER = DSKCHARACTER,
    P_DATE = DSKDATE,
    P_TIME = DSKTIME,
    P_TIMESTAMP = DSKTIMESTAMP,
    P_TIMESTAMPINTERVAL = DSKTIMESTAMPINTERVAL,
    P_INTEGER = DSKINTEGER,
    P_INT64 = DSKINTEGER64,
    P_POINT = DSKPOINT,
    P_NUMBER = DSKDECIMAL,
    P_IUNKNOWN = DSKOBJECTID,
    P_STRING = DSKJADESTRING,
    P_STRING_UTF8 = DSKJADESTRINGUTF8,
    P_CSTRING = DSKCSTRING,
    P_CSTRING_UTF8 = DSKSTRINGUTF8,
    P_ANY = DSKANY,
    P_BINARY = DSKJADEBINARY,
    P_ANY_CSTRING = DSKANYLIST,
    PfBoolean = DSKBOOLEAN,
    PfUnsignedChar = DSKBYTE,
    PfBinary = DSKJADEBINARY,
    PfCharacter = DSKCHARACTER,
    PfTimestamp = DSKTIMESTAMP,
    PfTimestampOffset = DSKTIMESTAMPOFFSET,
    PfTimestampInterval = DSKTIMESTAMPINTERVAL,
    PfInteger_32 = DSKINTEGER,
    PfJSS_Integer64 = DSKINTEGER64,
    PfString = DSKJADESTRING,
    PfStringUTF8 = DSKJADESTRINGUTF8,
    PfDecimalInt = DSKDECIMAL,
    PfReal = DSKREAL,
    PfFloat = DSKFLOAT,
    PfPoint = DSKPOINT,
    booleanPrim = DSKBOOLEAN,
    raw = DSKBYTE,
    characterPrim = DSKCHARACTER,
    longPrim = DSKINTEGER,
    smallint = DSKINTEGER64,
    decimalPrim = DSKDECIMAL,
    floatPrim = DSKREAL,
    dateTimePrim = DSKDATE,
    timePrim = DSKTIME,
    timeStampPrim = DSKTIMESTAMP,
    timeStampOffsetPrim = DSKTIMESTAMPOFFSET,
    timeSpanPrim = DSKTIMESTAMPINTERVAL,
    point = DSKPOINT,
    stringPrim = DSKJADESTRING,
    textData = DSKJADESTRINGUTF8,
    rawStream = DSKJADEBINARY,
    characterStream = DSKBINARY,
    objectPrim = DSKOBJECTID
  }

  /// <summary>
  /// byte so that it occupies exactly one byte in DskHeader.
  /// </summary>
  internal enum Usage : byte
  {
    Constant,
    Input,
    IO,
    Output,
    Key,
    // The same usages under the names that callers use.
    In = Input,
    InOut = IO,
    Inout = IO,
    InputOutput = IO,
    Out = Output,
    OUTPUT = Output,
    Return = Output,
    Results = Output,
    ResultValue = Output,
    usRet = Output,
    UpdatableOutputParameter = Output,
    NonUpdatableFunctionName = Constant,
    Unknown = Constant
  }
}
#pragma warning restore 1591
