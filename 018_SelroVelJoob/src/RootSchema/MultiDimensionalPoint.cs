using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Security;

using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;

namespace SelroVel.Joob.RootSchema {
    /// <summary>
    /// <inheritdoc cref="JadeMultiDimensionalPoint" path="/summary"/>
    /// </summary>
    public class MultiDimensionalPoint : MultiDimensionalObject<MultiDimensionalPoint, MultiDimensionalPoint>,
                    IEnvelope, IMultiDimensionalObject {
        /// <summary>
        /// Shared class metadata, loaded once for the type.
        /// </summary>
        private static MultiDimensionalPointMetadata _metaModel;
        static MultiDimensionalPoint() {
            _metaModel = MetadataCache<MultiDimensionalPointMetadata>.GetData();
        }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public MultiDimensionalPoint(ClassPersistence lifetime) : base(lifetime, typeof(MultiDimensionalPoint), _metaModel.metaClass) {
        }

        /// <summary>
        /// Constructs a transient MultiDimensionalPoint instance with the specified values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <seealso cref="ClassPersistence.Transient"/>
        public MultiDimensionalPoint(params double[] values) : this(ClassPersistence.Transient, values) {
        }

        /// <summary>
        /// Constructs a MultiDimensionalPoint instance with the specified lifetime and values.
        /// </summary>
        /// <param name="lifetime">The lifetime of the instance.</param>
        /// <param name="values">The values.</param>
        public MultiDimensionalPoint(ClassPersistence lifetime, params double[] values) : base(lifetime, typeof(MultiDimensionalPoint), _metaModel.metaClass) {
            // A point needs at least one value; null and empty arrays are rejected.
            if (values == null) {
                throw new ArgumentNullException("values");
            }
            if (values.Length == 0) {
                throw new ArgumentException("values");
            }
            // Dimension is set from the number of values before the values are stored.
            Dimension = values.Length;
            // A point is its own envelope, so its lower and upper bounds are both Values.
            Envelope  = this;
            // Values are appended in order, so the first argument becomes the first dimension.
            foreach (double v in values) {
                InternalValues.Add(v);
            }
        }
        
        // -----------------------
        // Database Properties
        // -----------------------

        /// <inheritdoc cref="JadeMultiDimensionalPoint.Values" path="/summary"/>
        public ReadOnlyCollection<double> Values {
            get {
                // An unset database array reads as an empty collection rather than null.
                var values = InternalValues.GetValues() 
                          ?? new double[0];
                return new ReadOnlyCollection<double>(values);
            }
        }

        /// <summary>
        /// Each access fetches the property reference through the metadata.
        /// </summary>
        private RealArray InternalValues {
            get { return GetPropertyReference<RealArray>(
                             _metaModel.metaClass, _metaModel.ValuesMeta); }
        }

        /// <summary>
        /// Gets or sets the value of the specified dimension in the point.
        /// </summary>
        /// <param name="dimension">The dimension to get the value of (1 based for consistency with JADE).</param>
        public double this[int dimension] {
            get {
                // Accepts 1 to Dimension; for example, a 3-D point accepts 1, 2 or 3.
                if ((dimension <= 0) || (dimension > this.Dimension)) { 
                    throw new ArgumentOutOfRangeException("dimension");
                }
                return this.InternalValues[dimension];
            }
        }

        /// <inheritdoc cref="JadeMultiDimensionalPoint.contains" path="/summary"/>
        public override bool Contains(MultiDimensionalPoint other) {
            // For points, containment, within and intersection all reduce to equality.
            return this.Equals(other);
        }

        /// <inheritdoc cref="JadeMultiDimensionalPoint.within" path="/summary"/>
        public override bool Within(MultiDimensionalPoint other) {
            return this.Equals(other);
        }

        /// <inheritdoc cref="JadeMultiDimensionalPoint.disjoint" path="/summary"/>
        public override bool Disjoint(MultiDimensionalPoint other) {
            return !this.Equals(other);
        }

        /// <inheritdoc cref="JadeMultiDimensionalPoint.intersects" path="/summary"/>
        public override bool Intersects(MultiDimensionalPoint other) {
            return this.Equals(other);
        }

        /// <inheritdoc cref="JadeMultiDimensionalPoint.touches" path="/summary"/>
        public override bool Touches(MultiDimensionalPoint other) {
            // Two points never touch, cross or overlap, so these always return false.
            return false;
        }

        /// <inheritdoc cref="JadeMultiDimensionalPoint.crosses" path="/summary"/>
        public override bool Crosses(MultiDimensionalPoint other) {
            return false;
        }

        /// <inheritdoc cref="JadeMultiDimensionalPoint.overlaps" path="/summary"/>
        public override bool Overlaps(MultiDimensionalPoint other) {
            return false;
        }

        /// <inheritdoc cref="JadeMultiDimensionalPoint.equals" path="/summary"/>
        public override bool Equals(MultiDimensionalPoint other) {
            // Null and dimension mismatches throw instead of returning false, so Contains, Within,
            // Disjoint and Intersects throw in the same cases.
            if (other == null) {
                throw new ArgumentNullException("other");
            }
            if (this.Dimension != other.Dimension) {
                throw new ArgumentException(Resources.Joob_MdoDimensionsDoNotMatch, "other");
            }
            // Compares dimension by dimension and stops at the first difference; an exact double
            // comparison is used.
            for (int i = 0; i < this.Dimension; i++) {
                if (this.InternalValues[i] != other.InternalValues[i]) {
                    return false;
                }
            }
            return true;
        }

        /// <inheritdoc cref="IEnvelope.getLowerBounds" path="/summary"/>
        public ReadOnlyCollection<double> LowerBounds {
            // A point's lower and upper bounds are both its values.
            get { return this.Values; }
        }

        /// <inheritdoc cref="IEnvelope.getUpperBounds" path="/summary"/>
        public ReadOnlyCollection<double> UpperBounds {
            get { return this.Values; }
        }
    }
}
