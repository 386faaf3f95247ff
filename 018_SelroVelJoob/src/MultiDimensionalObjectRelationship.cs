/*
 * Relationship kinds accepted by Relates; values run from 0 for Contain to 7 for Equal.
 */
using NetDB = SelroVel.Joob.MetaSchema;

namespace SelroVel.Joob
{
    /// <exclude/>
    public enum MultiDimensionalObjectRelationship
    {
        Contain,
        Within,
        Disjoint,
        Intersect,
        Touch,
        Cross,
        Overlap,
        Equal
    };
}
