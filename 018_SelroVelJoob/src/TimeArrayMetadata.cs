/*
 * Binds TimeArray to the server class TimeArray in RootSchema and looks up no member. The private
 * parameterless constructor leaves creation to the connection constructor.
 */
using SelroVel.Joob.Client;

namespace SelroVel.Joob {
#pragma warning disable 1591

    public class TimeArrayMetadata : IDomainMetadata {
        internal ClassMetadata metaClass;
        private TimeArrayMetadata() { }

        public TimeArrayMetadata(IJoobConnection connection) {
            this.metaClass = new ClassMetadata(connection, 
                                               typeof(TimeArray), 
                                               "TimeArray",
                                               "RootSchema");
        }
    }
}
