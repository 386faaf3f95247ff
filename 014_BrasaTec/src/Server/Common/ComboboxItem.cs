/*
 * Pairs display text with a typed value, and ToString returns the text so that list controls show
 * it.
 */
namespace BrasaTec.Server.Common
{
    public class ComboboxItem<T>
    {
        public string Text { get; set; }
        public T Value { get; set; }
        public override string ToString()
        {
            return Text;
        }
    }
}
