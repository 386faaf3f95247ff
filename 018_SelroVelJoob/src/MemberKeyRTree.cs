using System;
using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace SelroVel.Joob
{
  /// <summary>
  /// Domain class MemberKeyRTree
  /// </summary>
  [DataContract(IsReference = true)]
  [MetadataType(typeof(MemberKeyRTreeMetadata))]
  [JomlType(JomlTypeKind.Class, "MemberKeyRTree", typeof(JoobRTree<,>), MembershipType = typeof(JoobObject))]
  public abstract class MemberKeyRTree<TMdo, TValue> : JoobRTree<TMdo, TValue> 
    where TMdo : JoobObject, IMultiDimensionalObject
    where TValue : JoobObject
  {
    // Meta-properties
    static MemberKeyRTreeMetadata _metaModel;

    /// <summary>
    /// Runs before any instance is created, so the constructors below can pass _metaModel.metaClass
    /// to the base.
    /// </summary>
    static MemberKeyRTree()
    {
      _metaModel = MetadataCache<MemberKeyRTreeMetadata>.GetData(null);
    }

    #region Constructors

    /// <summary>
    /// Protected Constructor for the MemberKeyRTree class.
    /// </summary>
    protected MemberKeyRTree()
      : base(ClassPersistence.Persistent, typeof(MemberKeyRTree<TMdo, TValue>), _metaModel.metaClass)
    {
    }

    /// <summary>
    /// Protected Constructor for the MemberKeyRTree class.
    /// </summary>
    /// <param name="lifetime">The lifetime.</param>
    protected MemberKeyRTree(ClassPersistence lifetime)
      : base(lifetime, typeof(MemberKeyRTree<TMdo, TValue>), _metaModel.metaClass)
    {
    }

    /// <summary>
    /// Protected Constructor for the MemberKeyRTree class.
    /// </summary>
    /// <param name="lifetime">The lifetime.</param>
    /// <param name="type">The type.</param>
    /// <param name="metaClass">The meta class.</param>
    protected MemberKeyRTree(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
      : base(lifetime, type, metaClass)
    {
    }
    #endregion Constructors

    #region Methods

    /// <summary>
    /// Add count duplicates of the provided value.
    /// <remarks>
    /// If an identical entry already exists in this JadeRTree, then the count field of the previously inserted JadeRTreeEntry is incremented by 1. Neither the index of this JadeRTree nor the inverse index of the inserted JadeRTreeEntry is changed.
    /// </remarks>
    /// </summary>
    /// <param name="item">The value to add.</param>
    /// <exception cref="System.ArgumentNullException">item</exception>
    [System.Security.SecuritySafeCritical]
    public TValue AddCountDuplicates(TValue item)
    {
      // Checked before a parameter is built so a null never reaches the schema method.
      if (item == null)
        throw new ArgumentNullException("item");

      using (JadeParam itemParam = new JadeParamJadeObject(item))
      using (JadeParam returnParam = new JadeParamJadeObject(Usage.Return))
      {
        // Invoke the JOM Method
        MethodDesc desc = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, _metaModel.AddCountDuplicatesMeta);
        // The schema method returns an object in returnParam; it is read after the send and before
        // the parameters are disposed.
        SendMsg(desc.MethodName, returnParam, itemParam);
        // Returns the entry resolved from the returned id, which may be the existing identical
        // entry whose count was raised rather than the item passed in.
        return Context.FindInstance<TValue>((ObjectId)((JadeParamObjectId)returnParam).Value);
      }
    }

    #endregion Methods
  }

  /// <summary>
  /// Domain class MemberKeyRTreeMetadata
  /// </summary>
  /// <remarks>
  /// Metaproperties for the <see cref="MemberKeyRTree"/> class.
  /// </remarks>
  public class MemberKeyRTreeMetadata : IDomainMetadata
  {
    internal ClassMetadata metaClass;

    /// <summary>Metadata representing the JOM method JadeMemberKeyRTree.addCountDuplicates(JadeRTreeEntry)</summary>
    internal MethodMetadata AddCountDuplicatesMeta;

    /// <summary>
    /// Constructor for the MemberKeyRTreeMetadata class.
    /// </summary>
    /// <param name="connection">An open <see cref="IJoobConnection"/> to the database.</param>
    public MemberKeyRTreeMetadata(IJoobConnection connection)
    {
      // The C# class maps to the schema class "JadeMemberKeyRTree", whose name differs from the C#
      // name.
      metaClass = new ClassMetadata(connection, typeof(SelroVel.Joob.MemberKeyRTree<,>), "JadeMemberKeyRTree", "RootSchema");
      AddCountDuplicatesMeta = metaClass.CheckMethod(metaClass, "addCountDuplicates");
    }
  }
}
