using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Internals;

namespace SelroVel.Joob
{
    /// <summary>
    /// JoobGeometryBuilder provides an interface for constructing <see cref="JoobGeometry"/> objects of any geometry type.
    /// <p/>IT MUST NOT BE USED ON MULTIPLE THREADS AT ONCE; by doing so you run the risk of undefined behaviour and probable errors.
    /// <p/>For each object you are constructing; some methods must be called in the correct order. There is error checking
    /// to ensure that if you try to call methods at the wrong time, you will get an informative error message detailing
    /// what methods can be called at this time.
    /// <p/>Each <see cref="BeginGeometry"/> call for multi-geometries can be nested and repeated a maximum of <see cref="JoobGeometryBuilder.MaxGeometriesInCollection"/> times.
    /// </summary>
    public class JoobGeometryBuilder
    {
        // This is the maximum number of nested geometries allowed in multi-geometries.
        public static int MaxGeometriesInCollection = 20;

        /////// For error checking and ensuring methods are called in the correct order ///////////
        /// This is the last transition that was called.
        private Transition _transition;

        /// This stores a stack of states. This allows for GeometryCollections inside MultiGeometries, which can
        /// themselves also contain GeometryCollections or MultiGeometries! It does not allow infinite recursion in this 
        /// context, a maximum depth of <see cref="JoobGeometryBuilder.MaxGeometriesInCollection"/> is allowed.
        private readonly Stack<State> _states = new Stack<JoobGeometryBuilder.State>();
        /// This enum is used to list the possible states. This is an implementation of a State Machine.
        private enum State
        {
            // No geometry has been begun yet
            Geometry,
            // A Point is being constructed
            Point,
            // Building of a point has begun
            PointBuilding,
            // The point has been processed
            PointBuilt,
            // A LineString is being constructed
            LineString,
            // Building of a LineString has begun
            LineStringBuilding,
            // The LineString has been processed
            LineStringBuilt,
            // A LinearRing is being constructed
            LinearRing,
            // Building of a LinearRing has begun
            LinearRingBuilding,
            // The LinearRing has been processed
            LinearRingBuilt,
            // A Polygon is being constructed
            Polygon,
            // Building of a Polygon has begun
            PolygonBuilding,
            // A Multipoint is being constructed
            MultiPoint,
            // A MultiLineString is being constructed
            MultiLineString,
            // A MultiPolygon is being constructed
            MultiPolygon,
            // A GeometryCollection is being constructed
            GeometryCollection,
            // The geometry is finished.
            Finish
        };
        /// This enum is used to list the possible transitions between states.
        private enum Transition
        {
            // Starting to build a geometry
            Begin,
            // Building a "point" described by methods from this interface
            Begin_Point,
            // Building a "line string" described by methods from this interface
            Begin_LineString,
            // Building a "linear ring" described by methods from this interface
            Begin_LinearRing,
            // Building a "polygon" described by methods from this interface
            Begin_Polygon,
            // Building a "multipoint" described by methods from this interface
            Begin_MultiPoint,
            // Building a "multilinestring" described by methods from this interface
            Begin_MultiLineString,
            // Building a "multipolygon" described by methods from this interface
            Begin_MultiPolygon,
            // Building a "GeometryCollection" described by methods from this interface
            Begin_GeometryCollection,
            // Figure has been started
            BeginFigure,
            // Line has been added to a figure
            AddLine,
            // Figure has been ended
            EndFigure,
            // A single geometry has been completed
            End,
            // The entire geometry is complete
            Finish
        };
        
        /// Stores the coordinates of a point, so that two points can be compared for equality
        /// including their Z values.
        private struct Point
        {
            /// <summary>
            /// These coordinates are always finite. ValidatePoint runs before any Point is created
            /// from caller input.
            /// </summary>
            public readonly double X;
            public readonly double Y;
            /// <summary>
            /// Null means the point has no Z value. This is different from a Z of zero: a point
            /// with Z null never equals a point with a Z value.
            /// </summary>
            public readonly double? Z;

            public Point(double x, double y, double? z)
            {
                X = x;
                Y = y;
                Z = z;
            }

            /// <summary>
            /// X and Y are compared with exact double equality, so a point only closes a ring if
            /// its coordinates match the first point bit-for-bit in value. For example, (1, 2,
            /// null) == (1, 2, null) is true, (1, 2, null) == (1, 2, 0) is false, and (1, 2, 3) ==
            /// (1, 2, 3) is true.
            /// </summary>
            public static bool operator == (Point p1, Point p2)
            {
                bool equ = p1.X == p2.X && p1.Y == p2.Y;
                if (!equ)
                {
                    return false;
                }
                if (p1.Z != null)
                {
                    if (p2.Z != null)
                    {
                        return p1.Z == p2.Z; 
                    }
                    return false;
                }
                if (p2.Z != null)
                {
                    return false;
                }
                return true;
            }

            public static bool operator != (Point p1, Point p2)
            {
                return !(p1 == p2);
            }

            /// <summary>
            /// This overload is reached from Equals(object) after the type check. Distinct() relies
            /// on Equals(object) together with GetHashCode.
            /// </summary>
            private bool Equals (Point other)
            {
                return this == other;
            }

            public override bool Equals (object obj)
            {
                if (obj == null)
	            {
		           return false;
	            }
                // An exact type match is required, so a boxed Point of any other type compares
                // unequal.
                if (obj.GetType() != typeof (Point))
                {
                    return false;
                }
                return Equals ((Point)obj);
            }

            public override int GetHashCode ()
            {
                // Z is left out of the hash. This is consistent with ==, because points that
                // compare equal always share X and Y. Points that differ only in Z land in the
                // same bucket and are then told apart by Equals.
                return X.GetHashCode () * 397 ^ Y.GetHashCode ();
            }
        };
        
        /////// For building the geometry ///////////

        // root of the object constructed
        private Geometry _rootGeometry;
        // Object that we are currently building
        private Geometry _curGeometry;
        // Figure we are currently building
        private Figure _curFigure;

        /// <summary>
        /// Shape is a common class for <see cref="Geometry"/> and <see cref="Figure"/>.
        /// </summary>
        private class Shape
        {
        }
        /// <summary>
        /// Figure contains a collection of <see cref="Point"/>'s.
        /// </summary>
        private class Figure : Shape
        {
            /// <summary>
            /// The list is returned directly and not copied. The builder appends to it through this
            /// property after BeginFigure.
            /// </summary>
            public List<Point> Points
            {
                get { return _points; }
            }
            private readonly List<Point> _points = new List<Point>();
        }

        /// <summary>
        /// Is used to store a shape being constructed; this is a heirarchical object, it stores a list of its children
        /// which could also be <see cref="Shape"/> objects.
        /// </summary>
        private class Geometry : Shape
        {
            private readonly List<Figure> _figures = new List<Figure>();
            private readonly List<Geometry> _geometries = new List<Geometry>();

            /// <summary>
            /// IsMultiGeometry is fixed here from the type. It decides whether Children yields
            /// child geometries or figures, so a Geometry only ever uses one of the two lists.
            /// </summary>
            public Geometry(GeometryType type)
            {
                Type = type;

                if (Type == GeometryType.MultiPoint || Type == GeometryType.MultiLineString
                    || Type == GeometryType.MultiPolygon || Type == GeometryType.GeometryCollection)
                {
                    IsMultiGeometry = true;
                }
                else
                {
                    IsMultiGeometry = false;
                }
            }

            /// <summary>
            /// Parent is null only for the root. EndGeometry relies on this to leave _curGeometry
            /// null once the root ends.
            /// </summary>
            public Geometry Parent { get; private set; }
            public GeometryType Type { get; private set; }
            public bool IsMultiGeometry { get; private set; }

            /// Returns all the children of this Geometry.
            public IEnumerable<Shape> Children
            {
                // Each read builds a new list. Callers that use Count() and ElementAt() in a loop
                // rebuild it every time.
                get
                {
                    if (IsMultiGeometry)
                    {
                        // For multi-geometries only the geometries list is exposed, so the
                        // Cast<Geometry>() calls made by the creation methods hold.
                        return _geometries.ToList<Shape>();
                    }
                    return _figures.ToList<Shape>();
                }
            }

            public void Add (Geometry geom)
            {
                _geometries.Add(geom);
                // Parent is set here so EndGeometry can step back up to the enclosing collection.
                geom.Parent = this;
            }
            /// <summary>
            /// Figures are kept in call order. For a polygon, the first figure is the shell and the
            /// later ones are the inner rings.
            /// </summary>
            public void Add (Figure figure)
            {
                _figures.Add(figure);
            }
        };

        /// <summary>
        /// Constructs a JoobGeometryBuilder.
        /// </summary>
        public JoobGeometryBuilder ()
        {
            // Set the valid states.
            _states.Push(State.Finish);
            // Finish is pushed first so it sits under Geometry. Once the root's End pops
            // Geometry's replacement, Finish is on top and only GetConstructedGeometry is allowed.
            _states.Push(State.Geometry);
        }

        /// <summary>
        /// Begins a geometry of the given GeometryType. Used for nesting geometries inside of a GeometryCollection.
        /// </summary>
        /// <param name="type">Type of geometry to build.</param>
        public void BeginGeometry (GeometryType type)
        {
            // Check we are calling this method at the correct time, and get what GeometryType we need to set for the geometry.
            switch (type)
            {
                // Each case validates the call order before the tree is touched. An out-of-order
                // call therefore throws and leaves _curGeometry and _rootGeometry as they were.
                case GeometryType.Point:
                    TransitionState(Transition.Begin_Point);
                    break;
                case GeometryType.LineString:
                    TransitionState(Transition.Begin_LineString);
                    break;
                case GeometryType.LinearRing:
                    TransitionState(Transition.Begin_LinearRing);
                    break;
                case GeometryType.Polygon:
                    TransitionState(Transition.Begin_Polygon);
                    break;
                case GeometryType.MultiPoint:
                    TransitionState(Transition.Begin_MultiPoint);
                    break;
                case GeometryType.MultiLineString:
                    TransitionState(Transition.Begin_MultiLineString);
                    break;
                case GeometryType.MultiPolygon:
                    TransitionState(Transition.Begin_MultiPolygon);
                    break;
                case GeometryType.GeometryCollection:
                    TransitionState(Transition.Begin_GeometryCollection);
                    break;
                // Types outside the eight listed here are rejected before any state changes.
                default:
                    throw new JoobSpatialException (
                        Resources.Joob_SpatialInvalidType.FormatCurrentCulture(type));
            }
            // _curGeometry is null only before the first BeginGeometry, because EndGeometry on the
            // root sets it back to null and the state machine then allows only Finish. So this
            // branch creates the root exactly once.
            if (_curGeometry == null)
            {
                // Start building this Geometry.
                _curGeometry = new Geometry (type);
                _rootGeometry = _curGeometry;
            }
            else
            {
                // Nest another Geometry
                if (_curGeometry.IsMultiGeometry)
                {
                    // The state machine admits a nested Begin only inside a multi-geometry or
                    // collection state, and that state was pushed by this type's BeginGeometry.
                    Geometry childGeometry = new Geometry(type);
                    _curGeometry.Add(childGeometry);
                    _curGeometry = childGeometry;
                }
            }
        }

        /// <summary>
        /// Ends the current geometry being built.
        /// </summary>
        public void EndGeometry()
        {
            // The state is checked first, so an unexpected EndGeometry throws before _curGeometry
            // moves.
            TransitionState(Transition.End);
            // Ending the root yields null here, because the root has no Parent.
            _curGeometry = _curGeometry.Parent;
        }

        /// <summary>
        /// Begins a figure at the specified point. Used for starting a new shape when building a LineString.
        /// </summary>
        /// <param name="x">X coordinate of the new starting point of the figure.</param>
        /// <param name="y">Y coordinate of the new starting point of the figure.</param>
        public void BeginFigure(double x, double y)
        {
            BeginFigure(x, y, null);
        }

        /// <summary>
        /// Begins a figure at the specified point. Used for starting a new shape when building a LineString.
        /// </summary>
        /// <param name="x">X coordinate of the new starting point of the figure.</param>
        /// <param name="y">Y coordinate of the new starting point of the figure.</param>
        /// <param name="z">Z coordinate of the new starting point of the figure.</param>
        public void BeginFigure(double x, double y, double? z)
        {
            // The transition is validated before the coordinates, so a wrong-order call is
            // reported even when the point is also invalid.
            TransitionState (Transition.BeginFigure);

            ValidatePoint (x, y, z);

            // The figure always starts with its first point, so every stored figure has at least
            // one point.
            _curFigure = new Figure
            {
                Points = { new Point(x, y, z) }
            };
            // The figure is attached now, not at EndFigure, so later AddLine calls append to a
            // list that is already part of the tree.
            _curGeometry.Add(_curFigure);
        }
        
        /// <summary>
        /// Closes the current outline we are building.
        /// </summary>
        public void EndFigure ()
        {
            // Ring closure and minimum point counts are checked inside this transition, using
            // _curFigure. For that reason _curFigure is cleared only after the transition
            // succeeds.
            TransitionState (Transition.EndFigure);

            _curFigure = null;
        }

        /// <summary>
        /// Adds a point to the current figure. Used for building Linestrings.
        /// </summary>
        /// <param name="x">X coordinate of the new point to add to the current figure.</param>
        /// <param name="y">Y coordinate of the new point to add to the current figure.</param>
        public void AddLine (double x, double y)
        {
            AddLine (x, y, null);
        }
        
        /// <summary>
        /// Adds a point to the current figure. Used for building Linestrings.
        /// </summary>
        /// <param name="x">X coordinate of the new point to add to the current figure.</param>
        /// <param name="y">Y coordinate of the new point to add to the current figure.</param>
        /// <param name="z">Z coordinate of the new point to add to the current figure.</param>
        public void AddLine (double x, double y, double? z)
        {
            // AddLine is accepted only in the LineString, LinearRing and Polygon building states.
            // A Point figure holds exactly the one coordinate given to BeginFigure.
            TransitionState (Transition.AddLine);
            ValidatePoint(x, y, z);
            _curFigure.Points.Add(new Point (x, y, z));
        }

        /// <summary>
        /// Creates a new <see cref="JoobGeometry"/> from the current state of the JoobGeometryBuilder.
        /// </summary>
        /// <param name="lifetime">The lifetime specifies whether you intend dispose the JoobGeometry by yourself later.</param>
        /// <returns>The JoobGeometry constructed.</returns>
        public JoobGeometry GetConstructedGeometry (ClassPersistence lifetime)
        {
            // Finish is accepted only when Finish is on top of the stack. Because that state does
            // not change, repeated calls each build a new native geometry from the same tree.
            TransitionState (Transition.Finish);

            IntPtr gPtr = IntPtr.Zero;

            // _rootGeometry is non-null here, because reaching the Finish state requires a
            // successful BeginGeometry on the root.
            switch (_rootGeometry.Type)
            {
                case GeometryType.Point:
                    gPtr = CreatePoint (_rootGeometry);
                    break;
                case GeometryType.LineString:
                    gPtr = CreateLineString (_rootGeometry, false);
                    break;
                case GeometryType.LinearRing:
                    gPtr = CreateLineString (_rootGeometry, true);
                    break;
                case GeometryType.Polygon:
                    gPtr = CreatePolygon (_rootGeometry);
                    break;
                case GeometryType.MultiPoint:
                    gPtr = CreateMultiPoint (_rootGeometry);
                    break;
                case GeometryType.MultiLineString:
                    gPtr = CreateMultiLineString (_rootGeometry);
                    break;
                case GeometryType.MultiPolygon:
                    gPtr = CreateMultiPolygon (_rootGeometry);
                    break;
                case GeometryType.GeometryCollection:
                    gPtr = CreateGeometryCollection (_rootGeometry);
                    break;
            }

            // The native handle is wrapped only when it is non-zero. Otherwise null is returned.
            if (gPtr == IntPtr.Zero)
            {
                return null;
            }

            // The native pointer is handed to JoobGeometry together with the caller's lifetime.
            return new JoobGeometry(lifetime, gPtr, true);
        }
        
        /// <summary>
        /// This method is used to implement the second half of the State Machine being used to ensure that
        /// the caller is calling methods in the correct order. Calls are intended to be sequential. If they
        /// are not, it throws <see cref="JoobSpatialException"/> to detail what will be acceptable
        /// at this point in the process.
        /// </summary>
        /// <param name="transition">Transition to make in the State Machine.</param>
        private void TransitionState(Transition transition)
        {
            // This is recorded before any check so that Expected can name the call that was
            // actually made.
            _transition = transition;

            switch (_states.Peek())
            {
                case State.Geometry:
                    switch (transition)
                    {
                        case Transition.Begin_Point:
                            // At the root, ReplaceState swaps Geometry for the chosen type,
                            // keeping the depth at two entries: the type and Finish.
                            ReplaceState(State.Point);
                            return;
                        case Transition.Begin_LineString:
                            ReplaceState(State.LineString);
                            return;
                        case Transition.Begin_LinearRing:
                            ReplaceState(State.LinearRing);
                            return;
                        case Transition.Begin_Polygon:
                            ReplaceState(State.Polygon);
                            return;
                        case Transition.Begin_MultiPoint:
                            ReplaceState(State.MultiPoint);
                            return;
                        case Transition.Begin_MultiLineString:
                            ReplaceState(State.MultiLineString);
                            return;
                        case Transition.Begin_MultiPolygon:
                            ReplaceState(State.MultiPolygon);
                            return;
                        case Transition.Begin_GeometryCollection:
                            ReplaceState(State.GeometryCollection);
                            return;
                        default:
                            // Begin is reported generically as BeginGeometry, because any geometry
                            // type is acceptable here.
                            Expected(Transition.Begin);
                            return;
                    }
                
                case State.Point:
                    switch (transition)
                    {
                        case Transition.BeginFigure:
                            ReplaceState(State.PointBuilding);
                            return;
                        // End without a figure is allowed, which produces a Point with no
                        // coordinates.
                        case Transition.End:
                            // Popping returns to the enclosing multi-geometry, or to Finish for
                            // the root.
                            ReturnState();
                            return;
                        default:
                            Expected(Transition.BeginFigure, Transition.End);
                            return;
                    }
                case State.PointBuilding:
                    if (transition != Transition.EndFigure)
                    {
                        Expected(Transition.EndFigure);
                    }
                    else
                    {
                        ReplaceState(State.PointBuilt);
                    }
                    return;
                case State.PointBuilt:
                    if (transition != Transition.End)
                    {
                        Expected(Transition.End);
                    }
                    else
                    {
                        ReturnState();
                    }
                    return;
                
                case State.LineString:
                    switch (transition)
                    {
                        case Transition.BeginFigure:
                            ReplaceState(State.LineStringBuilding);
                            return;
                        case Transition.End:
                            ReturnState();
                            return;
                        default:
                            Expected(Transition.BeginFigure, Transition.End);
                            return;
                    }
                case State.LineStringBuilding:
                    switch (transition)
                    {
                        // AddLine leaves the state unchanged, so any number of points can follow
                        // BeginFigure.
                        case Transition.AddLine:
                            return;
                        case Transition.EndFigure:
                            // Repeated points count once. For example, (0,0),(0,0),(1,1) has 2
                            // distinct points and passes, while (0,0),(0,0) has 1 and fails.
                            if (!HasEnoughDistinctPoints(2))
                            {
                                throw new JoobSpatialException(
                                    Resources.Joob_SpatialLineStringNeedsTwoPoints);
                            }
                            ReplaceState(State.LineStringBuilt);
                            return;
                        default:
                            Expected(Transition.AddLine, Transition.EndFigure);
                            return;
                    }
                case State.LineStringBuilt:
                    if (transition != Transition.End)
                    {
                        Expected(Transition.End);
                    }
                    else
                    {
                        ReturnState();
                    }
                    return;

                case State.LinearRing:
                    switch (transition)
                    {
                        case Transition.BeginFigure:
                            ReplaceState(State.LinearRingBuilding);
                            return;
                        case Transition.End:
                            ReturnState();
                            return;
                        default:
                            Expected(Transition.BeginFigure, Transition.End);
                            return;
                    }
                case State.LinearRingBuilding:
                    switch (transition)
                    {
                        case Transition.AddLine:
                            return;
                        case Transition.EndFigure:
                            // A closed ring repeats its first point, so A,B,C,A counts as 3
                            // distinct points and passes. A,B,A counts as 2 and fails.
                            if (!HasEnoughDistinctPoints(3))
                            {
                                throw new JoobSpatialException(
                                    Resources.Joob_SpatialLinearRingNeedsThreePoints);
                            }
                            // Closure uses Point ==, so the last point must match the first
                            // exactly, including whether Z is present.
                            if (_curFigure.Points.First() != _curFigure.Points.Last())
                            {
                                throw new JoobSpatialException(
                                    Resources.Joob_SpatialLinearRingNotRing);
                            }
                            ReplaceState(State.LinearRingBuilt);
                            return;
                        default:
                            Expected(Transition.AddLine, Transition.EndFigure);
                            return;
                    }
                case State.LinearRingBuilt:
                    if (transition != Transition.End)
                    {
                        Expected(Transition.End);
                    }
                    else
                    {
                        ReturnState();
                    }
                    return;

                case State.Polygon:
                    switch (transition)
                    {
                        case Transition.BeginFigure:
                            ReplaceState(State.PolygonBuilding);
                            return;
                        case Transition.End:
                            ReturnState();
                            return;
                        default:
                            Expected(Transition.BeginFigure, Transition.End);
                            return;
                    }
                case State.PolygonBuilding:
                    switch (transition)
                    {
                        case Transition.AddLine:
                            return;
                        case Transition.EndFigure:
                            if (!HasEnoughDistinctPoints(3))
                            {
                                throw new JoobSpatialException(
                                    Resources.Joob_SpatialPolygonRingNeedsThreePoints);
                            }
                            if (_curFigure.Points.First() != _curFigure.Points.Last())
                            {
                                throw new JoobSpatialException(
                                    Resources.Joob_SpatialPolygonRingNotRing);
                            }
                            // The state goes back to Polygon instead of a built state, so further
                            // BeginFigure calls add inner rings until End.
                            ReplaceState(State.Polygon);
                            return;
                        default:
                            Expected(Transition.AddLine, Transition.EndFigure);
                            return;
                    }
                    
                case State.MultiPoint:
                    switch (transition)
                    {
                        case Transition.Begin_Point:
                            // CallState pushes, so the nested Point's End pops back to MultiPoint
                            // and further points can be added.
                            CallState(State.Point);
                            return;
                        case Transition.End:
                            ReturnState();
                            return;
                        default:
                            Expected(Transition.Begin_Point, Transition.End);
                            return;
                    }
                case State.MultiLineString:
                    switch (transition)
                    {
                        case Transition.Begin_LineString:
                            CallState(State.LineString);
                            return;
                        case Transition.End:
                            ReturnState();
                            return;
                        default:
                            Expected(Transition.Begin_LineString, Transition.End);
                            return;
                    }
                case State.MultiPolygon:
                    switch (transition)
                    {
                        case Transition.Begin_Polygon:
                            CallState(State.Polygon);
                            return;
                        case Transition.End:
                            ReturnState();
                            return;
                        default:
                            Expected(Transition.Begin_Polygon, Transition.End);
                            return;
                    }
                // A collection accepts any type, including further collections, each one pushed so
                // its End returns here.
                case State.GeometryCollection:
                    switch (transition)
                    {
                        case Transition.Begin_Point:
                            CallState(State.Point);
                            return;
                        case Transition.Begin_LineString:
                            CallState(State.LineString);
                            return;
                        case Transition.Begin_LinearRing:
                            CallState(State.LinearRing);
                            return;
                        case Transition.Begin_Polygon:
                            CallState(State.Polygon);
                            return;
                        case Transition.Begin_MultiPoint:
                            CallState(State.MultiPoint);
                            return;
                        case Transition.Begin_MultiLineString:
                            CallState(State.MultiLineString);
                            return;
                        case Transition.Begin_MultiPolygon:
                            CallState(State.MultiPolygon);
                            return;
                        case Transition.Begin_GeometryCollection:
                            CallState(State.GeometryCollection);
                            return;
                        case Transition.End:
                            ReturnState();
                            return;
                    }
                    // An unmatched transition inside a collection falls through to the generic
                    // Expected below.
                    break;
                case State.Finish:
                    if (transition != Transition.Finish)
                    {
                        // Every call after the root has ended, except GetConstructedGeometry, is
                        // rejected here.
                        throw new JoobSpatialException(
                            Resources.Joob_SpatialNoMoreCallsExpected.FormatCurrentCulture("GetConstructedGeometry"));
                    }
                    return;
                default:
                    return;
            }
            Expected(Transition.Begin, Transition.End);
        }

        /// <summary>
        /// Transforms the state by pushing the new State onto the state stack.
        /// </summary>
        private void CallState(State state)
        {
            // The count includes the Finish entry and the root entry. With the default of 20, a
            // push is refused once 21 entries are already on the stack. The check happens before
            // the push, so a refused Begin leaves the stack unchanged.
            if (_states.Count > MaxGeometriesInCollection)
            {
                throw new JoobSpatialException(
                    Resources.Joob_SpatialNestingOverflow.FormatCurrentCulture(MaxGeometriesInCollection));
            }
            _states.Push(state);
        }

        /// <summary>
        /// Transforms the state by popping this from the top of the state stack.
        /// </summary>
        private void ReturnState()
        {
            // The stack is never emptied here, because Finish accepts only Finish and never pops.
            _states.Pop();
        }

        /// <summary>
        /// Transforms the state by popping this from the top of the state stack, and then pushing
        /// the new state to the stack.
        /// </summary>
        /// <param name="state">The new state to push to the stack.</param>
        private void ReplaceState(State state)
        {
            // Pop then Push keeps the depth unchanged, unlike CallState, so it is not limited by
            // MaxGeometriesInCollection.
            _states.Pop();
            _states.Push(state);
        }

        /// <summary>
        /// Tells if the current figure counts as a valid shape by using the number of distinct point objects.
        /// </summary>
        /// <param name="expected">The minimum number of distinct points for it to count as valid.</param>
        /// <returns>True, if there has been enough points set so far, False otherwise.</returns>
        private bool HasEnoughDistinctPoints(int expected)
        {
            // Distinct uses Point's Equals and GetHashCode overrides, so duplicates are judged by
            // X, Y and Z together.
            return _curFigure.Points.Distinct().Count() >= expected;
        }

        /// <summary>
        /// Throws a <see cref="JoobSpatialException"/> detailing what method was expected to be called and
        /// what was actually called.
        /// </summary>
        /// <param name="what">The method that should have been called.</param>
        private void Expected(Transition what)
        {
            // Always throws. Callers return after it only to satisfy the switch.
            throw new JoobSpatialException(Resources.Joob_SpatialUnexpectedCall
                .FormatCurrentCulture(TransitionToString(what), TransitionToString(_transition)));
        }

        /// <summary>
        /// Throws a <see cref="JoobSpatialException"/> detailing what methods were expected to be called and
        /// what was actually called.
        /// </summary>
        /// <param name="what">The first of two methods that should have been called.</param>
        /// <param name="what2">The second of two methods that should have been called.</param>
        private void Expected(Transition what, Transition what2)
        {
            throw new JoobSpatialException(Resources.Joob_SpatialUnexpectedCall2
                .FormatCurrentCulture(TransitionToString(what), TransitionToString(what2), TransitionToString(_transition)));
        }

        /// <summary>
        /// Creates a JoobGeometry that represents a point geometry with the given coordinates.
        /// </summary>
        /// <param name="lifetime">The lifetime to use for the JoobGeometry.</param>
        /// <param name="x">x-coordinate of point</param>
        /// <param name="y">y-coordinate of point</param>
        /// <returns>newly constructed JoobGeometry representing point</returns>
        public static JoobGeometry CreatePoint(ClassPersistence lifetime, double x, double y)
        {
            // Z is null, so a 2D point is produced.
            return CreatePoint(lifetime, x, y, null);
        }

        /// <summary>
        /// Creates a JoobGeometry that represents a point geometry with the given coordinates.
        /// </summary>
        /// <param name="lifetime">The lifetime to use for the JoobGeometry.</param>
        /// <param name="x">x-coordinate of point</param>
        /// <param name="y">y-coordinate of point</param>
        /// <param name="z">z-coordinate of point</param>
        /// <returns>newly constructed JoobGeometry representing point</returns>
        public static JoobGeometry CreatePoint(ClassPersistence lifetime, double x, double y, double? z)
        {
            // Non-finite coordinates are rejected before any native allocation happens.
            ValidatePoint(x, y, z);

            IntPtr gPtr = CreatePoint(
                new Figure
                {
                    Points = { new Point(x, y, z) }
                });

            return new JoobGeometry(lifetime, gPtr, true);
        }
        
        /// <summary>
        /// Internal method which accepts a <see cref="Geometry"/> as <see cref="JoobGeometryBuilder"/> might
        /// create and makes a Point out of it.
        /// </summary>
        /// <param name="geometry">geometry which contains a point.</param>
        /// <returns>Ptr to the GEOS Point object.</returns>
        private static IntPtr CreatePoint (Geometry geometry)
        {
            Figure fig = null;
            if (geometry != null && geometry.Type == GeometryType.Point)
            {
                if (geometry.Children.Count() > 0)
                {
                    fig = geometry.Children.First() as Figure;
                }
            }
            return CreatePoint(fig);
        }
        
        /// <summary>
        /// Internal method which accepts a <see cref="Figure"/> as <see cref="JoobGeometryBuilder"/> might
        /// create and makes a Point out of it.
        /// </summary>
        /// <param name="figure">figure which contains a point.</param>
        /// <returns>Returns IntPtr the GEOS Point object.</returns>
        [SecuritySafeCritical]
        private static IntPtr CreatePoint (Figure figure)
        {
            int errCode = 0;
            IntPtr seq = IntPtr.Zero;
            // When there is no figure, seq stays IntPtr.Zero and is passed as-is to the native
            // point constructor.
            if (figure != null && figure.Points.Count >= 1)
            {
                // For a single point this is 3 only when the point has a Z.
                int dimension = GetMaxDimension(figure);

                // Create a sequence to store the coordinates in.
                seq = GeosNativeMethods.CreatePointSequence(JoobGeometry.Handle, 1, dimension, out errCode);
                SpatialExceptionHelper.CheckError(errCode, seq);
                
                // Set the coordinate for dimension 0.
                Point p = figure.Points[0];
                SpatialExceptionHelper.CheckError(GeosNativeMethods.SetPointX(JoobGeometry.Handle, seq, 0, p.X));
                // Set the coordinate for dimension 1.
                SpatialExceptionHelper.CheckError(GeosNativeMethods.SetPointY(JoobGeometry.Handle, seq, 0, p.Y));

                // Set the coordinate for dimension 2.
                if (dimension == 3 && p.Z != null)
                {
                    SpatialExceptionHelper.CheckError(GeosNativeMethods.SetPointZ(JoobGeometry.Handle, seq, 0, (double)p.Z));
                }
            }

            // CheckError receives both the code and the pointer so that a zero pointer is also
            // reported.
            IntPtr ptr = GeosNativeMethods.CreatePoint (JoobGeometry.Handle, seq, out errCode);
            SpatialExceptionHelper.CheckError(errCode, ptr);
            return ptr;
        }

        /// <summary>
        /// Internal method which accepts a <see cref="Geometry"/> as <see cref="JoobGeometryBuilder"/> might
        /// create and makes a Linestring out of it.
        /// </summary>
        /// <param name="geometry">geometry which contains a line string.</param>
        /// <param name="isRing">true if this is a ring, false otherwise.</param>
        /// <returns>Ptr to the GEOS Lineestring object.</returns>
        private static IntPtr CreateLineString(Geometry geometry, bool isRing)
        {
            Figure fig = null;
            if (geometry != null)
            {
                if (geometry.Type == GeometryType.LineString || geometry.Type == GeometryType.LinearRing)
                {
                    if (geometry.Children.Count() > 0)
                    {
                        fig = geometry.Children.First() as Figure;
                    }
                }
            }
            return CreateLineString(fig, isRing);
        }

        /// <summary>
        /// Internal method which accepts a <see cref="Figure"/> as <see cref="JoobGeometryBuilder"/> might
        /// create and makes a Linestring out of it.
        /// </summary>
        /// <param name="figure">figure which contains a line string.</param>
        /// <param name="isRing">True if this is a LinearRing, False for a Linestring.</param>
        /// <param name="dimension">Dimension to force, or null if to use the default of Figure.</param>
        /// <returns>Ptr to the GEOS Lineestring object.</returns>
        [SecuritySafeCritical]
        private static IntPtr CreateLineString(Figure figure, bool isRing, int? dimension = null)
        {
            int errCode = 0;
            IntPtr seq = IntPtr.Zero;
            if (figure != null)
            {
                // A forced dimension lets every ring of a polygon share one coordinate dimension,
                // even when only some rings carry Z.
                int dim = dimension ?? GetMaxDimension(figure);

                // Create a sequence to store the coordinates in.
                seq = GeosNativeMethods.CreatePointSequence(JoobGeometry.Handle, (uint)figure.Points.Count, dim, out errCode);
                SpatialExceptionHelper.CheckError(errCode, seq);
                
                for (var index = 0; index < figure.Points.Count; index++)
                {
                    Point p = figure.Points[index];

                    // Set the coordinate for dimension 0.
                    SpatialExceptionHelper.CheckError(GeosNativeMethods.SetPointX(JoobGeometry.Handle, seq, (uint)index, p.X));
                    // Set the coordinate for dimension 1.
                    SpatialExceptionHelper.CheckError(GeosNativeMethods.SetPointY(JoobGeometry.Handle, seq, (uint)index, p.Y));

                    // Set the coordinate for dimension 2.
                    if (dim == 3 && p.Z != null)
                    {
                        SpatialExceptionHelper.CheckError(GeosNativeMethods.SetPointZ(JoobGeometry.Handle, seq, (uint)index, (double)p.Z));
                    }
                }
            }
            
            IntPtr ptr = isRing ? GeosNativeMethods.CreateLinearRing(JoobGeometry.Handle, seq, out errCode)
                        : GeosNativeMethods.CreateLineString(JoobGeometry.Handle, seq, out errCode);

            SpatialExceptionHelper.CheckError(errCode, ptr);
            return ptr;
        }

        /// <summary>
        /// Internal method which accepts a <see cref="Geometry"/> with type Polygon as <see cref="JoobGeometryBuilder"/> might
        /// create and makes a Polygon out of it.
        /// </summary>
        /// <param name="geometry">geometry which is of type polygon.</param>
        /// <returns>Ptr to the GEOS Polygon object.</returns>
        [SecuritySafeCritical]
        private static IntPtr CreatePolygon (Geometry geometry)
        {
            int errCode;
            IntPtr shell = IntPtr.Zero;
            List<IntPtr> rings = new List<IntPtr>();
            if (geometry != null && geometry.Type == GeometryType.Polygon && geometry.Children.Count() > 0)
            {
                // The dimension is taken over all rings. If any ring has a Z, every ring is built
                // 3D.
                int dim = GetMaxDimension(geometry);

                // The first figure is the shell. The rest become inner rings in the order they
                // were begun.
                shell = CreateLineString(geometry.Children.First() as Figure, true, dim);
                for (int i = 1; i < geometry.Children.Count(); i++)
                {
                    Figure f = geometry.Children.ElementAt(i) as Figure;
                    rings.Add(CreateLineString(f, true, dim));
                }
            }
            else
            {
                // A polygon ended without figures gets a ring built from no figure, and so no
                // coordinate sequence.
                shell = CreateLineString((Geometry)null, true);
            }
            // Shell and inner rings are passed to the native constructor together.
            IntPtr ptr = GeosNativeMethods.CreatePolygon (JoobGeometry.Handle, shell, rings.ToArray(), (uint)rings.Count, out errCode);
            SpatialExceptionHelper.CheckError(errCode, ptr);
            return ptr;
        }

        /// <summary>
        /// Internal method which accepts a <see cref="Geometry"/> with type MultiPoint as <see cref="JoobGeometryBuilder"/> might
        /// create and makes a MultiPoint out of it.
        /// </summary>
        /// <param name="geometry">geometry which is of type multipoint.</param>
        /// <returns>Ptr to the GEOS MultiPoint object.</returns>
        [SecuritySafeCritical]
        private static IntPtr CreateMultiPoint(Geometry geometry)
        {
            List<IntPtr> points = new List<IntPtr>();
            if (geometry != null && geometry.Type == GeometryType.MultiPoint)
            {
                // Only Point children are kept, and each becomes its own native point before
                // grouping.
                points.AddRange(
                    geometry.Children.Cast<Geometry>().Where(
                        g => g.Type == GeometryType.Point).Select(g => CreatePoint(g)));
            }
            int errCode;
            IntPtr ptr = GeosNativeMethods.CreateGeometryCollection(JoobGeometry.Handle, (int)GeometryType.MultiPoint,
                points.ToArray(), (uint)points.Count(), out errCode);
            SpatialExceptionHelper.CheckError(errCode, ptr);
            return ptr;
        }

        /// <summary>
        /// Internal method which accepts a <see cref="Geometry"/> with type MultiLineString as <see cref="JoobGeometryBuilder"/> might
        /// create and makes a MultiLineString out of it.
        /// </summary>
        /// <param name="geometry">geometry which is of type multilinestring.</param>
        /// <returns>Ptr to the GEOS MultiLineString object.</returns>
        [SecuritySafeCritical]
        private static IntPtr CreateMultiLineString(Geometry geometry)
        {
            List<IntPtr> lineStrings = new List<IntPtr>();
            if (geometry != null && geometry.Type == GeometryType.MultiLineString)
            {
                // Children of both line types are built, each with its own ring flag.
                lineStrings.AddRange(
                    geometry.Children.Cast<Geometry>().Where(
                        g => g.Type == GeometryType.LineString || g.Type == GeometryType.LinearRing).Select(g => CreateLineString(g, g.Type == GeometryType.LinearRing)));
            }
            int errCode;
            IntPtr ptr = GeosNativeMethods.CreateGeometryCollection(JoobGeometry.Handle, (int)GeometryType.MultiLineString,
                lineStrings.ToArray(), (uint)lineStrings.Count(), out errCode);
            SpatialExceptionHelper.CheckError(errCode, ptr);
            return ptr;
        }

        /// <summary>
        /// Internal method which accepts a <see cref="Geometry"/> with type MultiPolygon as <see cref="JoobGeometryBuilder"/> might
        /// create and makes a MultiPolygon out of it.
        /// </summary>
        /// <param name="geometry">geometry which is of type multipolygon.</param>
        /// <returns>Ptr to the GEOS MultiPolygon object.</returns>
        [SecuritySafeCritical]
        private static IntPtr CreateMultiPolygon(Geometry geometry)
        {
            List<IntPtr> polygons = new List<IntPtr>();
            if (geometry != null && geometry.Type == GeometryType.MultiPolygon)
            {
                polygons.AddRange(
                    geometry.Children.Cast<Geometry>().Where(
                        g => g.Type == GeometryType.Polygon).Select(g => CreatePolygon(g)));
            }
            int errCode;
            IntPtr ptr = GeosNativeMethods.CreateGeometryCollection(JoobGeometry.Handle, (int)GeometryType.MultiPolygon,
                polygons.ToArray(), (uint)polygons.Count(), out errCode);
            SpatialExceptionHelper.CheckError(errCode, ptr);
            return ptr;
        }

        /// <summary>
        /// Internal method which accepts a <see cref="Geometry"/> with type <see cref="GeometryType.GeometryCollection"/>
        /// and creates a collection out of it.
        /// </summary>
        /// <param name="geometry">The geometry which is of type <see cref="GeometryType.GeometryCollection"/>.</param>
        /// <returns>Ptr to the GEOS geometry collection.</returns>
        [SecuritySafeCritical]
        private static IntPtr CreateGeometryCollection(Geometry geometry)
        {
            List<IntPtr> geometries = new List<IntPtr>();
            if (geometry != null && geometry.Type == GeometryType.GeometryCollection)
            {
                // Nested collections are built depth-first through the matching Create method, so
                // deep nesting recurses once per level. The depth of that recursion is capped by
                // MaxGeometriesInCollection.
                var geometrylist = geometry.Children.Cast<Geometry>();
                foreach (Geometry g in geometrylist)
                {
                    switch (g.Type)
                    {
                        case GeometryType.Point:
                            geometries.Add(CreatePoint(g));
                            break;
                        case GeometryType.LineString:
                            geometries.Add(CreateLineString(g, false));
                            break;
                        case GeometryType.LinearRing:
                            geometries.Add(CreateLineString(g, true));
                            break;
                        case GeometryType.Polygon:
                            geometries.Add(CreatePolygon(g));
                            break;
                        case GeometryType.MultiPoint:
                            geometries.Add(CreateMultiPoint(g));
                            break;
                        case GeometryType.MultiLineString:
                            geometries.Add(CreateMultiLineString(g));
                            break;
                        case GeometryType.MultiPolygon:
                            geometries.Add(CreateMultiPolygon(g));
                            break;
                        case GeometryType.GeometryCollection:
                            geometries.Add(CreateGeometryCollection(g));
                            break;
                    }
                }
            }
            int errCode;
            IntPtr ptr = GeosNativeMethods.CreateGeometryCollection(JoobGeometry.Handle, (int)GeometryType.GeometryCollection,
                geometries.ToArray(), (uint)geometries.Count(), out errCode);
            SpatialExceptionHelper.CheckError(errCode, ptr);
            return ptr;
        }

        /// <summary>
        /// Ensures that the point values sent to methods which accept points are valid;
        /// not infinite or NaN.
        /// </summary>
        /// <param name="x">x coordinate value.</param>
        /// <param name="y">y coordinate value.</param>
        /// <param name="z">z coordinate value.</param>
        private static void ValidatePoint(double x, double y, double? z)
        {
            if (!IsPointValid(x, y, z))
            {
                throw new JoobSpatialException(Resources.Joob_SpatialPointCoordinateIsNotValid);
            }
        }
        
        private static bool IsPointValid(double x, double y, double? z)
        {
            // Z is checked only when present. A null Z is always accepted.
            return IsFinite(x) && IsFinite(y) && (z == null || IsFinite((double)z));
        }

        private static bool IsFinite (double a)
        {
            // Both NaN and positive and negative infinity are rejected.
            return !double.IsNaN(a) && !double.IsInfinity(a);
        }

        /// <summary>
        /// Retrieves the appropriate dimension by searching all Points in the Figure.
        /// </summary>
        /// <param name="figure">The Figure to extract the dimension from.</param>
        /// <returns>2, or 3 if any of the Points have Z values.</returns>
        private static int GetMaxDimension (Figure figure)
        {
            // A null or Z-free figure yields 2.
            if (figure == null || !figure.Points.Any(point => point.Z != null))
            {
                return 2;
            }
            return 3;
        }

        /// <summary>
        /// Retrieves the appropriate dimension by searching all Points in the shape, if any have
        /// a Z value, it will return 3.
        /// </summary>
        /// <param name="geometry">The Geometry to search for dimension.</param>
        /// <returns>2, or 3 if any of the Shapes have Z values.</returns>
        private static int GetMaxDimension(Geometry geometry)
        {
            // Multi-geometries recurse through their children, so one Z anywhere in the tree makes
            // the whole result 3D.
            if (geometry.IsMultiGeometry)
            {
                if (geometry.Children.Cast<Geometry>().Any(g => GetMaxDimension(g) == 3))
                {
                    return 3;
                }
            }
            else
            {
                if (geometry.Children.Cast<Figure>().Any(f => GetMaxDimension(f) == 3))
                {
                    return 3;
                }
            }
            return 2;
        }
        
        /// <summary>
        /// Turns a Transition into a string detailing what method is being discussed.
        /// </summary>
        /// <param name="transition">Transition discussed in a call to <see cref="TransitionState"/>.</param>
        /// <returns>Returns name of method, for example for Begin_LinearRing returns
        /// BeginGeometry(LinearRing), and for BeginFigure returns BeginFigure.</returns>
        private static string TransitionToString(Transition transition)
        {
            // Begin and End become BeginGeometry and EndGeometry.
            if (transition == Transition.Begin || transition == Transition.End)
            {
                return transition + "Geometry";
            }
            string label = transition.ToString();
            if (!label.Contains("_"))
            {
                return label;
            }
            // For example, Begin_Polygon becomes BeginGeometry(Polygon). Names without an
            // underscore, such as AddLine, are returned unchanged.
            return label.Replace("_", "Geometry(") + ")";
        }
    }
}
