/*
 * Checks that the attribute helper reads schema metadata back from the assembly, type and property
 * attributes declared here, returning each argument through out parameters. The private classes
 * exist only to carry attributes: one plain class with a mapped property, and two collection
 * classes whose named arguments are given in opposite orders.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Metadata;
using Xunit;

[assembly: JomlAssembly("1.0", "TestSchema")]

namespace SelroVel.Joob.Tests
{
    public class JomlAttributeHelperTests
    {
        [JomlType(JomlTypeKind.Class, "Customer", typeof(object))]
        private class Customer
        {
            [JoobProperty("name", typeof(string), DatabaseTypeName = "String", Length = 30)]
            public string Name { get; set; }
        }

        [JomlType(JomlTypeKind.ClassCollection, "CustomerByName", typeof(object), MembershipType = typeof(Customer), Keys = "name")]
        private class CustomerByName
        {
        }

        /// <summary>
        /// Same kind of arguments as the class above, but with Keys named before MembershipType,
        /// showing that the order of named arguments does not change what is read.
        /// </summary>
        [JomlType(JomlTypeKind.ClassCollection, "CustomerByName2", typeof(object), Keys = "name", MembershipType = typeof(Customer))]
        private class KeysFirst
        {
        }

        [Fact]
        public void ReadsSchemaAttributesBack()
        {
            Assert.True(JomlAttributeHelper.IsJomlAssembly(typeof(Customer).Assembly, out var schema, out var version));
            Assert.Equal("TestSchema", schema);
            Assert.Equal("1.0", version);

            Assert.True(JomlAttributeHelper.IsJomlType(typeof(CustomerByName), out var kind, out var name, out var super, out var member, out _, out var keys));
            Assert.Equal(JomlTypeKind.ClassCollection, kind);
            Assert.Equal("CustomerByName", name);
            Assert.Equal(typeof(object), super);
            Assert.Equal(typeof(Customer), member);
            Assert.Equal("name", keys);

            Assert.True(JomlAttributeHelper.IsJomlFeature(typeof(Customer).GetProperty("Name"), out var feature, out var featureName,
                out var featureType, out var typeName, out var length, out _, out _));
            Assert.Equal((JomlFeatureKind.Property, "name", typeof(string), "String", 30u), (feature, featureName, featureType, typeName, length));

            Assert.Equal("Customer", JomlAttributeHelper.GetJomlTypeName(typeof(Customer)));
            // A built-in type with no attribute still gets a schema type name: long maps to
            // Integer64.
            Assert.Equal("Integer64", JomlAttributeHelper.GetJomlTypeName(typeof(long)));
            // A class without the type attribute yields false.
            Assert.False(JomlAttributeHelper.IsJomlType(typeof(JomlAttributeHelperTests), out _, out _, out _, out _, out _, out _));
        }

        [Fact]
        public void NamedArgumentsAreReadInAnyOrder()
        {
            JomlAttributeHelper.IsJomlType(typeof(KeysFirst), out _, out _, out _, out var member, out _, out var keys);

            Assert.Equal(typeof(Customer), member);
            Assert.Equal("name", keys);
        }
    }
}
