/*
 * Turns native status codes into exceptions through ExceptionHelper.CheckJomResult.
 */
namespace SelroVel.Joob
{
    using System;
    using System.Security;
    using SelroVel.Joob.Internals;

    [SecuritySafeCritical]
    internal static class SpatialExceptionHelper
    {
        public static void CheckError(int result)
        {
            ExceptionHelper.CheckJomResult(result);
        }

        /// <summary>
        /// A nonzero pointer counts as success and its code is ignored; only a zero pointer has its
        /// code checked.
        /// </summary>
        public static void CheckError(int result, IntPtr objPtr)
        {
            if (objPtr == IntPtr.Zero)
            {
                CheckError(result);
            }
        }
    }
}
