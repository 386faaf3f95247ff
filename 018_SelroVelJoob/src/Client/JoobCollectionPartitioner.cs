/*
 * Splits a sequence of JoobObject-derived items into partitions for parallel consumers and pairs
 * each item with a long index. Items come either from an enumerable, read through one shared
 * enumerator under a lock, or from a list, indexed by an atomic counter. Every partition that
 * GetOrderablePartitions hands out draws from the same dynamic source. Items are therefore claimed
 * on demand rather than split up front, and each item goes to exactly one partition.
 */
using SelroVel.Joob.Interop;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SelroVel.Joob.Client
{
    public class JoobCollectionPartitioner<TSource> : OrderablePartitioner<TSource> where TSource : JoobObject
    {

        readonly IEnumerable<TSource> _enumerableInput;
        readonly IList<TSource> _listInput;
        // Constructs a new partitioner
        public JoobCollectionPartitioner(JoobCollection<TSource> input)
            : base(true, false, true)
        {
            // The base flags above declare that keys rise within each partition, are not ordered
            // across partitions, and are normalized, so they run 0, 1, 2 and so on with no gaps.
            _enumerableInput = (IEnumerable<TSource>)input;
        }

        // Constructs a new partitioner
        public JoobCollectionPartitioner(IEnumerable<TSource> input)
            : base(true, false, true)
        {
            _enumerableInput = input;
        }
        // Constructs a new partitioner
        public JoobCollectionPartitioner(IList<TSource> input) : base(true, false, true)
        {
            _listInput = input;
        }

        /// <summary>
        /// Returning true lets parallel consumers call GetOrderableDynamicPartitions and ask for
        /// more partitions while work is in progress.
        /// </summary>
        public override bool SupportsDynamicPartitions { get { return true; } }

        public override IList<IEnumerator<KeyValuePair<long, TSource>>> GetOrderablePartitions(int partitionCount)
        {
            // Create the enumerable
            
            var dynamicPartitions = GetOrderableDynamicPartitions();
            // Every slot gets its own enumerator over one shared source. For a partitionCount of
            // 4, the four enumerators race for items from the same counter or enumerator instead
            // of each taking a fixed quarter.
            IEnumerator<KeyValuePair<long, TSource>>[] partitions = new IEnumerator<KeyValuePair<long, TSource>>[partitionCount];
            for (int i = 0; i < partitionCount; i++)
            {
                partitions[i] = dynamicPartitions.GetEnumerator();
            }
            return partitions;
        }

        public override IEnumerable<KeyValuePair<long, TSource>> GetOrderableDynamicPartitions()
        {
            if (_enumerableInput != null)
            {
                // Each call builds a new source with its own counter and enumerator, so separate
                // requests never share a position.
                return new EnumerableDynamicPartitions(_enumerableInput);
            }
            return new ListDynamicPartitions(_listInput);
        }

        private class EnumerableDynamicPartitions : IEnumerable<KeyValuePair<long, TSource>>, IEnumerable
        {
            /// <summary>
            /// Starting at -1 makes the first Interlocked.Increment produce key 0.
            /// </summary>
            private int _index = -1;
            // The enumerator shared by all partitions.
            private IEnumerator<TSource> m_input;

            // Constructs a new dynamic partitioner.
            internal EnumerableDynamicPartitions(IEnumerable<TSource> input)
            {
                m_input = input.GetEnumerator();
            }

            // Obtains a new enumerator.
            public IEnumerator<KeyValuePair<long, TSource>> GetEnumerator()
            {
                // When the shared enumerator implements IPLinqEnumerator, only the oid is advanced
                // under the lock. The object itself is looked up afterwards, outside the lock.
                var ple = m_input as IPLinqEnumerator;
                while (true)
                {
                    int myIndex;
                    if (ple == null )
                    {
                        bool hasNext;
                        TSource item = default(TSource);
                        // The key claim, MoveNext and the read of Current happen under one lock.
                        // This keeps each key paired with its own item and stops another partition
                        // from moving the enumerator between MoveNext and Current.
                        lock (m_input)
                        {
                            myIndex = Interlocked.Increment(ref _index);
                            hasNext = m_input.MoveNext();
                            if (hasNext)
                                item = m_input.Current;
                        }
                        if (!hasNext)
                        {
                            yield break;
                        }
                        yield return new KeyValuePair<long, TSource>(myIndex, item);

                    }
                    else
                    {
                        ObjectId oid;
                        bool hasNext;
                        // The index and the oid are claimed together under one lock, so keys
                        // follow input order.
                        lock (m_input)
                        {
                            myIndex = Interlocked.Increment(ref _index);
                            hasNext = ple.MoveNextOid(out oid);
                        }
                        if (!hasNext)
                        {
                            yield break;
                        }
                        // The lookup runs outside the lock, so partitions can resolve their
                        // objects at the same time.
                        var current = JoobContext.CurrentContext.FindInstance<TSource>(oid);
                        yield return new KeyValuePair<long, TSource>(myIndex, current);
                    }
                }
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        }

        private class ListDynamicPartitions : IEnumerable<KeyValuePair<long, TSource>>, IEnumerable
        {
            private IList<TSource> m_input;
            private int m_pos;

            internal ListDynamicPartitions(IList<TSource> input)
            {
                m_input = (IList<TSource>)input;
            }

            public IEnumerator<KeyValuePair<long, TSource>> GetEnumerator()
            {
                while (true)
                {
                    // Increment-then-subtract turns the shared counter into a unique claimed
                    // position, with the first caller getting 0. Once a claimed position reaches
                    // Count, that partition stops; other partitions stop the same way on their
                    // next claim.
                    int pos = Interlocked.Increment(ref m_pos) - 1;
                    if (pos >= m_input.Count)
                    {
                        yield break;
                    }
                    yield return new KeyValuePair<long, TSource>(pos, m_input[pos]);
                }

            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        }
    }
    }
