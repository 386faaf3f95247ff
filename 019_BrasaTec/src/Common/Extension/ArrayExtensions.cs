/*
 * Returns one cached zero-length array for each element type, held in a nested generic static
 * class.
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
