/*
 * Maps the sample schema's Customer onto a proxy. Its properties read and write through property
 * metadata. Its two methods send server messages with parameter wrappers, and each using block
 * disposes them once the result is read. CustomerMetadata resolves the class, properties and
 * methods by name against a connection, and MetadataCache supplies one such object for the proxy
 * type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SelroVel.Jade.DotNetInterop;
using SelroVel.Joob;
using SelroVel.Joob.Client;

namespace SelroVel.Jade.DotNetInterop.Tests
{
    // A proxy of the sample schema's Customer (samples/JoobSchema/SampleSchema.jschema) that sends its
    // messages through the public parameter wrappers of SelroVel.Jade.DotNetInterop.
    [JoobClass("Customer", "SampleSchema")]
    [MetadataType(typeof(CustomerMetadata))]
    public class Customer : JoobObject
    {
        /// <summary>
        /// Shared by all instances and by the static FindByName, which has no instance to reach
        /// metadata through.
        /// </summary>
        static readonly CustomerMetadata _meta = MetadataCache<CustomerMetadata>.GetData();

        public Customer(ClassPersistence lifetime) : base(lifetime, typeof(Customer), _meta.metaClass) { }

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

        /// <summary>Server method: adds the years to the age and returns the new age.</summary>
        public int Birthday(int years)
        {
            using (var result = new JadeParamInteger(Usage.Output))
            using (var p0 = new JadeParamInteger(years, Usage.Input))
            {
                // The output wrapper goes before the input. SendMessageTests expects Birthday(2)
                // on a customer aged 30 to return 32 and to leave Age at 32.
                this.SendMessage(_meta.birthday, result, p0);
                return result.Value;
            }
        }

        /// <summary>Type method: the first customer of that name.</summary>
        public static ObjectId FindByName(uint classNumber, string name)
        {
            using (var result = new JadeParamObjectId(Usage.Output))
            using (var p0 = new JadeParamString(name, Usage.Input))
            {
                // Sent to a class number rather than to an object. The tests pass an instance's
                // ClassId and get a null object id when no name matches.
                JoobObjectExtn.SendTypeMessage(classNumber, _meta.findByName, result, p0);
                return result.Value;
            }
        }
    }

    public class CustomerMetadata : IDomainMetadata
    {
        internal ClassMetadata metaClass;
        internal PropertyMetadata name, age;
        internal MethodMetadata birthday, findByName;

        public CustomerMetadata(IJoobConnection connection)
        {
            metaClass = new ClassMetadata(connection, typeof(Customer), "Customer", "SampleSchema");
            name = metaClass.CheckProperty("name", typeof(string), 60);
            age = metaClass.CheckProperty("age", typeof(int));
            birthday = metaClass.CheckMethod(metaClass, "birthday");
            findByName = metaClass.CheckMethod(metaClass, "findByName");
        }
    }
}
