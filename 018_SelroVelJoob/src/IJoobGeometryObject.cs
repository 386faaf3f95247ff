using System.Collections.ObjectModel;
using NetDB = SelroVel.Joob.MetaSchema;

namespace SelroVel.Joob
{
    /// <summary>
    /// Kinds of geometry.
    /// </summary>
    public enum GeometryType
    {
        /// <summary>
        /// Point is pinned at 0 and the rest follow in order, up to GeometryCollection = 7.
        /// Reordering the members changes their numbers.
        /// </summary>
        Point = 0,
        LineString,
        LinearRing,
        Polygon,
        MultiPoint,
        MultiLineString,
        MultiPolygon,
        GeometryCollection
    }

    /// <summary>
    /// An object within a multi-dimensional space.
    /// </summary>
    public interface IMultiDimensionalObject
    {
        /// <summary>
        /// Gets the number of dimensions of the object
        /// </summary>
        int Dimension { get; }

        /// <summary>
        /// Gets the envelope enclosing the object
        /// </summary>
        IEnvelope Envelope { get; }

        /// <summary>
        /// Each predicate tests this object against the other one. Relates covers the same tests
        /// through a MultiDimensionalObjectRelationship value.
        /// </summary>
        bool Contains(IMultiDimensionalObject other);

        bool Within(IMultiDimensionalObject other);

        bool Disjoint(IMultiDimensionalObject other);

        bool Intersects(IMultiDimensionalObject other);

        bool Touches(IMultiDimensionalObject other);

        bool Crosses(IMultiDimensionalObject other);

        bool Overlaps(IMultiDimensionalObject other);

        /// <summary>
        /// This overloads object.Equals and does not override it. Equals(object), and collections
        /// that use it, keep their own behaviour unless an implementer overrides it.
        /// </summary>
        bool Equals(IMultiDimensionalObject other);

        /// <summary>
        /// Generic form of the eight predicates above, selected by relationship.
        /// </summary>
        bool Relates(IMultiDimensionalObject other, MultiDimensionalObjectRelationship relationship);
    }

    /// <summary>
    /// Definition of a runtime object's context within its multi-dimensional space.
    /// <para>
    /// The definition of an Envelope is based on its enclosure of objects in a multi-dimensional space where the edges of the Envelope are perpendicular to one another.
    /// </para>
    /// <para>
    /// An Envelope in n-dimensional space is defined using a set of continuous intervals, that can be expressed as a set of vectors in a coordinate system. Each vector can have a lower and upper limit. For a one-dimensional Envelope, the limits will be the starting and end points of a line. In two-dimensions the limits form two sides of a bounding rectangle. In three-dimensions the limits form three sides of a box, and so on.
    /// </para>
    /// <para>
    /// The limits of the Envelope are accessible using the UpperBounds and LowerBounds properties to return a ReadOnlyCollection of doubles representing the end points of each boundary.
    /// </para>
    /// </summary>
    public interface IEnvelope : IMultiDimensionalObject
    {
        /// <summary>
        /// Gets the lower boundaries for all dimensions
        /// </summary>
        /// <returns>LowerBounds collection</returns>
        ReadOnlyCollection<double> LowerBounds { get; }

        /// <summary>
        /// Gets the upper boundaries for all dimensions
        /// </summary>
        /// <returns>UpperBounds collection</returns>
        ReadOnlyCollection<double> UpperBounds { get; }
    }
}
