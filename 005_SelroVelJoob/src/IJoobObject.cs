namespace SelroVel.Joob;

using System.Security;
using SelroVel.Joob.Client;

/// <summary>
/// This interface is implemented by generated code that allows Jade objects to be defined in .NET Framework.
/// </summary>
internal interface IJoobObject {
    /// <summary>
    /// Both members are settable so an object can be bound to a connection and an object id after
    /// it is constructed.
    /// </summary>
    IJoobConnection Connection {
        [SecurityCritical]
        get;
        [SecurityCritical]
        set;
    }
    ObjectId ObjectId {
        [SecurityCritical]
        get;
        [SecurityCritical]
        set;
    }
}
