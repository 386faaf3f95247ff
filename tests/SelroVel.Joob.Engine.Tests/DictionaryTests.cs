/*
 * Exercises customer dictionaries inside an open JoobContext: lookups and search strategies,
 * forward and backward iteration, merging, removal, a read from another thread while the process
 * agent is held, and a UTF-8 key packed and unpacked by the agent's private methods. Most tests
 * build transient dictionaries through the Dictionary helper. Several tests insert names out of
 * key order, so the assertions show that ordering comes from the keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Internals;
using Xunit;

namespace SelroVel.Joob.Engine.Tests
{
    public class DictionaryTests
    {
        /// <summary>
        /// Adds one transient Customer per name, in the order given.
        /// </summary>
        static CustomerByName Dictionary(params string[] names)
        {
            var dict = new CustomerByName(ClassPersistence.Transient);
            foreach (var name in names) dict.Add(new Customer(ClassPersistence.Transient) { Name = name });
            return dict;
        }

        [Fact]
        public void KeyLookupAndIterationFollowTheKeyOrder()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                // Inserted out of order, yet iteration below expects Ann, Bob, Cleo.
                var dict = Dictionary("Cleo", "Ann", "Bob");

                Assert.Equal("Bob", dict[new CustomerByNameKey("Bob")].Name);
                Assert.True(dict.ContainsKey(new CustomerByNameKey("Ann")));
                Assert.False(dict.TryGetValue(new CustomerByNameKey("Dan"), out _));
                // GEq finds the first entry whose key is at least "B", which is Bob.
                Assert.True(dict.TryGetValue(new CustomerByNameKey("B"), SearchStrategy.GEq, out var geq));
                Assert.Equal("Bob", geq.Name);

                Assert.Equal(new[] { "Ann", "Bob", "Cleo" }, dict.Select(c => c.Name).ToArray());

                var back = new List<string>();
                var e = dict.GetJoobEnumerator();
                while (e.MoveBack()) back.Add(e.Current.Name);
                Assert.Equal(new[] { "Cleo", "Bob", "Ann" }, back);

                // StartingAtKey includes the entry at the start key itself.
                Assert.Equal(new[] { "Bob", "Cleo" }, dict.StartingAtKey(new CustomerByNameKey("Bob")).Select(c => c.Name).ToArray());

                dict.Remove(new CustomerByNameKey("Bob"));
                Assert.Equal(new[] { "Ann", "Cleo" }, dict.Select(c => c.Name).ToArray());
            }
        }

        [Fact]
        public void IntegerKeysOrderFindAndContainByTheirValue()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                var dict = new CustomerByAge(ClassPersistence.Transient);
                // CustomerByAge iterates from the largest age down, and both entries aged 33 are
                // kept.
                foreach (var age in new[] { 47, 19, 33, 58, 33, 25 }) dict.Add(new Customer(ClassPersistence.Transient) { Age = age });

                Assert.Equal(new[] { 58, 47, 33, 33, 25, 19 }, dict.Select(c => c.Age).ToArray());
                Assert.Equal(25, dict[new CustomerByAgeKey(25)].Age);
                Assert.False(dict.ContainsKey(new CustomerByAgeKey(99)));
            }
        }

        [Fact]
        public void MergedIterationInterleavesTheDictionaries()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                var first = Dictionary("Ann", "Dan");
                var second = Dictionary("Bob", "Eve", "Cleo");
                // Merge yields the entries of both dictionaries as one sequence in key order.
                Assert.Equal(new[] { "Ann", "Bob", "Cleo", "Dan", "Eve" }, first.Merge(second).Select(c => c.Name).ToArray());
            }
        }

        [Fact]
        public void ExactOrNextLowestStartsAtTheNextLowerKey()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                var first = Dictionary("Ann", "Dan");
                var second = Dictionary("Bob", "Eve");
                // "C" matches no name, so ExactOrNextLowest starts at the greatest key below it:
                // Bob in the merge of Ann, Bob, Dan, Eve, and Ann in the first dictionary alone.
                var key = new CustomerByNameKey("C");
                Assert.Equal(new[] { "Bob", "Dan", "Eve" },
                    first.Merge(second).StartingAtKey(key, SearchStrategy.ExactOrNextLowest).Select(c => c.Name).ToArray());
                Assert.Equal(new[] { "Ann", "Dan" },
                    first.StartingAtKey(key, SearchStrategy.ExactOrNextLowest).Select(c => c.Name).ToArray());
            }
        }

        [Fact]
        public void ReadingADictionarysMemberClassWaitsWhileAnotherThreadUsesTheAgent()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                var agent = context.ProcessAgent;
                var oid = (DskObjectId)Dictionary("Ann").ObjectId;
                Task<Type> read;
                // While this thread holds the Synchronizer, the read on another thread must still
                // be blocked after 500 ms; disposing it lets Result complete.
                using (new JomProcessAgent.Synchronizer(agent))
                {
                    read = Task.Run(() => agent.GetDynaDictionaryTypeFromObjectId(oid, typeof(JoobObject)));
                    Assert.False(read.Wait(500));
                }
                Assert.Equal(typeof(CustomerByName), read.Result);
            }
        }

        /// <summary>One UTF-8 string key of ten characters.</summary>
        class Utf8Key : IJoobDictionaryKey, IKeyDescriptor
        {
            readonly object[] _keys;
            internal Utf8Key(string key) { _keys = new object[] { key }; }
            public ReadOnlyCollection<object> Keys => Array.AsReadOnly(_keys);
            /// <summary>
            /// The key is its own single descriptor: a string of length 10 in the UTF-8 format.
            /// </summary>
            public ReadOnlyCollection<IKeyDescriptor> Descriptors => Array.AsReadOnly(new IKeyDescriptor[] { this });
            public void AssignKey(int index, object value) => _keys[index] = value;
            public int Length => 10;
            public int Precision => 0;
            public int Scale => 0;
            public Type Type => typeof(string);
            public byte DBPrimitiveType => (byte)PFormat.P_CSTRING_UTF8;
        }

        [Fact]
        public void AUtf8StringKeyWithNonAsciiCharactersReadsBackWhole()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                var key = new Utf8Key("Zo\u00eb \u00c5sa");
                // Length is 10, so 8 + 4 * 10 = 48 bytes; four bytes is the most UTF-8 needs for
                // one code point.
                IntPtr buffer = Marshal.AllocHGlobal(8 + 4 * key.Length);
                try
                {
                    // MakeKey and UnpackKeys are non-public, so reflection reaches them;
                    // UnpackKeys runs on the context's agent.
                    typeof(JomProcessAgent).GetMethod("MakeKey", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { buffer, key });
                    // Clearing the key means the assertion passes only if UnpackKeys filled it
                    // from the buffer.
                    key.AssignKey(0, null);
                    typeof(JomProcessAgent).GetMethod("UnpackKeys", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(context.ProcessAgent, new object[] { buffer, key });
                    Assert.Equal("Zo\u00eb \u00c5sa", key.Keys[0]);
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }
        }
    }
}
