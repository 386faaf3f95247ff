namespace SelroVel.Joob.Management
{
  using System;
  using System.Linq;
  using System.Runtime.Serialization;
  using System.ComponentModel.DataAnnotations;
  using SelroVel.Joob.Client;
  using SelroVel.Joob.Metadata;
  using SelroVel.Joob.Interop;

  /// <summary>
  /// This class provides access to audit journal data. If auditing is used on a database, all updates are recorded in the audit journal files. Use this class to open individual files and retrieve details of individual records.
  /// <para>Typically in an Audit application, an Event Handler would evaluate the end of a logical unit of work. On detecting the unit of work, the Audit application could use AuditAccess (<code>JadeAuditAccess</code>) and Transaction (<code>JadeTransaction</code>) to evaluate updates and other activity that occurred as a single unit.</para>
  /// <para>JadeAuditAccess records access to audit journal data.</para>
  /// </summary>
  [JomlType(JomlTypeKind.Class, "JadeAuditAccess", typeof(AuditAccess))]
  [JoobClass("JadeAuditAccess", "RootSchema")]
  [DataContract(IsReference=true)]
  [MetadataType(typeof(AuditAccess_Metadata))]
  public class AuditAccess : JoobObject
  {
    /// <summary>
    /// This is loaded once per AppDomain by the static constructor. Every property and method below
    /// reads its metadata handles from here.
    /// </summary>
    static private AuditAccess_Metadata _metaModel;
    
    /// <summary>
    /// This runs before the first constructor call, because the public constructor passes
    /// _metaModel.metaClass to the base class.
    /// </summary>
    static AuditAccess()
    {
      // The metadata is fetched without a connection, so the handles are resolved before any
      // instance exists. The instance constructors depend on metaClass already being set.
      _metaModel = MetadataCache<AuditAccess_Metadata>.GetData((IJoobConnection)null);
    }

    /// <summary>
    /// This constructor indicates to the Jade object manager that particular resources (external to the database) are required, rather than the database being opened. The resources provide access to journal data for the database of the record returned by the Event Handler or <code>GetArgument</code>.
    /// <para>Use the constructor for either Event Handler access methods or run-time execution parameters; do not use it for standard monitoring requirements.</para>
    /// <para>The lifetime parameter of the constructor must be <code>ClassPersistence.Transient</code>.</para>
    /// <para>If more than one audit journal was open at the time the Event Handler was invoked, the first journal opened is the current database. For example, a rollback operation performed in an Event Handler will record DELETE operations in the current audit journal. All available audit journals are open and accessible with the <code>GetNextJournal</code> and other methods.</para>
    /// </summary>
    /// <param name="lifetime">Must be <code>ClassPersistence.Transient</code>.</param>
    public AuditAccess(ClassPersistence lifetime) :
      base(lifetime, typeof(AuditAccess), _metaModel.metaClass)
    {
    }

    /// <summary>
    /// Called by code generated based on a JOML document.
    /// </summary>
    /// <param name="lifetime">Persistence of the object.</param>
    /// <param name="type">Type of the object, for instance <code>typeof(JadeModel)</code>.</param>
    /// <param name="metaClass">Metadata model of the object's class.</param>
    protected AuditAccess(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass)
    {
    }

    #region Properties

    /// <summary>
    /// When set, this governs whether a description file is used automatically. LoadDescription
    /// acts independently of it.
    /// </summary>
    public Boolean AutoDescription
    {
      get
      {
        // Every property reads through the base object using the cached metadata handles rather
        // than fields on this class.
        return base.GetPropertyBoolean(_metaModel.metaClass, _metaModel.autoDescriptionMeta);
      }
      set
      {
        base.SetPropertyBoolean(_metaModel.metaClass, _metaModel.autoDescriptionMeta, value);
      }
    }

    /// <summary>
    /// This read-only property contains the class number of the current record. Use <code>CurrentClassNumber</code> in conjunction with <code>CurrentOid</code> when accessing <code>JadeObject</code> attributes and generating image information.
    /// </summary>
    public Int32 CurrentClassNumber
    {
      get
      {
        return base.GetPropertyInt32(_metaModel.metaClass, _metaModel.currentClassNumberMeta);
      }
    }

    /// <summary>
    /// This read-only property contains the object type of the current record.
    /// </summary>
    public SelroVel.Joob.Management.AuditAccessObjectType CurrentObjectType
    {
      get
      {
        // The stored integer is cast to the enum without checking, so values the enum does not
        // name pass through.
        return (SelroVel.Joob.Management.AuditAccessObjectType)base.GetPropertyInt32(_metaModel.metaClass, _metaModel.currentObjectTypeMeta);
      }
    }

    /// <summary>
    /// This read-only property contains the identifier of the <code>JadeObject</code> in the current record returned by the <code>GetNextRecord</code> method or <code>DataChanged</code> Event Handler. Use <code>CurrentOid</code> in conjunction with <code>CurrentClassNumber</code> when accessing <code>JadeObject</code> attributes and generating image information.
    /// </summary>
    public String CurrentOid
    {
      get
      {
        return base.GetPropertyString(_metaModel.metaClass, _metaModel.currentOidMeta);
      }
    }

    /// <summary>
    /// This read-only property contains the record type of the current record. It is set to one of:
    /// <para><code>DB_START</code> - Start of database.</para>
    /// <para><code>DB_INITIAL</code> - Start of database, for database startup information.</para>
    /// <para><code>DB_COMMIT</code> - Record inserted with a commit or checkpoint operation.</para>
    /// <para><code>DB_ABORT</code> - Record inserted with an abort operation.</para>
    /// <para><code>DB_INSERT</code> - Record inserted into a collection.</para>
    /// <para><code>DB_UPDATE</code> - Property of object updated.</para>
    /// <para><code>DB_DELETE</code> - Record deleted from a collection.</para>
    /// </summary>
    public SelroVel.Joob.Management.AuditAccessRecordType CurrentRecordType
    {
      get
      {
        // The same unchecked cast to the record type enum applies here.
        return (SelroVel.Joob.Management.AuditAccessRecordType)base.GetPropertyInt32(_metaModel.metaClass, _metaModel.currentRecordTypeMeta);
      }
    }

    /// <summary>
    /// This is read only. It reports the name of the description file in use.
    /// </summary>
    public String DescriptionFilename
    {
      get
      {
        return base.GetPropertyString(_metaModel.metaClass, _metaModel.descriptionFilenameMeta);
      }
    }

    /// <summary>
    /// This is the directory used for description files. It can be set before loading or generating
    /// a description.
    /// </summary>
    public String DescriptionPath
    {
      get
      {
        return base.GetPropertyString(_metaModel.metaClass, _metaModel.descriptionPathMeta);
      }
      set
      {
        base.SetPropertyString(_metaModel.metaClass, _metaModel.descriptionPathMeta, value);
      }
    }

    /// <summary>
    /// This is the timestamp associated with the description file.
    /// </summary>
    public DateTime DescriptionTimestamp
    {
      get
      {
        return base.GetPropertyTimestamp(_metaModel.metaClass, _metaModel.descriptionTSMeta);
      }
    }

    #endregion // Properties


    #region Methods

    /// <summary>
    /// This operation clears the filters registered.
    /// <para>Retrieving information from an audit journal can be time-consuming work. On a loaded system even searching for a specific class will consume considerable resources. For this reason, the AuditAccess object provides a filter facility that enables the object to retrieve only the relevant records in the first place. This facilitates faster processing and minimizes resources taken.</para>
    /// </summary>
    public void ClearRegisteredFilters()
    {
      // A null return slot is passed because the journal method returns nothing.
      base.SendMsg(_metaModel.clearRegisteredFiltersMeta, null);
    }

    /// <summary>
    /// This operation generates the initial description file.
    /// <para>This method overrides a subset of the class attributes used to produce user-friendly text in audit reports.</para>
    /// <para><code>GenerateDescription</code> retrieves additional details (things like the physical file names represented by directory objects) to write to the descriptions file. These additional details are then used in reports and displays produced by the audit viewer applications.</para>
    /// </summary>
    public DateTime GenerateDescription()
    {
      // The timestamp parameter is output only. The value is read inside the using block, before
      // the parameter is disposed.
      using (JadeParamTimestamp timestamp = new JadeParamTimestamp(Usage.Output))
      {
        base.SendMsg(_metaModel.generateDescriptionMeta, timestamp);
        // The value must be read before leaving the using block, because disposal ends the
        // parameter's life.
        return timestamp.Value;
      }
    }

    /// <summary>
    /// This operation returns the after image of the <code>UpdateType</code> record.
    /// </summary>
    public Byte[] GetAfterImage()
    {
      // Output binary buffer. The journal fills it with the after image of the current record.
      using (JadeParamJadeBinary buffer = new JadeParamJadeBinary(Usage.Output))
      {
        base.SendMsg(_metaModel.getAfterImageMeta, buffer);
        // The byte array is taken before the buffer is disposed at the end of the using block.
        return buffer.Value;
      }
    }

    /// <summary>
    /// This operation retrieves the named <code>UpdateType</code> record attribute from the after image record.
    /// <para>If the attributes are not stored in the journal, the database or class attributes of the <code>JadeClass</code> object are used.</para>
    /// <para>The journal attribute is usually longer than 255 characters, so the JDB interface may not map it correctly since it uses the smaller of the two sizes (255 and the journal attribute size). The solution is to create a <code>JadeAuditAccess</code> attribute in the schema sufficiently long to hold the journal attribute value. You can also use the <code>GetChangedPropertyNames</code> method to return the property using a <code>JadeString</code> (or another appropriate class) parameter.</para>
    /// </summary>
    /// <param name="name">The name of the <code>UpdateType</code> record attribute.</param>
    /// <returns>The Any variable contains the named attribute from the after image of the record. If the attribute is not changed, null is returned.</returns>
    public Object GetAfterPropertyValue(String name)
    {
      // The result is an Any output parameter, so the returned Object's runtime type depends on
      // the property's type in the journal.
      using (JadeParamAny any = new JadeParamAny(Usage.Output))
      {
        // The name goes in as a JadeParamString, while most other name arguments in this class use
        // JadeParamJadeString.
        using (JadeParamString str = new JadeParamString(name))
        {
          base.SendMsg(_metaModel.getAfterPropertyValueMeta, any, str);
          // Per the summary, this is null when the named property was not changed in the current
          // record.
          return any.Value;
        }
      }
    }

    /// <summary>
    /// This operation retrieves the before image of the <code>UpdateType</code> record.
    /// </summary>
    public Byte[] GetBeforeImage()
    {
      // This mirrors GetAfterImage, but for the before image of the current record.
      using (JadeParamJadeBinary buffer = new JadeParamJadeBinary(Usage.Output))
      {
        base.SendMsg(_metaModel.getBeforeImageMeta, buffer);
        return buffer.Value;
      }
    }

    /// <summary>
    /// This operation retrieves the named <code>UpdateType</code> record attribute from the before image record.
    /// <para>If the attributes are not stored in the journal, the database or class attributes of the <code>JadeClass</code> class object are used.</para>
    /// <para>The journal attribute is usually longer than 255 characters, so the JDB interface may not map it correctly since it uses the smaller of the two sizes (255 and the journal attribute size). The solution is to create a <code>JadeAuditAccess</code> attribute in the schema sufficiently long to hold the journal attribute value.</para>
    /// </summary>
    /// <param name="name">The name of the <code>UpdateType</code> record attribute.</param>
    /// <returns>The Any variable contains the named attribute from the before image of the record. If the attribute is not changed, null is returned.</returns>
    public Object GetBeforePropertyValue(String name)
    {
      using (JadeParamAny any = new JadeParamAny(Usage.Output))
      {
        using (JadeParamString str = new JadeParamString(name))
        {
          base.SendMsg(_metaModel.getBeforePropertyValueMeta, any, str);
          // Per the summary, this is null when the named property was not changed in the current
          // record.
          return any.Value;
        }
      }
    }

    /// <summary>
    /// This operation retrieves the information for a <code>JadeBlob</code> object for the current edition of a <code>JadeBlob</code> object. The properties are accessed as a collection of bytes and the image length includes all descriptions of metadata and metaminor records as well as the event blob itself.
    /// </summary>
    public Boolean GetBlobProperty(String oid, out Int32 parentClass, out String parentOid, out String name, out Int32 type)
    {
      // The Boolean return is an output parameter, so it comes first in the SendMsg argument list,
      // before the inputs.
      using (JadeParamBoolean rv = new JadeParamBoolean(Usage.Output))
      {
        using (JadeParamJadeString jadeOid = new JadeParamJadeString(oid))
        {
          using (JadeParamInteger jadeParentClass = new JadeParamInteger(Usage.Output))
          {
            using (JadeParamJadeString jadeParentOid = new JadeParamJadeString(Usage.Output))
            {
              using (JadeParamJadeString jadeName = new JadeParamJadeString(Usage.Output))
              {
                using (JadeParamInteger jadeType = new JadeParamInteger(Usage.Output))
                {
                  // The argument order is return value, oid, and then the four outputs. It must
                  // match the order the journal method declares.
                  base.SendMsg(_metaModel.getBlobPropertyMeta, rv, jadeOid, jadeParentClass, jadeParentOid, jadeName, jadeType);
                  parentClass = jadeParentClass.Value;
                  parentOid = jadeParentOid.Value;
                  name = jadeName.Value;
                  type = jadeType.Value;
                  // The out values are assigned on every path once SendMsg returns, even when the
                  // result is false.
                  return rv.Value;
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// This operation retrieves the information for a <code>JadeBlob</code> object for the current edition of a <code>JadeBlob</code> object. The event blob is written according to pre-defined structures; the length includes all these structures as well as the event blob itself. The obsolete edition of the event blob is written according to pre-defined structures; again, the length includes all these structures as well as the event blob itself.
    /// </summary>
    public Boolean GetBlobValue(out Int32 beforeImageLength, out Byte[] beforeImage, out Int32 afterImageLength, out Byte[] afterImage, out Boolean earlier)
    {
      using (JadeParamBoolean rv = new JadeParamBoolean(Usage.Output))
      {
        using (JadeParamInteger jadeBeforeImageLength = new JadeParamInteger(Usage.Output))
        {
          using (JadeParamJadeBinary jadeBeforeImage = new JadeParamJadeBinary(Usage.Output))
          {
            using (JadeParamInteger jadeAfterImageLength = new JadeParamInteger(Usage.Output))
            {
              using (JadeParamJadeBinary jadeAfterImage = new JadeParamJadeBinary(Usage.Output))
              {
                using (JadeParamBoolean jadeEarlier = new JadeParamBoolean(Usage.Output))
                {
                  // The lengths are reported separately from the byte arrays. Per the summary,
                  // each length covers the surrounding structures as well as the blob itself.
                  base.SendMsg(_metaModel.getBlobValueMeta, rv, jadeBeforeImageLength, jadeBeforeImage, jadeAfterImageLength, jadeAfterImage, jadeEarlier);
                  beforeImageLength = jadeBeforeImageLength.Value;
                  beforeImage = jadeBeforeImage.Value;
                  afterImageLength = jadeAfterImageLength.Value;
                  afterImage = jadeAfterImage.Value;
                  // The earlier flag comes from the journal as is. This wrapper does not interpret
                  // it.
                  earlier = jadeEarlier.Value;
                  return rv.Value;
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// This operation returns the user data (user name and user index) of the change and of the user who made it.
    /// </summary>
    public void GetChangeUserData(out String userName, out Int32 index, out String byUserName, out Int32 byIndex)
    {
      using (JadeParamJadeString jadeUserName = new JadeParamJadeString(Usage.Output))
      {
        using (JadeParamInteger jadeIndex = new JadeParamInteger(Usage.Output))
        {
          using (JadeParamJadeString jadeByUserName = new JadeParamJadeString(Usage.Output))
          {
            using (JadeParamInteger jadeByIndex = new JadeParamInteger(Usage.Output))
            {
              // A null return slot is passed because the journal method returns nothing. The four
              // outputs still follow in their declared order.
              base.SendMsg(_metaModel.getChangeUserDataMeta, null, jadeUserName, jadeIndex, jadeByUserName, jadeByIndex);
              userName = jadeUserName.Value;
              index = jadeIndex.Value;
              byUserName = jadeByUserName.Value;
              byIndex = jadeByIndex.Value;
              return;
            }
          }
        }
      }
    }

    /// <summary>
    /// This operation returns a collection of the names of the updated properties for an <code>UpdateType</code> type of audit record.
    /// </summary>
    public Boolean GetChangedPropertyNames(StringArray names)
    {
      using (JadeParamBoolean rv = new JadeParamBoolean(Usage.Output))
      {
        // The caller's StringArray is passed by reference as an object parameter. The journal
        // fills that same collection, so the caller must create it before the call.
        using (JadeParamJadeObject jadeNames = new JadeParamJadeObject((IJoobObject)names))
        {
          // The collection is filled in place, and the Boolean only reports whether the call
          // succeeded.
          base.SendMsg(_metaModel.getChangedPropertyNamesMeta, rv, jadeNames);
          return rv.Value;
        }
      }
    }

    /// <summary>
    /// This operation retrieves the name of the class based on the specified class number.
    /// </summary>
    /// <param name="classNumber">Number of the class (<code>JadeClass</code>). The class may have been deleted after the audit record was recorded.</param>
    public String GetClassName(Int32 classNumber)
    {
      using (JadeParamJadeString className = new JadeParamJadeString(Usage.Output))
      {
        // The class number may belong to a class that was deleted after the record was written.
        // The name comes from the journal's metadata, not the live schema.
        using (JadeParamInteger jadeClassNumber = new JadeParamInteger(classNumber))
        {
          base.SendMsg(_metaModel.getClassNameMeta, className, jadeClassNumber);
          return className.Value;
        }
      }
    }

    /// <summary>
    /// This operation retrieves the class number based on the specified schema and class name.
    /// </summary>
    /// <param name="schemaName">Name of the schema in which the design class is defined.</param>
    /// <param name="className">Name of the class (<code>JadeClass</code>). The class may have been deleted after the audit record was recorded.</param>
    /// <returns>Number of the class (<code>JadeClass</code>). This is the persistent class number in effect when the audit record was created.</returns>
    public Int32 GetClassNumber(String schemaName, String className)
    {
      using (JadeParamInteger classNumber = new JadeParamInteger(Usage.Output))
      {
        using (JadeParamJadeString jadeSchemaName = new JadeParamJadeString(schemaName))
        {
          using (JadeParamJadeString jadeClassName = new JadeParamJadeString(className))
          {
            // The return slot comes first, then the schema and class names. The number is the one
            // in effect when the record was written.
            base.SendMsg(_metaModel.getClassNumberMeta, classNumber, jadeSchemaName, jadeClassName);
            return classNumber.Value;
          }
        }
      }
    }

    /// <summary>
    /// This reports the type, length, precision, scale and reference class of a named property of a
    /// given class number. The outs are assigned whatever the result.
    /// </summary>
    public Boolean GetClassProperty(Int32 classNumber, String name, out Int32 type, out Int32 length, out Int32 precision, out Int32 scale, out Int32 refClass)
    {
      using (JadeParamBoolean rv = new JadeParamBoolean(Usage.Output))
      {
        using (JadeParamInteger jadeClassNumber = new JadeParamInteger(classNumber))
        {
          using (JadeParamJadeString jadeName = new JadeParamJadeString(name))
          {
            using (JadeParamInteger jadeType = new JadeParamInteger(Usage.Output))
            {
              using (JadeParamInteger jadeLength = new JadeParamInteger(Usage.Output))
              {
                using (JadeParamInteger jadePrecision = new JadeParamInteger(Usage.Output))
                {
                  using (JadeParamInteger jadeScale = new JadeParamInteger(Usage.Output))
                  {
                    using (JadeParamInteger jadeRefClass = new JadeParamInteger(Usage.Output))
                    {
                      // The return slot is followed by two inputs and then five outputs.
                      // Reordering them would swap which out receives which value.
                      base.SendMsg(_metaModel.getClassPropertyMeta, rv, jadeClassNumber, jadeName, jadeType, jadeLength, jadePrecision, jadeScale, jadeRefClass);
                      type = jadeType.Value;
                      length = jadeLength.Value;
                      precision = jadePrecision.Value;
                      scale = jadeScale.Value;
                      refClass = jadeRefClass.Value;
                      return rv.Value;
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// This fills names with the property names of the given class number. The Boolean reports
    /// success.
    /// </summary>
    public Boolean GetClassPropertyNames(Int32 classNumber, StringArray names)
    {
      using (JadeParamBoolean rv = new JadeParamBoolean(Usage.Output))
      {
        using (JadeParamInteger jadeClassNumber = new JadeParamInteger(classNumber))
        {
          using (JadeParamJadeObject jadeNames = new JadeParamJadeObject((IJoobObject)names))
          {
            // As with GetChangedPropertyNames, names must be an existing collection that the
            // journal fills.
            base.SendMsg(_metaModel.getClassPropertyNamesMeta, rv, jadeClassNumber, jadeNames);
            return rv.Value;
          }
        }
      }
    }

    /// <summary>
    /// This opens the journal with the given number in directory and positions it at recordOffset.
    /// Per GetNextJournal's summary, this registers the journal when it is not the first available
    /// one.
    /// </summary>
    public Int32 GetJournal(String directory, Int32 journalNumber, ref UInt32 recordOffset)
    {
      // The Int32 result is passed back unchanged. This wrapper gives no meaning to it.
      using (JadeParamInteger rv = new JadeParamInteger(Usage.Output))
      {
        using (JadeParamJadeString dir = new JadeParamJadeString(directory))
        {
          using (JadeParamInteger jadeJournalNumber = new JadeParamInteger(journalNumber))
          {
            // The offset is passed in and read back, so the caller's ref value both sets where
            // reading starts and receives the position the journal reports.
            using (JadeParamInteger jadeRecordOffset = new JadeParamInteger((Int32)recordOffset, Usage.InputOutput))
            {
              base.SendMsg(_metaModel.getJournalMeta, rv, dir, jadeJournalNumber, jadeRecordOffset);
              // The offset travels to the journal as a signed Int32 and comes back in the same
              // form. In the default unchecked context the cast back to UInt32 restores the
              // original bit pattern, so an offset such as 3000000000 goes out as -1294967296 and
              // returns as 3000000000.
              recordOffset = (UInt32)jadeRecordOffset.Value;
              return rv.Value;
            }
          }
        }
      }
    }

    /// <summary>
    /// This returns the name of the journal currently open on this object.
    /// </summary>
    public String GetJournalName()
    {
      using (JadeParamJadeString name = new JadeParamJadeString(Usage.Output))
      {
        base.SendMsg(_metaModel.getJournalNameMeta, name);
        return name.Value;
      }
    }

    /// <summary>
    /// This returns the number of the journal currently open. The local parameter name does not
    /// reflect its content.
    /// </summary>
    public Int32 GetJournalNumber()
    {
      using (JadeParamInteger timestamp = new JadeParamInteger(Usage.Output))
      {
        base.SendMsg(_metaModel.getJournalNumberMeta, timestamp);
        return timestamp.Value;
      }
    }

    /// <summary>
    /// This returns the path of the journal currently open on this object.
    /// </summary>
    public String GetJournalPath()
    {
      using (JadeParamJadeString path = new JadeParamJadeString(Usage.Output))
      {
        base.SendMsg(_metaModel.getJournalPathMeta, path);
        return path.Value;
      }
    }

    /// <summary>
    /// This operation indicates the highest archived journal number of the current database at the time the Event Handler was invoked.
    /// <para>This operation should be called (after the journal has been registered with the <code>GetJournal</code> method if journal is not the first available journal) to find subsequent audit journals. It continues until the call returns the current journal number (the current active running journal) and the <code>Return</code> status is false.</para>
    /// <para>Only high-level criteria (<code>RegisterFilterTimeRange</code>, <code>RegisterFilterTimeRangeUTC</code>, <code>RegisterFilterCollection</code>, or <code>RegisterFilterClass</code>) set on the object on the first call are honored.</para>
    /// </summary>
    public Int32 GetNextJournal()
    {
      // Per the summary, callers loop on this until it returns the current active journal number.
      using (JadeParamInteger rv = new JadeParamInteger(Usage.Output))
      {
        base.SendMsg(_metaModel.getNextJournalMeta, rv);
        return rv.Value;
      }
    }

    /// <summary>
    /// This operation gets the next audit record for examination. Various properties can be returned from an operation (such as: record type, the object type, the offset of the current record in the journal, the timestamp, the Oid and the class number).
    /// <para>Based on the information returned by the <code>GetNextRecord</code> method, the caller should decide what sub method to use to retrieve other attributes of the audit record. For example, the <code>DataChanged</code> Event Handler passes a <code>JadeAuditAccess</code> (<code>AuditAccess</code>) as an argument, which is set to an audit journal record of type <code>DB_START</code>; a physical or logical start-of-file record.</para>
    /// <para>All <code>PROCESS_ABORT</code> records are returned in the order that the operations that caused them occurred. All <code>DB_COMMIT</code> records described in Record type, must be returned following all other records for a given transaction.</para>
    /// </summary>
    /// <param name="edition">The edition of the <code>JadeObject</code> and the class of the <code>JadeObject</code> after (edition + 1).</param>
    public Boolean GetNextRecord(out SelroVel.Joob.Management.AuditAccessRecordType type, out SelroVel.Joob.Management.AuditAccessObjectType objectType, out UInt32 recordOffset, out DateTime timestamp, out Decimal serialNumber, out Decimal transactionId, out String oid, out Int32 classNumber, out Int32 edition)
    {
      using (JadeParamBoolean rv = new JadeParamBoolean(Usage.Output))
      {
        using (JadeParamInteger jadeType = new JadeParamInteger(Usage.Output))
        {
          using (JadeParamInteger jadeObjectType = new JadeParamInteger(Usage.Output))
          {
            using (JadeParamInteger jadeRecordOffset = new JadeParamInteger(Usage.Output))
            {
              using (JadeParamTimestamp jadeTimestamp = new JadeParamTimestamp(Usage.Output))
              {
                using (JadeParamDecimal jadeSerialNumber = new JadeParamDecimal(Usage.Output))
                {
                  using (JadeParamDecimal jadeTransactionId = new JadeParamDecimal(Usage.Output))
                  {
                    using (JadeParamJadeString jadeOid = new JadeParamJadeString(Usage.Output))
                    {
                      using (JadeParamInteger jadeClassNumber = new JadeParamInteger(Usage.Output))
                      {
                        using (JadeParamInteger jadeEdition = new JadeParamInteger(Usage.Output))
                        {
                          // The order of the arguments must match the parameter order of the
                          // journal method. The out values are only meaningful after SendMsg
                          // returns, which is why they are all copied after the call.
                          base.SendMsg(_metaModel.getNextRecordMeta, rv, jadeType, jadeObjectType, jadeRecordOffset, jadeTimestamp, jadeSerialNumber, jadeTransactionId, jadeOid, jadeClassNumber, jadeEdition);
                          // The raw integers are cast straight to the enum types, so a code the
                          // enums do not name still comes through as an unnamed enum value.
                          type = (SelroVel.Joob.Management.AuditAccessRecordType)jadeType.Value;
                          objectType = (SelroVel.Joob.Management.AuditAccessObjectType)jadeObjectType.Value;
                          // The journal reports the offset as a signed Int32. The unchecked cast
                          // reinterprets its bits, so offsets past Int32.MaxValue come out as
                          // large unsigned values rather than negative ones.
                          recordOffset = (UInt32)jadeRecordOffset.Value;
                          timestamp = jadeTimestamp.Value;
                          serialNumber = jadeSerialNumber.Value;
                          transactionId = jadeTransactionId.Value;
                          oid = jadeOid.Value;
                          classNumber = jadeClassNumber.Value;
                          edition = jadeEdition.Value;
                          // When this is false, the out values hold whatever the journal left in
                          // the output parameters. Callers should not read them as a record.
                          return rv.Value;
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// This operation gets the next audit record for examination. Various properties can be returned from an operation (such as: record type, the object type, the offset of the current record in the journal, the timestamp, the Oid and the class number).
    /// <para>Based on the information returned by the <code>GetNextRecord</code> method, the caller should decide what sub method to use to retrieve other attributes of the audit record. For example, the <code>DataChanged</code> Event Handler passes a <code>JadeAuditAccess</code> (<code>AuditAccess</code>) as an argument, which is set to an audit journal record of type <code>DB_START</code>; a physical or logical start-of-file record.</para>
    /// <para>The outputUTCTimestamp and <code>UTCBias</code> properties of an instance of a class are used when reading the audit journal at a location that is in a different timezone to the host you are monitoring. Any standard audit application reading the journal on a host in the same timezone will obtain the timestamp in the native timezone from the method.</para>
    /// </summary>
    /// <param name="edition">The edition of the <code>JadeObject</code> and the class of the <code>JadeObject</code> after (edition + 1).</param>
    public Boolean GetNextRecordUTC(out SelroVel.Joob.Management.AuditAccessRecordType type, out SelroVel.Joob.Management.AuditAccessObjectType objectType, out UInt32 recordOffset, out DateTime utcTimestamp, out Int32 utcBias, out DateTime timestamp, out Decimal serialNumber, out Decimal transactionId, out String oid, out Int32 classNumber, out Int32 edition)
    {
      using (JadeParamBoolean rv = new JadeParamBoolean(Usage.Output))
      {
        using (JadeParamInteger jadeType = new JadeParamInteger(Usage.Output))
        {
          using (JadeParamInteger jadeObjectType = new JadeParamInteger(Usage.Output))
          {
            using (JadeParamInteger jadeRecordOffset = new JadeParamInteger(Usage.Output))
            {
              using (JadeParamTimestamp jadeUtcTimestamp = new JadeParamTimestamp(Usage.Output))
              {
                using (JadeParamInteger jadeUtcBias = new JadeParamInteger(Usage.Output))
                {
                  using (JadeParamTimestamp jadeTimestamp = new JadeParamTimestamp(Usage.Output))
                  {
                    using (JadeParamDecimal jadeSerialNumber = new JadeParamDecimal(Usage.Output))
                    {
                      using (JadeParamDecimal jadeTransactionId = new JadeParamDecimal(Usage.Output))
                      {
                        using (JadeParamJadeString jadeOid = new JadeParamJadeString(Usage.Output))
                        {
                          using (JadeParamInteger jadeClassNumber = new JadeParamInteger(Usage.Output))
                          {
                            using (JadeParamInteger jadeEdition = new JadeParamInteger(Usage.Output))
                            {
                              // The UTC timestamp and the bias come before the local timestamp
                              // here. This differs from GetNextRecord, so the argument order is
                              // not interchangeable between the two methods.
                              base.SendMsg(_metaModel.getNextRecordUTCMeta, rv, jadeType, jadeObjectType, jadeRecordOffset, jadeUtcTimestamp, jadeUtcBias, jadeTimestamp, jadeSerialNumber, jadeTransactionId, jadeOid, jadeClassNumber, jadeEdition);
                              type = (SelroVel.Joob.Management.AuditAccessRecordType)jadeType.Value;
                              objectType = (SelroVel.Joob.Management.AuditAccessObjectType)jadeObjectType.Value;
                              // This is the same signed-to-unsigned reinterpretation as in
                              // GetNextRecord, so both readers report offsets in the same form.
                              recordOffset = (UInt32)jadeRecordOffset.Value;
                              utcTimestamp = jadeUtcTimestamp.Value;
                              // The bias is in minutes, as GetUTCBias reports it. It lets a reader
                              // in another timezone relate utcTimestamp to the host's local
                              // timestamp.
                              utcBias = jadeUtcBias.Value;
                              timestamp = jadeTimestamp.Value;
                              serialNumber = jadeSerialNumber.Value;
                              transactionId = jadeTransactionId.Value;
                              oid = jadeOid.Value;
                              classNumber = jadeClassNumber.Value;
                              edition = jadeEdition.Value;
                              return rv.Value;
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// This operation retrieves the named <code>UpdateType</code> record attribute from the journal, if it exists, else from the database or class attributes.
    /// </summary>
    public Boolean GetProperty(String name, out Int32 type, out Int32 length, out Int32 precision, out Int32 scale, out Int32 refClass)
    {
      // This behaves like GetClassProperty for the current record. The journal's stored attributes
      // come first, then the database or class attributes.
      using (JadeParamBoolean rv = new JadeParamBoolean(Usage.Output))
      {
        using (JadeParamJadeString jadeName = new JadeParamJadeString(name))
        {
          using (JadeParamInteger jadeType = new JadeParamInteger(Usage.Output))
          {
            using (JadeParamInteger jadeLength = new JadeParamInteger(Usage.Output))
            {
              using (JadeParamInteger jadePrecision = new JadeParamInteger(Usage.Output))
              {
                using (JadeParamInteger jadeScale = new JadeParamInteger(Usage.Output))
                {
                  using (JadeParamInteger jadeRefClass = new JadeParamInteger(Usage.Output))
                  {
                    // The return slot comes first, then the name, then five outputs in declared
                    // order.
                    base.SendMsg(_metaModel.getPropertyMeta, rv, jadeName, jadeType, jadeLength, jadePrecision, jadeScale, jadeRefClass);
                    type = jadeType.Value;
                    length = jadeLength.Value;
                    precision = jadePrecision.Value;
                    scale = jadeScale.Value;
                    refClass = jadeRefClass.Value;
                    return rv.Value;
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// This operation gets the offset in minutes from UTC.
    /// </summary>
    public Int32 GetUTCBias()
    {
      using (JadeParamInteger rv = new JadeParamInteger(Usage.Output))
      {
        // The bias is in minutes from UTC.
        base.SendMsg(_metaModel.getUTCBiasMeta, rv);
        return rv.Value;
      }
    }

    /// <summary>
    /// This operation returns the current user data (user name and user index) set on the current object.
    /// </summary>
    public void GetUserData(out String userName, out Int32 index)
    {
      using (JadeParamJadeString jadeUserName = new JadeParamJadeString(Usage.Output))
      {
        using (JadeParamInteger jadeIndex = new JadeParamInteger(Usage.Output))
        {
          // A null return slot is passed. Only the two outputs carry data back.
          base.SendMsg(_metaModel.getUserDataMeta, null, jadeUserName, jadeIndex);
          userName = jadeUserName.Value;
          index = jadeIndex.Value;
          return;
        }
      }
    }

    /// <summary>
    /// This operation attempts to load a description file.
    /// <para><code>LoadDescription</code> attempts to load the description file independently of the AutoDescription property. If the description file does not exist then the journal is scanned and the file is built.</para>
    /// <para>Access to object attributes and their after images requires that the attributes of the class are defined. Typically the first place the database attributes are checked is in the audit record itself. The column position and type of database attributes can change during the lifetime of a database. Because older attributes can get inserted between a class's attributes (because of the schema evolution feature), the ordering and type information for an attribute is stored in the audit data (rather than rely on repeatedly opening the database during audit access).</para>
    /// </summary>
    public Boolean LoadDescription()
    {
      using (JadeParamBoolean rv = new JadeParamBoolean(Usage.Output))
      {
        // Per the summary, a missing description file makes the journal scan to build one, so this
        // call can be slow.
        base.SendMsg(_metaModel.loadDescriptionMeta, rv);
        return rv.Value;
      }
    }

    /// <summary>
    /// This operation attempts to load a description file.
    /// <para><code>LoadDescription</code> loads the description file and this could be Auto.aud. If the description file does not exist, the journal is scanned and the file built.</para>
    /// <para>Access to object attributes and their after images requires that the attributes of the class are defined. Typically the first place the database attributes are checked is in the audit record itself. The column position and type of database attributes can change during the lifetime of a database. Because older attributes can get inserted between a class's attributes (because of the schema evolution feature), the ordering and type information for an attribute is stored in the audit data (rather than rely on repeatedly opening the database during audit access).</para>
    /// </summary>
    /// <param name="fileName">The file name of the description file.</param>
    public Boolean LoadDescription(String fileName)
    {
      using (JadeParamBoolean rv = new JadeParamBoolean(Usage.Output))
      {
        // The file name is passed as a JadeParamString. When it does not exist, the journal is
        // scanned and the file built.
        using (JadeParamString jadeFileName = new JadeParamString(fileName))
        {
          base.SendMsg(_metaModel.loadDescriptionByNameMeta, rv, jadeFileName);
          return rv.Value;
        }
      }
    }

    /// <summary>
    /// This operation registers the Class Filter in which only the specified class and its descendants are interested.
    /// </summary>
    /// <param name="classNumber">The number of the class being registered for filtering.</param>
    public void RegisterFilterClass(Int32 classNumber)
    {
      using (JadeParamInteger jadeClassNumber = new JadeParamInteger(classNumber))
      {
        // The filter covers the class and its descendants. Per GetNextJournal's summary, only
        // filters set before the first journal call are honored.
        base.SendMsg(_metaModel.registerFilterClassMeta, null, jadeClassNumber);
      }
    }

    /// <summary>
    /// This operation registers the Class Filter using class name in which only the specified class and its descendants are interested.
    /// </summary>
    /// <param name="schemaName">The schema name in which the design class is being defined.</param>
    /// <param name="className">The class name being registered for filtering.</param>
    public Boolean RegisterFilterClassName(String schemaName, String className)
    {
      using (JadeParamBoolean rv = new JadeParamBoolean(Usage.Output))
      {
        using (JadeParamString jadeSchemaName = new JadeParamString(schemaName))
        {
          using (JadeParamString jadeClassName = new JadeParamString(className))
          {
            // This is the name-based form of RegisterFilterClass. The Boolean reports whether the
            // name resolved.
            base.SendMsg(_metaModel.registerFilterClassNameMeta, rv, jadeSchemaName, jadeClassName);
            return rv.Value;
          }
        }
      }
    }

    /// <summary>
    /// This operation registers the Collection Filter in which only the specified child collection and its descendants are interested. <code>RegisterFilterCollection</code> honors locking and applies to the current and following archived journals returned using <code>GetNextJournal</code>. Subsequent audit information is returned using the <code>GetNextRecord</code> method.
    /// <para>Recently added child objects (the first audit record for these child objects is a <code>DB_UPDSTART</code> record) are not returned to the caller by the object manager unless the class number of the <code>classNumber</code> parameter refers to the child object.</para>
    /// <para>If two properties reference a collection and one property is either a parent or a key for that collection, the processing is as follows:</para>
    /// <para>1. If the key property is for the child object in the collection, the records of the child object (and its properties) are returned.</para>
    /// <para>2. If the key property is for the parent, only the containment records (and not the child records) are returned.</para>
    /// </summary>
    /// <param name="classNumber">Number of the child class.</param>
    /// <param name="parentClassNumber">Number of the parent class.</param>
    public void RegisterFilterCollection(Int32 classNumber, Int32 parentClassNumber)
    {
      using (JadeParamInteger jadeClassNumber = new JadeParamInteger(classNumber))
      {
        using (JadeParamInteger jadeParentClassNumber = new JadeParamInteger(parentClassNumber))
        {
          // The child class number comes before the parent class number.
          base.SendMsg(_metaModel.registerFilterCollectionMeta, null, jadeClassNumber, jadeParentClassNumber);
          return;
        }
      }
    }

    /// <summary>
    /// This operation registers the Collection Filter using names in which only the specified child collection and its descendants are interested. <code>RegisterFilterCollectionName</code> honors locking and applies to the current and following archived journals returned using <code>GetNextJournal</code>. Subsequent audit information is returned using the <code>GetNextRecord</code> method.
    /// <para>Recently added child objects (the first audit record for these child objects is a <code>DB_UPDSTART</code> record) are not returned to the caller by the object manager unless the class referred to is the child object's class.</para>
    /// <para>If two properties reference a collection and one property is either a parent or a key for that collection, the processing is as follows:</para>
    /// <para>1. If the key property is for the child object in the collection, the records of the child object (and its properties) are returned.</para>
    /// <para>2. If the key property is for the parent, only the containment records (and not the child records) are returned.</para>
    /// </summary>
    /// <param name="schemaName">Name of the class schema in which the class is defined.</param>
    /// <param name="parentClassName">Name of the collection's parent class.</param>
    /// <param name="refPropertyName">Name of the property within the <code>parentClassName</code>, which will reference the child collection.</param>
    public Boolean RegisterFilterCollectionName(String schemaName, String parentClassName, String refPropertyName)
    {
      using (JadeParamBoolean rv = new JadeParamBoolean(Usage.Output))
      {
        using (JadeParamString jadeSchemaName = new JadeParamString(schemaName))
        {
          using (JadeParamString jadeParentClassName = new JadeParamString(parentClassName))
          {
            using (JadeParamString jadeRefPropertyName = new JadeParamString(refPropertyName))
            {
              // The result reports whether the schema, parent class and property names resolved.
              base.SendMsg(_metaModel.registerFilterCollectionNameMeta, rv, jadeSchemaName, jadeParentClassName, jadeRefPropertyName);
              return rv.Value;
            }
          }
        }
      }
    }

    /// <summary>
    /// This operation registers the Time Range Filter in which only records between the specified start and end times (inclusive) local time to the host being audited is requested.
    /// </summary>
    /// <param name="startTime">The start local time that filtering takes place.</param>
    /// <param name="endTime">The end local time that filtering stops.</param>
    public Int32 RegisterFilterTimeRange(DateTime startTime, DateTime endTime)
    {
      using (JadeParamInteger rv = new JadeParamInteger(Usage.Output))
      {
        using (JadeParamTimestamp jadeStartTime = new JadeParamTimestamp(startTime))
        {
          using (JadeParamTimestamp jadeEndTime = new JadeParamTimestamp(endTime))
          {
            // Both bounds are inclusive and are read as host-local times.
            base.SendMsg(_metaModel.registerFilterTimeRangeMeta, rv, jadeStartTime, jadeEndTime);
            return rv.Value;
          }
        }
      }
    }

    /// <summary>
    /// This operation registers the Time Range Filter in which only records between the specified start and end times (inclusive) in UTC time is requested.
    /// </summary>
    /// <param name="startTime">The start UTC time that filtering takes place.</param>
    /// <param name="endTime">The end UTC time that filtering stops.</param>
    public Int32 RegisterFilterTimeRangeUTC(DateTime startTime, DateTime endTime)
    {
      using (JadeParamInteger rv = new JadeParamInteger(Usage.Output))
      {
        using (JadeParamTimestamp jadeStartTime = new JadeParamTimestamp(startTime))
        {
          using (JadeParamTimestamp jadeEndTime = new JadeParamTimestamp(endTime))
          {
            // Both bounds are inclusive and are read as UTC. Use this form when the reader's
            // timezone differs from the host's.
            base.SendMsg(_metaModel.registerFilterTimeRangeUTCMeta, rv, jadeStartTime, jadeEndTime);
            return rv.Value;
          }
        }
      }
    }

    /// <summary>
    /// This operation sets the access mode of the records to be read.
    /// <para>The mode is used at the next <code>GetNextJournal</code> call, meaning that filters and the access mode set will be in force for the next journal accessed.</para>
    /// </summary>
    /// <param name="mode">The access mode, one of the <code>AuditAccessMode</code> values.</param>
    public void SetAccessMode(SelroVel.Joob.Management.AuditAccessMode mode)
    {
      using (JadeParamInteger modeP = new JadeParamInteger((Int32)mode))
      {
        // The mode takes effect at the next GetNextJournal call, not on the journal already open.
        base.SendMsg(_metaModel.setAccessModeMeta, null, modeP);
      }
    }

    /// <summary>
    /// This operation sets whether the registered filters exclude or include the matching records.
    /// </summary>
    /// <param name="exclude">True if records matching the registered filters are not retrieved.</param>
    public void SetFilterExcludes(Boolean exclude)
    {
      using (JadeParamBoolean jadeExclude = new JadeParamBoolean(exclude))
      {
        // The flag applies to every registered filter at once. It turns them from include into
        // exclude.
        base.SendMsg(_metaModel.setFilterExcludesMeta, null, jadeExclude);
      }
    }

    #endregion // Methods

  }
}
