/*
 * Checks geometry values built from well-known text. One test computes the area, intersection and
 * union of two overlapping squares, another indexes into a multipoint, and a third runs an R-tree
 * search that returns only the values whose geometry lies inside a query polygon. Each test runs
 * inside an open context.
 */
using System.Linq;
using SelroVel.Joob.Client;
using Xunit;

namespace SelroVel.Joob.Engine.Tests
{
    public class SpatialTests
    {
        [Fact]
        public void GeometriesFromWktAreStoredAndComputedByGeos()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                var square = new JoobGeometry("POLYGON((0 0, 4 0, 4 4, 0 4, 0 0))");
                var other = new JoobGeometry("POLYGON((2 2, 6 2, 6 6, 2 6, 2 2))");

                // Worked numbers: each square is 4 by 4, so its area is 16. They overlap in the 2
                // by 2 square from (2,2) to (4,4), which has area 4, so the union is 16 + 16 - 4 =
                // 28.
                Assert.Equal(16.0, square.Area);
                Assert.True(square.Intersects(other));
                Assert.Equal(4.0, square.Intersection(other).Area);
                Assert.Equal(28.0, context.FindInstance<JoobGeometry>(square.ObjectId).Union(other).Area);
            }
        }

        [Fact]
        public void TheOnlyMemberOfAMultiPointIsItsPoint()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                var member = new JoobGeometry("MULTIPOINT((1 2))").GeometryAt(0);
                Assert.Equal(1.0, member.X);
            }
        }

        [Fact]
        public void AnRTreeSearchFindsTheValuesWhoseGeometryMatches()
        {
            using (var context = new JoobContext(Sample.Connection()))
            {
                var tree = new SpatialRTree();
                var near = new Customer(ClassPersistence.Transient) { Name = "Near" };
                var far = new Customer(ClassPersistence.Transient) { Name = "Far" };
                // Only the point at (1 1) lies inside the 3 by 3 query square below, so a Within
                // search must return the first customer alone.
                tree.Add(new JoobGeometry("POINT(1 1)"), near);
                tree.Add(new JoobGeometry("POINT(9 9)"), far);

                using (var buffer = new JoobRTree<JoobGeometry, JoobObject>.SearchBuffer())
                {
                    var found = tree.Search(new JoobGeometry("POLYGON((0 0, 3 0, 3 3, 0 3, 0 0))"), MultiDimensionalObjectRelationship.Within, buffer);
                    Assert.Equal(new[] { "Near" }, found.Select(e => ((Customer)e.Value).Name).ToArray());
                }
            }
        }
    }
}
