/*
 * Holds a general name as a tag number and text, for display or for building a subject alternative
 * name entry string.
 */
namespace BrasaTec.Common.Crypto.Certificate
{
    public class GeneralNameX
    {
        public int TagNo;
        public string Name;

        public GeneralNameX(int tag, string name)
        {
            TagNo = tag;
            Name = name;
        }

        public override string ToString()
        {
            return $"{TagNo}: {Name}";
        }

        /// <summary>
        /// Tag 2 (dNSName) gives "DNS=name" and tag 7 (iPAddress) gives "IPAddress=name"; every
        /// other tag returns null, so callers must skip nulls.
        /// </summary>
        public string GetSanEntry()
        {
            switch (TagNo)
            {
                case 2:
                    return "DNS=" + Name;
                case 7:
                    return "IPAddress=" + Name;
                default:
                    return null;
            }
        }
    }
}
