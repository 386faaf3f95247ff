/*
 * Checks that a context opens its connection and becomes the current context, and that closing the
 * connection after the context is disposed leaves it closed.
 */
using SelroVel.Joob.Client;
using Xunit;

namespace SelroVel.Joob.Engine.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void OpenSignsOnAndCloseSignsOff()
        {
            var connection = Sample.Connection();
            using (var context = new JoobContext(connection))
            {
                Assert.True(connection.IsOpen);
                Assert.Same(context, JoobContext.CurrentContext);
                Assert.NotEqual(System.Guid.Empty, connection.ServerGuid);
            }
            connection.Close();
            Assert.False(connection.IsOpen);
        }
    }
}
