/*
 * Pairs an array name with its member type, both set by the constructor.
 */
namespace OpenAPIParser
{
    internal class ProxyArray
    {
        public string ArrName;
        public string MemberType;

        public ProxyArray(string name, string memberType)
        {
            ArrName = name;
            MemberType = memberType;
        }
    }
}
