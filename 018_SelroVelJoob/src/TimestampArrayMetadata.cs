/*
 * Binds TimestampArray to the server class TimeStampArray in RootSchema, whose name differs in
 * case from the C# type name. No member is looked up.
 */
using SelroVel.Joob.Client;

namespace SelroVel.Joob {
#pragma warning disable 1591

    public class TimestampArrayMetadata : IDomainMetadata {
        internal ClassMetadata metaClass;
        private TimestampArrayMetadata() { }

        public TimestampArrayMetadata(IJoobConnection connection) {
            this.metaClass = new ClassMetadata(connection, 
                                               typeof(TimestampArray), 
                                               "TimeStampArray",
                                               "RootSchema");
        }
    }
}
