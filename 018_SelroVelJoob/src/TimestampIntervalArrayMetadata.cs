/*
 * Binds TimestampIntervalArray to the server class TimeStampIntervalArray in RootSchema, whose
 * name differs in case from the C# type name. Only class metadata is resolved.
 */
using SelroVel.Joob.Client;

namespace SelroVel.Joob {
#pragma warning disable 1591

    public class TimestampIntervalArrayMetadata : IDomainMetadata {
        internal ClassMetadata metaClass;
        private TimestampIntervalArrayMetadata() { }

        public TimestampIntervalArrayMetadata(IJoobConnection connection) {
            this.metaClass = new ClassMetadata(connection, 
                                               typeof(TimestampIntervalArray), 
                                               "TimeStampIntervalArray",
                                               "RootSchema");
        }
    }
}
