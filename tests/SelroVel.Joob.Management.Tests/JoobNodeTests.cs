/*
 * Checks node and session administration against the running node. The node must appear in the
 * system's node list with this process's id, and each context must map to its own session. Forcing
 * off one session must remove it from the node's list and make a new context on that connection
 * fail, while the first session carries on.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SelroVel.Joob.Client;
using Xunit;

namespace SelroVel.Joob.Management.Tests
{
    public class JoobNodeTests
    {
        [Fact]
        public void TheNodeListsItsSessionsAndForceOffEndsOne()
        {
            var connection = Sample.Connection();
            using (var context = new JoobContext(connection))
            {
                var system = JoobSystem.CurrentSystem(connection);
                JoobNode node = system.CurrentJoobNode;
                Assert.Contains(system.JoobNodes.Cast<JoobNode>(), n => n.Name == node.Name);
                Assert.Equal(Process.GetCurrentProcess().Id, node.OsID);
                JoobSession mine = node.GetJoobSession(context);
                Assert.Equal(node.ObjectId, mine.JoobNode.ObjectId);
                // The sign-on time is expected in UTC, within the last hour and at most one minute
                // ahead, which tolerates small clock differences.
                Assert.InRange(mine.SignOnTime, DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddMinutes(1));

                // Another user's session, signed on to another schema so that no other test gets its process from the pool.
                var dir = Sample.Directory;
                var otherConnection = new JoobConnection($"DataSource={dir};ConfigFile={Path.Combine(dir, "jade.ini")};Schema=RootSchema");
                JoobSession other;
                using (var otherContext = new JoobContext(otherConnection))
                    other = node.GetJoobSession(otherContext);
                Assert.NotEqual(mine.ObjectId, other.ObjectId);

                system.ForceOffUser(node, other);

                Assert.DoesNotContain(node.JoobSessions.Cast<JoobSession>(), s => s.ObjectId == other.ObjectId);
                Assert.ThrowsAny<JoobJomException>(() =>
                {
                    using (new JoobContext(otherConnection))
                        return JoobSystem.CurrentSystem(otherConnection).Name;
                });
                // The first session must survive: after the other session is forced off, it still
                // answers with the same user code.
                Assert.Equal(mine.UserCode, node.GetJoobSession(context).UserCode);
            }
        }
    }
}
