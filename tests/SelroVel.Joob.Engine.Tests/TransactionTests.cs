/*
 * Commits a new persistent customer, then changes its age in a second transaction and rolls that
 * back. It checks that the object afterward shows the committed values again: an age of 40 and an
 * unchanged name.
 */
using SelroVel.Joob.Client;
using Xunit;

namespace SelroVel.Joob.Engine.Tests
{
    public class TransactionTests
    {
        [Fact]
        public void CommitKeepsAndAbortUndoesTheUpdates()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                Customer customer;
                using (var tx = context.BeginTransaction())
                {
                    customer = new Customer(ClassPersistence.Persistent) { Name = "Ann", Age = 40 };
                    tx.Commit();
                }
                using (var tx = context.BeginTransaction())
                {
                    customer.Age = 41;
                    tx.Rollback();
                }
                Assert.Equal(40, customer.Age);
                Assert.Equal("Ann", customer.Name);
            }
        }
    }
}
