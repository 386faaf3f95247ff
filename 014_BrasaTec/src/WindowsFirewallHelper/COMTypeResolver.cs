/*
 * Creates COM objects for interface types on the local machine or a named remote one. It first
 * tries the ProgID returned by ComClassProgIdAttribute.GetClassProgId for the interface, then
 * falls back to the interface's own GUID used as a CLSID. IsSupported reports whether that
 * creation succeeds.
 */
using System;
using System.Runtime.InteropServices;
using WindowsFirewallHelper.InternalHelpers;

namespace WindowsFirewallHelper
{
    /// <summary>
    /// Used to resolve CLSIDs on current OS.
    /// </summary>
    public class COMTypeResolver
    {
        /// <summary>
        /// Gets the name of the remote machine you want to use.
        /// NULL or empty value for the local machine.
        /// </summary>
        public string MachineName { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="COMTypeResolver"/> class.
        /// </summary>
        /// <param name="machineName">Name of the computer.</param>
        public COMTypeResolver(string machineName)
        {
            MachineName = machineName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="COMTypeResolver"/> class.
        /// </summary>
        public COMTypeResolver() : this(null) { }

        internal T CreateInstance<T>()
        {
            // Only interface types are accepted; anything else is rejected before any COM lookup.
            if (!typeof(T).IsInterface)
            {
                throw new ArgumentException("Invalid generic type passed.", "T");
            }
            try
            {
                var progId = ComClassProgIdAttribute.GetClassProgId<T>();
                if (!string.IsNullOrWhiteSpace(progId))
                {
                    // Passing false for throwOnError means an unknown ProgID gives null rather
                    // than an exception, so control falls through to the CLSID attempt.
                    var progType = Type.GetTypeFromProgID(progId, MachineName, false);
                    if (progType != null)
                    {
                        try
                        {
                            return (T)Activator.CreateInstance(progType);
                        }
                        catch (COMException)
                        {
                            // On the local machine (null name) the error is rethrown and wrapped
                            // as NotSupportedException by the outer catch. For any non-null name,
                            // even an empty one, it is swallowed and the CLSID path is tried.
                            if (MachineName == null)
                            {
                                throw;
                            }
                        }
                    }
                }
                // Fallback: the GUID of T is treated as the CLSID of the class to create.
                var clsidType = Type.GetTypeFromCLSID(typeof(T).GUID, MachineName, false);
                if (clsidType != null)
                {
                    try
                    {
                        return (T)Activator.CreateInstance(clsidType);
                    }
                    catch (COMException)
                    {
                        // A remote failure here is swallowed and reaches the final throw below.
                        if (MachineName == null)
                        {
                            throw;
                        }
                    }
                }
            }
            catch (COMException ex)
            {
                throw new NotSupportedException("Can not create a new instance of this interface in current environment.", ex);
            }
            // Reached when neither lookup resolved a type or every remote creation attempt failed.
            throw new NotSupportedException("Can not create a new instance of this interface in current environment.");
        }

        internal bool IsSupported<T>()
        {
            if (!typeof(T).IsInterface)
            {
                throw new ArgumentException("Invalid generic type passed.", "T");
            }
            try
            {
                // Creating an instance is the test itself; any exception from CreateInstance,
                // including the argument check, counts as unsupported.
                var type = CreateInstance<T>();
                return type != null;
            }
            catch
            {
                return false;
            }
        }
    }
}
