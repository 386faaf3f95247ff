namespace SelroVel.Joob;

using SelroVel.Joob.Exceptions;

/// <summary>
/// Allows the user to determine what to do when an object is locked.
/// </summary>
/// <param name="info"> The exception raised for the locked object.</param>
/// <returns> an object that indicates the response.</returns>
public delegate JoobObjectLockedExceptionAction JoobObjectLockedExceptionHandler(JoobObjectLockedException info);
