/*
 * Checks the client collections on transient customers. An object array keeps order and
 * duplicates, an object set refuses a second add of the same member, and an integer array reads
 * and writes by index.
 */
using System.Linq;
using SelroVel.Joob.Client;
using Xunit;

namespace SelroVel.Joob.Engine.Tests
{
    public class CollectionTests
    {
        [Fact]
        public void ObjectArraysSetsAndPrimitiveArraysHoldTheirEntries()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                var ann = new Customer(ClassPersistence.Transient) { Name = "Ann" };
                var bob = new Customer(ClassPersistence.Transient) { Name = "Bob" };

                var array = new ObjectArray<Customer>(ClassPersistence.Transient);
                array.Add(ann);
                array.Add(bob);
                array.Add(ann);
                Assert.Equal(3, array.Count);
                Assert.Equal("Bob", array[1].Name);
                Assert.Equal(new[] { "Ann", "Bob", "Ann" }, array.Select(c => c.Name).ToArray());
                // Remove takes out only the first ann, leaving Bob, then the second Ann.
                array.Remove(ann);
                Assert.Equal(new[] { "Bob", "Ann" }, array.Select(c => c.Name).ToArray());

                var set = new ObjectSet<Customer>(ClassPersistence.Transient);
                Assert.True(set.TryAdd(ann));
                // TryAdd returns false when the member is already in the set.
                Assert.False(set.TryAdd(ann));
                Assert.True(set.Contains(ann));
                Assert.False(set.Contains(bob));

                var numbers = new IntegerArray();
                numbers.Add(5);
                numbers.Add(7);
                // The indexer replaces the entry at 0, so the values read 6 then 7.
                numbers[0] = 6;
                Assert.Equal(new[] { 6, 7 }, numbers.GetValues());
                Assert.Equal(new[] { 6, 7 }, numbers.ToArray());
            }
        }
    }
}
