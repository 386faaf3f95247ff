/*
 * Checks that server methods of a transient Customer act on its state, and that the integer and
 * short-oid list parameters return the entries they were made with.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using Xunit;

namespace SelroVel.Joob.Engine.Tests
{
    public class MethodTests
    {
        [Fact]
        public void ServerMethodsWorkOnTheObject()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                var customer = new Customer(ClassPersistence.Transient) { Name = "Cy", City = "Oslo", Age = 20 };
                // Birthday(3) returns 20 + 3 = 23 and also stores it in Age.
                Assert.Equal(23, customer.Birthday(3));
                Assert.Equal(23, customer.Age);
                // Describe joins Name and City with one space.
                Assert.Equal("Cy Oslo", customer.Describe());
            }
        }

        [Fact]
        public void ListParametersKeepTheirEntries()
        {
            using (var integers = new JadeParamIntegerList(new[] { 3, 5, 8 }))
                Assert.Equal(new[] { 3, 5, 8 }, integers.Value);
            var ids = new[] { new DskObjectId(2048, 1), new DskObjectId(2048, 2) };
            using (var oids = new JadeParamShortOidList(ids))
                Assert.Equal(ids, oids.Value);
        }
    }
}
