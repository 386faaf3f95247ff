/*
 * Checks user notifications on a transient customer. A deferred notify reaches the handler at
 * commit, an immediate one reaches it at once, and only the event number it was registered for
 * gets through.
 */
using System.Collections.Generic;
using SelroVel.Joob.Client;
using Xunit;

namespace SelroVel.Joob.Engine.Tests
{
    public class NotificationTests
    {
        [Fact]
        public void ARegisteredHandlerGetsTheNotificationWhenTheTransactionCommits()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                var customer = new Customer(ClassPersistence.Transient) { Name = "Nia" };
                var received = new List<string>();
                context.RegisterNotificationHandler(customer, 20, (sender, e) => received.Add(e.EventNo + ":" + e.UserInfo));

                using (var tx = context.BeginTransaction())
                {
                    // false defers delivery, so nothing arrives until Commit.
                    customer.Notify(20, false, "waiting");
                    Assert.Empty(received);
                    tx.Commit();
                }
                Assert.Equal(new[] { "20:waiting" }, received);

                customer.Notify(20, true, "now");
                // The handler is for event 20, so event 21 adds nothing.
                customer.Notify(21, true, "other event");
                Assert.Equal(new[] { "20:waiting", "20:now" }, received);
            }
        }
    }
}
