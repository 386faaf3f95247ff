/*
 * Wraps each Jade parameter kind in a .NET class that owns one interop parameter object in jParam.
 * JoobObjectExtn.SendMessage, SendTypeMessage and ConvertJadeParams pull that object out of each
 * wrapper to build the argument array for a call. Each class offers the same constructors: an
 * empty one, one taking a value, one taking a value and a Usage, and one taking only a Usage, and
 * every one of them assigns jParam. The public Usage enum reaches the interop layer by a numeric
 * cast. Value reads the interop object's current value back and converts it to the class's .NET
 * type, so results are read from the same wrapper that was sent. Dispose passes disposal on to the
 * interop object, so read Value first.
 */
using System;
using System.ComponentModel;
using SelroVel.Joob.Client;

using SelroVel.Joob;

namespace SelroVel.Jade.DotNetInterop
{
    /// <summary>
    /// Base of all wrappers. It holds the interop object and runs the dispose pattern; subclasses
    /// only choose which interop type to create and how to unbox Value.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class JadeParam : IDisposable
    {
        /// <summary>
        /// The interop parameter that each constructor creates. It is internal so the send helpers
        /// in JoobObjectExtn can unwrap it, while callers see only the typed Value getters.
        /// </summary>
        internal SelroVel.Joob.Interop.JadeParam jParam;

        /// <summary>
        /// Set by the first call to Dispose(bool), whichever path makes it, so repeated calls do
        /// nothing.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Explicit disposal path. It releases jParam and then suppresses finalization, since no
        /// work is left for the finalizer.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only if Dispose was never called. It passes false so jParam is not touched, because
        /// during finalization that object may already have been finalized.
        /// </summary>
        ~JadeParam() { this.Dispose(false); }

        /// <summary>
        /// Override point for subclasses; none of the classes here override it. With disposing true
        /// it disposes jParam, and with false it only sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The flag is set before jParam.Dispose runs, so if that call throws, a later Dispose
            // will not try it again.
            if (this._isDisposed) { return; }
            this._isDisposed = true;
            if (disposing)
                jParam.Dispose();
        }
    }

    /// <summary>
    /// Untyped parameter. The value is passed through as object, and Value returns what the interop
    /// object holds without converting it.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamAny : JadeParam
    {
        public JadeParamAny()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamAny();
        }
        /// <summary>
        /// No type check is made here; the object goes to the interop JadeParamAny as given.
        /// </summary>
        public JadeParamAny(object value)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamAny(value);
        }
        public JadeParamAny(object value, Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamAny(value, (SelroVel.Joob.Interop.Usage)usage);
        }
        public JadeParamAny(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamAny((SelroVel.Joob.Interop.Usage)usage);
        }
        /// <summary>
        /// Reads Value through a cast to the interop JadeParamAny type and returns the object
        /// unchanged, so callers must do their own casting.
        /// </summary>
        public object Value { get { return ((SelroVel.Joob.Interop.JadeParamAny)this.jParam).Value; } }
    }

    /// <summary>
    /// Byte array parameter backed by the interop JadeParamJadeBinary type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamBinary : JadeParam
    {
        public JadeParamBinary()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamJadeBinary();
        }
        public JadeParamBinary(byte[] value)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamJadeBinary(value);
        }
        public JadeParamBinary(byte[] value, Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamJadeBinary(value, (SelroVel.Joob.Interop.Usage)usage);
        }
        public JadeParamBinary(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamJadeBinary((SelroVel.Joob.Interop.Usage)usage);
        }
        /// <summary>
        /// This is a reference cast, so a null value comes back as null, while any object that is
        /// not a byte[] throws InvalidCastException.
        /// </summary>
        public byte[] Value { get { return (byte[])this.jParam.Value; } }
    }

    /// <summary>
    /// Single byte parameter.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamByte : JadeParam
    {
        public JadeParamByte()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamByte();
        }
        public JadeParamByte(byte value)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamByte(value);
        }
        public JadeParamByte(byte value, Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamByte(value, (SelroVel.Joob.Interop.Usage)usage);
        }
        public JadeParamByte(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamByte((SelroVel.Joob.Interop.Usage)usage);
        }
        /// <summary>
        /// Unboxing cast: the stored value must be a boxed byte exactly. A boxed int holding the
        /// same number, say 7, throws InvalidCastException instead of converting, and a null throws
        /// NullReferenceException.
        /// </summary>
        public byte Value { get { return (byte)this.jParam.Value; } }
    }

    /// <summary>
    /// Boolean parameter backed by the interop JadeParamBoolean type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamBoolean : JadeParam
    {
        public JadeParamBoolean()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamBoolean();
        }
        public JadeParamBoolean(bool value)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamBoolean(value);
        }
        public JadeParamBoolean(bool value, Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamBoolean(value, (SelroVel.Joob.Interop.Usage)usage);
        }
        public JadeParamBoolean(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamBoolean((SelroVel.Joob.Interop.Usage)usage);
        }
        /// <summary>
        /// The same unboxing rule applies: only a boxed bool is accepted.
        /// </summary>
        public bool Value { get { return (bool)this.jParam.Value; } }
    }

    /// <summary>
    /// Single character parameter, carried as a .NET char.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamCharacter : JadeParam
    {
        public JadeParamCharacter()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamCharacter();
        }
        public JadeParamCharacter(char value)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamCharacter(value);
        }
        public JadeParamCharacter(char value, Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamCharacter(value, (SelroVel.Joob.Interop.Usage)usage);
        }
        public JadeParamCharacter(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamCharacter((SelroVel.Joob.Interop.Usage)usage);
        }
        /// <summary>
        /// The stored value is unboxed as char; a boxed string of length one would not convert.
        /// </summary>
        public char Value { get { return (char)this.jParam.Value; } }
    }

    /// <summary>
    /// Date parameter. It takes the same DateTime type as JadeParamTimeStamp, so the class chosen,
    /// not the value, decides which interop type is sent.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamDate : JadeParam
    {
        public JadeParamDate()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamDate();
        }
        public JadeParamDate(DateTime value)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamDate(value);
        }
        public JadeParamDate(DateTime value, Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamDate(value, (SelroVel.Joob.Interop.Usage)usage);
        }
        public JadeParamDate(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamDate((SelroVel.Joob.Interop.Usage)usage);
        }
        /// <summary>
        /// Unboxed as DateTime. Whatever part of the DateTime the interop date type keeps is what
        /// comes back here.
        /// </summary>
        public DateTime Value { get { return (DateTime)this.jParam.Value; } }
    }

    /// <summary>
    /// Decimal parameter. Per the notes on the TimeStamp wrappers below, these classes check no
    /// Jade range or precision limits before the value is passed on.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamDecimal : JadeParam
    {
        public JadeParamDecimal()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamDecimal();
        }
        public JadeParamDecimal(decimal value)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamDecimal(value);
        }
        public JadeParamDecimal(decimal value, Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamDecimal(value, (SelroVel.Joob.Interop.Usage)usage);
        }
        public JadeParamDecimal(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamDecimal((SelroVel.Joob.Interop.Usage)usage);
        }
        /// <summary>
        /// Requires a boxed decimal; a boxed double holding the same number throws
        /// InvalidCastException.
        /// </summary>
        public decimal Value { get { return (decimal)this.jParam.Value; } }
    }

    /// <summary>
    /// 32-bit integer parameter.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamInteger : JadeParam
    {
        public JadeParamInteger()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamInteger();
        }
        public JadeParamInteger(int value)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamInteger(value);
        }
        public JadeParamInteger(int value, Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamInteger(value, (SelroVel.Joob.Interop.Usage)usage);
        }
        public JadeParamInteger(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamInteger((SelroVel.Joob.Interop.Usage)usage);
        }
        /// <summary>
        /// Unboxed as int; a boxed long from a 64-bit result would throw here, so pair this getter
        /// with the matching Jade type.
        /// </summary>
        public int Value { get { return (int)this.jParam.Value; } }
    }

    /// <summary>
    /// 64-bit integer parameter. An int passed to the constructor is widened by C#, so it is the
    /// choice of class that selects the 64-bit interop type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamInteger64 : JadeParam
    {
        public JadeParamInteger64()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamInteger64();
        }
        public JadeParamInteger64(long value)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamInteger64(value);
        }
        public JadeParamInteger64(long value, Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamInteger64(value, (SelroVel.Joob.Interop.Usage)usage);
        }
        public JadeParamInteger64(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamInteger64((SelroVel.Joob.Interop.Usage)usage);
        }
        public long Value { get { return (long)this.jParam.Value; } }
    }

    /// <summary>
    /// Native pointer parameter carried as IntPtr. Only the constructors that accept an IntPtr
    /// carry SecuritySafeCritical.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamMemoryAddress : JadeParam
    {
        public JadeParamMemoryAddress()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamMemoryAddress();
        }
        [System.Security.SecuritySafeCritical]
        public JadeParamMemoryAddress(IntPtr value)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamMemoryAddress(value);
        }
        [System.Security.SecuritySafeCritical]
        public JadeParamMemoryAddress(IntPtr value, Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamMemoryAddress(value, (SelroVel.Joob.Interop.Usage)usage);
        }
        public JadeParamMemoryAddress(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamMemoryAddress((SelroVel.Joob.Interop.Usage)usage);
        }
        /// <summary>
        /// Unboxed as IntPtr.
        /// </summary>
        public IntPtr Value { get { return (IntPtr)this.jParam.Value; } }
    }

    /// <summary>
    /// Object reference parameter. It is passed as an object id, inherited from JadeParamObjectId,
    /// but its Value returns the resolved JoobObject. It has only a Usage constructor, so it never
    /// starts with an id of its own.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamObject : JadeParamObjectId
    {
        public JadeParamObject(Usage usage) : base(usage)
        {
        }
        /// <summary>
        /// Hides the inherited ObjectId Value. It reads the id through base.Value and looks it up
        /// with JoobContext.CurrentContext.FindInstance on every read, so the result depends on the
        /// context that is current when Value is read. Code that holds this object as a
        /// JadeParamObjectId gets the ObjectId getter instead.
        /// </summary>
        public SelroVel.Joob.JoobObject Value { get { return JoobContext.CurrentContext.FindInstance(base.Value); } }
    }

    /// <summary>
    /// Object id parameter that converts between the Joob ObjectId and the interop DskObjectId.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamObjectId : JadeParam
    {
        public JadeParamObjectId()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamObjectId();
        }
        public JadeParamObjectId(ObjectId value)
        {
            // The ObjectId is converted to the interop DskObjectId by an explicit cast before it
            // is stored.
            this.jParam = new SelroVel.Joob.Interop.JadeParamObjectId((SelroVel.Joob.Interop.DskObjectId)value);
        }
        public JadeParamObjectId(ObjectId value, Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamObjectId((SelroVel.Joob.Interop.DskObjectId)value, (SelroVel.Joob.Interop.Usage)usage);
        }
        public JadeParamObjectId(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamObjectId((SelroVel.Joob.Interop.Usage)usage);
        }
        /// <summary>
        /// Two-step cast: it first unboxes the stored value as DskObjectId, then converts it to the
        /// Joob ObjectId, reversing what the constructors do.
        /// </summary>
        public ObjectId Value { get { return (SelroVel.Joob.ObjectId)(SelroVel.Joob.Interop.DskObjectId)this.jParam.Value; } }
    }

    /// <summary>
    /// Point parameter, holding the Joob Point type directly with no conversion.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamPoint : JadeParam
    {
        public JadeParamPoint()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamPoint();
        }
        public JadeParamPoint(SelroVel.Joob.Point value)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamPoint(value);
        }
        public JadeParamPoint(SelroVel.Joob.Point value, Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamPoint(value, (SelroVel.Joob.Interop.Usage)usage);
        }
        public JadeParamPoint(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamPoint((SelroVel.Joob.Interop.Usage)usage);
        }
        /// <summary>
        /// Unboxed as the Joob Point.
        /// </summary>
        public SelroVel.Joob.Point Value { get { return (SelroVel.Joob.Point)this.jParam.Value; } }
    }

    /// <summary>
    /// Floating-point parameter carried as double.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamReal : JadeParam
    {
        public JadeParamReal()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamReal();
        }
        public JadeParamReal(double value)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamReal(value);
        }
        public JadeParamReal(double value, Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamReal(value, (SelroVel.Joob.Interop.Usage)usage);
        }
        public JadeParamReal(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamReal((SelroVel.Joob.Interop.Usage)usage);
        }
        /// <summary>
        /// Unboxed as double; a boxed float or decimal throws InvalidCastException.
        /// </summary>
        public double Value { get { return (double)this.jParam.Value; } }
    }

    /// <summary>
    /// Text parameter backed by the interop JadeParamJadeString type. JadeParamStringUtf8 below
    /// takes the same .NET string but selects the interop UTF-8 type, so the class chosen decides
    /// how the text reaches Jade.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamString : JadeParam
    {
        public JadeParamString()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamJadeString();
        }
        public JadeParamString(string value)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamJadeString(value);
        }
        public JadeParamString(string value, Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamJadeString(value, (SelroVel.Joob.Interop.Usage)usage);
        }
        public JadeParamString(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamJadeString((SelroVel.Joob.Interop.Usage)usage);
        }
        /// <summary>
        /// Reference cast, so null passes through as null.
        /// </summary>
        public string Value { get { return (string)this.jParam.Value; } }
    }

    /// <summary>
    /// String parameter backed by the interop JadeParamStringUtf8 type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamStringUtf8 : JadeParam
    {
        public JadeParamStringUtf8()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamStringUtf8();
        }
        public JadeParamStringUtf8(string value)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamStringUtf8(value);
        }
        public JadeParamStringUtf8(string value, Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamStringUtf8(value, (SelroVel.Joob.Interop.Usage)usage);
        }
        public JadeParamStringUtf8(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamStringUtf8((SelroVel.Joob.Interop.Usage)usage);
        }
        public string Value { get { return (string)this.jParam.Value; } }
    }

    /// <summary>
    /// Time parameter. It takes the same TimeSpan type as JadeParamTimeStampInterval, so again the
    /// class chosen selects the Jade type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamTime : JadeParam
    {
        public JadeParamTime()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamTime();
        }
        public JadeParamTime(TimeSpan value)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamTime(value);
        }
        public JadeParamTime(TimeSpan value, Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamTime(value, (SelroVel.Joob.Interop.Usage)usage);
        }
        public JadeParamTime(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamTime((SelroVel.Joob.Interop.Usage)usage);
        }
        /// <summary>
        /// Unboxed as TimeSpan.
        /// </summary>
        public TimeSpan Value { get { return (TimeSpan)this.jParam.Value; } }
    }

    /// <summary>
    /// Timestamp parameter backed by the interop JadeParamTimestamp type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamTimeStamp : JadeParam
    {
        public JadeParamTimeStamp()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamTimestamp();
        }
        public JadeParamTimeStamp(DateTime value)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamTimestamp(value);
        }
        public JadeParamTimeStamp(DateTime value, Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamTimestamp(value, (SelroVel.Joob.Interop.Usage)usage);
        }
        public JadeParamTimeStamp(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamTimestamp((SelroVel.Joob.Interop.Usage)usage);
        }
        /// <summary>
        /// Unboxed as DateTime, like JadeParamDate.
        /// </summary>
        public DateTime Value { get { return (DateTime)this.jParam.Value; } }
    }

    /// <summary>
    /// An TimeStampInterval parameter. All values passed as this parameter type must be valid 
    /// for the type as defined in the Jade data dictionary, no validation for the valid range of the time 
    /// will be performed before the value is passed to Jade.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamTimeStampInterval : JadeParam
    {
        /// <summary>
        /// Creates a TimeStampInterval parameter.
        /// </summary>
        public JadeParamTimeStampInterval()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamTimestampInterval();
        }

        /// <summary>
        /// Creates a TimeStampInterval parameter with an inital value. 
        /// </summary>
        /// <param name="value">The initial value of the parameter.</param>
        public JadeParamTimeStampInterval(TimeSpan value)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamTimestampInterval(value);
        }

        /// <summary>
        /// Creates a TimeStampInterval parameter of the specified <see cref="Usage">Usage</see> with an inital value. 
        /// </summary>
        /// <param name="value">The initial value of the parameter.</param>
        /// <param name="usage">One of the <see cref="Usage">Usage</see> values.</param>
        public JadeParamTimeStampInterval(TimeSpan value, Usage usage)
        {
            // Usage is converted by its numeric value. For example, Usage.IO, with value 2,
            // becomes the interop Usage whose underlying value is 2.
            this.jParam = new SelroVel.Joob.Interop.JadeParamTimestampInterval(value, (SelroVel.Joob.Interop.Usage)usage);
        }

        /// <summary>
        /// Creates a TimeStampInterval parameter of the specified <see cref="Usage">Usage</see>
        /// </summary>
        /// <param name="usage">One of the <see cref="Usage">Usage</see> values.</param>
        public JadeParamTimeStampInterval(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamTimestampInterval((SelroVel.Joob.Interop.Usage)usage);
        }

        /// <summary>
        /// Retrieves the value of an TimeStampInterval parameter.
        /// </summary>
        public TimeSpan Value { get { return (TimeSpan)this.jParam.Value; } }
    }

    /// <summary>
    /// An TimeStampOffset parameter. All values passed as this parameter type must be valid 
    /// for the type as defined in the Jade data dictionary, no validation for the valid range of the time 
    /// will be performed before the value is passed to Jade.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JadeParamTimeStampOffset : JadeParam
    {
        /// <summary>
        /// Creates a TimeStampOffset parameter.
        /// </summary>
        public JadeParamTimeStampOffset()
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamTimestampOffset();
        }

        /// <summary>
        /// Creates a TimeStampOffset parameter with an inital value. 
        /// </summary>
        /// <param name="value">The initial value of the parameter.</param>
        public JadeParamTimeStampOffset(DateTimeOffset value)
        {
            // DateTimeOffset carries an offset from UTC, unlike the plain DateTime taken by
            // JadeParamTimeStamp.
            this.jParam = new SelroVel.Joob.Interop.JadeParamTimestampOffset(value);
        }

        /// <summary>
        /// Creates a TimeStampOffset parameter of the specified <see cref="Usage">Usage</see> with an inital value. 
        /// </summary>
        /// <param name="value">The initial value of the parameter.</param>
        /// <param name="usage">One of the <see cref="Usage">Usage</see> values.</param>
        public JadeParamTimeStampOffset(DateTimeOffset value, Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamTimestampOffset(value, (SelroVel.Joob.Interop.Usage)usage);
        }

        /// <summary>
        /// Creates a TimeStampOffset parameter of the specified <see cref="Usage">Usage</see>
        /// </summary>
        /// <param name="usage">One of the <see cref="Usage">Usage</see> values.</param>
        public JadeParamTimeStampOffset(Usage usage)
        {
            this.jParam = new SelroVel.Joob.Interop.JadeParamTimestampOffset((SelroVel.Joob.Interop.Usage)usage);
        }

        /// <summary>
        /// Retrieves the value of an TimeStampOffset parameter.
        /// </summary>
        public DateTimeOffset Value { get { return (DateTimeOffset)this.jParam.Value; } }
    }

}
