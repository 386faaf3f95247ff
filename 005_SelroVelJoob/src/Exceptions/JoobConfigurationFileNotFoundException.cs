using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Cannot locate application configuration file passed on -ic switch.
    /// </summary>
    [Serializable]
    public class JoobConfigurationFileNotFoundException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobConfigurationFileNotFoundException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobConfigurationFileNotFoundException(SerializationInfo info, StreamingContext context)
        : base(info, context) =>
            this.ConfigurationFileName = (string)info.GetValue("ConfigurationFileName", typeof(string));

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobConfigurationFileNotFoundException"/> class.
        /// </summary>
        public JoobConfigurationFileNotFoundException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobConfigurationFileNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobConfigurationFileNotFoundException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobConfigurationFileNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobConfigurationFileNotFoundException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobConfigurationFileNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobConfigurationFileNotFoundException(string message, JomExceptionInfo info)
        : base(message, info)
        {
            // Starts empty so the property and the formatted cause always get a non-null string,
            // even when the server sent no file name or sent it as something other than a string.
            var iniFileName = string.Empty;

            // A missing AdditionalData dictionary or a missing "IniFileName" key is not an error
            // here; the name stays empty.
            if (info.AdditionalData != null && info.AdditionalData.Contains("IniFileName"))
            {
                // The pattern match skips a value of any other type, so a null or non-string entry
                // also leaves the name empty.
                if (info.AdditionalData["IniFileName"] is string iniFile)
                {
                    iniFileName = iniFile;
                }
            }

            // This value is what GetObjectData writes under "ConfigurationFileName" and what the
            // serialization constructor reads back, so the key must match in both places.
            this.ConfigurationFileName = iniFileName;
            // Cause is treated as a composite format string with the file name as argument {0}. If
            // it held other placeholders such as {1}, or stray braces, string.Format would throw
            // FormatException here, inside the constructor.
            this.Cause = string.Format(CultureInfo.CurrentCulture, this.Cause, iniFileName);
        }

        /// <summary>
        /// Gets or sets the name of the configuration file.
        /// </summary>
        /// <value>
        /// The name of the configuration file.
        /// </value>
        public string ConfigurationFileName { get; set; }

        /// <summary>
        /// When overridden in a derived class, sets the
        /// <see cref="SerializationInfo"/> with information about
        /// the exception.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/>
        ///  that holds the serialized object data about the exception
        ///  being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/>
        ///  that contains contextual information about the source
        ///  or destination.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="info"/> parameter is a null reference.
        /// </exception>
        [SecurityCritical]
        public override void GetObjectData(
            SerializationInfo info,
            StreamingContext context)
        {
            // The base data is written first so the inherited fields are kept; the added value
            // only extends them.
            base.GetObjectData(info, context);

            // This check runs after the base call, so a null info reaches the base method first.
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // Writes the name under the same key the protected constructor reads. Renaming either
            // key breaks deserialization of data that was already written.
            info.AddValue("ConfigurationFileName", this.ConfigurationFileName);
        }
    }
}
