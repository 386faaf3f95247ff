/*
 * Reads the current schema inside an open context and checks the metadata graph in both
 * directions: from schema to superschema, from a class to its single subclass and back through
 * Superclass, and from each property to its type.
 */
using System.Linq;
using SelroVel.Joob.Client;
using SelroVel.Joob.MetaSchema;
using Xunit;

namespace SelroVel.Joob.Engine.Tests
{
    public class SchemaTests
    {
        [Fact]
        public void TheSchemaDescribesItsClassesAndProperties()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                Schema schema = Schema.CurrentSchema();
                Assert.Equal("SampleSchema", schema.Name);
                Assert.Equal("RootSchema", schema.Superschema.Name);

                Class customer = schema.GetClass("Customer");
                Assert.Equal("Customer", customer.Name);
                Assert.Equal("Premium", customer.Subclasses.Single().Name);
                Assert.Equal(customer.Name, schema.GetClass("Premium").Superclass.Name);

                Property age = customer.Properties.Single(p => p.Name == "age");
                Assert.Equal("Integer", age.Type.Name);
                // The manager property is typed by its own declaring class, so this
                // self-referencing property must resolve to Customer rather than to a primitive
                // type.
                Assert.Equal("Customer", customer.Properties.Single(p => p.Name == "manager").Type.Name);
            }
        }
    }
}
