/*
 * Compares the system's committed-transaction count before and after one commit. While that
 * transaction is still open, it finds the lock on the newly created customer and expects that lock
 * to be exclusive and held by this context's session.
 */
using System.Linq;
using SelroVel.Joob.Client;
using Xunit;

namespace SelroVel.Joob.Management.Tests
{
    public class JoobSystemTests
    {
        static int Committed(JoobSystem system)
        {
            // Only the first of the thirteen statistics outputs is kept; the other twelve are
            // discarded.
            system.GetStatistics(out int committed, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _);
            return committed;
        }

        [Fact]
        public void StatisticsCountACommitAndTheLocksListTheCreatedObject()
        {
            var connection = Sample.Connection();
            using (var context = new JoobContext(connection))
            {
                var system = JoobSystem.CurrentSystem(connection);
                int before = Committed(system);
                using (var tx = context.BeginTransaction())
                {
                    var customer = new Customer(ClassPersistence.Persistent) { Name = "Ann" };
                    // The lock is looked up before the commit, while the open transaction still
                    // holds the new object.
                    using (var locks = system.GetLocks(0))
                    {
                        Lock held = locks.Single(l => l.Target.ObjectId == customer.ObjectId);
                        Assert.Equal(system.CurrentJoobNode.GetJoobSession(context).ObjectId, held.LockedBy.ObjectId);
                        Assert.Equal(LockType.Exclusive, held.Type);
                    }
                    tx.Commit();
                }
                Assert.Equal(before + 1, Committed(system));
            }
        }
    }
}
