using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Directory specified in -dsd command line switch does not exist.
    /// </summary>
    [Serializable]
    public class JoobInvalidDirectoryException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidDirectoryException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobInvalidDirectoryException(SerializationInfo info, StreamingContext context)
        : base(info, context) =>
            this.DataSourceDirectory = (string)info.GetValue("DataSourceDirectory", typeof(string));

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidDirectoryException"/> class.
        /// </summary>
        public JoobInvalidDirectoryException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidDirectoryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobInvalidDirectoryException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidDirectoryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobInvalidDirectoryException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidDirectoryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobInvalidDirectoryException(string message, JomExceptionInfo info)
        : base(message, info)
        {
            // Starts empty so DataSourceDirectory and the formatted Cause are never null, even
            // when the server gives no directory name.
            var directoryName = string.Empty;

            // A null AdditionalData or an absent "InvalidDirectory" key is accepted quietly; the
            // directory name stays empty.
            if (info.AdditionalData != null && info.AdditionalData.Contains("InvalidDirectory"))
            {
                // A value that is not a string, including null, fails the pattern and is ignored
                // rather than cast.
                if (info.AdditionalData["InvalidDirectory"] is string dataSourceDirectory)
                {
                    directoryName = dataSourceDirectory;
                }
            }

            // This value round-trips through the "DataSourceDirectory" key in GetObjectData and
            // the serialization constructor; both must use the same key.
            this.DataSourceDirectory = directoryName;
            // Cause is used as a composite format string with the directory as {0}. Any other
            // placeholder or unescaped brace in Cause makes string.Format throw FormatException
            // during construction.
            this.Cause = string.Format(CultureInfo.CurrentCulture, this.Cause, directoryName);
        }

        /// <summary>
        /// Gets or sets the data source directory.
        /// </summary>
        /// <value>
        /// The data source directory.
        /// </value>
        public string DataSourceDirectory { get; set; }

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
            // The base fields are serialized before the directory so nothing inherited is lost.
            base.GetObjectData(info, context);

            // The null check comes after the base call, so the base method sees a null info first.
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // This key must match the one read by the protected constructor, or the directory is
            // lost when the exception is deserialized.
            info.AddValue("DataSourceDirectory", this.DataSourceDirectory);
        }
    }
}
