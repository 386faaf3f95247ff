/*
 * Proxies for the sample schema: Customer with typed properties and two server methods, plus two
 * member-key dictionaries of Customer, keyed by name and by age. Each proxy type gets its metadata
 * object once through MetadataCache. That object's constructor resolves classes, properties,
 * methods and keys by name against a connection. Each key class keeps its key metadata in a static
 * field, fills it from its own static initializer, and passes it to the base constructor.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SelroVel.Joob;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Engine.Tests
{
    // Proxy classes of samples/JoobSchema/SampleSchema.jschema, written as an application writes them.

    [JoobClass("Customer", "SampleSchema")]
    [MetadataType(typeof(CustomerMetadata))]
    public class Customer : JoobObject
    {
        /// <summary>
        /// Shared by all Customer proxies; the protected constructor does not use it.
        /// </summary>
        static readonly CustomerMetadata _meta = MetadataCache<CustomerMetadata>.GetData();

        public Customer(ClassPersistence lifetime) : base(lifetime, typeof(Customer), _meta.metaClass) { }
        /// <summary>
        /// Lets a subclass pass its own type and class metadata instead of Customer's.
        /// </summary>
        protected Customer(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass) { }

        public string Name
        {
            get { return GetPropertyString(_meta.name); }
            set { SetPropertyString(_meta.name, value); }
        }

        public int Age
        {
            get { return GetPropertyInt32(_meta.age); }
            set { SetPropertyInt32(_meta.age, value); }
        }

        public string City
        {
            get { return GetPropertyString(_meta.city); }
            set { SetPropertyString(_meta.city, value); }
        }

        /// <summary>Server method: adds the years to the age and returns the new age.</summary>
        public int Birthday(int years)
        {
            using (var result = new JadeParamInteger(Usage.Out))
            using (var p0 = new JadeParamInteger(years))
            {
                SendMsg(_meta.birthday, result, p0);
                return result.Value;
            }
        }

        /// <summary>Server method: name and city.</summary>
        public string Describe()
        {
            // Describe takes no arguments, so only the output wrapper is sent.
            using (var result = new JadeParamString(Usage.Out))
            {
                SendMsg(_meta.describe, result);
                return result.Value;
            }
        }

        /// <summary>
        /// Real properties are read and written as double.
        /// </summary>
        public double Balance
        {
            get { return GetPropertyReal(_meta.balance); }
            set { SetPropertyReal(_meta.balance, value); }
        }
    }

    public class CustomerMetadata : IDomainMetadata
    {
        internal ClassMetadata metaClass;
        internal PropertyMetadata name, city, age, balance;
        internal MethodMetadata birthday, describe;

        /// <summary>
        /// Uses the schema's lower-case names. name is checked with 60, the value the name key
        /// attribute below gives as Length, and city is checked with no length.
        /// </summary>
        public CustomerMetadata(IJoobConnection connection)
        {
            metaClass = new ClassMetadata(connection, typeof(Customer), "Customer", "SampleSchema");
            name = metaClass.CheckProperty("name", typeof(string), 60);
            age = metaClass.CheckProperty("age", typeof(int));
            balance = metaClass.CheckProperty("balance", typeof(double));
            city = metaClass.CheckProperty("city", typeof(string));
            birthday = metaClass.CheckMethod(metaClass, "birthday");
            describe = metaClass.CheckMethod(metaClass, "describe");
        }
    }
}

namespace SelroVel.Joob.Engine.Tests
{
    [JoobDictionaryKeyClass(typeof(CustomerByName))]
    public class CustomerByNameKey : JoobDictionaryKey
    {
        /// <summary>
        /// Filled only by InitializeProperties, which the memberClass initializer runs. C# runs
        /// static field initializers before the constructor's read of _name, so the key array gets
        /// the resolved metadata.
        /// </summary>
        static KeyMetadata _name;

        /// <summary>
        /// Position 0 in this array matches Keys[0] and the position 0 in the attribute below.
        /// </summary>
        public CustomerByNameKey() : base(new[] { _name }) { }
        public CustomerByNameKey(string name) : this() { Name = name; }

        /// <summary>
        /// Mirrors the member key check in CustomerByNameMetadata: name, 60, ascending,
        /// case-sensitive.
        /// </summary>
        [JoobDictionaryKey("name", 0, typeof(string), Length = 60, Ascending = true, CaseSensitive = true, SortOrder = 0)]
        public string Name
        {
            get { return (string)Keys[0]; }
            set { Keys[0] = value; }
        }

        static ClassMetadata InitializeProperties(IJoobConnection connection)
        {
            // Passes null as the connection; the ClassMetadata returned is for Customer, the
            // member class.
            _name = MetadataCache<CustomerByNameMetadata>.GetData(connection).name;
            return new ClassMetadata(connection, typeof(Customer), "Customer", "SampleSchema");
        }

        protected static ClassMetadata memberClass = InitializeProperties(null);
    }

    /// <summary>
    /// Dictionary of Customer members keyed by CustomerByNameKey, with metadata from
    /// CustomerByNameMetadata; QueryTests filters it with Where.
    /// </summary>
    [JoobClass("CustomerByName", "SampleSchema")]
    [MetadataType(typeof(CustomerByNameMetadata))]
    public class CustomerByName : MemberKeyDictionary<CustomerByNameKey, Customer>
    {
        /// <summary>
        /// Resolved once for the type and handed to the base together with the dictionary's own
        /// type.
        /// </summary>
        static readonly CustomerByNameMetadata _meta = MetadataCache<CustomerByNameMetadata>.GetData();

        public CustomerByName(ClassPersistence lifetime) : base(lifetime, typeof(CustomerByName), _meta.metaClass) { }
    }

    public class CustomerByNameMetadata : IDomainMetadata
    {
        internal ClassMetadata metaClass;
        internal KeyMetadata name;

        public CustomerByNameMetadata(IJoobConnection connection)
        {
            metaClass = new ClassMetadata(connection, typeof(CustomerByName), "CustomerByName", "SampleSchema");
            // Declares Customer's name as a string key of 60, case-sensitive and ascending,
            // matching the attribute on CustomerByNameKey.Name.
            name = metaClass.CheckMemberKey(typeof(CustomerByName), typeof(Customer), "name", typeof(string), 60,
                CaseSensitivityOption.Sensitive, KeyOrderOption.Ascending);
        }
    }

    [JoobDictionaryKeyClass(typeof(CustomerByAge))]
    public class CustomerByAgeKey : JoobDictionaryKey
    {
        static KeyMetadata _age;

        /// <summary>
        /// Same pattern as the name key, with _age filled by the memberClass initializer.
        /// </summary>
        public CustomerByAgeKey() : base(new[] { _age }) { }
        public CustomerByAgeKey(int age) : this() { Age = age; }

        /// <summary>
        /// Ascending = false matches the descending order given to CheckMemberKey in
        /// CustomerByAgeMetadata.
        /// </summary>
        [JoobDictionaryKey("age", 0, typeof(int), Ascending = false, SortOrder = 0)]
        public int Age
        {
            get { return (int)Keys[0]; }
            set { Keys[0] = value; }
        }

        static ClassMetadata InitializeProperties(IJoobConnection connection)
        {
            _age = MetadataCache<CustomerByAgeMetadata>.GetData(connection).age;
            return new ClassMetadata(connection, typeof(Customer), "Customer", "SampleSchema");
        }

        protected static ClassMetadata memberClass = InitializeProperties(null);
    }

    [JoobClass("CustomerByAge", "SampleSchema")]
    [MetadataType(typeof(CustomerByAgeMetadata))]
    public class CustomerByAge : MemberKeyDictionary<CustomerByAgeKey, Customer>
    {
        static readonly CustomerByAgeMetadata _meta = MetadataCache<CustomerByAgeMetadata>.GetData();

        public CustomerByAge(ClassPersistence lifetime) : base(lifetime, typeof(CustomerByAge), _meta.metaClass) { }
    }

    public class CustomerByAgeMetadata : IDomainMetadata
    {
        internal ClassMetadata metaClass;
        internal KeyMetadata age;

        public CustomerByAgeMetadata(IJoobConnection connection)
        {
            metaClass = new ClassMetadata(connection, typeof(CustomerByAge), "CustomerByAge", "SampleSchema");
            // No length argument, unlike the string name key, and the order is descending.
            age = metaClass.CheckMemberKey(typeof(CustomerByAge), typeof(Customer), "age", typeof(int),
                CaseSensitivityOption.Sensitive, KeyOrderOption.Descending);
        }
    }
}
