using System;
using System.Collections.Generic;
using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob
{
  /// <summary>
  /// Marshalled straight from the native search buffer, so the offsets and the 48-byte size must
  /// match the native entry layout exactly; changing any of them shifts every entry read after the
  /// first.
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Explicit, Size = 48)]
  internal class GeometrySearchEntry
  {
    /// <summary>
    /// An 8-byte native pointer at offset 0 assumes a 64-bit process; the distance field at offset
    /// 8 would overlap it on a 32-bit layout.
    /// </summary>
    [FieldOffset(0)]
    public IntPtr _pGeometry;

    [FieldOffset(8)]
    public double _distance;

    /// <summary>
    /// Duplicate count is a 4-byte unsigned field at offset 16, leaving offset 20 for the first
    /// object id.
    /// </summary>
    [FieldOffset(16)]
    public uint _duplicateCount;

    /// <summary>
    /// The two ids sit 12 bytes apart (20 and 32), and the second ends before byte 48, so each id
    /// must fit in 12 bytes or it spills into the next field or entry.
    /// </summary>
    [FieldOffset(20)]
    public DskShortObjectId _mdo;

    [FieldOffset(32)]
    public DskShortObjectId _value;
  }

  /// <summary>
  /// Domain class JoobRTree
  /// </summary>
  [DataContract(IsReference = true)]
  [MetadataType(typeof(JoobRTreeMetadata))]
  [JomlType(JomlTypeKind.Class, "JoobRTree", typeof(JoobCollection<>), MembershipType = typeof(JoobObject))]
  public abstract class JoobRTree<TMdo, TValue> : JoobCollection<TValue>
      where TMdo : JoobObject, IMultiDimensionalObject
      where TValue : JoobObject
  {
    #region Constructors

    // Meta-properties
    static JoobRTreeMetadata _metaModel;

    /// <summary>
    /// JoobRTree search buffer.
    /// </summary>
    public class SearchBuffer : IDisposable
    {
      /// <summary>
      /// Specifies whether 0 distance entries were found during search.
      /// </summary>
      public int ZeroDistanceEntries { get; set; }

      /// <summary>
      /// Native buffer owned by this instance; native search calls may replace it and resize it
      /// through ref, so only FreeSearchBuffer may release it.
      /// </summary>
      internal IntPtr _buffer;
      /// <summary>
      /// Capacity reported back by the native side, passed in again on the next search so the
      /// buffer can be reused rather than reallocated.
      /// </summary>
      internal int _count;

      /// <summary>
      /// Initializes a new instance of the JoobRTree.SearchBuffer.
      /// </summary>
      public SearchBuffer()
      {
        // A zero pointer tells the native search to allocate, and tells Dispose there is nothing
        // to free.
        _buffer = IntPtr.Zero;
        _count = 0;
      }

      /// <summary>
      /// IDisposable implementation
      /// </summary>
      public void Dispose()
      {
        // Suppressing finalization after freeing stops the finalizer from freeing the same buffer
        // a second time.
        Dispose(true);
        GC.SuppressFinalize(this);
      }

      /// <summary>
      /// IDisposable implementation
      /// </summary>
      [System.Security.SecuritySafeCritical]
      protected virtual void Dispose(bool disposing)
      {
        // Release unmanaged resources.
        if (_buffer != IntPtr.Zero)
        {
          // Resetting the pointer and count afterwards makes a repeated Dispose call a no-op.
          SpatialRTreeNativeMethods.FreeSearchBuffer(_buffer);
          _buffer = IntPtr.Zero;
          _count = 0;
        }
      }

      /// <summary>
      /// IDisposable implementation
      /// </summary>
      ~SearchBuffer()
      {
        // Finalizer path frees the native buffer when the owner never called Dispose.
        Dispose(false);
      }
    }

    /// <summary>
    /// Options for Nearest Neighbour searching.
    /// </summary>
    public enum NearestNeighbourOptions
    {
      /// <summary>
      /// No options.
      /// </summary>
      None = 0,

      /// <summary>
      /// Exclude the search geometry
      /// </summary>
      ExcludeMatchingRegion = 0x00000001,

      /// <summary>
      /// Exclude 0 distance regions
      /// </summary>
      ExcludeZeroDistanceRegions = 0x00000002,

      /// <summary>
      /// Only get the first positive distance
      /// </summary>
      GetFirstPositiveDistance = 0x00000004,

      /// <summary>
      /// Include the duplicate count
      /// </summary>
      IncludeDuplicateCount = 0x00000008
    };

    /// <summary>
    /// Nearest neighbour result entry.
    /// </summary>
    public class NearestNeighbourEntry
    {
      /// <summary>
      /// Gets or sets the multi-dimensional object.
      /// </summary>
      /// <value>
      /// The multi-dimensional object.
      /// </value>
      public TMdo Mdo { get; set; }
      /// <summary>
      /// Gets or sets the value.
      /// </summary>
      /// <value>
      /// The value.
      /// </value>
      public TValue Value { get; set; }
      /// <summary>
      /// Gets or sets the distance.
      /// </summary>
      /// <value>
      /// The distance.
      /// </value>
      public double Distance { get; set; }

      /// <summary>
      /// Gets or sets the duplicate count.
      /// </summary>
      public uint DuplicateCount { get; set; }

      /// <summary>
      /// Initializes a new instance of the <see cref="NearestNeighbourEntry"/> class.
      /// </summary>
      /// <param name="mdo">The mdo.</param>
      /// <param name="value">The value.</param>
      /// <param name="distance">The distance.</param>
      /// <param name="count">The duplicate count.</param>
      public NearestNeighbourEntry(TMdo mdo, TValue value, double distance, uint count)
      {
        // Mdo or Value may be null if FindInstance cannot resolve the id returned by the native
        // search.
        Mdo = mdo;
        Value = value;
        Distance = distance;
        DuplicateCount = count;
      }
    }

    /// <summary>
    /// Resolves the schema metadata once per closed generic type, before any instance method needs
    /// _metaModel.
    /// </summary>
    static JoobRTree()
    {
      // Null connection argument; the cache decides which connection supplies the metadata.
      _metaModel = MetadataCache<JoobRTreeMetadata>.GetData(null);
    }

    /// <summary>
    /// Protected Constructor for the JoobRTree class.
    /// </summary>
    protected JoobRTree()
    {
    }

    /// <summary>
    /// Protected Constructor for the JoobRTree class.
    /// </summary>
    /// <param name="lifetime">The lifetime.</param>
    /// <param name="type">The type.</param>
    /// <param name="metaClass">The meta class.</param>
    protected JoobRTree(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
      : base(lifetime, type, metaClass)
    {
    }

    /// <summary>
    /// Created lazily by the two-argument search overloads and reused across calls, so one tree
    /// instance should not run searches concurrently on it; freed in Dispose.
    /// </summary>
    private SearchBuffer _searchBuffer;

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Gets a value indicating whether this instance is a spatial tree.
    /// <remarks>
    /// True if the meta data type uses a <see cref="JoobGeometry"/> to search on.
    /// </remarks>
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is a spatial tree; otherwise, <c>false</c>.
    /// </value>
    public bool IsSpatialTree
    {
      // Decided from TMdo alone, so a tree whose TMdo is a base type wider than JoobGeometry
      // reports false even if it holds geometries.
      get
      {
        // Note: typeof only returns the generic type, you cannot get the constraint type from the generic type. :(
        return typeof(JoobGeometry).IsAssignableFrom(typeof(TMdo));
      }
    }

    #endregion Properties

    #region Methods

    #region JadeRTreeSearch Methods
    /// <summary>
    /// Return all values in the JadeRTree containing the specified MDO in their entirety.
    /// <remarks>
    /// The specified MDO contains each returned MDO in its entirety, which may include matching the boundary of a returned MDO.
    /// </remarks>
    /// </summary>
    /// <param name="searchMdo">The search MDO.</param>
    /// <exception cref="System.ArgumentNullException">searchMdo</exception>
    public IEnumerable<KeyValuePair<TMdo, TValue>> ContainSearch(TMdo searchMdo)
    {
      // All the relationship wrappers below share the tree's own cached search buffer through
      // Search.
      return Search(searchMdo, MultiDimensionalObjectRelationship.Contain);
    }

    /// <summary>
    /// Return all values in the JadeRTree that are contained by the specified MDO in their entirety.
    /// <remarks>
    /// Each returned MDO is contained by the specified MDO in its entirety, which may include matching the boundary of the specified MDO.
    /// </remarks>
    /// </summary>
    /// <param name="searchMdo">The search MDO.</param>
    /// <exception cref="System.ArgumentNullException">searchMdo</exception>
    public IEnumerable<KeyValuePair<TMdo, TValue>> WithinSearch(TMdo searchMdo)
    {
      return Search(searchMdo, MultiDimensionalObjectRelationship.Within);
    }

    /// <summary>
    /// Return all values in the JadeRTree that are disjoint to the specified MDO.
    /// <remarks>
    /// Disjoint means that there is no overlap between the specified MDO and the MDOs returned.
    /// </remarks>
    /// </summary>
    /// <param name="searchMdo">The search MDO.</param>
    /// <exception cref="System.ArgumentNullException">searchMdo</exception>
    public IEnumerable<KeyValuePair<TMdo, TValue>> DisjointSearch(TMdo searchMdo)
    {
      return Search(searchMdo, MultiDimensionalObjectRelationship.Disjoint);
    }

    /// <summary>
    /// Return all values in the JadeRTree that intersect with the specified MDO.
    /// <remarks>
    /// Intersect means that the specified MDO's boundary is either entirely within, or touches the boundary of,
    /// the MDOs returned.
    /// </remarks>
    /// </summary>
    /// <param name="searchMdo">The search MDO.</param>
    /// <exception cref="System.ArgumentNullException">searchMdo</exception>
    public IEnumerable<KeyValuePair<TMdo, TValue>> IntersectSearch(TMdo searchMdo)
    {
      return Search(searchMdo, MultiDimensionalObjectRelationship.Intersect);
    }

    /// <summary>
    /// Return all values in the JadeRTree that touch the specified MDO.
    /// <remarks>
    /// Touch means that the specified MDO's boundary touches the boundary of the MDOs returned.
    /// </remarks>
    /// </summary>
    /// <param name="searchMdo">The search MDO.</param>
    /// <exception cref="System.ArgumentNullException">searchMdo</exception>
    public IEnumerable<KeyValuePair<TMdo, TValue>> TouchSearch(TMdo searchMdo)
    {
      return Search(searchMdo, MultiDimensionalObjectRelationship.Touch);
    }

    /// <summary>
    /// Return all values in the JadeRTree that cross the specified MDO.
    /// <remarks>
    /// Cross means that ALL of the following are true:
    ///1. The interiors of the MDOs have at least one point in common.
    ///2. If (# is the dimension of the objects)
    ///   - From - the search object : its dimension is 0, then the resulting set can include an MDO with a dimension greater than 0.
    ///   - From - the result object : if the result dimension is O or greater, then the result is checked for 3a or 3b.
    ///   - From - the intersection set : the intersection has a dimension of 0 or more
    ///   - From - both intersection sets of search mdo and result mdo combined.
    /// 3.a At least one common point of the intersection set contains exteriors (either interior or boundary) to both the search MDO and the resulting MDO.
    /// 3.b At least one common point of the intersection set contains either the searchmdo boundary and resultmdo interior or the
    /// searchmdo interior and resultmdo boundary.
    /// </remarks>
    /// </summary>
    /// <param name="searchMdo">The search MDO.</param>
    /// <exception cref="System.ArgumentNullException">searchMdo</exception>
    public IEnumerable<KeyValuePair<TMdo, TValue>> CrossSearch(TMdo searchMdo)
    {
      return Search(searchMdo, MultiDimensionalObjectRelationship.Cross);
    }

    /// <summary>
    /// Return all values in the JadeRTree that overlap the specified MDO.
    /// The result set is different based on the type of MDO stored in the treeand/or and MDO that was searched.
    /// <remarks>
    /// Overlap means that ALL of the following are true:
    /// 1. The interiors of the objects have at least one point in common.
    /// 2. The intersection of the interior of the searchmdo and interior of the result mdo is of the same dimensionality as the searchmdo.
    /// 3. The interior of neither mdo are subsets of each other
    /// </remarks>
    /// </summary>
    /// <param name="searchMdo">The search MDO.</param>
    /// <exception cref="System.ArgumentNullException">searchMdo</exception>
    public IEnumerable<KeyValuePair<TMdo, TValue>> OverlapSearch(TMdo searchMdo)
    {
      return Search(searchMdo, MultiDimensionalObjectRelationship.Overlap);
    }

    /// <summary>
    /// Return all values in the JadeRTree that are equal to the specified MDO.
    /// Equal means that ALL of the following are true
    /// <remarks>
    /// 1. The interiors of both mdos interiors intersect, and either search mdo contains all of result mdo, and
    /// result mdo contains all of search mdo.
    /// </remarks>
    /// </summary>
    /// <param name="searchMdo">The search MDO.</param>
    /// <exception cref="System.ArgumentNullException">searchMdo</exception>
    public IEnumerable<KeyValuePair<TMdo, TValue>> EqualSearch(TMdo searchMdo)
    {
      return Search(searchMdo, MultiDimensionalObjectRelationship.Equal);
    }

    /// <summary>
    /// Return all values in the JadeRTree ordered by proximity to the specified MDO.
    /// <remarks>
    /// Proximity is defined as minimum distance between the boundary of each pair of intersecting MDOs.
    /// </remarks>
    /// </summary>
    /// <param name="searchMdo">The search MDO.</param>
    /// <param name="k">The number of neighbours to search for.</param>
    /// <exception cref="System.ArgumentNullException">searchMdo</exception>
    public IEnumerable<NearestNeighbourEntry> NearestNeighbourSearch(TMdo searchMdo, int k)
    {
      // Uses no options and the tree's own cached buffer.
      return SearchNearestNeighbour(searchMdo, k);
    }

    /// <summary>
    /// Return the values in the JadeRTree nearest to the specified MDO, using the given options and search buffer.
    /// </summary>
    /// <param name="searchMdo">The search MDO.</param>
    /// <param name="k">The number of neighbours to search for.</param>
    /// <param name="options">The nearest neighbour options.</param>
    /// <param name="searchBuffer">The search buffer to use.</param>
    /// <exception cref="System.ArgumentNullException">searchMdo</exception>
    [SecuritySafeCritical]
    public IEnumerable<NearestNeighbourEntry> SearchNearestNeighbour(TMdo searchMdo, int k, NearestNeighbourOptions options, SearchBuffer searchBuffer)
    {
      // Checked before any native call so a null never reaches the geometry cast.
      if (searchMdo == null)
        throw new ArgumentNullException("searchMdo");

      List<NearestNeighbourEntry> foundEntries = new List<NearestNeighbourEntry>();
      JoobGeometry geometry = searchMdo as JoobGeometry;

      // Nearest-neighbour search is only done natively for spatial trees searched with a geometry;
      // otherwise the method returns an empty list rather than throwing.
      if (IsSpatialTree && geometry != null)
      {
        int entryCount = 0;

        int zeroDistanceCount = 0;

        // Serialises native access through the process agent; the ids are copied to locals because
        // the native call takes them by ref.
        using (new JomProcessAgent.Synchronizer(Context.ProcessAgent))
        {
          // Invoke the JOM Method
          DskObjectId id = this.DiskObjectId;
          DskObjectId oid = geometry.DiskObjectId;
          // The native call may allocate or grow the caller's buffer, writes the filled entry
          // count into entryCount and how many entries had zero distance into zeroDistanceCount; a
          // failure code becomes an exception here.
          ExceptionHelper.CheckJomResult(SpatialRTreeNativeMethods.SearchNearestNeighbour(JoobGeometry.Handle, (int)options, k, ref id, ref oid, geometry.Embedded, ref searchBuffer._buffer, ref searchBuffer._count, ref entryCount, ref zeroDistanceCount));
        }

        // Set even when no entries came back, so a reused buffer never keeps the count from an
        // earlier search.
        searchBuffer.ZeroDistanceEntries = zeroDistanceCount;

        // Entries are read only when both a count and a buffer exist; otherwise an empty list is
        // returned.
        if (entryCount > 0 && searchBuffer._buffer != IntPtr.Zero)
        {
          IntPtr current = searchBuffer._buffer;

          for (int i = 0; i < entryCount; i++)
          {
            // Copies each entry out of native memory, so the results stay valid after the buffer
            // is reused or freed.
            GeometrySearchEntry entry = (GeometrySearchEntry)Marshal.PtrToStructure(current, typeof(GeometrySearchEntry));

            TMdo found = Context.FindInstance<TMdo>((ObjectId)(DskObjectId)entry._mdo);

            foundEntries.Add(new NearestNeighbourEntry(found, Context.FindInstance<TValue>((ObjectId)(DskObjectId)entry._value), entry._distance, entry._duplicateCount));

            // Advances by the marshalled entry size, 48 bytes, so entry i starts at buffer + 48 ×
            // i; for example the third entry starts at offset 96.
            current = (IntPtr)(current.ToInt64() + Marshal.SizeOf(typeof(GeometrySearchEntry)));
          }
        }
      }

      return foundEntries;
    }

    /// <summary>
    /// Return all values in the JadeRTree ordered by proximity to the specified MDO.
    /// <remarks>
    /// Proximity is defined as minimum distance between the boundary of each pair of intersecting MDOs.
    /// </remarks>
    /// </summary>
    /// <param name="searchMdo">The search MDO.</param>
    /// <param name="k">The number of neighbours to search for.</param>
    /// <exception cref="System.ArgumentNullException">searchMdo</exception>
    public IEnumerable<NearestNeighbourEntry> SearchNearestNeighbour(TMdo searchMdo, int k)
    {
      // Buffer created on first use and kept for later searches on this tree.
      if (_searchBuffer == null)
        _searchBuffer = new SearchBuffer();

      return SearchNearestNeighbour(searchMdo, k, NearestNeighbourOptions.None, _searchBuffer);
    }

    /// <summary>
    /// Dumps the RootSchema.JadeRTree (debugging only).
    /// </summary>
    /// <remarks>
    /// Writes to a file, dump the data and index structures of a specified JadeRTree to a file.
    /// <para>The JadeRTree need not be locked, and the file may be an existing file or one that does not
    /// exist(in which case, it is created).In the latter case, the Everyone group(on Windows) and the authorized user group($JADE$2170AuthGroup) have full access to the file,
    /// which is owned by the current Jade WebServer.</para>
    /// </remarks>
    [SecuritySafeCritical]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void Dump(string filename)
    {
      // The filename parameter wrapper is disposed once the message has been sent.
      using (JadeParamString paramfile = new JadeParamString(filename))
      {
        // Invoke the JOM Method
        MethodDesc desc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.DumpMeta);
        // Resolves the schema method for this process agent each call and sends it by name.
        SendMsgVoid(desc.MethodName, paramfile);
      }
    }

    /// <summary>
    /// Logs the statistics to the Jade.LOG file.
    /// </summary>
    /// <remarks>
    /// Log summary statistics for the specified JadeRTree to the Jade.LOG file.
    /// <para>The JadeRTree may be read-write-locked.</para>
    /// </remarks>
    [SecuritySafeCritical]
    public void LogStatistics()
    {
      // Invoke the JOM Method
      MethodDesc desc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.LogStatisticsMeta);
      SendMsgVoid(desc.MethodName);
    }

    /// <summary>
    /// Validates the index of the RootSchema.JadeRTree.
    /// </summary>
    /// <returns>
    /// True - if the validation was successful.
    /// </returns>
    /// <remarks>
    /// Performs a detailed examination of the index of the specifiedJadeRTree.If inconsistencies are detected, the Jade interpreter's
    /// global Jade.LOG file is written to with diagnostic information relating to the problem(s)detected.
    /// <para>
    /// The JadeRTree need not be locked,as the validate method requests the appropriate level of lock on the specified object if it is
    /// not already held.
    /// </para>
    /// </remarks>
    [SecuritySafeCritical]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool Validate()
    {
      // Invoke the JOM Method
      MethodDesc desc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.ValidateMeta);
      // Result comes from the schema method; a false return means inconsistencies were found.
      return SendMsgBoolean(desc.MethodName);
    }

    #endregion JadeRTreeSearch Methods

    /// <summary>
    /// Search the JoobRTree for all values whose MDOs have the specified relationship to the specified MDO.
    /// </summary>
    /// <param name="searchMdo">MDO to search for</param>
    /// <param name="relationship">Relationship to use</param>
    /// <param name="searchBuffer">The search buffer to use.</param>
    /// <returns>List of the matching MDOs and their values.</returns>
    [SecuritySafeCritical]
    public IEnumerable<KeyValuePair<TMdo, TValue>> Search(TMdo searchMdo, MultiDimensionalObjectRelationship relationship, SearchBuffer searchBuffer)
    {
      if (searchMdo == null)
        throw new ArgumentNullException("searchMdo");

      List<KeyValuePair<TMdo, TValue>> foundEntries = new List<KeyValuePair<TMdo, TValue>>();
      JoobGeometry geometry = searchMdo as JoobGeometry;

      // Native path only for spatial trees with a geometry search object; every other combination
      // goes through the schema searchObject method.
      if (IsSpatialTree && geometry != null)
      {
        int entryCount = 0;

        using (new JomProcessAgent.Synchronizer(Context.ProcessAgent))
        {
          DskObjectId id = this.DiskObjectId;
          DskObjectId oid = geometry.DiskObjectId;
          // Same buffer contract as the nearest-neighbour call: it may be reallocated through ref
          // and entryCount gives how many entries are filled.
          ExceptionHelper.CheckJomResult(SpatialRTreeNativeMethods.Search(JoobGeometry.Handle, (int)relationship, ref id, ref oid, geometry.Embedded, ref searchBuffer._buffer, ref searchBuffer._count, ref entryCount));
        }

        if (entryCount > 0 && searchBuffer._buffer != IntPtr.Zero)
        {
          IntPtr current = searchBuffer._buffer;

          for (int i = 0; i < entryCount; i++)
          {
            GeometrySearchEntry entry = (GeometrySearchEntry)Marshal.PtrToStructure(current, typeof(GeometrySearchEntry));

            // Resolved as JoobGeometry so the embedded geometry pointer can be attached before the
            // cast to TMdo.
            JoobGeometry found = Context.FindInstance<JoobGeometry>((ObjectId)(DskObjectId)entry._mdo);
            // Points the found geometry at data inside the search buffer, so it depends on that
            // buffer and may change after the next search or Dispose.
            found.Embedded = entry._pGeometry;

            // The "as" cast yields null when the found geometry is not a TMdo.
            foundEntries.Add(new KeyValuePair<TMdo, TValue>(found as TMdo, Context.FindInstance<TValue>((ObjectId)(DskObjectId)entry._value)));

            current = (IntPtr)(current.ToInt64() + Marshal.SizeOf(typeof(GeometrySearchEntry)));
          }
        }
      }
      else
      {
        // Both result arrays are Lite and disposed when the block ends, so entries are copied into
        // the list before leaving the block.
        using (JadeParamInteger relationshipParam = new JadeParamInteger((int)relationship, Usage.In))
        using (JadeParamJadeObject searchMdoParam = new JadeParamJadeObject(searchMdo, Usage.In))
        using (ObjectArray<TValue> valuesArray = new ObjectArray<TValue>(ClassPersistence.Lite))
        using (JadeParamJadeObject valuesParam = new JadeParamJadeObject(valuesArray, Usage.Out))
        using (ObjectArray<TMdo> mdosArray = new ObjectArray<TMdo>(ClassPersistence.Lite))
        using (JadeParamJadeObject mdosParam = new JadeParamJadeObject(mdosArray, Usage.Out))
        {
          // Invoke the JOM Method
          MethodDesc desc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.SearchObjectMeta);
          SendMsgVoid(desc.MethodName, relationshipParam, searchMdoParam, valuesParam, mdosParam);

          // Pairs values and MDOs by position, which assumes the schema method fills both arrays
          // in the same order and to the same length.
          for (long i = 0; i < valuesArray.LongCount; i++)
          {
            foundEntries.Add(new KeyValuePair<TMdo, TValue>(mdosArray[i], valuesArray[i]));
          }
        }
      }

      return foundEntries;
    }

    /// <summary>
    /// Search the JoobRTree for all values whose MDOs have the specified relationship to the specified MDO.
    /// </summary>
    /// <param name="searchMdo">MDO to search for</param>
    /// <param name="relationship">Relationship to use</param>
    /// <returns>List of the matching MDOs and their values.</returns>
    public IEnumerable<KeyValuePair<TMdo, TValue>> Search(TMdo searchMdo, MultiDimensionalObjectRelationship relationship)
    {
      // Lazily creates the shared buffer used by all the relationship wrappers.
      if (_searchBuffer == null)
        _searchBuffer = new SearchBuffer();

      return Search(searchMdo, relationship, _searchBuffer);
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
    [SecuritySafeCritical]
    protected override void Dispose(bool disposing)
    {
      // Frees the cached native search buffer before the base collection is disposed; buffers
      // passed in by callers stay with the caller.
      if (_searchBuffer != null)
        _searchBuffer.Dispose();

      base.Dispose(disposing);
    }

    /// <summary>
    /// Gets or sets the leaf capacity of the JadeRTree.
    /// </summary>
    public int LeafCapacity { 
      [SecuritySafeCritical]
      get
      {
        // Invoke the JOM Method
        MethodDesc desc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.GetLeafCapacityMeta);
        // Read from the database on each access; nothing is cached client-side.
        return SendMsgInteger(desc.MethodName);
      }
      [SecuritySafeCritical]
      set
      {
        using (JadeParamInteger newParamitem = new JadeParamInteger(value))
        {
          // Invoke the JOM Method
          MethodDesc desc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.SetLeafCapacityMeta);
          // The value goes to the schema method unchanged; range checking, if any, is done there.
          SendMsgVoid(desc.MethodName, newParamitem);
        }
      }
    }

    /// <summary>
    /// Gets or sets the index capacity of the JadeRTree.
    /// </summary>
    public int IndexCapacity
    {
      [SecuritySafeCritical]
      get
      {
        // Invoke the JOM Method
        MethodDesc desc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.GetIndexCapacityMeta);
        return SendMsgInteger(desc.MethodName);
      }
      [SecuritySafeCritical]
      set
      {
        using (JadeParamInteger newParamitem = new JadeParamInteger(value))
        {
          // Invoke the JOM Method
          MethodDesc desc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.SetIndexCapacityMeta);
          // Same as LeafCapacity: no client-side validation of the new value.
          SendMsgVoid(desc.MethodName, newParamitem);
        }
      }
    }
    #endregion Methods
  }

  /// <summary>
  /// Domain class JoobRTreeMetadata
  /// </summary>
  /// <remarks>
  /// Metaproperties for the <see cref="JoobRTree"/> class.
  /// </remarks>
  public sealed class JoobRTreeMetadata : IDomainMetadata
  {
    internal ClassMetadata metaClass;

    /// <summary>Metadata representing the JOM method JadeRTree.dump(String)</summary>
    internal MethodMetadata DumpMeta;
    /// <summary>Metadata representing the JOM method JadeRTree.logStatistics()</summary>
    internal MethodMetadata LogStatisticsMeta;
    /// <summary>Metadata representing the JOM method JadeRTree.searchObject(AnyMultiDimensionalObjectRelationship,JadeRTreeType,AnyValueCollection,AnyMultiDimensionalObjectCollection)</summary>
    internal MethodMetadata SearchObjectMeta;
    /// <summary>Metadata representing the JOM method JadeRTree._validate()</summary>
    internal MethodMetadata ValidateMeta;
    /// <summary>Metadata representing the JOM method JadeRTree.getLeafCapacity()</summary>
    internal MethodMetadata GetLeafCapacityMeta;
    /// <summary>Metadata representing the JOM method JadeRTree.setLeafCapacity(Integer)</summary>
    internal MethodMetadata SetLeafCapacityMeta;
    /// <summary>Metadata representing the JOM method JadeRTree.getIndexCapacity()</summary>
    internal MethodMetadata GetIndexCapacityMeta;
    /// <summary>Metadata representing the JOM method JadeRTree.setIndexCapacity(Integer)</summary>
    internal MethodMetadata SetIndexCapacityMeta;

    /// <summary>
    /// Constructor for the JoobRTreeMetadata class.
    /// </summary>
    /// <param name="connection">An open <see cref="IJoobConnection"/> to the database.</param>
    public JoobRTreeMetadata(IJoobConnection connection)
    {
      // Registered against the open generic type so every TMdo/TValue combination shares one
      // schema class mapping.
      metaClass = new ClassMetadata(connection, typeof(SelroVel.Joob.JoobRTree<,>), "JadeRTree", "RootSchema");
      InitializeProperties();
    }

    private void InitializeProperties()
    {
      DumpMeta = metaClass.CheckMethod(metaClass, "dump");
      LogStatisticsMeta = metaClass.CheckMethod(metaClass, "logStatistics");
      // The searchObject schema method serves the non-spatial path of Search.
      SearchObjectMeta = metaClass.CheckMethod(metaClass, "searchObject");
      // The schema method name carries a leading underscore while the C# member is Validate.
      ValidateMeta = metaClass.CheckMethod(metaClass, "_validate");
      GetLeafCapacityMeta = metaClass.CheckMethod(metaClass, "getLeafCapacity");
      SetLeafCapacityMeta = metaClass.CheckMethod(metaClass, "setLeafCapacity");
      GetIndexCapacityMeta = metaClass.CheckMethod(metaClass, "getIndexCapacity");
      SetIndexCapacityMeta = metaClass.CheckMethod(metaClass, "setIndexCapacity");
    }
  }
}
