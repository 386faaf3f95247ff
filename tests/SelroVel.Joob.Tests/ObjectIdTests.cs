/*
 * Checks ObjectId parsing, formatting, equality and ordering for the two-part form and the
 * five-part sub-object form, and that malformed text is rejected with a null id left in the out
 * value.
 */
using SelroVel.Joob;
using Xunit;

namespace SelroVel.Joob.Tests
{
    public class ObjectIdTests
    {
        [Fact]
        public void ParsesFormatsAndComparesBothForms()
        {
            Assert.True(ObjectId.TryParse("5.12", out var plain));
            Assert.True(ObjectId.TryParse("5.12.7.1.3", out var sub));

            Assert.Equal("5.12", plain.ToString());
            Assert.Equal("5.12.7.1.3", sub.ToString());
            Assert.True(sub.IsSubObject());
            Assert.Equal(new ObjectId(5, 12), plain);
            Assert.Equal(0, ((System.IComparable<ObjectId>)plain).CompareTo(new ObjectId(5, 12)));
            Assert.True(((System.IComparable<ObjectId>)plain).CompareTo(new ObjectId(5, 13)) < 0);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("1.2.3")]
        [InlineData("a.2")]
        [InlineData("1.2.3.256.1")]
        public void RejectsMalformedText(string text)
        {
            Assert.False(ObjectId.TryParse(text, out var id));
            Assert.True(id.IsNullObjectId());
        }

        [Fact]
        public void OrdersByClassThenInstance()
        {
            var a = new ObjectId(1, 9);
            var b = new ObjectId(2, 1);

            // The class number is compared first: 1.9 sorts before 2.1 even though its instance
            // number is larger.
            Assert.True(((System.IComparable<ObjectId>)a).CompareTo(b) < 0);
            Assert.True(((System.IComparable<ObjectId>)b).CompareTo(a) > 0);
        }
    }
}
