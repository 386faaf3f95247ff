/*
 * Wraps a native geometry pointer in a persistent domain object that also stores an SRID and a
 * well-known-binary (WKB) copy of the shape. A geometry is built from WKT, from WKB or from a
 * native pointer. Initialize then reads the dimension and SRID, stores the WKB and builds an
 * envelope region. Every native call goes through the per-thread context from Handle and the
 * pointer from Embedded, which is rebuilt from the stored WKB when it is absent. Read-only
 * properties are computed on first use and cached, and operations that produce new shapes wrap the
 * returned pointer in a new instance that owns it.
 */
namespace SelroVel.Joob
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using System.Security;
    using SelroVel.Joob.Exceptions;
    using SelroVel.Joob.Interop;
    using SelroVel.Joob.Metadata;

    /// <summary>
    /// Persistence metadata comes from JoobGeometryMetadata, and IsReference makes the
    /// data-contract serializer keep shared instances as references.
    /// </summary>
    [MetadataType(typeof(JoobGeometryMetadata))]
    [JomlType(JomlTypeKind.Class, "JoobGeometry", typeof(MultiDimensionalObject<,>))]
    [DataContract(IsReference=true)]
    public class JoobGeometry : MultiDimensionalObject<JoobGeometry, JoobRegion>
    {
        /// <summary>
        /// Filled once by the static constructor. The constructors pass its metaClass to the base,
        /// and Srid and GeoData reach their stored values through it.
        /// </summary>
        private static JoobGeometryMetadata _metaModel;
        /// <summary>
        /// Defaults to true, so instances built from WKT, from WKB or from a lifetime alone free
        /// their pointer on Dispose. Only the internal pointer constructor can set it to false.
        /// </summary>
        private readonly bool _isOwner = true;

        /// <summary>
        /// One native context per thread, created lazily by Handle. A geometry used from several
        /// threads reaches its pointer through each thread's own context.
        /// </summary>
        [ThreadStatic]
        private static IntPtr _handle;
        /// <summary>
        /// Native geometry pointer. It stays zero until Initialize sets it or Embedded rebuilds it
        /// from GeoData.
        /// </summary>
        private IntPtr _embedded;

        /// <summary>
        /// Lazy caches for the read-only properties below. Null means the native library has not
        /// been asked yet, and no shown code resets a cache once it is set.
        /// </summary>
        private GeometryType? _geometryType;
        private bool? _isSimple;
        private bool? _isEmpty;
        private bool? _hasZ;
        private double? _area;
        private double? _length;
        private bool? _isRing;
        private int? _geometryCount;

        /// <summary>
        /// Runs before the first instance is built, so _metaModel is ready when the constructors
        /// pass its metaClass to the base.
        /// </summary>
        static JoobGeometry()
        {
            _metaModel = MetadataCache<JoobGeometryMetadata>.GetData();
        }

        /// <summary>
        /// Creates a wrapper with no native pointer. Embedded later rebuilds one from GeoData if
        /// GeoData has bytes.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public JoobGeometry(ClassPersistence lifetime)
            : base(lifetime, typeof(JoobGeometry), _metaModel.metaClass)
        {
        }

        protected JoobGeometry(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
            : base(lifetime, type, metaClass)
        {
        }

        public JoobGeometry(string wkt)
            : this(ClassPersistence.JDMTransient, wkt)
        {
        }

        public JoobGeometry(ClassPersistence lifetime, string wkt)
            : base(lifetime, typeof(JoobGeometry), _metaModel.metaClass)
        {
            // The parsed pointer is owned by this instance. The helper rejects a null, empty or
            // whitespace string with ArgumentNullException.
            this.Initialize(lifetime, wkt.FromWellKnowText(Handle));
        }

        public JoobGeometry(byte[] wkb)
            : this(ClassPersistence.JDMTransient, wkb)
        {
        }

        public JoobGeometry(ClassPersistence lifetime, byte[] wkb)
            : base(lifetime, typeof(JoobGeometry), _metaModel.metaClass)
        {
            // Same path as WKT, except that the helper rejects a null or zero-length array.
            this.Initialize(lifetime, wkb.FromWellKnownBinary(Handle));
        }

        internal JoobGeometry(ClassPersistence lifetime, IntPtr geom, bool isOwner)
            : this(lifetime, typeof(JoobGeometry), _metaModel.metaClass, geom, isOwner)
        {
        }

        /// <summary>
        /// Used by GeometryAt and the shape-producing operations. Passing false for isOwner marks a
        /// pointer that belongs to another geometry and must not be destroyed here.
        /// </summary>
        internal JoobGeometry(ClassPersistence lifetime, Type type, ClassMetadata metaClass, IntPtr geom, bool isOwner)
            : base(lifetime, type, metaClass)
        {
            this._isOwner = isOwner;
            this.Initialize(lifetime, geom);
        }

        [SecuritySafeCritical]
        private void Initialize(ClassPersistence lifetime, IntPtr geom)
        {
            // Set before IsEmpty is read, because IsEmpty queries through Embedded, which would
            // otherwise try to rebuild the pointer from GeoData.
            this._embedded = geom;

            // Empty geometries keep the default dimension and SRID, store no GeoData and get no
            // envelope.
            if (!this.IsEmpty)
            {
                int dimensions;
                SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.GetCoordDimensions(Handle, this._embedded, out dimensions));
                this.Dimension = dimensions;

                // A reported dimension of 3 is kept only when HasZ confirms Z values, so 3 with
                // HasZ false is stored as 2.
                if (this.Dimension == 3 && !this.HasZ)
                {
                    this.Dimension = 2;
                }

                int srid = dimensions;
                SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.GetSrid(Handle, this._embedded, out srid));
                this.Srid = srid;

                // Storing the WKB lets the shape be rebuilt later through Embedded without this
                // native pointer.
                this.InitializeGeoData();
                this.InitializeEnvelope(lifetime);
            }
        }

        [SecuritySafeCritical]
        private void InitializeGeoData()
        {
            this.GeoData = this._embedded.ToWellKnownBinary(Handle);
        }

        [SecuritySafeCritical]
        private void InitializeEnvelope(ClassPersistence lifetime)
        {
            // An instance whose runtime type is exactly JoobRegion serves as its own envelope, so
            // no further region is built for it.
            if (this.GetType() == typeof(JoobRegion))
            {
                this.Envelope = (JoobRegion)(object)this;
            }
            else
            {
                int ret;
                // The native envelope is a separate geometry. CheckError looks at ret only when
                // the returned pointer is zero.
                var embedded = Interop.GeosNativeMethods.Envelope(Handle, this._embedded, out ret);
                SpatialExceptionHelper.CheckError(ret, embedded);

                // The region wraps the envelope pointer with the same lifetime as this geometry.
                this.Envelope = new JoobRegion(lifetime, embedded);
            }
        }

        public int Srid
        {
            // Stored through the persistence metadata rather than in a field, so the value stays
            // with the persisted object.
            get { return this.GetPropertyInt32(_metaModel.metaClass, _metaModel.SridMeta); }
            set { this.SetPropertyInt32(_metaModel.metaClass, _metaModel.SridMeta, value); }
        }

        public byte[] GeoData
        {
            get { return this.GetPropertyBinary(_metaModel.metaClass, _metaModel.GeoDataMeta); }
            // Written by Initialize, and only code in this assembly can set it.
            internal set { this.SetPropertyBinary(_metaModel.metaClass, _metaModel.GeoDataMeta, value); }
        }

        internal static IntPtr Handle
        {
            [SecuritySafeCritical]
            get
            {
                // On first read on a thread this creates that thread's context. If Init returns
                // zero, JoobSpatialException is thrown and the next read tries again.
                if (JoobGeometry._handle == IntPtr.Zero)
                {
                    JoobGeometry._handle = Interop.GeosNativeMethods.Init(null, null);
                    if (JoobGeometry._handle == IntPtr.Zero)
                    {
                        throw new JoobSpatialException(Resources.Joob_SpatialInitFailed);
                    }
                }

                return JoobGeometry._handle;
            }
        }

        internal IntPtr Embedded
        {
            [SecuritySafeCritical]
            get
            {
                // With no native pointer, one is parsed from GeoData and kept. With null or empty
                // GeoData the getter returns zero and passes that on to the caller's native call.
                if (this._embedded == IntPtr.Zero)
                {
                    var geoData = this.GeoData;
                    if (geoData != null && geoData.Length > 0)
                    {
                        this._embedded = geoData.FromWellKnownBinary(Handle);
                    }
                }

                return this._embedded;
            }

            // Replaces the pointer without freeing the old one and without changing _isOwner or
            // the cached properties.
            set { this._embedded = value; }
        }

        public GeometryType GeometryType
        {
            [SecuritySafeCritical]
            get
            {
                if (!this._geometryType.HasValue)
                {
                    // The native call writes the type name into a 100-character buffer, which is
                    // parsed case-insensitively, so "Point" maps to GeometryType.Point. A name
                    // with no enum member throws NotSupportedException and nothing is cached.
                    var geom = new System.Text.StringBuilder(100);
                    SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.GetGeometryType(Handle, this.Embedded, geom, geom.Capacity));
                    
                    GeometryType geometryType;
                    if (Enum.TryParse(geom.ToString(), true, out geometryType))
                    {
                        this._geometryType = geometryType;
                    }
                    else
                    {
                        throw new NotSupportedException("Unsupported spatial type: " + geom);
                    }
                }

                return this._geometryType.Value;
            }
        }

        public bool IsSimple
        {
            [SecuritySafeCritical]
            get
            {
                // Each cached getter calls its native function once and keeps the answer for the
                // life of the instance. A failing call throws through CheckError and leaves the
                // cache empty.
                if (!this._isSimple.HasValue)
                {
                    bool result;
                    SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.IsSimple(Handle, this.Embedded, out result));
                    this._isSimple = result;
                }

                return this._isSimple.Value;
            }
        }

        public bool IsEmpty
        {
            [SecuritySafeCritical]
            get
            {
                if (!this._isEmpty.HasValue)
                {
                    bool result;
                    SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.IsEmpty(Handle, this.Embedded, out result));
                    this._isEmpty = result;
                }

                return this._isEmpty.Value;
            }
        }

        public bool HasZ
        {
            [SecuritySafeCritical]
            get
            {
                if (!this._hasZ.HasValue)
                {
                    bool result;
                    SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.HasZ(Handle, this.Embedded, out result));
                    this._hasZ = result;
                }

                return this._hasZ.Value;
            }
        }

        public double Area
        {
            [SecuritySafeCritical]
            get
            {
                if (!this._area.HasValue)
                {
                    double result;
                    SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.Area(Handle, this.Embedded, out result));
                    this._area = result;
                }

                return this._area.Value;
            }
        }

        public double Length
        {
            [SecuritySafeCritical]
            get
            {
                if (!this._length.HasValue)
                {
                    double result;
                    SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.Length(Handle, this.Embedded, out result));
                    this._length = result;
                }

                return this._length.Value;
            }
        }

        public bool IsRing
        {
            [SecuritySafeCritical]
            get
            {
                if (!this._isRing.HasValue)
                {
                    bool result;
                    SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.IsRing(Handle, this.Embedded, out result));
                    this._isRing = result;
                }

                return this._isRing.Value;
            }
        }

        /// <summary>
        /// Cached member count, which GeometryAt uses to check indexes.
        /// </summary>
        public int GeometryCount
        {
            [SecuritySafeCritical]
            get
            {
                if (!this._geometryCount.HasValue)
                {
                    int result;
                    SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.GetGeometriesCount(Handle, this.Embedded, out result));
                    this._geometryCount = result;
                }

                return this._geometryCount.Value;
            }
        }

        [SecuritySafeCritical]
        public JoobGeometry GeometryAt(int index)
        {
            // Valid indexes run from 0 to GeometryCount - 1. With a count of 3, index 3 throws
            // ArgumentOutOfRangeException before any native call.
            if (index < 0 || index >= this.GeometryCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            int ret;
            var geom = Interop.GeosNativeMethods.GetGeometryN(Handle, this.Embedded, index, out ret);
            SpatialExceptionHelper.CheckError(ret, geom);

            // The native call can hand back this geometry's own pointer. When it does, this is
            // returned so that no second wrapper is made over the same pointer.
            if (geom == this.Embedded)
            {
                return this;
            }

            // A member pointer belongs to the parent, so the wrapper is built with isOwner false
            // and Dispose leaves it alone. The parent must outlive the wrapper.
            return new JoobGeometry(ClassPersistence.JDMExpiredTransient, geom, false);
        }

        [SecuritySafeCritical]
        public double Distance(JoobGeometry other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            double distance;

            // Both operands go through their Embedded getters, so either one may be rebuilt from
            // GeoData here.
            SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.Distance(Handle, this.Embedded, other.Embedded, out distance));
            return distance;
        }

        [SecuritySafeCritical]
        public JoobGeometry ConvexHull()
        {
            int ret;
            IntPtr embedded = Interop.GeosNativeMethods.ConvexHull(Handle, this.Embedded, out ret);
            SpatialExceptionHelper.CheckError(ret, embedded);
            // The native result is a new geometry, so the wrapper owns it and frees it on Dispose.
            return new JoobGeometry(ClassPersistence.JDMExpiredTransient, embedded, true);
        }

        [SecuritySafeCritical]
        public JoobGeometry Intersection(JoobGeometry other)
        {
            // Intersection, Difference, SymmetricDifference and Union share one pattern. Each
            // rejects null, runs the native operation on both pointers, treats a zero pointer as
            // failure and wraps the result as owned.
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            int ret;
            var embedded = Interop.GeosNativeMethods.Intersection(Handle, this.Embedded, other.Embedded, out ret);
            SpatialExceptionHelper.CheckError(ret, embedded);
            return new JoobGeometry(ClassPersistence.JDMExpiredTransient, embedded, true);
        }

        [SecuritySafeCritical]
        public JoobGeometry Difference(JoobGeometry other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            int ret;
            // Operand order matters: the result is the part of this geometry that is not in other.
            var embedded = Interop.GeosNativeMethods.Difference(Handle, this.Embedded, other.Embedded, out ret);
            SpatialExceptionHelper.CheckError(ret, embedded);
            return new JoobGeometry(ClassPersistence.JDMExpiredTransient, embedded, true);
        }

        [SecuritySafeCritical]
        public JoobGeometry SymmetricDifference(JoobGeometry other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            int ret;
            var embedded = Interop.GeosNativeMethods.SymDifference(Handle, this.Embedded, other.Embedded, out ret);
            SpatialExceptionHelper.CheckError(ret, embedded);
            return new JoobGeometry(ClassPersistence.JDMExpiredTransient, embedded, true);
        }

        [SecuritySafeCritical]
        public JoobGeometry Union(JoobGeometry other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            int ret;
            var embedded = Interop.GeosNativeMethods.Union(Handle, this.Embedded, other.Embedded, out ret);
            SpatialExceptionHelper.CheckError(ret, embedded);
            return new JoobGeometry(ClassPersistence.JDMExpiredTransient, embedded, true);
        }

        [SecuritySafeCritical]
        public JoobGeometry Buffer(double distance, int quadsegs)
        {
            int ret;
            // quadsegs sets how many segments approximate a quarter circle at rounded corners, so
            // a larger value gives a smoother outline.
            var embedded = Interop.GeosNativeMethods.Buffer(Handle, this.Embedded, distance, quadsegs, out ret);
            SpatialExceptionHelper.CheckError(ret, embedded);
            return new JoobGeometry(ClassPersistence.JDMExpiredTransient, embedded, true);
        }

        [SecuritySafeCritical]
        public JoobGeometry BufferWithStyle(double distance, int quadsegs, GeometryBufferCapStyle endCapStyle, GeometryBufferJoinStyle joinStyle, double mitreLimit)
        {
            int ret;
            // The cap and join enums are passed as their integer values, so their numbering must
            // match what the native call expects.
            var embedded = Interop.GeosNativeMethods.BufferWithStyle(Handle, this.Embedded, distance, quadsegs, (int)endCapStyle, (int)joinStyle, mitreLimit, out ret);
            SpatialExceptionHelper.CheckError(ret, embedded);
            return new JoobGeometry(ClassPersistence.JDMExpiredTransient, embedded, true);
        }

        [SecuritySafeCritical]
        public JoobGeometry SingleSidedBuffer(double distance, int quadsegs, GeometryBufferJoinStyle joinStyle, double mitreLimit, bool leftSide)
        {
            // Only LineString is accepted. Any other type throws JoobSpatialException naming the
            // operation and the type.
            if (this.GeometryType != GeometryType.LineString)
            {
                throw new JoobSpatialException(Resources.Joob_SpatialOperationNotSupportedForType.FormatCurrentCulture("SingleSidedBuffer", this.GeometryType));
            }

            int ret;
            // leftSide is passed as 1 or 0 because the native call takes an integer flag.
            var embedded = Interop.GeosNativeMethods.BufferSingleSided(Handle, this.Embedded, distance, quadsegs, (int)joinStyle, mitreLimit, leftSide ? 1 : 0, out ret);
            SpatialExceptionHelper.CheckError(ret, embedded);
            return new JoobGeometry(ClassPersistence.JDMExpiredTransient, embedded, true);
        }

        [SecuritySafeCritical]
        public void Normalize()
        {
            // Rewrites the native geometry in place and returns nothing. GeoData is not rewritten
            // here.
            SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.Normalize(Handle, this.Embedded));
        }

        [SecuritySafeCritical]
        public override bool Contains(JoobGeometry other)
        {
            // This and the predicates after it reject null with ArgumentNullException instead of
            // returning false. Otherwise they return the native answer for the two embedded
            // pointers.
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            bool result;
            SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.Contains(Handle, this.Embedded, other.Embedded, out result));
            return result;
        }

        [SecuritySafeCritical]
        public override bool Within(JoobGeometry other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            bool result;
            SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.Within(Handle, this.Embedded, other.Embedded, out result));
            return result;
        }

        [SecuritySafeCritical]
        public override bool Disjoint(JoobGeometry other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            bool result;
            SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.Disjoint(Handle, this.Embedded, other.Embedded, out result));
            return result;
        }

        [SecuritySafeCritical]
        public override bool Intersects(JoobGeometry other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            bool result;
            SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.Intersects(Handle, this.Embedded, other.Embedded, out result));
            return result;
        }

        [SecuritySafeCritical]
        public override bool Touches(JoobGeometry other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            bool result;
            SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.Touches(Handle, this.Embedded, other.Embedded, out result));
            return result;
        }

        [SecuritySafeCritical]
        public override bool Crosses(JoobGeometry other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            bool result;
            SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.Crosses(Handle, this.Embedded, other.Embedded, out result));
            return result;
        }

        [SecuritySafeCritical]
        public override bool Overlaps(JoobGeometry other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            bool result;
            SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.Overlaps(Handle, this.Embedded, other.Embedded, out result));
            return result;
        }

        [SecuritySafeCritical]
        public override bool Equals(JoobGeometry other)
        {
            // This overload compares shapes through the native library rather than references, and
            // unlike object.Equals it throws on null.
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            bool result;
            SpatialExceptionHelper.CheckError(Interop.GeosNativeMethods.Equals(Handle, this.Embedded, other.Embedded, out result));
            return result;
        }

        [SecuritySafeCritical]
        public byte[] ToWellKnownBinary()
        {
            // Serializes the current native shape, which can differ from GeoData after Normalize.
            return this.Embedded.ToWellKnownBinary(Handle);
        }

        [SecuritySafeCritical]
        public string ToWellKnownText()
        {
            return this.Embedded.ToWellKnownText(Handle);
        }

        [SecuritySafeCritical]
        public override string ToString()
        {
            // Returns WKT, so it needs a nonzero Embedded pointer and calls into the native
            // library.
            return this.ToWellKnownText();
        }

        public JoobGeometry MakePersistentCopy()
        {
            // Round-trips through WKB to get an independent native pointer owned by the copy. Srid
            // is copied only for non-empty copies, matching Initialize, which also sets it only in
            // that case.
            var copy = new JoobGeometry(ClassPersistence.JDMTransient, this.ToWellKnownBinary());
            if (!copy.IsEmpty)
            {
                copy.Srid = this.Srid;
            }

            return copy;
        }

        public double X
        {
            [SecuritySafeCritical]
            get
            {
                // X, Y and Z check in the same order: a non-point throws first, then an empty
                // point, and only then is coordinate 0 of the point's sequence read.
                if (this.GeometryType != GeometryType.Point)
                {
                    throw new JoobSpatialException(Resources.Joob_SpatialOperationNotSupportedForType.FormatCurrentCulture("X", this.GeometryType));
                }

                if (this.IsEmpty)
                {
                    throw new JoobSpatialException(Resources.Joob_SpatialGeometryIsEmpty);
                }

                int ret;
                // The sequence belongs to the geometry and is not freed here.
                var seq = Interop.GeosNativeMethods.GetPointSequence(Handle, this.Embedded, out ret);
                SpatialExceptionHelper.CheckError(ret, seq);

                double x;
                ret = Interop.GeosNativeMethods.GetPointX(Handle, seq, 0, out x);
                SpatialExceptionHelper.CheckError(ret);
                return x;
            }
        }

        public double Y
        {
            [SecuritySafeCritical]
            get
            {
                if (this.GeometryType != GeometryType.Point)
                {
                    throw new JoobSpatialException(Resources.Joob_SpatialOperationNotSupportedForType.FormatCurrentCulture("Y", this.GeometryType));
                }

                if (this.IsEmpty)
                {
                    throw new JoobSpatialException(Resources.Joob_SpatialGeometryIsEmpty);
                }

                int ret;
                var seq = Interop.GeosNativeMethods.GetPointSequence(Handle, this.Embedded, out ret);
                SpatialExceptionHelper.CheckError(ret, seq);

                double y;
                ret = Interop.GeosNativeMethods.GetPointY(Handle, seq, 0, out y);
                SpatialExceptionHelper.CheckError(ret);
                return y;
            }
        }

        public double Z
        {
            [SecuritySafeCritical]
            get
            {
                if (this.GeometryType != GeometryType.Point)
                {
                    throw new JoobSpatialException(Resources.Joob_SpatialOperationNotSupportedForType.FormatCurrentCulture("Z", this.GeometryType));
                }

                if (this.IsEmpty)
                {
                    throw new JoobSpatialException(Resources.Joob_SpatialGeometryIsEmpty);
                }

                int ret;
                var seq = Interop.GeosNativeMethods.GetPointSequence(Handle, this.Embedded, out ret);
                SpatialExceptionHelper.CheckError(ret, seq);

                double z;
                // HasZ is not checked here, so a point without Z values still reaches this native
                // call.
                ret = Interop.GeosNativeMethods.GetPointZ(Handle, seq, 0, out z);
                SpatialExceptionHelper.CheckError(ret);
                return z;
            }
        }

        [SecuritySafeCritical]
        protected override void Dispose(bool disposing)
        {
            // Only owned, nonzero pointers are destroyed. Reading Handle creates a context on the
            // calling thread if it has none, such as the finalizer thread.
            if (Handle != IntPtr.Zero && this._isOwner && this._embedded != IntPtr.Zero)
            {
                Interop.GeosNativeMethods.DestroyGeometry(Handle, this._embedded);
            }

            base.Dispose(disposing);
        }

        ~JoobGeometry()
        {
            // Passing false follows the standard dispose pattern's signal that the call comes from
            // finalization.
            this.Dispose(false);
        }
    }
}
