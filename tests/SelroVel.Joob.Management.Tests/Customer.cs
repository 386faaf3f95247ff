/*
 * Maps the sample schema's Customer class to a proxy with one string property. The metadata class
 * looks up the class and its name property on a connection. The proxy's static field holds that
 * result from MetadataCache once the type initializes, so every getter and setter goes through the
 * same property handle.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SelroVel.Joob;
using SelroVel.Joob.Client;

namespace SelroVel.Joob.Management.Tests
{
    // Proxy of the sample schema's Customer (samples/JoobSchema), written as an application writes it.
    [JoobClass("Customer", "SampleSchema")]
    [MetadataType(typeof(CustomerMetadata))]
    public class Customer : JoobObject
    {
        static readonly CustomerMetadata _meta = MetadataCache<CustomerMetadata>.GetData();

        public Customer(ClassPersistence lifetime) : base(lifetime, typeof(Customer), _meta.metaClass) { }
        /// <summary>
        /// This protected constructor lets a subclass pass its own type and class metadata through
        /// to the base.
        /// </summary>
        protected Customer(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass) { }

        public string Name
        {
            get { return GetPropertyString(_meta.name); }
            set { SetPropertyString(_meta.name, value); }
        }
    }

    public class CustomerMetadata : IDomainMetadata
    {
        internal ClassMetadata metaClass;
        internal PropertyMetadata name;

        public CustomerMetadata(IJoobConnection connection)
        {
            metaClass = new ClassMetadata(connection, typeof(Customer), "Customer", "SampleSchema");
            name = metaClass.CheckProperty("name", typeof(string), 60);
        }
    }
}
