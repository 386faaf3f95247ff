/*
 * Wraps a native parameter block, a header holding format and usage followed by a format-specific
 * body, in a disposable managed object. Subclasses either allocate and fill their own block or
 * wrap one handed in through the pointer constructor. CreateJadeParam picks the subclass from the
 * header format of an existing block, and the two CreateJadeParamFromType overloads pick it from a
 * managed value or a managed type. Value reads the header on every call and forwards to the
 * matching subclass property. Disposal frees the block with FreeHGlobal unless the wrapper was
 * told that the memory belongs elsewhere.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Text;
using System.Globalization;
using SelroVel.Joob.Exceptions;

namespace SelroVel.Joob.Interop {
    /// <summary>
    /// The base never allocates: NativeParamPtr is set by a subclass constructor, either through
    /// AllocHGlobal or through the pointer constructor.
    /// </summary>
    internal abstract class JadeParam : IDisposable {
        /// <summary>
        /// Start of the native block, header first; IntPtr.Zero means there is no block, which
        /// makes Value return null and disposal do nothing.
        /// </summary>
        [SecurityCritical]
        protected IntPtr NativeParamPtr;
        /// <summary>
        /// When true the block belongs to someone else and DisposeUnmanaged leaves it alone;
        /// subclasses that allocate their own block keep it false so the block gets freed.
        /// </summary>
        protected bool NoNativeDelete;
        /// <summary>
        /// Set on the first Dispose call so that a later call cannot free the same block twice.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Struct sizes are measured once with Marshal.SizeOf and shared by all subclasses;
        /// SizeOfDskHeader is the offset from the start of the block to its body.
        /// </summary>
        protected static readonly int SizeOfDskHeader = Marshal.SizeOf(typeof(DskHeader));
        protected static readonly int SizeOfDskShortObjectId = Marshal.SizeOf(typeof(DskShortObjectId));
        protected static readonly int SizeOfStringUtf8Info = Marshal.SizeOf(typeof(StringUtf8Info));
        protected static readonly int SizeOfIntPtr = Marshal.SizeOf(typeof(IntPtr));
        protected static readonly int SizeOfInt32 = Marshal.SizeOf(typeof(Int32));

        /// <summary>
        /// Leaves NativeParamPtr zero, because the base constructor runs before the subclass
        /// constructor body that allocates the block.
        /// </summary>
        public JadeParam() { }
        /// <summary>
        /// Wraps an existing block without copying it; suppressNativeDelete decides whether this
        /// wrapper frees the block when it is disposed.
        /// </summary>
        [SecurityCritical]
        public JadeParam(IntPtr param, bool suppressNativeDelete) { NativeParamPtr = param; NoNativeDelete = suppressNativeDelete; }

        /// <summary>
        /// The body begins right after the header, so its address is the block start plus
        /// SizeOfDskHeader.
        /// </summary>
        internal virtual IntPtr DiskParamBody { [SecurityCritical] get { return NativeParamPtr + SizeOfDskHeader; } }

        /// <summary>
        /// Boxes the subclass value chosen by the header format. The header format must agree with
        /// the runtime subclass, because each branch casts this with as and reads that subclass's
        /// Value. CreateJadeParam and the subclass constructors keep the two in step. Formats with
        /// no branch give null.
        /// </summary>
        public object Value {
            [SecuritySafeCritical]
            get {
                // A wrapper without a block has no header to read, so null is returned before any
                // memory is touched.
                if (NativeParamPtr == IntPtr.Zero) return null;
                switch (Header.format) {
                    case PFormat.DSKINTEGER:
                    return (this as JadeParamInteger).Value;
                    case PFormat.DSKINTEGER64:
                    return (this as JadeParamInteger64).Value;
                    case PFormat.DSKJADESTRING:
                    return (this as JadeParamJadeString).Value;
                    case PFormat.DSKJADESTRINGUTF8:
                    return (this as JadeParamStringUtf8).Value;
                    case PFormat.DSKJADEBINARY:
                    return (this as JadeParamJadeBinary).Value;
                    case PFormat.DSKPARAMLIST:
                    return (this as JadeParamParamList).Value;
                    case PFormat.DSKBOOLEAN:
                    return (this as JadeParamBoolean).Value;
                    case PFormat.DSKCHARBLOCKPOINTER:
                    return (this as JadeParamCharBlockPointer).Value;
                    case PFormat.DSKCSTRING:
                    return (this as JadeParamCString).Value;
                    case PFormat.DSKPSTRING:
                    return (this as JadeParamShortString).Value;
                    case PFormat.DSKBINARY:
                    return (this as JadeParamShortBinary).Value;
                    case PFormat.DSKBINARYBLOCKPOINTER:
                    return (this as JadeParamBinaryBlockPointer).Value;
                    case PFormat.DSKBYTE:
                    return (this as JadeParamByte).Value;
                    case PFormat.DSKFLOAT:
                    return (this as JadeParamFloat).Value;
                    case PFormat.DSKDOUBLE:
                    // a double and a real are both of type DSKDOUBLE, differentiated byt the type passed in joob_invoke, but can checking the JadeParamDouble type works here just as well
                    return GetType() == typeof(JadeParamDouble) ? (this as JadeParamDouble).Value : (object)(this as JadeParamReal).Value;
                    // Both object id formats are served by JadeParamObjectId, the same pairing the
                    // factory below uses.
                    case PFormat.DSKOBJECTID:
                    case PFormat.DSKSHORTOBJECTID:
                    return (this as JadeParamObjectId).Value;
                    case PFormat.DSKINTEGERLIST:
                    return (this as JadeParamIntegerList).Value;
                    case PFormat.DSKCHARACTER:
                    return (this as JadeParamCharacter).Value;
                    case PFormat.DSKUNDEF:
                    return (this as JadeParamUnDefined).Value;
                    case PFormat.DSKANY:
                    return (this as JadeParamAny).Value;
                    case PFormat.DSKDECIMAL:
                    return (this as JadeParamDecimal).Value;
                    case PFormat.DSKPOINT:
                    return (this as JadeParamPoint).Value;
                    case PFormat.DSKDATE:
                    return (this as JadeParamDate).Value;
                    case PFormat.DSKTIME:
                    return (this as JadeParamTime).Value;
                    case PFormat.DSKTIMESTAMP:
                    return (this as JadeParamTimestamp).Value;
                    case PFormat.DSKTIMESTAMPINTERVAL:
                    return (this as JadeParamTimestampInterval).Value;
                    case PFormat.DSKTIMESTAMPOFFSET:
                    return (this as JadeParamTimestampOffset).Value;
                    default:
                    return null;
                }
            }
        }

        /// <summary>
        /// The setter is protected so only subclasses can repoint the wrapper; disposal frees
        /// whatever pointer the field holds at that moment.
        /// </summary>
        public virtual IntPtr NativeParam {
            [SecurityCritical]
            get { return NativeParamPtr; }
            [SecurityCritical]
            protected set { NativeParamPtr = value; }
        }

        /// <summary>
        /// Not cached: every access copies the header out of native memory again, so a format or
        /// usage changed by native code shows up at once.
        /// </summary>
        internal virtual DskHeader Header {
            get { return ExtractHeader(); }
        }

        [SecuritySafeCritical]
        private DskHeader ExtractHeader() {
            return (DskHeader)Marshal.PtrToStructure(NativeParamPtr, typeof(DskHeader));
        }

        /// <summary>
        /// Wraps a block produced elsewhere. It reads the header format and builds the matching
        /// subclass around the same pointer, so the returned object shares the block instead of
        /// copying it.
        /// </summary>
        [SecurityCritical]
        public static JadeParam CreateJadeParam(IntPtr paramPtr, bool suppressNativeDelete) {
            JadeParam retVal;
            // Only header.format is used from this copy; the subclasses read their body later,
            // through Value.
            var shortParam = (ShortDskParam)Marshal.PtrToStructure(paramPtr, typeof(ShortDskParam));
            switch (shortParam.header.format) {
                case PFormat.DSKINTEGER:
                retVal = new JadeParamInteger(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKINTEGER64:
                retVal = new JadeParamInteger64(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKJADESTRING:
                retVal = new JadeParamJadeString(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKJADESTRINGUTF8:
                retVal = new JadeParamStringUtf8(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKJADEBINARY:
                retVal = new JadeParamJadeBinary(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKPARAMLIST:
                retVal = new JadeParamParamList(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKBOOLEAN:
                retVal = new JadeParamBoolean(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKCHARBLOCKPOINTER:
                retVal = new JadeParamCharBlockPointer(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKCSTRING:
                retVal = new JadeParamCString(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKPSTRING:
                retVal = new JadeParamShortString(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKBINARY:
                retVal = new JadeParamShortBinary(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKBINARYBLOCKPOINTER:
                retVal = new JadeParamBinaryBlockPointer(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKBYTE:
                retVal = new JadeParamByte(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKFLOAT:
                retVal = new JadeParamFloat(paramPtr, suppressNativeDelete);
                break;
                // The header cannot tell a double from a real, so this factory always produces
                // JadeParamDouble for DSKDOUBLE.
                case PFormat.DSKDOUBLE:
                retVal = new JadeParamDouble(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKOBJECTID:
                case PFormat.DSKSHORTOBJECTID:
                retVal = new JadeParamObjectId(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKINTEGERLIST:
                retVal = new JadeParamIntegerList(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKCHARACTER:
                retVal = new JadeParamCharacter(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKUNDEF:
                retVal = new JadeParamUnDefined(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKANY:
                retVal = new JadeParamAny(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKDECIMAL:
                retVal = new JadeParamDecimal(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKPOINT:
                retVal = new JadeParamPoint(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKDATE:
                retVal = new JadeParamDate(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKTIME:
                retVal = new JadeParamTime(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKTIMESTAMP:
                retVal = new JadeParamTimestamp(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKTIMESTAMPINTERVAL:
                retVal = new JadeParamTimestampInterval(paramPtr, suppressNativeDelete);
                break;
                case PFormat.DSKTIMESTAMPOFFSET:
                retVal = new JadeParamTimestampOffset(paramPtr, suppressNativeDelete);
                break;
                // An unrecognised format throws JoobInteropException naming the format number; no
                // wrapper is created and the block is left untouched.
                default:
                var stringBuilder = new StringBuilder();
                stringBuilder.AppendFormat("Can not create a JadeParam from a Param with a format number of {0}.", shortParam.header.format);
                throw new JoobInteropException(stringBuilder.ToString());
            }
            return retVal;
        }

        /// <summary>
        /// Builds a new, self-owned block from a managed value by testing its runtime type. obj
        /// must not be null, because GetType is called before any test. Apart from the IJoobObject
        /// test, matching is by exact type, so derived types and enums fall through to the
        /// exception.
        /// </summary>
        [SecuritySafeCritical]
        internal static JadeParam CreateJadeParamFromType(object obj, Usage usage) {
            var typ = obj.GetType();
            // Tested first so that any object implementing IJoobObject is passed by its disk
            // object id, whatever its concrete type.
            if (typeof(IJoobObject).IsInstanceOfType(obj)) return new JadeParamObjectId(((IJoobObject)obj).DiskObjectId(), usage);
            if (typ == typeof(bool)) return new JadeParamBoolean((bool)obj, usage);
            if (typ == typeof(byte)) return new JadeParamByte((byte)obj, usage);
            if (typ == typeof(byte[])) return new JadeParamJadeBinary((byte[])obj, usage);
            if (typ == typeof(char)) return new JadeParamCharacter((char)obj, usage);
            if (typ == typeof(DateTime)) return new JadeParamTimestamp((DateTime)obj, usage);
            if (typ == typeof(DateTimeOffset)) return new JadeParamTimestampOffset((DateTimeOffset)obj, usage);
            if (typ == typeof(TimeSpan)) return new JadeParamTimestampInterval((TimeSpan)obj, usage);
            if (typ == typeof(int)) return new JadeParamInteger((int)obj, usage);
            // Narrower or unsigned 32-bit values are widened with Convert.ToInt32; a uint above
            // Int32.MaxValue, for example 3000000000, makes Convert.ToInt32 throw
            // OverflowException.
            if (typ == typeof(short) || typ == typeof(ushort) || typ == typeof(uint)) return new JadeParamInteger(Convert.ToInt32(obj, CultureInfo.InvariantCulture), usage);
            if (typ == typeof(long)) return new JadeParamInteger64((long)obj, usage);
            // Convert.ToInt64 accepts a ulong only up to Int64.MaxValue and throws
            // OverflowException above it.
            if (typ == typeof(ulong)) return new JadeParamInteger64(Convert.ToInt64(obj, CultureInfo.InvariantCulture), usage);
            if (typ == typeof(string)) return new JadeParamJadeString((string)obj, usage);
            if (typ == typeof(decimal)) return new JadeParamDecimal((decimal)obj, usage);
            if (typ == typeof(DskObjectId)) return new JadeParamObjectId((DskObjectId)obj, usage);
            if (typ == typeof(Point)) return new JadeParamPoint((Point)obj, usage);
            if (typ == typeof(double)) return new JadeParamDouble((double)obj, usage);
            // A float is widened to double and sent in DSKDOUBLE format, unlike the type overload
            // below, which maps float to JadeParamFloat.
            if (typ == typeof(float)) return new JadeParamDouble(Convert.ToDouble(obj, CultureInfo.InvariantCulture), usage);

            var stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("Can not create a JadeParam from the type {0}.", typ);
            throw new JoobInteropException(stringBuilder.ToString());
        }

        /// <summary>
        /// Builds a block of the right format holding a default value, for when only the expected
        /// type is known. IsAssignableFrom lets any type implementing IJoobObject map to an object
        /// id. Unlike the value overload, ulong has no branch and ends in the exception, and float
        /// maps to JadeParamFloat.
        /// </summary>
        internal static JadeParam CreateJadeParamFromType(Type typ, Usage usage) {
            if (typeof(IJoobObject).IsAssignableFrom(typ)) return new JadeParamObjectId(usage);
            if (typ == typeof(bool)) return new JadeParamBoolean(usage);
            if (typ == typeof(bool)) return new JadeParamBoolean(usage);
            if (typ == typeof(byte)) return new JadeParamByte(usage);
            if (typ == typeof(byte[])) return new JadeParamJadeBinary(usage);
            if (typ == typeof(char)) return new JadeParamCharacter(usage);
            if (typ == typeof(DateTime)) return new JadeParamTimestamp(usage);
            if (typ == typeof(DateTimeOffset)) return new JadeParamTimestampOffset(usage);
            if (typ == typeof(TimeSpan)) return new JadeParamTimestampInterval(usage);
            // short, ushort and uint all share the 32-bit integer format, matching the widening
            // that the value overload applies.
            if (typ == typeof(short) || typ == typeof(ushort) || typ == typeof(int) || typ == typeof(uint)) return new JadeParamInteger(usage);
            if (typ == typeof(long)) return new JadeParamInteger64(usage);
            if (typ == typeof(string)) return new JadeParamJadeString(usage);
            if (typ == typeof(decimal)) return new JadeParamDecimal(usage);
            if (typ == typeof(DskObjectId)) return new JadeParamObjectId(usage);
            if (typ == typeof(Point)) return new JadeParamPoint(usage);
            if (typ == typeof(double)) return new JadeParamDouble(usage);
            if (typ == typeof(float)) return new JadeParamFloat(usage);

            var stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("Can not create a JadeParam from the type {0}.", typ);
            throw new JoobInteropException(stringBuilder.ToString());
        }

        /// <summary>
        /// Frees the block now and takes the object off the finalization queue, so the finalizer
        /// will not run for it.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Multithreaded operation not required")]
        ~JadeParam() {
            // Finalizer calls Dispose(false)
            Dispose(false);
        }

        /// <summary>
        /// The disposing flag is not consulted, because the only resource is the native block,
        /// which is released on both the explicit path and the finalizer path. An override that
        /// skips this base call leaves the block allocated.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (_disposed)
                return;

            // Marked before freeing, so a second call returns early instead of freeing the same
            // pointer again.
            _disposed = true;
            DisposeUnmanaged();
        }

        [SecuritySafeCritical]
        void DisposeUnmanaged() {
            // Skips both blocks owned elsewhere and wrappers that never received a block.
            if (!NoNativeDelete && NativeParamPtr != IntPtr.Zero)
                Marshal.FreeHGlobal(NativeParamPtr);
        }
    }
}
