using SelroVel.Joob.Interop.Annotations;
using System.Runtime.InteropServices;
using System;
using System.Reflection;
using System.Security;
#pragma warning disable 1591

namespace SelroVel.Joob.Interop
{
#region Structures

/// <summary>
/// Union of every value a parameter body can hold. All members share offset 0, so writing one
/// overwrites the bytes of the others, and reading a different member reinterprets those same
/// bytes. Size 520 must stay equal to DskParamSizes.DskParamBodySize, or DskParam no longer adds up
/// to 528 bytes.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 520)]
internal struct DskBytes
{
    /// <summary>
    /// SecurityCritical keeps transparent code from touching the raw native pointer. The same
    /// marking is kept on every pointer field in these structs.
    /// </summary>
    [SecurityCritical]
    [FieldOffset(0)]
    public IntPtr bodyPtr;

    [SecurityCritical]
    [FieldOffset(0)]
    public IntPtr pData;

    [SecurityCritical]
    [FieldOffset(0)]
    public IntPtr pText;

    [FieldOffset(0)]
    public DskObjectId oid;

    [FieldOffset(0)]
    public int integer;

    [FieldOffset(0)]
    public long integer64;

    [FieldOffset(0)]
    public byte boolean;

    [FieldOffset(0)]
    public DskDate date;

    [FieldOffset(0)]
    public DskTime time;

    [FieldOffset(0)]
    public DskTimestamp timeStamp;

    [FieldOffset(0)]
    public DskTimestampInterval interval;

    [FieldOffset(0)]
    public DskTimestampOffset timeStampOffset;

    [FieldOffset(0)]
    public double real;

    [FieldOffset(0)]
    public float floatVal;

    [FieldOffset(0)]
    public double doubleVal;

    [FieldOffset(0)]
    public byte byteVal;

    [FieldOffset(0)]
    public DskPoint point;

    /// <summary>
    /// The full-size list variant is itself 520 bytes, so only this body can hold it; ShortDskBytes
    /// uses ShortDskParamList instead.
    /// </summary>
    [FieldOffset(0)]
    public DskParamList paramList;

    [FieldOffset(0)]
    public DynamicDataHandler datahandler;

    [FieldOffset(0)]
    public CharBlockPointer charBlockPtr;

    [FieldOffset(0)]
    public BinaryBlockPointer binaryBlockPtr;

    [FieldOffset(0)]
    public StringUtf8BlockPointer stringUtf8BlockPtr;

    [FieldOffset(0)]
    public DskBinary binary;

    [FieldOffset(0)]
    public DskString str;

    [FieldOffset(0)]
    public DskIntegerList integerList;

    [FieldOffset(0)]
    public DskMemoryAddress memoryAddress;

    [FieldOffset(0)]
    public JomClassFeature feature;

    [FieldOffset(0)]
    public DskShortOidList oidList;
}

/// <summary>
/// A length prefix at offset 0 with the data starting at offset 4, the same shape as DskString. The
/// struct overlays the whole 520-byte body.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 520)]
internal struct DskBinary
{
    [FieldOffset(0)]
    public ushort length;

    [FieldOffset(4)]
    public byte firstByte;
}

/// <summary>
/// With Pack = 1, format sits at 0, usage at 2 and more at 3, four bytes of fields in all. Size
/// pads this to 8 to match DskParamSizes.DskParamHeaderSize, so the body always begins at offset 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, Size = 8)]
internal struct DskHeader
{
    public PFormat format;
    public Usage usage;
    public byte more;
}

/// <summary>
/// Entries start at offset 8, so the body holds 128 four-byte integers: 8 + 128 × 4 = 520, matching
/// DskParamSizes.IntegerListMaxEntries. Only firstInteger is declared; later entries follow it in
/// the same 520 bytes.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 520)]
internal struct DskIntegerList
{
    [FieldOffset(0)]
    public ushort EntryCount;

    [FieldOffset(8)]
    public int firstInteger;
}

/// <summary>
/// pVoid gets a full 8-byte slot, so memSpaceId sits at offset 8 whatever the pointer width, for 12
/// bytes in total.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct DskMemoryAddress
{
    [SecurityCritical]
    [FieldOffset(0)]
    public IntPtr pVoid;

    [FieldOffset(0x8)]
    public uint memSpaceId;
}

/// <summary>
/// Pack = 1 with an 8-byte header and a 520-byte body gives 528, which must equal
/// DskParamSizes.DskParamSize.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, Size = 528)]
internal struct DskParam
{
    public DskHeader header;
    public DskBytes body;
}

/// <summary>
/// Unlike the integer and oid lists, the entries are not embedded: the body holds a count and a
/// pointer to them at ListOffset. The cast is needed because FieldOffset takes an int.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 520)]
internal struct DskParamList
{
    [FieldOffset(0)]
    public ushort EntryCount;

    [SecurityCritical]
    [FieldOffset((int)DskParamSizes.ListOffset)]
    public IntPtr ParamList;
}

/// <summary>
/// As in DskIntegerList, the first entry sits at ListOffset 8 and the rest follow it inside the
/// 520-byte body.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 520)]
internal struct DskShortOidList
{
    [FieldOffset(0)]
    public ushort EntryCount;

    [FieldOffset((int)DskParamSizes.ListOffset)]
    public DskShortObjectId firstOid;
}

[StructLayout(LayoutKind.Explicit, Size = 520)]
internal struct DskString
{
    [FieldOffset(0)]
    public ushort length;

    [FieldOffset(4)]
    public char firstCharacter;
}

/// <summary>
/// There is no StructLayout attribute, so the default sequential layout applies. The single long
/// makes the struct 8 bytes, which fits at offset 0 of both body unions.
/// </summary>
internal struct DskTimestampInterval
{
    public long milliseconds;
}

/// <summary>
/// The three pointer slots are 8 bytes apart at fixed offsets, so the layout does not shift with
/// process bitness.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal struct DynamicDataHandler
{
    [SecurityCritical]
    [FieldOffset(0)]
    public IntPtr callBack;

    [SecurityCritical]
    [FieldOffset(8)]
    public IntPtr pItem;

    [SecurityCritical]
    [FieldOffset(0x10)]
    public IntPtr pParam;
}


/// <summary>
/// With Pack = 1 this is 1 + 1 + 5 × 2 + 4 × 1 = 16 bytes, which fits the 32-byte ShortDskBytes.
/// DskBytes has no decimal member.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct DskDecimal
{
    public byte precision;
    public byte scaleFactor;
    public ushort value1;
    public ushort value2;
    public ushort value3;
    public ushort value4;
    public ushort value5;
    public byte maxPrecision;
    public byte maxScaleFactor;
    public byte pad1;
    public byte pad2;
}

/// <summary>
/// Short counterpart of DskBytes: the same shared-offset union, but 32 bytes to match
/// DskParamSizes.ShortDskParamBodySize. Every member must fit in 32 bytes. That is why it carries
/// ShortDskParamList rather than the 520-byte DskParamList, and why it has no embedded string,
/// binary or list members.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 32)]
internal struct ShortDskBytes
{
    [SecurityCritical]
    [FieldOffset(0)]
    public IntPtr bodyPtr;

    [SecurityCritical]
    [FieldOffset(0)]
    public IntPtr pData;

    [SecurityCritical]
    [FieldOffset(0)]
    public IntPtr pText;

    [FieldOffset(0)]
    public DskObjectId oid;

    [FieldOffset(0)]
    public int integer;

    [FieldOffset(0)]
    public long integer64;

    [FieldOffset(0)]
    public byte boolean;

    [FieldOffset(0)]
    public DskCharacter character;

    [FieldOffset(0)]
    public DskDate date;

    [FieldOffset(0)]
    public DskTime time;

    [FieldOffset(0)]
    public DskTimestamp timeStamp;

    [FieldOffset(0)]
    public DskTimestampInterval interval;

    [FieldOffset(0)]
    public DskTimestampOffset timeStampOffset;

    [FieldOffset(0)]
    public DskDecimal decimalVal;

    [FieldOffset(0)]
    public double real;

    [FieldOffset(0)]
    public float floatVal;

    [FieldOffset(0)]
    public double doubleVal;

    [FieldOffset(0)]
    public byte byteVal;

    [FieldOffset(0)]
    public DskPoint point;

    [SecurityCritical]
    [FieldOffset(0)]
    public IntPtr winHandle;

    [FieldOffset(0)]
    public ShortDskParamList paramList;

    [FieldOffset(0)]
    public DynamicDataHandler datahandler;

    [FieldOffset(0)]
    public CharBlockPointer charBlockPtr;

    [FieldOffset(0)]
    public BinaryBlockPointer binaryBlockPtr;

    [FieldOffset(0)]
    public StringUtf8BlockPointer stringUtf8BlockPtr;

    [FieldOffset(0)]
    public DskMemoryAddress memoryAddress;

    [FieldOffset(0)]
    public JomClassFeature feature;
}

/// <summary>
/// Pack = 1 keeps the fields unpadded. The fields before VersionInfo take 26 bytes and VersionInfo
/// takes 24, so Oid starts at offset 50. Size must stay equal to DskBufferSizes.DSKBUFFER_SIZE.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, Size = 72)]
struct DskBuffer
{
    public UInt32 Size;
    public UInt32 PartIdIndex;
    public UInt16 FileNumber;
    public UInt16 CacheBits;
    public byte Flag;
    public byte CryptState;
    public byte Filler1;
    public byte Filler2;
    public UInt16 ReplicationInfo;
    public UInt64 SequenceNumber;
    public VersionInfo VersionInfo;
    public DskObjectId Oid;
}

// sizeof(DSKBUFFER) == 72
enum DskBufferSizes
{
    DSKBUFFER_SIZE = 72
}

/// <summary>
/// A short object id followed by a four-byte version, fixed at 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, Size = 16)]
struct ObjectVersion
{
    DskShortObjectId VersionInfoOid;
    uint Version;
}

/// <summary>
/// 16 + 4 + 4 = 24 bytes, matching the declared Size. The offset of DskBuffer.Oid depends on this
/// size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, Size = 24)]
struct VersionInfo
{
    ObjectVersion   ObjectVersion;
    uint            TimeStamp;
    uint            ClassVersion;
}

/// <summary>
/// These values must agree with the Size and FieldOffset values above. DskParamSize =
/// DskParamHeaderSize + DskParamBodySize (8 + 520 = 528), and ShortDskParamSize = 8 + 32 = 40.
/// </summary>
internal enum DskParamSizes
{
    DskParamBodySize = 520,
    ShortDskParamBodySize = 32,
    DskParamHeaderSize = 8,
    DskParamSize = 528,
    ShortDskParamSize = 40,
    ListOffset = 8,
    IntegerListMaxEntries = 128,
    ParamListMaxEntries = 64,

    // Maximum length of binary parameter.
    MaxEmbeddedBinaryLength = 518,

    // Maximum length of character string parameter excluding trailing null character.
    MaxEmbeddedStringLength = 518
}

/// <summary>
/// The same 8-byte header as DskParam followed by the 32-byte short body: 8 + 32 = 40, matching
/// DskParamSizes.ShortDskParamSize.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, Size = 40)]
internal struct ShortDskParam
{
    public DskHeader header;
    public ShortDskBytes body;
}

/// <summary>
/// Offset, length and maxLength follow an 8-byte pointer slot, at the same offsets as in
/// CharBlockPointer. No Size is given, so the struct size comes from the fields and their
/// alignment.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal struct BinaryBlockPointer
{
    [SecurityCritical]
    [FieldOffset(0)]
    public IntPtr bytePtr;

    [FieldOffset(0x8)]
    public uint offset;

    [FieldOffset(0xc)]
    public uint length;

    [FieldOffset(16)]
    public uint maxLength;
}

[StructLayout(LayoutKind.Explicit)]
internal struct CharBlockPointer
{
    [SecurityCritical]
    [FieldOffset(0)]
    public IntPtr charPtr;

    [FieldOffset(0x8)]
    public uint offset;

    [FieldOffset(0xc)]
    public uint length;

    [FieldOffset(16)]
    public uint maxLength;
}

/// <summary>
/// Same field offsets as StringUtf8Info, which also fixes Size at 24. The two need to change
/// together.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal struct StringUtf8BlockPointer
{
    [SecurityCritical]
    [FieldOffset(0)]
    public IntPtr utf8BytePtr;

    [FieldOffset(8)]
    public uint size;

    [FieldOffset(0xc)]
    public uint length; //this is not the length in bytes of the utf8 string

    [FieldOffset(16)]
    public uint maxLength; //this is not the maxLength in bytes of the utf8 string
}

[StructLayout(LayoutKind.Explicit, Size = 24)]
internal struct StringUtf8Info
{
    [SecurityCritical]
    [FieldOffset(0)]
    public IntPtr utf8BytePtr;

    [FieldOffset(8)]
    public uint size;

    [FieldOffset(0xc)]
    public uint length;

    [FieldOffset(16)]
    public uint maxLength;
}

/// <summary>
/// 32 bytes so that it fits ShortDskBytes. The count and the pointer use the same offsets as in
/// DskParamList.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 32)]
struct ShortDskParamList
{
    [FieldOffset(0)]
    public ushort EntryCount;

    [SecurityCritical]
    [FieldOffset((int)DskParamSizes.ListOffset)]
    public IntPtr ParamList;
}
#endregion
}

namespace SelroVel.Joob.Interop.Annotations
{
    /// <summary>
    /// Indicates that the marked symbol is used implicitly, so it is not to be marked as unused.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
        /// <summary>
        /// Default for both flags means Access | Assign |
        /// InstantiatedWithFixedConstructorSignature, applied to the symbol itself and not to its
        /// members.
        /// </summary>
        public UsedImplicitlyAttribute()
            : this(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.Default)
        { }

        /// <param name="useKindFlags">Sets which part of code maintains the annotated entity.</param>
        /// <param name="targetFlags">Sets a value which specifies which entities are affected by the usage of the annotated attribute.</param>
        public UsedImplicitlyAttribute(ImplicitUseKindFlags useKindFlags, ImplicitUseTargetFlags targetFlags)
        {
            UseKindFlags = useKindFlags;
            TargetFlags = targetFlags;
        }

        /// <param name="useKindFlags">Sets which part of code maintains the annotated entity.</param>
        public UsedImplicitlyAttribute(ImplicitUseKindFlags useKindFlags)
            : this(useKindFlags, ImplicitUseTargetFlags.Default)
        { }

        public UsedImplicitlyAttribute(ImplicitUseTargetFlags targetFlags)
            : this(ImplicitUseKindFlags.Default, targetFlags)
        { }

        /// <summary>
        /// The kind of implicit use of the annotated entity.
        /// </summary>
        public ImplicitUseKindFlags UseKindFlags { get; private set; }

        /// <summary>
        /// A value which specifies which entities are affected by the usage of the annotated attribute.
        /// </summary>
        public ImplicitUseTargetFlags TargetFlags { get; private set; }
    }

    /// <summary>
    /// Itself is an alias of Default (1), and WithMembers = 1 | 2 = 3.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = 1,
        Itself = Default,
        Members = 2,
        WithMembers = Itself | Members
    }

    /// <summary>
    /// Applied to an attribute class, so that symbols marked with that attribute are treated as implicitly used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class MeansImplicitUseAttribute : Attribute
    {
        public MeansImplicitUseAttribute()
            : this(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.Default)
        { }

        /// <param name="useKindFlags">Sets which part of code maintains the annotated entity.</param>
        /// <param name="targetFlags">Sets a value which specifies which entities are affected by the usage of the annotated own type members attribute.</param>
        public MeansImplicitUseAttribute(ImplicitUseKindFlags useKindFlags, ImplicitUseTargetFlags targetFlags)
        {
            UseKindFlags = useKindFlags;
            TargetFlags = targetFlags;
        }

        /// <param name="useKindFlags">Sets which part of code maintains the annotated entity.</param>
        public MeansImplicitUseAttribute(ImplicitUseKindFlags useKindFlags)
            : this(useKindFlags, ImplicitUseTargetFlags.Default)
        { }

        public MeansImplicitUseAttribute(ImplicitUseTargetFlags targetFlags)
            : this(ImplicitUseKindFlags.Default, targetFlags)
        { }

        /// <summary>
        /// The kind of implicit use of the annotated entity.
        /// </summary>
        [UsedImplicitly]
        public ImplicitUseKindFlags UseKindFlags { get; private set; }

        /// <summary>
        /// A value which specifies which entities are affected by the usage of the annotated own type members attribute.
        /// </summary>
        [UsedImplicitly]
        public ImplicitUseTargetFlags TargetFlags { get; private set; }
    }

    /// <summary>
    /// Specifies the uses of entity that makes it to be used implicitly.
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default = 1 | 2 | 4 = 7. InstantiatedNoFixedConstructorSignature (8) is left out and has
        /// to be requested explicitly.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>Only entity usage is marked as implicit.</summary>
        Access = 1,

        /// <summary>Indicates implicit assignment to a member.</summary>
        Assign = 2,

        /// <summary>Indicates implicit instantiation of a type with fixed constructor signature.</summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>Indicates implicit instantiation of a type.</summary>
        InstantiatedNoFixedConstructorSignature = 8
    }

    /// <summary>
    /// Marks a publicly available API, which is treated as used.
    /// </summary>
    [MeansImplicitUse]
    public sealed class PublicAPIAttribute : Attribute
    {
        /// <summary>
        /// Because the class carries MeansImplicitUse, symbols marked PublicAPI count as used.
        /// </summary>
        public PublicAPIAttribute()
        { }

        public PublicAPIAttribute([NotNull] string comment)
        {
            Comment = comment;
        }

        [NotNull]
        public string Comment { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class InstantHandleAttribute : Attribute
    {
        public InstantHandleAttribute()
        { }
    }

    /// <summary>
    /// Indicates the method can be removed if its return value is not used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class PureAttribute : Attribute
    {
        public PureAttribute()
        { }
    }

    /// <summary>
    /// Not sealed, so the MVC area, view and partial-view attributes can inherit the path-reference
    /// meaning.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public class PathReferenceAttribute : Attribute
    {
        [NotNull] public string BasePath { get; private set; }

        public PathReferenceAttribute()
        { }

        public PathReferenceAttribute([PathReference] string basePath)
        {
            BasePath = basePath;
        }
    }

	// ASP.NET MVC attributes: http://www.asp.net/mvc
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcAreaMasterLocationFormatAttribute : Attribute
	{
		/// <summary>
		/// The format is not stored on the instance; it exists only in the attribute's metadata.
		/// AllowMultiple lets an assembly list several formats.
		/// </summary>
		public AspMvcAreaMasterLocationFormatAttribute(string format)
		{ }
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcAreaPartialViewLocationFormatAttribute : Attribute
	{
		public AspMvcAreaPartialViewLocationFormatAttribute(string format)
		{ }
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcAreaViewLocationFormatAttribute : Attribute
	{
		public AspMvcAreaViewLocationFormatAttribute(string format)
		{ }
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcMasterLocationFormatAttribute : Attribute
	{
		public AspMvcMasterLocationFormatAttribute(string format)
		{ }
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcPartialViewLocationFormatAttribute : Attribute
	{
		public AspMvcPartialViewLocationFormatAttribute(string format)
		{ }
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcViewLocationFormatAttribute : Attribute
	{
		public AspMvcViewLocationFormatAttribute(string format)
		{ }
	}

	/// <summary>
	/// ASP.NET MVC attribute. When applied to a parameter of an attribute,
	/// indicates that this parameter is an MVC action name
	/// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcActionAttribute : Attribute
    {
        public AspMvcActionAttribute()
        { }

        public AspMvcActionAttribute([NotNull] string anonymousProperty)
        {
            AnonymousProperty = anonymousProperty;
        }

        [NotNull]
        public string AnonymousProperty { get; private set; }
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC area.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcAreaAttribute : PathReferenceAttribute
    {
        public AspMvcAreaAttribute()
        { }

        public AspMvcAreaAttribute([NotNull] string anonymousProperty)
        {
            AnonymousProperty = anonymousProperty;
        }

        [NotNull]
        public string AnonymousProperty { get; private set; }
    }

	/// <summary>
	/// ASP.NET MVC attribute. When applied to a parameter of an attribute,
	/// indicates that this parameter is an MVC controller name
	/// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcControllerAttribute : Attribute
    {
        public AspMvcControllerAttribute()
        { }

        public AspMvcControllerAttribute([NotNull] string anonymousProperty)
        {
            AnonymousProperty = anonymousProperty;
        }

        [NotNull]
        public string AnonymousProperty { get; private set; }
    }

	/// <summary>
	/// ASP.NET MVC attribute. Indicates that a parameter is an MVC Master.
	/// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcMasterAttribute : Attribute
    { }

	/// <summary>
	/// ASP.NET MVC attribute. Indicates that a parameter is an MVC model type.
	/// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcModelTypeAttribute : Attribute
    { }

	/// <summary>
	/// ASP.NET MVC attribute. Indicates that a parameter is an MVC partial view.
	/// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute
    { }

    /// <summary>
    /// ASP.NET MVC attribute. Allows disabling view compilation inspections.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
	public sealed class AspMvcSupressViewErrorAttribute : Attribute
	{
	}

	/// <summary>
	/// ASP.NET MVC attribute. Indicates that a parameter is an MVC display template.
	/// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcDisplayTemplateAttribute : Attribute
    { }

	/// <summary>
	/// ASP.NET MVC attribute. Indicates that a parameter is an MVC editor template.
	/// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcEditorTemplateAttribute : Attribute
    { }

	/// <summary>
	/// ASP.NET MVC attribute. Indicates that a parameter is an MVC template.
	/// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcTemplateAttribute : Attribute
    { }

	/// <summary>
	/// ASP.NET MVC attribute. Indicates that a parameter is an MVC view.
	/// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcViewAttribute : PathReferenceAttribute
    { }

	/// <summary>
	/// ASP.NET MVC attribute. When applied to a parameter of an attribute,
	/// indicates that this parameter is an MVC action selector
	/// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class AspMvcActionSelectorAttribute : Attribute
    { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, Inherited = true)]
    public sealed class HtmlElementAttributesAttribute : Attribute
    {
        public HtmlElementAttributesAttribute()
        { }

        public HtmlElementAttributesAttribute([NotNull] string name)
        {
            Name = name;
        }

        [NotNull]
        public string Name { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, Inherited = true)]
    public sealed class HtmlAttributeValueAttribute : Attribute
    {
        public HtmlAttributeValueAttribute([NotNull] string name)
        {
            Name = name;
        }

        [NotNull]
        public string Name { get; private set; }
    }

    /// <summary>
    /// Razor attribute. Indicates that a parameter or a method is a Razor section.
    /// Use this attribute for custom wrappers similar to
    /// <c>System.Web.WebPages.WebPageBase.RenderSection(String)</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, Inherited = true)]
    public sealed class RazorSectionAttribute : Attribute
    { }

    // end rgion ASP.NET MVC attributes
}
#pragma warning restore 1591
