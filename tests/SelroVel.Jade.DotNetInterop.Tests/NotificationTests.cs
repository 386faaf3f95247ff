/*
 * Checks that a typed handler registered for updates of one persistent customer hears of the
 * change only after the updating transaction commits.
 */
using System.Collections.Generic;
using SelroVel.Joob;
using SelroVel.Joob.Client;
using SelroVel.Joob.Engine.Tests;
using Xunit;

namespace SelroVel.Jade.DotNetInterop.Tests
{
    public class NotificationTests
    {
        [Fact]
        public void ATypedHandlerHearsOfTheUpdateOfItsObject()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                Customer customer;
                using (var tx = context.BeginTransaction())
                {
                    // Committed first, so the later Age change is an update of a stored object.
                    customer = new Customer(ClassPersistence.Persistent) { Name = "Nils" };
                    tx.Commit();
                }
                var received = new List<int>();
                context.RegisterNotificationHandler(customer, NotificationEventType.JomUpdate, (sender, e) => received.Add(e.EventNo));

                using (var tx = context.BeginTransaction())
                {
                    customer.Age = 44;
                    // Nothing arrives while the transaction is still open.
                    Assert.Empty(received);
                    tx.Commit();
                }
                // Exactly one event, with EventNo equal to the JomUpdate value.
                Assert.Equal(new[] { (int)NotificationEventType.JomUpdate }, received);
            }
        }
    }
}
