/*
 * An exception that records the name of the option it concerns and exposes it as OptionName. The
 * name is written into serialization data under the key "OptionName", and the protected
 * constructor reads it back, so it survives a serialization round trip.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace SelroVel.Joob.Internals.Utility
{
    [Serializable]
    public class OptionException : Exception
    {
        private readonly string _option;

        /// <summary>
        /// Leaves OptionName null.
        /// </summary>
        public OptionException()
        {
        }

#pragma warning disable 419
        public OptionException(string message, string optionName)
            : base(message)
        {
            _option = optionName;
        }
#pragma warning restore 419

#pragma warning disable 419
        public OptionException(string message, string optionName, Exception innerException)
            : base(message, innerException)
        {
            _option = optionName;
        }
#pragma warning restore 419

        protected OptionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _option = info.GetString("OptionName");
        }

        public string OptionName => _option;

        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is stored first, so the message and inner exception are kept alongside
            // the option name.
            base.GetObjectData(info, context);
            info.AddValue("OptionName", _option);
        }
    }
}
