/*
 * Checks the life of a persistent customer inside one transaction that ends in rollback: create
 * with values, find by object id, read through the found proxy, and delete.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;
using Xunit;

namespace SelroVel.Joob.Engine.Tests
{
    public class ObjectTests
    {
        [Fact]
        public void CreateSetReadFindAndDelete()
        {
            using (var context = new JoobContext(Sample.Connection()))
            using (var tx = context.BeginTransaction())
            {
                var customer = new Customer(ClassPersistence.Persistent) { Name = "Bob", Age = 33, Balance = 12.5 };

                var found = context.FindInstance<Customer>(customer.ObjectId);
                Assert.Equal("Bob", found.Name);
                Assert.Equal(33, found.Age);
                Assert.Equal(12.5, found.Balance);
                Assert.NotNull(context.FirstInstance<Customer>());

                context.DeleteObject(customer);
                // A deletion through one proxy shows through the other one, found by id.
                Assert.Throws<JoobObjectDeletedException>(() => found.Name);
                // Rolled back, so nothing from this test is committed.
                tx.Rollback();
            }
        }
    }
}
