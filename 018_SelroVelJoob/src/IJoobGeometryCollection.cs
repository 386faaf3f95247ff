using NetDB = SelroVel.Joob.MetaSchema;

namespace SelroVel.Joob
{
    /// <summary>
    /// Defines how ends of a buffered line will be capped
    /// </summary>
    public enum GeometryBufferCapStyle
    {
        /// <exclude/>
        Round = 1,
        /// <exclude/>
        Flat = 2,
        /// <exclude/>
        Square = 3
    }

    /// <summary>
    /// Defines how corners of a buffered line will be joined
    /// </summary>
    public enum GeometryBufferJoinStyle
    {
        /// <exclude/>
        Round = 1,
        /// <exclude/>
        Mitre = 2,
        /// <exclude/>
        Bevel = 3
    }
}
