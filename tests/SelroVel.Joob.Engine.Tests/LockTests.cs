/*
 * Checks a lock conflict between two threads, each with its own context. One thread holds an open
 * transaction over a new persistent customer. The other thread's update of that customer must
 * raise JoobObjectLockedException after the registered lock handler sees it. Two events order the
 * threads.
 */
using System.Threading;
using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;
using Xunit;

namespace SelroVel.Joob.Engine.Tests
{
    public class LockTests
    {
        [Fact]
        public void AnUpdateOfAnObjectLockedByAnotherProcessRaisesTheLockException()
        {
            // Written by the holder thread before locked.Set and read only after locked.Wait.
            ObjectId id = default;
            var locked = new ManualResetEventSlim();
            var done = new ManualResetEventSlim();
            // the first process updates the object in a transaction and so holds its lock until the end
            var holder = new Thread(() =>
            {
                using (var context = new JoobContext(Sample.Connection()))
                using (var tx = context.BeginTransaction())
                {
                    var customer = new Customer(ClassPersistence.Persistent) { Name = "Held" };
                    id = customer.ObjectId;
                    locked.Set();
                    // Blocks with the transaction, and so the lock, still open until the main
                    // thread is done.
                    done.Wait();
                    tx.Commit();
                }
            });
            holder.Start();
            locked.Wait();
            try
            {
                using (var context = new JoobContext(Sample.Connection()))
                using (var tx = context.BeginTransaction())
                {
                    JoobObjectLockedException seen = null;
                    // Returning Unhandled lets the exception reach the caller; seen records that
                    // the handler ran.
                    context.LockExceptionHandlers.Add(e => { seen = e; return JoobObjectLockedExceptionAction.Unhandled; });
                    var customer = context.FindInstance<Customer>(id);

                    var ex = Assert.Throws<JoobObjectLockedException>(() => customer.Age = 3);
                    Assert.Equal(id, ex.ErrorObject);
                    Assert.NotNull(seen);
                    tx.Rollback();
                }
            }
            finally
            {
                // In finally, so the holder is released and joined even when an assertion fails;
                // otherwise Join would wait forever.
                done.Set();
                holder.Join();
            }
        }
    }
}
