/*
 * Checks JoobCollectionPartitioner over object arrays of transient customers, both with
 * Parallel.ForEach and with an ordered PLINQ query.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using SelroVel.Joob.Client;
using Xunit;

namespace SelroVel.Joob.Engine.Tests
{
    public class ParallelTests
    {
        [Fact]
        public void PartitionerHandsEveryMemberToTheWorkersOnce()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                var array = new ObjectArray<Customer>(ClassPersistence.Transient);
                // Age i makes each member identifiable, so a member handed out twice or missed
                // breaks the comparison.
                for (int i = 0; i < 20; i++) array.Add(new Customer(ClassPersistence.Transient) { Name = "C" + i, Age = i });

                // Workers add at the same time, so a concurrent bag is used. Its order is not
                // fixed, hence the sort before comparing with 0 to 19.
                var ages = new ConcurrentBag<int>();
                Parallel.ForEach(new JoobCollectionPartitioner<Customer>(array), c => ages.Add(c.Age));
                Assert.Equal(Enumerable.Range(0, 20), ages.OrderBy(a => a));
            }
        }

        [Fact]
        public void AnOrderedParallelQueryKeepsTheArrayOrder()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                var array = new ObjectArray<Customer>(ClassPersistence.Transient);
                for (int i = 0; i < 200; i++) array.Add(new Customer(ClassPersistence.Transient) { Age = i });

                // AsOrdered keeps the source order, so the ages are compared unsorted with 0 to
                // 199.
                var ages = new JoobCollectionPartitioner<Customer>(array).AsParallel().AsOrdered().Select(c => c.Age).ToList();
                Assert.Equal(Enumerable.Range(0, 200), ages);
            }
        }
    }
}
