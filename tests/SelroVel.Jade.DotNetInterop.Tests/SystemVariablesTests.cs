/*
 * Checks that the context's system variables match the objects the root schema names. The two
 * schema variables are compared by object id, and the others by the class number of their object.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Engine.Tests;
using SelroVel.Joob.MetaSchema;
using Xunit;

namespace SelroVel.Jade.DotNetInterop.Tests
{
    public class SystemVariablesTests
    {
        [Fact]
        public void EachSystemVariableIsTheObjectOfItsName()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                SystemVariables vars = context.GetSystemVariables();
                Schema root = Schema.Rootschema();
                Assert.Equal(root.ObjectId, vars.Rootschema);
                Assert.Equal(Schema.CurrentSchema().ObjectId, vars.Currentschema);
                // ClassId is unsigned, so each class number is cast to uint before comparing.
                Assert.Equal((uint)root.GetClass("Global").Number, vars.Global.ClassId);
                Assert.Equal((uint)root.GetClass("Application").Number, vars.App.ClassId);
                Assert.Equal((uint)root.GetClass("System").Number, vars.System.ClassId);
                Assert.Equal((uint)root.GetClass("Node").Number, vars.Node.ClassId);
                Assert.Equal((uint)root.GetClass("Process").Number, vars.Process.ClassId);
                // No session object is expected in this context.
                Assert.True(vars.Session.IsNullObjectId());
                // A second call returns an equal value.
                Assert.Equal(vars, context.GetSystemVariables());
            }
        }
    }
}
