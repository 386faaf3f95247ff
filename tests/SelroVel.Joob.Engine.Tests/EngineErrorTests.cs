/*
 * Checks that engine errors surface as their own exception types, each carrying the engine's error
 * code. The two cases are reading an object deleted in a committed transaction and updating a
 * persistent object with no transaction open.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;
using Xunit;

namespace SelroVel.Joob.Engine.Tests
{
    public class EngineErrorTests
    {
        [Fact]
        public void EachEngineErrorIsRaisedAsItsOwnTypedException()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                Customer customer, gone;
                using (var tx = context.BeginTransaction())
                {
                    customer = new Customer(ClassPersistence.Persistent) { Name = "Eve" };
                    gone = new Customer(ClassPersistence.Persistent) { Name = "Gone" };
                    // Deleted in the same transaction that created it, so after commit the proxy
                    // gone refers to an object that no longer exists.
                    context.DeleteObject(gone);
                    tx.Commit();
                }

                var deleted = Assert.Throws<JoobObjectDeletedException>(() => gone.Name);
                Assert.Equal(1072, deleted.ErrorCode);

                // updating a persistent object outside a transaction
                var outside = Assert.Throws<JoobUpdateOutsideTransactionException>(() => customer.Age = 1);
                Assert.Equal(1048, outside.ErrorCode);
                Assert.Equal("Eve", customer.Name);
            }
        }
    }
}
