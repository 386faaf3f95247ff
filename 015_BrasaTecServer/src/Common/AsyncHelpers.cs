using System;
using System.Threading.Tasks;

namespace BrasaTec.Server
{
    /// <summary>
    /// Runs a task to its end from synchronous code, as the host calls every class synchronously.
    /// The task runs on a pool thread, so it never waits for the caller's own context; its first
    /// exception is thrown as it is, not wrapped.
    /// </summary>
    internal static class AsyncHelpers
    {
        public static void RunSync(Task task)
        {
            Task.Run(() => task).GetAwaiter().GetResult();
        }

        public static T RunSync<T>(Task<T> task)
        {
            return Task.Run(() => task).GetAwaiter().GetResult();
        }
    }
}
