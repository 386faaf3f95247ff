namespace SelroVel.Joob;

using System;

/// <summary>
/// This interface is implemented by generated code that allows Keys to be defined in .Net Framework.
/// </summary>
public interface IKeyDescriptor {
    int Length { get; }

    int Precision { get; }

    int Scale { get; }

    Type Type { get; }

    /// <summary>
    /// Primitive type code held in one byte, alongside the .NET Type.
    /// </summary>
    byte DBPrimitiveType { get; }
}
