using System.Diagnostics;
using System;
using System.Linq;
using System.Linq.Expressions;
using SelroVel.Joob.Client;
using SelroVel.Joob.Metadata;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Interop.QueryProvider;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace SelroVel.Joob
{
  /// <summary>
  /// Domain class MemberKeyDictionary
  /// </summary>
  [CollectionDataContract(IsReference = true)]
  [MetadataType(typeof(MemberKeyDictionaryMetadata))]
  [JomlType(JomlTypeKind.Class, "MemberKeyDictionary", typeof(JoobDictionary<,>), MembershipType = typeof(JoobObject))]
  [JoobClass("MemberKeyDictionary", "RootSchema")]
  public abstract class MemberKeyDictionary<TKey, TValue> : JoobDictionary<TKey, TValue>, IQueryable<TValue>, IOrderedQueryable<TValue>
    where TKey : IJoobDictionaryKey
    where TValue : JoobObject
  {
    // Meta-properties
    static MemberKeyDictionaryMetadata _metaModel;

    /// <summary>
    /// The query provider is static and shared by every dictionary of the same closed generic type.
    /// </summary>
    static MemberKeyDictionary()
    {
      _metaModel = MetadataCache<MemberKeyDictionaryMetadata>.GetData(null);
      // Must be set here because instances hand it out through IQueryable.Provider.
      _provider = new JoobQueryProvider();
    }

    #region Constructors

    /// <summary>
    /// Protected Constructor for the MemberKeyDictionary class.
    /// </summary>
    protected MemberKeyDictionary()
    {
    }

    /// <summary>
    /// Protected Constructor for the MemberKeyDictionary class.
    /// </summary>
    /// <param name="lifetime">The lifetime.</param>
    /// <param name="type">The type.</param>
    /// <param name="metaClass">The meta class.</param>
    protected MemberKeyDictionary(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
      : base(lifetime, type, metaClass)
    {
      // Only this constructor sets the query expression; an instance made with the parameterless
      // constructor has a null Expression and cannot start a LINQ query.
      _expression = Expression.Constant(this);
    }
    #endregion Constructors

    #region IQueryable Interface

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    Type IQueryable.ElementType
    {
      // Elements are typed by the collection's member type, which may be more specific than
      // TValue.
      get { return MemberType; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static JoobQueryProvider _provider;

    /// <summary>
    /// Expression representation of the method call.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Expression _expression;

    /// <summary>
    /// Expression representation of the method call.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    Expression IQueryable.Expression
    {
      get { return _expression; }
    }

    /// <summary>
    /// Get the Query Provider
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    IQueryProvider IQueryable.Provider
    {
      get { return _provider; }
    }

    #endregion IQueryable Interface
  }

  /// <summary>
  /// Domain class MemberKeyDictionaryMetadata
  /// </summary>
  /// <remarks>
  /// Metaproperties for the <see cref="MemberKeyDictionary"/> class.
  /// </remarks>
  public class MemberKeyDictionaryMetadata : IDomainMetadata
  {
    internal ClassMetadata metaClass;

    private MemberKeyDictionaryMetadata()
    {
    }

    /// <summary>
    /// Constructor for the MemberKeyDictionaryMetadata class.
    /// </summary>
    /// <param name="connection">An open <see cref="IJoobConnection"/> to the database.</param>
    public MemberKeyDictionaryMetadata(IJoobConnection connection)
    {
      metaClass = new ClassMetadata(connection, typeof(SelroVel.Joob.MemberKeyDictionary<,>), "MemberKeyDictionary", "RootSchema");
    }
  }
}
