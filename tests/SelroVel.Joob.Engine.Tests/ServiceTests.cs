/*
 * Starts a database service on a data source of its own and shows that a context on it can read an
 * instance. It then shuts the service down with a grace period and checks three things: the
 * shutdown event reports that period, the open context is disposed, and the service still counts
 * as enabled.
 */
using System;
using SelroVel.Joob.Client;
using Xunit;

namespace SelroVel.Joob.Engine.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void TheServiceRunsUntilShutdownClosesItsContexts()
        {
            // a data source of its own, so that the shutdown leaves the other tests' node alone
            const string dataSource = "/srv/joob/served";
            JoobDatabaseService.Start(Sample.Connection(dataSource));

            var context = new JoobContext(Sample.Connection(dataSource));
            var customer = new Customer(ClassPersistence.Transient) { Name = "Sue" };
            Assert.Equal("Sue", context.FindInstance<Customer>(customer.ObjectId).Name);

            TimeSpan? announced = null;
            EventHandler<ShuttingdownEventArgs> onShutdown = (s, e) => announced = e.GracePeriod;
            // The handler is removed in the finally block so that the static event does not keep
            // it for later tests, even when Shutdown throws.
            JoobDatabaseService.ShutdownEvent += onShutdown;
            try
            {
                JoobDatabaseService.Shutdown(Sample.Connection(dataSource), TimeSpan.FromMilliseconds(200));
            }
            finally
            {
                JoobDatabaseService.ShutdownEvent -= onShutdown;
            }

            Assert.Equal(TimeSpan.FromMilliseconds(200), announced);
            Assert.Throws<ObjectDisposedException>(() => context.FindInstance<Customer>(customer.ObjectId));
            Assert.True(JoobDatabaseService.IsEnabled(Sample.Connection(dataSource)));
        }
    }
}
