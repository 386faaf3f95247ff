/*
 * Hands out one cached zero-length array per element type, so repeated calls allocate nothing.
 */
namespace BrasaTec.Common.Extension
{
    public static class ArrayExtensions
    {
        public static T[] Empty<T>()
        {
            return EmptyArray<T>.Value;
        }

        internal static class EmptyArray<T>
        {
            internal static readonly T[] Value = new T[0];
        }
    }
}
