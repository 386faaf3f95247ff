/*
 * Checks instance and type messages sent through the proxy's parameter wrappers, each on transient
 * customers inside a context.
 */
using SelroVel.Joob;
using SelroVel.Joob.Client;
using SelroVel.Joob.Engine.Tests;
using Xunit;

namespace SelroVel.Jade.DotNetInterop.Tests
{
    public class SendMessageTests
    {
        [Fact]
        public void AMessageWithAParameterReturnsTheMethodsResult()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                var customer = new Customer(ClassPersistence.Transient) { Name = "Ida", Age = 30 };
                // The server method adds 2 to 30 and stores the sum, so both the return value and
                // Age read 32.
                Assert.Equal(32, customer.Birthday(2));
                Assert.Equal(32, customer.Age);
            }
        }

        [Fact]
        public void ATypeMessageGoesToTheClass()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                var customer = new Customer(ClassPersistence.Transient) { Name = "Tove (type message)" };
                Assert.Equal(customer.ObjectId, Customer.FindByName(customer.ObjectId.ClassId, "Tove (type message)"));
                // A name no customer has gives the null object id rather than an exception.
                Assert.True(Customer.FindByName(customer.ObjectId.ClassId, "nobody of that name").IsNullObjectId());
            }
        }
    }
}
