using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using SelroVel.Joob.Metadata;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;

namespace SelroVel.Joob
{
    /// <summary>
    /// The JoobByte class exposes the entire Jade Developer's API for the
    /// Jade Bytes class to the C# developer, as well as implements the JADE API.
    /// </summary>
    [DataContract( IsReference = true )]
    [MetadataType( typeof( JoobBytesMetadata ) )]
    [JomlType( JomlTypeKind.Bytes, "JoobBytes", typeof( JoobCollection<> ), MembershipType=typeof( Byte ), MembershipDatabaseType="Byte" )]
    [JoobClass("JadeBytes", "RootSchema")]
    public class JoobBytes : JoobObject
    {
        /// <summary>
        /// MetaModel definition for the type.  Allows convenient access to type and metamodel aspects without repeated casting.
        /// </summary>
        private static JoobBytesMetadata _metaModel;

        /// <summary>
        /// Runs once per closed type before first use, so every instance shares one metadata lookup
        /// instead of querying the database per construction.
        /// </summary>
        static JoobBytes()
        {
            // The null connection lets the cache supply its default; the default constructor reads
            // _metaModel.metaClass, so this must succeed before any JoobBytes is built.
            _metaModel = MetadataCache<JoobBytesMetadata>.GetData( null );
        }

        /// <summary>
        /// Default constructor, creates a JoobBytes instance with normal lifetime persistence
        /// </summary>
        public JoobBytes()
            : base( ClassPersistence.Normal, typeof( JoobBytes ), _metaModel.metaClass )
        {
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lifetime">Lifetime persistence</param>
        public JoobBytes( ClassPersistence lifetime )
            : base( lifetime, typeof( JoobBytes ), (ClassMetadata)null )
        {
        }

        /// <summary>
        /// Constructor for specified lifetime and type info
        /// </summary>
        /// <param name="lifetime">Lifetime persistence</param>
        /// <param name="type">The type</param>
        /// <param name="metaClass">The meta class</param>
        protected JoobBytes( ClassPersistence lifetime, Type type, ClassMetadata metaClass )
            : base( lifetime, type, metaClass )
        {
        }

        /////////////////////
        // Jade Developer's Reference Implementation
        // Defines access to the Jade object as defined in the Jade documentation
        /////////////////////

        #region JADE API

        /// <summary>
        /// Add <paramref name="value"/> to the end of the JoobBytes collection.
        /// </summary>
        /// <param name="value">The value to be added to the collection.</param>
        [System.Security.SecuritySafeCritical] // Auto-generated
        public void Add( byte value )
        {
            // Each parameter wrapper is disposable and is disposed right after the message
            // returns, so it must not be kept or reused after the call.
            using ( JadeParamByte jvalue = new JadeParamByte( value ) )
            {
                SendMsgVoid( "add", new JadeParam[] { jvalue } );
            }
        }

        /// <summary>
        /// Allocates a Jade byte object in the backing store.
        /// </summary>
        /// <param name="length">The length of the Jade byte object.</param>
        [System.Security.SecuritySafeCritical] // Auto-generated
        public void Allocate( long length )
        {
            using ( JadeParamInteger64 jlength = new JadeParamInteger64( length ) )
            {
                SendMsgVoid( "allocate", new JadeParam[] { jlength } );
            }
        }

        /// <summary>
        /// Append data to the end of <paramref name="this"/>
        /// </summary>
        /// <param name="data">The data to append to <paramref name="this"/></param>
        [System.Security.SecuritySafeCritical] // Auto-generated
        public void Add( byte[] data )
        {
            // This overload sends "appendData" with the whole array, unlike Add(byte), which sends
            // "add" with one byte.
            using ( JadeParamJadeBinary jdata = new JadeParamJadeBinary( data ) )
            {
                SendMsgVoid( "appendData", new JadeParam[] { jdata } );
            }
        }

        /// <summary>
        /// The indexer for getting and setting values at a particular location in <paramref name="this"/>
        /// </summary>
        /// <param name="index">The index of the element to retrieve</param>
        /// <returns>The value of the byte at the specified <paramref name="index"/> location in <paramref name="this"/></returns>
        public byte this[ long index ]
        {
            [System.Security.SecuritySafeCritical] // Auto-generated
            get
            {
                // C# callers use zero-based indexes while the remote "at" message is one-based, so
                // index 0 is sent as 1 and index 9 as 10.
                using ( JadeParamInteger64 jindex = new JadeParamInteger64( index + 1 ) )
                {
                    return SendMsgByte( "at", new JadeParam[] { jindex } );
                }
            }
            [System.Security.SecuritySafeCritical] // Auto-generated
            set
            {
                // Same zero-to-one-based shift as the getter; dropping the +1 would write one byte
                // past the intended slot.
                using ( JadeParamInteger64 jindex = new JadeParamInteger64( index + 1 ) )
                {
                    // The index parameter is created first and disposed last, so both stay alive
                    // until atPut has been sent.
                    using ( JadeParamByte jvalue = new JadeParamByte( value ) )
                    {
                        SendMsgVoid( "atPut", new JadeParam[] { jindex, jvalue } );
                    }
                }
            }
        }

        /// <summary>
        /// Clears <paramref name="this"/> of all data
        /// </summary>
        public void Clear()
        {
            SendMsgVoid( "clear" );
        }

        /// <summary>
        /// Extracts the bytes of <paramref name="this"/> to the external file specified
        /// </summary>
        /// <param name="fileName">the name of the file to extract to</param>
        /// <param name="allowReplace">Whether to overwrite an existing file</param>
        [System.Security.SecuritySafeCritical] // Auto-generated
        public void ExtractToFile( string fileName, Boolean allowReplace )
        {
            using ( JadeParamString jfileName = new JadeParamString( fileName ) )
            {
            using ( JadeParamBoolean jallowReplace = new JadeParamBoolean( allowReplace ) )
            {
                SendMsgVoid( "extractToFile", new JadeParam[] { jfileName, jallowReplace } );
            }
            }
        }

        /// <summary>
        /// Gets the first character of <paramref name="this"/>
        /// </summary>
        /// <returns>The first character of <paramref name="this"/></returns>
        public short First()
        {
            // The remote byte is widened to short on return; callers get 0 to 255 rather than a
            // byte.
            return SendMsgByte( "first" );
        }

        /// <summary>
        /// Gets the content of <paramref name="this"/>
        /// </summary>
        /// <returns><paramref name="this"/> content.</returns>
        public byte[] GetValue()
        {
            return SendMsgBinary( "getContent" );
        }

        /// <summary>
        /// Gets part of <b>this</b> (the byte(s) after the <paramref name="offset"/> for a length of <paramref name="length"/>) or <b>null</b>  if the <paramref name="length"/> is negative.
        /// </summary>
        /// <param name="offset">The offset where the data of interest starts.</param>
        /// <param name="length">The amount of data to be retrieved.</param>
        /// <returns>The bytes between <paramref name="offset"/> and <paramref name="offset"/> + <paramref name="length"/>.</returns>
        [System.Security.SecuritySafeCritical] // Auto-generated
        public byte[] GetData( long offset, int length )
        {
            // Offset is zero-based here and shifted for the remote call: GetData(0, 4) asks for
            // the first four bytes starting at remote position 1.
            using ( JadeParamInteger64 joffset = new JadeParamInteger64( offset + 1 ) )
            {
            // Length is a 32-bit int while offset is 64-bit, so one call returns at most
            // int.MaxValue bytes even from a larger object.
            using ( JadeParamInteger jlength = new JadeParamInteger( length ) )
            {
                // The summary says a negative length yields null; that result comes from the
                // remote side, since no check is made here.
                return SendMsgBinary( "getData", new JadeParam[] { joffset, jlength } );
            }
            }
        }

        /// <summary>
        /// Gets the file path (for files dedicated, disk stores, client-provided (off-thread) or off-thread temporary files. Empty in other cases)
        /// </summary>
        /// <returns>The FilePath</returns>
        public String GetFilePath()
        {
            // Sends "getFileTitle" even though the member is named for a path.
            return SendMsgString( "getFileTitle" );
        }

        /// <summary>
        /// Gets the length of <paramref name="this"/>
        /// </summary>
        /// <value>
        /// The length of the JoobBytes object.
        /// </value>
        public long Length
        {
            get
            {
                // Each read makes a round trip to the database; cache the value in loops rather
                // than reading Length per iteration.
                return SendMsgInteger64( "getLength" );
            }
        }

        /// <summary>
        /// Gets the number of segments of the backing store that <paramref name="this"/> occupies (dedicated files only).
        /// </summary>
        /// <returns>The segment count.</returns>
        public int GetSegmentCount()
        {
            return SendMsgInteger( "getSegmentCount" );
        }

        /// <summary>
        /// Gets the defined segment size
        /// </summary>
        /// <returns>The segment size in bytes</returns>
        public int GetSegmentSize()
        {
            return SendMsgInteger( "getSegmentSize" );
        }

        /// <summary>
        /// Extends <paramref name="this"/> by <paramref name="length"/>.
        /// </summary>
        /// <param name="length">The length to grow <paramref name="this"/> by.</param>
        [System.Security.SecuritySafeCritical] // Auto-generated
        public void Grow( long length )
        {
            using ( JadeParamInteger64 jlength = new JadeParamInteger64( length ) )
            {
                SendMsgVoid( "grow", new JadeParam[] { jlength } );
            }
        }

        /// <summary>
        /// Returns whether <paramref name="this"/> is empty (<b>true</b>) or not (<b>false</b>)
        /// </summary>
        /// <returns>Whether <paramref name="this"/> is <b>true</b> for empty, <b>false</b> for not empty</returns>
        public Boolean IsEmpty()
        {
            return SendMsgBoolean( "isEmpty" );
        }

        /// <summary>
        /// Returns whether <paramref name="this"/> is valid
        /// </summary>
        /// <returns>The valid.</returns>
        public Boolean IsValid()
        {
            return SendMsgBoolean( "isValid" );
        }

        /// <summary>
        /// Gets the last character of <paramref name="this"/>
        /// </summary>
        /// <returns>The last character of <paramref name="this"/></returns>
        public short Last()
        {
            // Widened to short, as in First.
            return SendMsgByte( "last" );
        }

        /// <summary>
        /// Loads <paramref name="this"/> from a bytes file (on the JADE Internet File Server).
        /// </summary>
        /// <param name="fileName">The file path of the file to load from</param>
        [System.Security.SecuritySafeCritical] // Auto-generated
        public void LoadFromFile( String fileName )
        {
            using ( JadeParamString jfileName = new JadeParamString( fileName ) )
            {
                SendMsgVoid( "loadFromFile", new JadeParam[] { jfileName } );
            }
        }

        /// <summary>
        /// Deletes all elements of the collection.
        /// </summary>
        public void Purge()
        {
            SendMsgVoid( "purge" );
        }

        /// <summary>
        /// Uses the cache to speed up access to the <paramref name="this"/> (dedicated file only)
        /// </summary>
        /// <param name="value">Whether to use the cache or not</param>
        [System.Security.SecuritySafeCritical] // Auto-generated
        public void UseCache( Boolean value )
        {
            using ( JadeParamBoolean jvalue = new JadeParamBoolean( value ) )
            {
                SendMsgVoid( "setCaching", new JadeParam[] { jvalue } );
            }
        }

        /// <summary>
        /// Puts data into <paramref name="this"/> at the specified <paramref name="offset"/>
        /// </summary>
        /// <param name="offset">The position in <paramref name="this"/> at which to place the <paramref name="data"/></param>
        /// <param name="data">The data to place</param>
        [System.Security.SecuritySafeCritical] // Auto-generated
        public void SetValue( long offset, byte[] data )
        {
            // Same zero-based to one-based shift as GetData: SetValue(0, data) writes starting at
            // the first byte.
            using ( JadeParamInteger64 joffset = new JadeParamInteger64( offset + 1 ) )
            {
            using ( JadeParamJadeBinary jdata = new JadeParamJadeBinary( data ) )
            {
                SendMsgVoid( "putData", new JadeParam[] { joffset, jdata } );
            }
            }
        }

        /// <summary>
        /// Sets the backing store for <paramref name="this"/> to be the same as the content of the specified binary.
        /// </summary>
        /// <param name="data">The value to set as <paramref name="this"/> content</param>
        [System.Security.SecuritySafeCritical] // Auto-generated
        public void SetValue( byte[] data )
        {
            // Replaces the whole content, whereas the two-argument overload writes at an offset.
            using ( JadeParamJadeBinary jdata = new JadeParamJadeBinary( data ) )
            {
                SendMsgVoid( "setContent", new JadeParam[] { jdata } );
            }
        }

        /// <summary>
        /// Sets the expected length.
        /// </summary>
        /// <param name="length">The expected length.</param>
        [System.Security.SecuritySafeCritical] // Auto-generated
        public void SetExpectedLength( long length )
        {
            using ( JadeParamInteger64 jlength = new JadeParamInteger64( length ) )
            {
                SendMsgVoid( "setExpectedLength", new JadeParam[] { jlength } );
            }
        }

        /// <summary>
        /// Gets or sets whether the JoobBytes object is a single file (dedicated file)
        /// </summary>
        /// <value>
        /// <c>true</c> if dedicated file; otherwise, <c>false</c>.
        /// </value>
        public Boolean DedicatedFile
        {
            get
            {
                // Property reads go through the cached metadata; DedicatedFile maps to the remote
                // "singleFile" property bound in JoobBytesMetadata.
                return GetPropertyBoolean( _metaModel.metaClass, _metaModel.dedicatedFile );
            }
            set
            {
                SetPropertyBoolean( _metaModel.metaClass, _metaModel.dedicatedFile, value );
            }
        }

        /// <summary>
        /// Gets or sets whether the JoobBytes object is read-only
        /// </summary>
        /// <value>
        /// <c>true</c> if the object is read-only; otherwise, <c>false</c>.
        /// </value>
        public Boolean ReadOnly
        {
            get
            {
                return GetPropertyBoolean( _metaModel.metaClass, _metaModel.readOnly );
            }
            set
            {
                SetPropertyBoolean( _metaModel.metaClass, _metaModel.readOnly, value );
            }
        }

        /// <summary>
        /// Truncate a byte field to the specified length.
        /// </summary>
        /// <param name="newLength">The new length.</param>
        [System.Security.SecuritySafeCritical] // Auto-generated
        public void Truncate( long newLength )
        {
            using ( JadeParamInteger64 jnewLength = new JadeParamInteger64( newLength ) )
            {
                SendMsgVoid( "truncate", new JadeParam[] { jnewLength } );
            }
        }
    #endregion
    }
}
