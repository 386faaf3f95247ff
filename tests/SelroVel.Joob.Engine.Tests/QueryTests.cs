/*
 * Checks LINQ Where over a member-key dictionary of transient customers keyed by name.
 */
using System.Linq;
using SelroVel.Joob.Client;
using Xunit;

namespace SelroVel.Joob.Engine.Tests
{
    public class QueryTests
    {
        [Fact]
        public void WhereOverADictionaryFindsTheMatchingMembers()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                var dict = new CustomerByName(ClassPersistence.Transient);
                foreach (var (name, age) in new[] { ("Ann", 40), ("Bob", 25), ("Cleo", 31), ("Dan", 52) })
                    dict.Add(new Customer(ClassPersistence.Transient) { Name = name, Age = age });

                Assert.Equal(new[] { "Bob" }, dict.Where(c => c.Name == "Bob").Select(c => c.Name).ToArray());
                // "Ann" and "Bob" sort before "C", while "Cleo" and "Dan" sort at or after it.
                Assert.Equal(new[] { "Cleo", "Dan" }, dict.Where(c => c.Name.CompareTo("C") >= 0).Select(c => c.Name).ToArray());
                // Only Ann at 40 and Dan at 52 are over 35.
                Assert.Equal(new[] { "Ann", "Dan" }, dict.Where(c => c.Age > 35).Select(c => c.Name).ToArray());
            }
        }
    }
}
