/*
 * Represents an axis-aligned box whose lower and upper bounds per dimension live on the server and
 * are read or written through remote method calls. Constructors that take bounds send them at once
 * through setBounds. The constructor built from a native geometry handle first works the bounds
 * out from that geometry. The LowerBounds and UpperBounds getters fetch both lists with a single
 * getBounds call and cache them. Each call resolves its method descriptor from the class metadata
 * that the static constructor loads once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;

using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob {
    /// <summary>
    /// <inheritdoc cref="RootSchema.JadeRegion" path="/summary"/>
    /// </summary>
    [MetadataType(typeof(JoobRegionMetadata))]
    [JomlType(JomlTypeKind.Joob, "JoobRegion", typeof(JoobGeometry))]
    [DataContract(IsReference = true)]
    public class JoobRegion : JoobGeometry, IEnvelope, IMultiDimensionalObject {
        /// <summary>
        /// Holds the JadeRegion class metadata with its getBounds, setBounds and _appendBounds
        /// method entries, shared by every instance.
        /// </summary>
        private static JoobRegionMetadata _metaModel;
        /// <summary>
        /// Cached bounds, one entry per dimension. They are null until LoadBounds first runs, and
        /// only LoadBounds fills them.
        /// </summary>
        private System.Collections.Generic.List<double> _lowerBounds;
        private System.Collections.Generic.List<double> _upperBounds;
        /// <summary>
        /// Runs before any constructor evaluates _metaModel.metaClass in its base call, so the
        /// metadata is ready for the first instance.
        /// </summary>
        static JoobRegion() {
            _metaModel = MetadataCache<JoobRegionMetadata>.GetData();
        }
        /// <summary>
        /// Standard constructor.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public JoobRegion(ClassPersistence lifetime) : base(lifetime, typeof(JoobRegion), _metaModel.metaClass) {
        }

        /// <summary>
        /// Used by deserialization and internal code only.
        /// </summary>
        protected JoobRegion(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass) {
        }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public JoobRegion(ClassPersistence lifetime, IEnumerable<double> lowerBounds, IEnumerable<double> upperBounds) : base(lifetime, typeof(JoobRegion), _metaModel.metaClass) {
            // Sends the bounds once the base object exists. Both sequences should have the same
            // count, because the sender splits the combined list in half.
            InitializeBounds(lowerBounds, upperBounds);
        }

        /// <summary>
        /// Used by deserialization and internal code only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public JoobRegion(ClassPersistence lifetime, Type type, ClassMetadata metaClass,
                    IEnumerable<double> lowerBounds, IEnumerable<double> upperBounds) : this(lifetime, type, metaClass) {
            InitializeBounds(lowerBounds, upperBounds);
        }

        /// <summary>
        /// Used by process-agent WND_CREATE methods and internal code only.
        /// </summary>
        internal JoobRegion(ClassPersistence lifetime, IntPtr geom)
                    : base(lifetime, typeof(JoobRegion), _metaModel.metaClass, geom, true) {
            // The bounds come from the native geometry instead of being passed in.
            InitializeBounds();
        }

        /// <summary>
        /// A point gives equal lower and upper bounds from its own coordinates, so point (2, 5)
        /// gives [2, 5] and [2, 5]. Any other geometry needs an exterior ring of exactly five
        /// points, and the minimum and maximum per axis are taken from it. With any other ring size
        /// no bounds are sent.
        /// </summary>
        [SecuritySafeCritical]
        private void InitializeBounds() {
            if (GeometryType == GeometryType.Point) {
                if (HasZ) {
                    InitializeBounds(new double[] { X, Y, Z }, new double[] { X, Y, Z });
                } else {
                    InitializeBounds(new double[] { X, Y }, new double[] { X, Y });
                }
            } else {
                int error;
                // Each native call returns an error code, and CheckError inspects it together with
                // the returned pointer before the next call uses that pointer.
                IntPtr exteriorRing = GeosNativeMethods.GetExteriorRing(Handle, Embedded, out error);
                SpatialExceptionHelper.CheckError(error, exteriorRing);
                IntPtr pointSeq = GeosNativeMethods.GetPointSequence(Handle, exteriorRing, out error);
                SpatialExceptionHelper.CheckError(error, pointSeq);
                uint size;
                SpatialExceptionHelper.CheckError(GeosNativeMethods.GetPointSequenceSize(Handle, pointSeq, out size));
                // Example: the ring (0,0),(4,0),(4,3),(0,3),(0,0) with Dimension 2 yields lower
                // [0, 0] and upper [4, 3].
                if (size == 5) { // should be 5 points
                    var xSet = new SortedSet<double>();
                    var ySet = new SortedSet<double>();
                    var zSet = new SortedSet<double>();
                    for (uint i = 0; i < size - 1; i++) { // last point same as the first so skip it
                        double d;
                        SpatialExceptionHelper.CheckError(GeosNativeMethods.GetPointX(Handle, pointSeq, i, out d));
                        xSet.Add(d);
                        SpatialExceptionHelper.CheckError(GeosNativeMethods.GetPointY(Handle, pointSeq, i, out d));
                        ySet.Add(d);
                        // Z is read for every point, even in two dimensions, but zSet only counts
                        // when Dimension is at least 3.
                        SpatialExceptionHelper.CheckError(GeosNativeMethods.GetPointZ(Handle, pointSeq, i, out d));
                        zSet.Add(d);
                    }
                    var lowerBounds = new System.Collections.Generic.List<double>();
                    var upperBounds = new System.Collections.Generic.List<double>();
                    // Bounds are added in axis order x, y, z and stop at Dimension, so a Dimension
                    // above 3 still yields at most three entries per list.
                    if (Dimension >= 1) {
                        lowerBounds.Add(xSet.Min);
                        upperBounds.Add(xSet.Max);
                    }
                    if (Dimension >= 2) {
                        lowerBounds.Add(ySet.Min);
                        upperBounds.Add(ySet.Max);
                    }
                    if (Dimension >= 3) {
                        lowerBounds.Add(zSet.Min);
                        upperBounds.Add(zSet.Max);
                    }
                    InitializeBounds(lowerBounds, upperBounds);
                }
            }
        }

        /// <summary>
        /// Builds one flat list of reals, all lower bounds followed by all upper bounds. At most 64
        /// values go in one call, so up to 32 dimensions need setBounds alone. Larger lists send
        /// the first 32 lower and 32 upper bounds through setBounds and the rest through
        /// _appendBounds in matching halves.
        /// </summary>
        [SecuritySafeCritical]
        private void InitializeBounds(IEnumerable<double> lowerBounds, IEnumerable<double> upperBounds) {
            var values = lowerBounds.Select(b => new JadeParamReal(b)).ToList();
            values.AddRange(upperBounds.Select(b => new JadeParamReal(b)));
            try {
                MethodDesc metaMethod = _metaModel.metaClass.GetMethodDesc(
                                                Context.ProcessAgent, _metaModel.SetBoundsMeta);

                if (values.Count() <= 64) {
                    SendMsgVoid(metaMethod.MethodName, values.ToArray());
                } else { // cannot handle enough values in one call so need to use the _appendBounds method
                    // split list in half
                    int split = values.Count() / 2;
                    // pass the first 64/2=32 lowerBounds & 32 upperBounds to setBounds
                    var range = values.GetRange(0, 32);
                    // split equals the number of dimensions, so GetRange(split, 32) starts at the
                    // first upper bound.
                    range.AddRange(values.GetRange(split, 32));
                    SendMsgVoid(metaMethod.MethodName, range.ToArray());
                    // pass the rest in 64/2=32 chunks
                    metaMethod = _metaModel.metaClass.GetMethodDesc(
                                                      Context.ProcessAgent, _metaModel.AppendBoundsMeta);
                    for (int start = 32; start < split; start += 32) {
                        // A full chunk carries 32 values per side, and the last short chunk takes
                        // count % 64 values, half per side. Example: 40 dimensions give 80 values
                        // and split 40. setBounds gets lower 0-31 and upper 40-71. Then start 32
                        // gives chunkSize 80 % 64 = 16, which sends lower 32-39 and upper 72-79.
                        // When the dimension count is a multiple of 32, start + 32 equals split,
                        // so the last chunk stays a full 64.
                        int chunkSize = ((start + 32) > split ? values.Count() % 64 : 64);
                        range = values.GetRange(start, chunkSize / 2);
                        range.AddRange(values.GetRange(split + start, chunkSize / 2));
                        SendMsgVoid(metaMethod.MethodName, range.ToArray());
                    }
                }
            } finally {
                // The parameter wrappers are disposed even if a send throws, on both the
                // single-call path and the chunked path.
                foreach (var value in values) {
                    value.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets both lists with one getBounds call that has Dimension * 2 output reals: the first
        /// Dimension are lower bounds and the rest are upper bounds. The call is skipped once both
        /// caches are set.
        /// </summary>
        [SecuritySafeCritical]
        private void LoadBounds() {
            if (_lowerBounds == null || _upperBounds == null) {
                var parameters = new List<JadeParamReal>();
                for (int i = 0; i < Dimension * 2; i++) {
                    parameters.Add(new JadeParamReal(Usage.OUTPUT));
                }
                try {
                    MethodDesc metaMethod = _metaModel.metaClass.GetMethodDesc(
                                                         Context.ProcessAgent, _metaModel.GetBoundsMeta);
                    SendMsgVoid(metaMethod.MethodName, parameters.ToArray());
                    // The caches are assigned only after the call returns, so a failed send leaves
                    // them null and the next read tries again.
                    _lowerBounds = new System.Collections.Generic.List<double>();
                    _upperBounds = new System.Collections.Generic.List<double>();
                    for (int i = 0; i < Dimension * 2; i++) {
                        JadeParamReal param = parameters[i];
                        if (i < Dimension) {
                            _lowerBounds.Add(param.Value);
                        } else {
                            _upperBounds.Add(param.Value);
                        }
                    }
                } finally {
                    foreach (var param in parameters) {
                        param.Dispose();
                    }
                }
            }
        }

        /// <inheritdoc cref="RootSchema.JadeRegion.lowerBounds" path="/summary"/>
        public ReadOnlyCollection<double> LowerBounds {
            get {
                LoadBounds();
                // Each read returns a new read-only wrapper over the cached list, so callers
                // cannot change the cache through it.
                return new ReadOnlyCollection<double>(_lowerBounds);
            }
        }

        /// <inheritdoc cref="RootSchema.JadeRegion.upperBounds" path="/summary"/>
        public ReadOnlyCollection<double> UpperBounds {
            get {
                LoadBounds();
                return new ReadOnlyCollection<double>(_upperBounds);
            }
        }

        /// <inheritdoc cref="RootSchema.JadeRegion.distance" path="/summary"/>
        [SecuritySafeCritical]
        public double Distance(JoobRegion other) {
            // Null is rejected before any parameter wrapper is built. The result comes from the
            // server's distanceRegion method, and the wrapper is disposed after the call.
            if (other == null) {
                throw new ArgumentNullException("other");
            }
            using (var targetParam = new JadeParamJadeObject(other)) {
                return SendMsgReal("distanceRegion", targetParam);
            }
        }
    }
}
