/*
 * Checks dynamic properties on a transient customer, set, read and deleted by names that
 * CustomerMetadata does not declare.
 */
using SelroVel.Joob.Client;
using Xunit;

namespace SelroVel.Joob.Engine.Tests
{
    public class DynamicPropertyTests
    {
        [Fact]
        public void DynamicPropertiesAreSetReadAndDeletedByName()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                var customer = new Customer(ClassPersistence.Transient) { Name = "Di" };
                customer.SetPropertyValue("Nickname", "Ace");
                Assert.Equal("Ace", customer.GetPropertyValue<string>("Nickname"));

                // Before it is set, Loyalty is absent and TryGetPropertyValue returns false.
                Assert.False(customer.TryGetPropertyValue("Loyalty", out object _));
                customer.SetPropertyValue("Loyalty", 7);
                Assert.True(customer.TryGetPropertyValue("Loyalty", out object loyalty));
                Assert.Equal(7, loyalty);

                customer.DeletePropertyValue("Loyalty");
                Assert.False(customer.TryGetPropertyValue("Loyalty", out object _));
                // Reading by name also reaches the declared Name property, which the deletion
                // leaves alone.
                Assert.Equal("Di", customer.GetPropertyValue<string>("Name"));
            }
        }
    }
}
