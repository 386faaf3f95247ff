namespace SelroVel.Joob;

using System;

/// <summary>
/// This interface is implemented by generated code that allows Keys to be defined in .Net Framework.
/// </summary>
public interface IJoobDictionary<out TSource> {
    /// <summary>
    /// Exposes the member type and the key type as runtime types.
    /// </summary>
    Type MemberType { get; }

    Type KeyType { get; }
}
