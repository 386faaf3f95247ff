/*
 * Wraps single parameter values in unmanaged memory blocks laid out as a header followed by a
 * body, so they can be passed to native calls and read back. Every class derives, directly or
 * through another class here, from JadeParam. Its constructors either allocate a block (40 bytes,
 * or 528 for the short string) and write the header's format and usage, or adopt an existing block
 * through the (IntPtr, bool) constructor. Value then reads and writes the body at NativeParamPtr
 * plus SizeOfDskHeader. Fixed-size values live in the body itself. The string classes keep a
 * pointer there, or have JomutilNativeMethods build the string, and they override Dispose to
 * release that extra storage unless NoNativeDelete is set.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Globalization;              // CultureInfo.CurrentCulture
using System.Security.Permissions;       // SecurityPermissionAttribute
using System.ComponentModel;             // EditorBrowsableAttribute
	
namespace SelroVel.Joob.Interop  {
	/// <summary>
	/// Holds a double in a 40-byte short block tagged DSKDOUBLE. Constructors without a value start
	/// from 0, and constructors without a usage use Usage.Constant.
	/// </summary>
	internal class JadeParamReal : JadeParam {
		public JadeParamReal () {
			createDskParam(0, Usage.Constant);
		}
		
		public JadeParamReal (double v) {
			createDskParam(v, Usage.Constant);
		}

		public JadeParamReal (double v, Usage usage) {
			createDskParam(v, usage);
		}
		
		public JadeParamReal (Usage usage) {
			createDskParam(0.0, usage);
		}

		/// <summary>
		/// Adopts a block that already exists instead of allocating one, and passes
		/// suppressNativeDelete to the base class.
		/// </summary>
		[System.Security.SecurityCritical]
		public JadeParamReal (IntPtr dskParam, bool suppressNativeDelete) : base (dskParam, suppressNativeDelete) 
		{
		}
		/// <summary>
		/// The value sits directly after the header, so every read and write is offset by
		/// SizeOfDskHeader from NativeParamPtr.
		/// </summary>
		private IntPtr dskParamBody	{
			[System.Security.SecurityCritical]
			get {
				return NativeParamPtr + JadeParam.SizeOfDskHeader;
			}
		}
		
		public double Value {
			[System.Security.SecuritySafeCritical]
			get {
				// Reads the 8 bytes at the start of the body as a double, with no check of the
				// header's format.
				return MarshalEx.ReadDouble(dskParamBody);
			}
			[System.Security.SecuritySafeCritical]
			set {
				MarshalEx.WriteDouble(dskParamBody, value);
			}
		}

		[System.Security.SecuritySafeCritical]
		private void createDskParam (double v, Usage usage) {
			// The struct is built in managed memory first, so the header and body reach native
			// memory in one copy.
			ShortDskParam shortParam = new ShortDskParam();
			shortParam.header.format = PFormat.DSKDOUBLE;
			shortParam.header.usage = usage;
			shortParam.body.real = v;

			// insert into unmanaged memory as a dskShortParam to create a 40-byte allocated param
			NativeParamPtr = Marshal.AllocHGlobal(40);                
			// fDeleteOld is false because the newly allocated block holds no earlier structure to
			// release. The 40 bytes must cover the marshalled size of ShortDskParam, or this copy
			// writes past the block.
			Marshal.StructureToPtr(shortParam, NativeParamPtr, false);
		}     
		
	}

	/// <summary>
	/// Same layout and DSKDOUBLE tag as JadeParamReal, but the value goes in through the body's
	/// doubleVal member.
	/// </summary>
	internal class JadeParamDouble : JadeParam {
		public JadeParamDouble () {
			createDskParam(0, Usage.Constant);
		}
		
		public JadeParamDouble (double v) {
			createDskParam(v, Usage.Constant);
		}
		
		public JadeParamDouble (double v, Usage usage) {
			createDskParam(v, usage);
		}
		
		public JadeParamDouble (Usage usage) {
			createDskParam(0.0, usage);
		}

		[System.Security.SecurityCritical]
		public JadeParamDouble (IntPtr dskParam, bool suppressNativeDelete) : base (dskParam, suppressNativeDelete) 
		{
		}
		
		private IntPtr dskParamBody	{
			[System.Security.SecurityCritical]
			get {
				return NativeParamPtr + JadeParam.SizeOfDskHeader;
			}
		}
		
		public double Value {
			[System.Security.SecuritySafeCritical]
			get {
				return MarshalEx.ReadDouble(dskParamBody);
			}
			[System.Security.SecuritySafeCritical]
			set {
				MarshalEx.WriteDouble(dskParamBody, value);
			}
		}

		[System.Security.SecuritySafeCritical]
		private void createDskParam (double v, Usage usage) {
			ShortDskParam shortParam = new ShortDskParam();
			shortParam.header.format = PFormat.DSKDOUBLE;
			shortParam.header.usage = usage;
			shortParam.body.doubleVal = v;

			// insert into unmanaged memory as a dskShortParam to create a 40-byte allocated param
			NativeParamPtr = Marshal.AllocHGlobal(40);                
			Marshal.StructureToPtr(shortParam, NativeParamPtr, false);
		}     
		
	}

	/// <summary>
	/// Holds a 4-byte float tagged DSKFLOAT. Value reads and writes only the first 4 bytes of the
	/// body.
	/// </summary>
	internal class JadeParamFloat : JadeParam {
		public JadeParamFloat () {
			createDskParam(0, Usage.Constant);
		}
		
		public JadeParamFloat (float v) {
			createDskParam(v, Usage.Constant);
		}
		
		public JadeParamFloat (float v, Usage usage) {
			createDskParam(v, usage);
		}
		
		public JadeParamFloat (Usage usage) {
			createDskParam(0.0F, usage);
		}

		[System.Security.SecurityCritical]
		public JadeParamFloat (IntPtr dskParam, bool suppressNativeDelete) : base (dskParam, suppressNativeDelete) 
		{
		}
		private IntPtr dskParamBody	{
			[System.Security.SecurityCritical]
			get {
				return NativeParamPtr + JadeParam.SizeOfDskHeader;
			}
		}
		
		public float Value {
			[System.Security.SecuritySafeCritical]
			get {
				return MarshalEx.ReadSingle(dskParamBody);
			}
			[System.Security.SecuritySafeCritical]
			set {
				MarshalEx.WriteSingle(dskParamBody, value);
			}
		}

		[System.Security.SecuritySafeCritical]
		private void createDskParam (float v, Usage usage) {
			ShortDskParam shortParam = new ShortDskParam();
			shortParam.header.format = PFormat.DSKFLOAT;
			shortParam.header.usage = usage;
			shortParam.body.floatVal = v;

			// insert into unmanaged memory as a dskShortParam to create a 40-byte allocated param
			NativeParamPtr = Marshal.AllocHGlobal(40);                
			Marshal.StructureToPtr(shortParam, NativeParamPtr, false);
		}     
		
	}

	/// <summary>
	/// Holds a pointer-sized address tagged DSKMEMORYADDRESS, 4 or 8 bytes depending on the
	/// process. Nothing in this class frees the address it holds. The constructors that take an
	/// IntPtr are SecurityCritical, while those that store IntPtr.Zero are SecuritySafeCritical.
	/// </summary>
	internal class JadeParamMemoryAddress : JadeParam {
		[System.Security.SecuritySafeCritical]
		public JadeParamMemoryAddress () {
			createDskParam(IntPtr.Zero, Usage.Constant);
		}
		
		[System.Security.SecurityCritical]
		public JadeParamMemoryAddress (IntPtr v) {
			createDskParam(v, Usage.Constant);
		}
		
		[System.Security.SecurityCritical]
		public JadeParamMemoryAddress (IntPtr v, Usage usage) {
			createDskParam(v, usage);
		}
		
		[System.Security.SecuritySafeCritical]
		public JadeParamMemoryAddress (Usage usage) {
			createDskParam(IntPtr.Zero, usage);
		}

		[System.Security.SecurityCritical]
		public JadeParamMemoryAddress (IntPtr dskParam, bool suppressNativeDelete) : base (dskParam, suppressNativeDelete) 
		{
		}
		private IntPtr dskParamBody	{
			[System.Security.SecurityCritical]
			get {
				return NativeParamPtr + JadeParam.SizeOfDskHeader;
			}
		}
		
		public IntPtr Value {
			[System.Security.SecurityCritical]
			get {
				return Marshal.ReadIntPtr(dskParamBody);
			}
			[System.Security.SecurityCritical]
			set {
				Marshal.WriteIntPtr(dskParamBody, value);
			}
		}

		[System.Security.SecurityCritical]
		private void createDskParam (IntPtr v, Usage usage) {
			ShortDskParam shortParam = new ShortDskParam();
			shortParam.header.format = PFormat.DSKMEMORYADDRESS;
			shortParam.header.usage = usage;
			shortParam.body.memoryAddress.pVoid = v;

			// insert into unmanaged memory as a dskShortParam to create a 40-byte allocated param
			NativeParamPtr = Marshal.AllocHGlobal(40);                
			Marshal.StructureToPtr(shortParam, NativeParamPtr, false);
		}     
		
	}

	/// <summary>
	/// Holds one byte tagged DSKBYTE. Value touches only the first byte of the body.
	/// </summary>
	internal class JadeParamByte : JadeParam {
		public JadeParamByte () {
			createDskParam(0, Usage.Constant);
		}
		
		public JadeParamByte (byte v) {
			createDskParam(v, Usage.Constant);
		}
		
		public JadeParamByte (byte v, Usage usage) {
			createDskParam(v, usage);
		}
		
		public JadeParamByte (Usage usage) {
			createDskParam(0, usage);
		}

		[System.Security.SecurityCritical]
		public JadeParamByte (IntPtr dskParam, bool suppressNativeDelete) : base (dskParam, suppressNativeDelete) 
		{
		}
		private IntPtr dskParamBody	{
			[System.Security.SecurityCritical]
			get {
				return NativeParamPtr + JadeParam.SizeOfDskHeader;
			}
		}
		
		public byte Value {
			[System.Security.SecuritySafeCritical]
			get {
				return Marshal.ReadByte(dskParamBody);
			}
			[System.Security.SecuritySafeCritical]
			set {
				Marshal.WriteByte(dskParamBody, value);
			}
		}

		[System.Security.SecuritySafeCritical]
		private void createDskParam (byte v, Usage usage) {
			ShortDskParam shortParam = new ShortDskParam();
			shortParam.header.format = PFormat.DSKBYTE;
			shortParam.header.usage = usage;
			shortParam.body.byteVal = v;

			// insert into unmanaged memory as a dskShortParam to create a 40-byte allocated param
			NativeParamPtr = Marshal.AllocHGlobal(40);                
			Marshal.StructureToPtr(shortParam, NativeParamPtr, false);
		}     
		
	}
	
	/// <summary>
	/// Stores a bool as a single byte, 1 for true and 0 for false, tagged DSKBOOLEAN.
	/// </summary>
	internal class JadeParamBoolean : JadeParam {
		public JadeParamBoolean () {
			createDskParam(false, Usage.Constant);
		}
		
		public JadeParamBoolean (bool v) {
			createDskParam(v, Usage.Constant);
		}
		
		public JadeParamBoolean (bool v, Usage usage) {
			createDskParam(v, usage);
		}
		
		public JadeParamBoolean (Usage usage) {
			createDskParam(false, usage);
		}

		[System.Security.SecurityCritical]
		public JadeParamBoolean (IntPtr dskParam, bool suppressNativeDelete) : base (dskParam, suppressNativeDelete) 
		{
		}
	
		private IntPtr dskParamBody	{
			[System.Security.SecurityCritical]
			get {
				return NativeParamPtr + JadeParam.SizeOfDskHeader;
			}
		}
		
		public bool Value {
			[System.Security.SecuritySafeCritical]
			get {
				// Any nonzero byte reads as true, so a block filled natively with 2 still gives
				// true.
				return Marshal.ReadByte(dskParamBody) != 0;
			}
			[System.Security.SecuritySafeCritical]
			set {
				Marshal.WriteByte(dskParamBody, value != false ? (byte) 1 : (byte)0 );
			}
		}

		[System.Security.SecuritySafeCritical]
		private void createDskParam (bool v, Usage usage) {
			ShortDskParam shortParam = new ShortDskParam();
			shortParam.header.format = PFormat.DSKBOOLEAN;
			shortParam.header.usage = usage;
			shortParam.body.boolean = v != false ? (byte) 1 : (byte)0; 

			// insert into unmanaged memory as a dskShortParam to create a 40-byte allocated param
			NativeParamPtr = Marshal.AllocHGlobal(40);                
			Marshal.StructureToPtr(shortParam, NativeParamPtr, false);
		}     
		
	}

	/// <summary>
	/// Holds a DskObjectId struct tagged DSKOBJECTID. Constructors without a value store a
	/// default-constructed id.
	/// </summary>
	internal class JadeParamObjectId : JadeParam {
		public JadeParamObjectId () {
			createDskParam(new DskObjectId(), Usage.Constant);
		}
		
		public JadeParamObjectId (DskObjectId v) {
			createDskParam(v, Usage.Constant);
		}
		
		public JadeParamObjectId (DskObjectId v, Usage usage) {
			createDskParam(v, usage);
		}
		
		public JadeParamObjectId (Usage usage) {
			createDskParam(new DskObjectId(), usage);
		}

		[System.Security.SecurityCritical]
		public JadeParamObjectId (IntPtr dskParam, bool suppressNativeDelete) : base (dskParam, suppressNativeDelete) 
		{
		}
		
		private IntPtr dskParamBody	{
			[System.Security.SecurityCritical]
			get {
				return NativeParamPtr + JadeParam.SizeOfDskHeader;
			}
		}
		
		public DskObjectId Value {
			[System.Security.SecuritySafeCritical]
			get {
				// Each get marshals a fresh copy of the struct, so changing the returned copy
				// leaves the native body unchanged until it is assigned back.
				return (DskObjectId)Marshal.PtrToStructure(dskParamBody, typeof(DskObjectId));
			}
			[System.Security.SecuritySafeCritical]
			set {
				Marshal.StructureToPtr(value, dskParamBody, false);
			}
		}

		public bool IsNullObjectId {
			get {
				// Reads the whole id from native memory on every call, then asks it whether it is
				// the null id.
				return Value.IsNullObjectId();
			}
		}

		[System.Security.SecuritySafeCritical]
		private void createDskParam (DskObjectId v, Usage usage) {
			ShortDskParam shortParam = new ShortDskParam();
			shortParam.header.format = PFormat.DSKOBJECTID;
			shortParam.header.usage = usage;
			shortParam.body.oid = v;

			// insert into unmanaged memory as a dskShortParam to create a 40-byte allocated param
			NativeParamPtr = Marshal.AllocHGlobal(40);                
			Marshal.StructureToPtr(shortParam, NativeParamPtr, false);
		}     
		
	}


	/// <summary>
	/// Object-id parameter for a JOOB object; the usage-only constructor starts from a default id,
	/// and a null object is sent as the null id.
	/// </summary>
	internal class JadeParamJadeObject : JadeParamObjectId {
		public JadeParamJadeObject (Usage usage) : base (usage) {
		}

		public JadeParamJadeObject (IJoobObject v) : this (v, Usage.Constant) {
		}

		/// <summary>
		/// A null object is sent as a default DskObjectId. Otherwise the id comes from
		/// v.DiskObjectId(), which runs before the base constructor allocates the block.
		/// </summary>
		public JadeParamJadeObject (IJoobObject v, Usage usage) : base (v == null ? new DskObjectId() : v.DiskObjectId(), usage) {
		}
	}

	/// <summary>
	/// Holds a Point tagged DSKPOINT. It converts to DskPoint with explicit casts on the way in and
	/// back to Point on the way out.
	/// </summary>
	internal class JadeParamPoint : JadeParam {
		public JadeParamPoint () {
			createDskParam(new Point(0, 0), Usage.Constant);
		}
		
		public JadeParamPoint (Point v) {
			createDskParam(v, Usage.Constant);
		}
		
		public JadeParamPoint (Point v, Usage usage) {
			createDskParam(v, usage);
		}
		
		public JadeParamPoint (Usage usage) {
			createDskParam(new Point(0, 0), usage);
		}

		[System.Security.SecurityCritical]
		public JadeParamPoint (IntPtr dskParam, bool suppressNativeDelete) : base (dskParam, suppressNativeDelete) 
		{
		}
		
		private IntPtr dskParamBody	{
			[System.Security.SecurityCritical]
			get {
				return NativeParamPtr + JadeParam.SizeOfDskHeader;
			}
		}
		
		public Point Value {
			[System.Security.SecuritySafeCritical]
			get {
				// The body is read as DskPoint, the native layout, and only then cast to Point.
				return (Point) (DskPoint) Marshal.PtrToStructure(dskParamBody, typeof(DskPoint));
			}
			[System.Security.SecuritySafeCritical]
			set {
				Marshal.StructureToPtr((DskPoint)value, dskParamBody, false);
			}
		}

		[System.Security.SecuritySafeCritical]
		private void createDskParam (Point v, Usage usage) {
			ShortDskParam shortParam = new ShortDskParam();
			shortParam.header.format = PFormat.DSKPOINT;
			shortParam.header.usage = usage;
			shortParam.body.point = (DskPoint)v;

			// insert into unmanaged memory as a dskShortParam to create a 40-byte allocated param
			NativeParamPtr = Marshal.AllocHGlobal(40);                
			Marshal.StructureToPtr(shortParam, NativeParamPtr, false);
		}     
		
	}

	/// <summary>
	/// Holds a JomClassFeature struct tagged DSKCLASSFEATURE, copied into and out of the body
	/// unchanged.
	/// </summary>
	internal class JadeParamFeature : JadeParam {
		public JadeParamFeature () {
			createDskParam(new JomClassFeature(), Usage.Constant);
		}
		
		public JadeParamFeature (JomClassFeature v) {
			createDskParam(v, Usage.Constant);
		}
		
		public JadeParamFeature (JomClassFeature v, Usage usage) {
			createDskParam(v, usage);
		}
		
		public JadeParamFeature (Usage usage) {
			createDskParam(new JomClassFeature(), usage);
		}

		[System.Security.SecurityCritical]
		public JadeParamFeature (IntPtr dskParam, bool suppressNativeDelete) : base (dskParam, suppressNativeDelete) 
		{
		}
		
		private IntPtr dskParamBody	{
			[System.Security.SecurityCritical]
			get {
				return NativeParamPtr + JadeParam.SizeOfDskHeader;
			}
		}

		public JomClassFeature Value {
			[System.Security.SecuritySafeCritical]
			get {
				return (JomClassFeature)Marshal.PtrToStructure(dskParamBody, typeof(JomClassFeature));
			}
			[System.Security.SecuritySafeCritical]
			set {
				Marshal.StructureToPtr(value, dskParamBody, false);
			}
		}


		[System.Security.SecuritySafeCritical]
		private void createDskParam (JomClassFeature v, Usage usage) {
			ShortDskParam shortParam = new ShortDskParam();
			shortParam.header.format = PFormat.DSKCLASSFEATURE;
			shortParam.header.usage = usage;
			shortParam.body.feature = v;

			// insert into unmanaged memory as a dskShortParam to create a 40-byte allocated param
			NativeParamPtr = Marshal.AllocHGlobal(40);                
			Marshal.StructureToPtr(shortParam, NativeParamPtr, false);
		}     
		
	}

	/// <summary>
	/// The body holds only a pointer to text allocated with MarshalEx.StringToHGlobal. A null
	/// string stores a zero pointer.
	/// </summary>
	internal class JadeParamCString : JadeParam {
		/// <summary>
		/// Set on the first Dispose, so a second Dispose neither frees the text again nor calls the
		/// base again.
		/// </summary>
		private bool	_disposed;

		public JadeParamCString () {
			createDskParam(null, Usage.Constant);
		}
		
		public JadeParamCString (string v) {
			createDskParam(v, Usage.Constant);
		}
		
		public JadeParamCString (string v, Usage usage) {
			createDskParam(v, usage);
		}
		
		public JadeParamCString (Usage usage) {
			createDskParam(null, usage);
		}

		[System.Security.SecurityCritical]
		public JadeParamCString (IntPtr dskParam, bool suppressNativeDelete) : base (dskParam, suppressNativeDelete) 
		{
		}

        /// <summary>
        /// Implementation of IDisposable
        /// </summary>
        /// <param name="disposing">true when called from Dispose or false when called from the finalizer.</param>
		protected override void Dispose (bool disposing)
		{ 
			if (_disposed)
				return;
			_disposed = true;

			// The text pointer is read out of the block, so the text is released before the call
			// goes down the chain.
			DisposeUnmanaged();                 // always OK
			base.Dispose (disposing);            // send down the chain
		}

		[System.Security.SecuritySafeCritical]
		private void DisposeUnmanaged () {
			// The text is freed only when this instance owns it. An adopted block created with
			// suppressNativeDelete keeps its text.
			if (!NoNativeDelete)
				Marshal.FreeHGlobal(Marshal.ReadIntPtr(dskParamBody));
		}


		private IntPtr dskParamBody	{
			[System.Security.SecurityCritical]
			get {
				return NativeParamPtr + JadeParam.SizeOfDskHeader;
			}
		}
		
		public string Value {
			[System.Security.SecuritySafeCritical]
			get {
				return MarshalEx.PtrToString(Marshal.ReadIntPtr(dskParamBody));
			}
			[System.Security.SecuritySafeCritical]
			set {
				// The new text is allocated and stored before the old pointer is released, so the
				// body never points at freed memory.
				IntPtr v = MarshalEx.StringToHGlobal(value);
				IntPtr old = Marshal.ReadIntPtr(dskParamBody);
				Marshal.WriteIntPtr(dskParamBody, v);
				// The old text is freed only if this instance owns it and a pointer was actually
				// stored.
				if (!NoNativeDelete && old != IntPtr.Zero)
					Marshal.FreeHGlobal(old);
			}
		}

		[System.Security.SecuritySafeCritical]
		private void createDskParam (string v, Usage usage) {
			ShortDskParam shortParam = new ShortDskParam();
			shortParam.header.format = PFormat.DSKCSTRING;
			shortParam.header.usage = usage;
			// Starts at zero so that a null string leaves a null text pointer in the body.
			shortParam.body.pText = IntPtr.Zero;

			if (v != null) {
				IntPtr strPtr = MarshalEx.StringToHGlobal(v);
				shortParam.body.pText = strPtr;
			}

			// insert into unmanaged memory as a dskShortParam to create a 40-byte allocated param
			NativeParamPtr = Marshal.AllocHGlobal(40);                
			Marshal.StructureToPtr(shortParam, NativeParamPtr, false);
		}
	}



	/// <summary>
	/// Uses a full 528-byte DskParam whose body holds an Int16 character count followed by the
	/// characters themselves. The text is stored inline, so this class needs no Dispose override.
	/// </summary>
	internal class JadeParamShortString : JadeParam {
		public JadeParamShortString () {
			createDskParam(null, Usage.Constant);
		}
		
		public JadeParamShortString (string v) {
			createDskParam(v, Usage.Constant);
		}
		
		public JadeParamShortString (string v, Usage usage) {
			createDskParam(v, usage);
		}
		
		public JadeParamShortString (Usage usage) {
			createDskParam(null, usage);
		}

		[System.Security.SecurityCritical]
		public JadeParamShortString (IntPtr dskParam, bool suppressNativeDelete) : base (dskParam, suppressNativeDelete) 
		{
		}

		private IntPtr dskParamBody	{
			[System.Security.SecurityCritical]
			get {
				return NativeParamPtr + JadeParam.SizeOfDskHeader;
			}
		}

		/// <summary>
		/// Byte offset of firstCharacter within DskString, computed once for the type. The
		/// characters start there, after the count.
		/// </summary>
		private static readonly int listOffset = (int)System.Runtime.InteropServices.Marshal.OffsetOf(typeof(DskString), "firstCharacter");

		public string Value {
			get {
				return readFromNative();
			}
			set {
				writeToNative(value);
			}
		}

		[System.Security.SecuritySafeCritical]
		private void createDskParam (string v, Usage usage) {
			// insert into unmanaged memory as a dskParam to create a 528-byte allocated param
			NativeParamPtr = Marshal.AllocHGlobal(528);
			DskParam dskParam = new DskParam();
			dskParam.header.format = PFormat.DSKPSTRING;
			dskParam.header.usage = usage;

		    // The header must be copied before writeToNative, because copying a new DskParam
		    // afterwards would overwrite the text in the body.
		    Marshal.StructureToPtr(dskParam, NativeParamPtr, false);
			writeToNative(v);
		}     

		[System.Security.SecuritySafeCritical]
		private string readFromNative () {
			IntPtr dskParamBody = this.dskParamBody;
			// Reads the stored count and takes that many characters from listOffset. For "abc" the
			// count is 3 and the bytes 'a', 'b', 'c' follow it.
			short numberOfChars = Marshal.ReadInt16(dskParamBody);
			return MarshalEx.PtrToString(dskParamBody + listOffset, (int)numberOfChars);
		}

		[System.Security.SecuritySafeCritical]
		private void writeToNative(string str) {
			IntPtr dskParamBody = this.dskParamBody;
			// Null is stored as a count of zero, so Value later reads zero characters rather than
			// null.
			if (str == null) {
				Marshal.WriteInt16(dskParamBody, (Int16)0);
				return;
			}

			// ASCII encoding gives one byte per character, with non-ASCII characters replaced by
			// '?', so the byte count equals str.Length.
			byte[] b = Encoding.ASCII.GetBytes(str);
			// A string over 518 bytes is rejected before anything is written, so the previous
			// contents stay intact.
			if (b.Length > 518) 
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "String of length {0} characters exceeds maximum JadeParamShortString size limit of {1} bytes", str.Length, DskParamSizes.MaxEmbeddedBinaryLength));

			// The count is written first and no terminator follows the bytes, so readers depend on
			// the count alone.
			Marshal.WriteInt16(dskParamBody, (Int16)str.Length);

			dskParamBody += listOffset;
			Marshal.Copy(b, 0, dskParamBody, b.Length);
		}
	}



	///
	/// JadeParamCharBlockPointer is used by jadeInteropDllCreateStrMap to create a StrMap - which is an array of BSTR.
	/// Normally this class would not be used, I'm only putting this in for completeness
	///
	internal class JadeParamCharBlockPointer : JadeParam {
		/// <summary>
		/// Prevents the character block from being freed twice when Dispose is called again.
		/// </summary>
		private bool	_disposed;

		public JadeParamCharBlockPointer (string s) {
			createDskParam (s, Usage.Constant);
		}
		
		public JadeParamCharBlockPointer (string s, Usage usage) {
			createDskParam(s, usage);
		}
		
		public JadeParamCharBlockPointer (Usage usage) {
			createDskParam(null, usage);
		}

		[System.Security.SecurityCritical]
		public JadeParamCharBlockPointer (IntPtr dskParam, bool suppressNativeDelete) : base (dskParam, suppressNativeDelete) 
		{
		}
		private IntPtr dskParamBody	{
			[System.Security.SecurityCritical]
			get {
				return NativeParamPtr + JadeParam.SizeOfDskHeader;
			}
		}

        /// <summary>
        /// Implementation of IDisposable
        /// </summary>
        /// <param name="disposing">true when called from Dispose or false when called from the finalizer.</param>
		protected override void Dispose (bool disposing)
		{ 
			if (_disposed)
				return;
			_disposed = true;

			DisposeUnmanaged();                 // always OK
			base.Dispose (disposing);            // send down the chain
		}

		[System.Security.SecuritySafeCritical]
		private void DisposeUnmanaged () {
			// Reads the block pointer struct from the body and frees its text if one is set and
			// this instance owns the block.
			if (!NoNativeDelete) {
				CharBlockPointer nativeCharBlockPointer = getNativeCharBlockPointer();

				if (nativeCharBlockPointer.charPtr != IntPtr.Zero)
 					Marshal.FreeHGlobal(nativeCharBlockPointer.charPtr);
			}
		}

		[System.Security.SecuritySafeCritical]
		private void createDskParam (string str, Usage usage) {
			ShortDskParam shortParam = new ShortDskParam();
			shortParam.header.format = PFormat.DSKCHARBLOCKPOINTER;
			shortParam.header.usage = usage;

			// A null string leaves charPtr and length at zero, their default values. Otherwise
			// length is str.Length, the number of UTF-16 characters, not bytes.
			if (str != null) {
				shortParam.body.charBlockPtr.charPtr = MarshalEx.StringToHGlobal(str);
 				shortParam.body.charBlockPtr.length = (UInt32)str.Length;              
			}
  
			// insert into unmanaged memory as a dskShortParam to create a 40-byte allocated param
			NativeParamPtr = Marshal.AllocHGlobal(40);                
			Marshal.StructureToPtr(shortParam, NativeParamPtr, false);
		}
          
		[System.Security.SecuritySafeCritical]
		private CharBlockPointer getNativeCharBlockPointer () {
			// Marshals a copy of the body, so any change to the copy needs StructureToPtr to reach
			// native memory.
			return (CharBlockPointer) Marshal.PtrToStructure(dskParamBody, typeof(CharBlockPointer));		
		} 

		public string Value {
			[System.Security.SecuritySafeCritical]
			get	{
				string str = null;
				CharBlockPointer nativeCharBlockPointer = getNativeCharBlockPointer();

				// Only the pointer is checked: a zero pointer gives null, and the stored length is
				// not used when reading.
				if (nativeCharBlockPointer.charPtr != IntPtr.Zero) 
					str = MarshalEx.PtrToString(nativeCharBlockPointer.charPtr);

				return str;
			}
			[System.Security.SecuritySafeCritical]
			set	{
				CharBlockPointer nativeCharBlockPointer = getNativeCharBlockPointer();

				// The current text is released and the pointer cleared before a new copy is
				// allocated, so a new value of any length fits.
				if (nativeCharBlockPointer.charPtr != IntPtr.Zero) {
					Marshal.FreeHGlobal(nativeCharBlockPointer.charPtr);	
					nativeCharBlockPointer.charPtr = IntPtr.Zero;
				}

				nativeCharBlockPointer.charPtr = value == null ? IntPtr.Zero : MarshalEx.StringToHGlobal(value);  // allocate new charPtr to allow changes of length
				// The length is rewritten together with the pointer, so the two always describe
				// the same string.
				nativeCharBlockPointer.length = value == null ? 0u : (uint)value.Length;

				// Writes the updated copy back into the body. Without this step the new pointer
				// would exist only in managed memory.
				Marshal.StructureToPtr (nativeCharBlockPointer, dskParamBody, false);
			}
		}
	}



   
	///
	/// Create a Jade JadeJadeString param
	/// Documentated in the Jom Guide, but not offically supported
	///
	internal class JadeParamJadeString : JadeParam {
		/// <summary>
		/// Guards against a second call to paramDeleteJadeString when Dispose is called again.
		/// </summary>
		private bool	_disposed;

		public JadeParamJadeString () {
			createDskParam(null, Usage.Constant);
		}
		
		public JadeParamJadeString (string v) {
			createDskParam(v, Usage.Constant);
		}
		
		public JadeParamJadeString (string v, Usage usage) {
			createDskParam(v, usage);
		}
		
		public JadeParamJadeString (Usage usage) {
			createDskParam(null, usage);
		}

		[System.Security.SecurityCritical]
		public JadeParamJadeString (IntPtr dskParam, bool suppressNativeDelete) : base (dskParam, suppressNativeDelete) 
		{
		}

        /// <summary>
        /// Implementation of IDisposable
        /// </summary>
        /// <param name="disposing">true when called from Dispose or false when called from the finalizer.</param>
		protected override void Dispose (bool disposing)
		{ 
			if (_disposed)
				return;
			_disposed = true;

			DisposeUnmanaged();                 // always OK
			base.Dispose (disposing);            // send down the chain
		}

		[System.Security.SecuritySafeCritical]
		private void DisposeUnmanaged () {
			// The string storage here is created by paramCreateJadeString, so it is released by
			// the matching native call on the block, not by FreeHGlobal.
			if (!NoNativeDelete)
                JomutilNativeMethods.paramDeleteJadeString (NativeParamPtr);
		}


		public string Value {
 			[System.Security.SecuritySafeCritical]
			get {
                IntPtr s = IntPtr.Zero;
                // derefString returns a pointer to the text held natively for this block, and that
                // text is then converted.
                JomutilNativeMethods.derefString (NativeParamPtr, out s);
 				return MarshalEx.PtrToString(s);
			}
			[System.Security.SecuritySafeCritical]
			set {
				// The temporary copy is freed right after jadeSetString returns, so the native
				// side must keep its own copy of the text.
				IntPtr v = MarshalEx.StringToHGlobal(value);

				// don't support Jade siezs > Uint16Max - jadeSetString will raise exception if > Uint16Max
					JomutilNativeMethods.jadeSetString (NativeParamPtr, v, (UInt32)value.Length);
				
				Marshal.FreeHGlobal(v);
			}
		}

		[System.Security.SecuritySafeCritical]
		private void createDskParam (string str, Usage usage) {
			// insert into unmanaged memory as a dskShortParam to create a 40-byte allocated param
			ShortDskParam shortParam = new ShortDskParam();
			shortParam.header.format = PFormat.DSKJADESTRING;
			shortParam.header.usage = usage;

			// The block is allocated and its header written before paramCreateJadeString runs,
			// because the native call works on the block through NativeParamPtr.
			NativeParamPtr = Marshal.AllocHGlobal(40);                
			Marshal.StructureToPtr(shortParam, NativeParamPtr, false);

			if (str == null) {
				// A null string is created with a zero pointer and zero length. The same usage
				// that went into the header is passed again here.
				JomutilNativeMethods.paramCreateJadeString(NativeParamPtr, IntPtr.Zero, 0, UInt32.MaxValue, usage);
			} else {
				IntPtr strPtr = MarshalEx.StringToHGlobal(str);
				JomutilNativeMethods.paramCreateJadeString(NativeParamPtr, strPtr, (UInt32)str.Length, UInt32.MaxValue, usage);
				// The temporary text is freed once the native call has built its own string.
				Marshal.FreeHGlobal(strPtr);
			}
		}
	}




	#region JADE_DEPRECATED

	///
	/// Create a Jade string param - jadeJadeString is a better option
	///
	[EditorBrowsable (EditorBrowsableState.Never)]
	internal class JadeParamString : JadeParamCString {
		/// <summary>
		/// The cast selects the string constructor, giving the same null-text Constant param as
		/// JadeParamCString's default constructor.
		/// </summary>
		public JadeParamString () : base((string)null) {
		}
		
		public JadeParamString (string v) : base (v) {
		}
		
		public JadeParamString (string v, Usage usage) : base (v, usage) {
		}
		
		public JadeParamString (Usage usage) : base (usage) {
		}

		[System.Security.SecurityCritical]
		public JadeParamString (IntPtr dskParam, bool suppressNativeDelete) : base (dskParam, suppressNativeDelete) 
		{
		}
	}




	
	///
	/// Supports Exisitng Async dlls with an older String8 implementation
	///
	internal class JadeParamStringUtf8 : JadeParam {
		/// <summary>
		/// Prevents paramDeleteStringUtf8 from being called again on a repeated Dispose.
		/// </summary>
		private bool	_disposed;

		public JadeParamStringUtf8 () {
			createDskParam(null, Usage.Constant);
		}
		
		public JadeParamStringUtf8 (string v) {
			createDskParam(v, Usage.Constant);
		}
		
		public JadeParamStringUtf8 (string v, Usage usage) {
			createDskParam(v, usage);
		}
		
		public JadeParamStringUtf8 (Usage usage) {
			createDskParam(null, usage);
		}

		[System.Security.SecurityCritical]
		public JadeParamStringUtf8 (IntPtr dskParam, bool suppressNativeDelete) : base (dskParam, suppressNativeDelete) 
		{
		}

        /// <summary>
        /// Implementation of IDisposable
        /// </summary>
        /// <param name="disposing">true when called from Dispose or false when called from the finalizer.</param>
		protected override void Dispose (bool disposing)
		{ 
			if (_disposed)
				return;
			_disposed = true;

			DisposeUnmanaged();                 // always OK
			base.Dispose (disposing);            // send down the chain
		}

		[System.Security.SecuritySafeCritical]
		private void DisposeUnmanaged () {
			if (!NoNativeDelete)
                JomutilNativeMethods.paramDeleteStringUtf8 (NativeParamPtr);
		}


		public string Value {
 			[System.Security.SecuritySafeCritical]
			get {
                IntPtr bytePtr = IntPtr.Zero;
                UInt32  size = 0, length = 0;
                // Gets the byte pointer, the byte size and the character length in one call.
                JomutilNativeMethods.derefStringUtf8 (NativeParamPtr, out bytePtr, out size, out length);
                // A zero pointer or a zero size both read as null, so an empty string reads back
                // as null.
                if ((bytePtr == IntPtr.Zero) ||  (size == 0))
                    return null;

                // no interface to convert directly ptr to string
                Byte[] utf8Bits = new byte[size];
                // Copies exactly size bytes out of native memory, then decodes them as UTF-8.
                Marshal.Copy (bytePtr, utf8Bits, 0, (int)size);
                string str = new UTF8Encoding().GetString(utf8Bits);
                // The decoded character count must match the length held natively. For "é", size
                // is 2 and length is 1, so a mismatch means the bytes did not decode as expected.
                if (str.Length != length)
                    throw new JoobInteropException("Utf8 to string conversion error");

                return str;
			}
			[System.Security.SecuritySafeCritical]
			set {
                // deref the current value prior to overwriting
                JomutilNativeMethods.paramDeleteStringUtf8 (NativeParamPtr);
                
                if (value != null) {
                    UTF8Encoding utf8Enc = new UTF8Encoding();
                    Byte[] utf8Bits = utf8Enc.GetBytes (value);
                    IntPtr bytePtr = Marshal.AllocHGlobal(utf8Bits.Length);
				    Marshal.Copy(utf8Bits, 0, bytePtr, utf8Bits.Length);

                    // create Utf8 string
                    StringUtf8Info  stringUtf8Info = new StringUtf8Info();
                    stringUtf8Info.utf8BytePtr = bytePtr;
                    stringUtf8Info.size = (UInt32)utf8Bits.Length;
                    // size is the UTF-8 byte count, while length is the character count of the
                    // string.
                    stringUtf8Info.length = (UInt32)value.Length;
                    stringUtf8Info.maxLength = 0;		// length is 0 - allocate memory

                    IntPtr stringUtf8InfoPtr = Marshal.AllocHGlobal(JadeParam.SizeOfStringUtf8Info);
                    Marshal.StructureToPtr(stringUtf8Info, stringUtf8InfoPtr, false);

                    // get the current usage
                    ShortDskParam shortParam = (ShortDskParam)Marshal.PtrToStructure(NativeParamPtr, typeof(ShortDskParam));
				    JomutilNativeMethods.paramCreateStringUtf8 (NativeParamPtr, stringUtf8InfoPtr, 0, shortParam.header.usage);

                    // Both temporary buffers are freed after the native call, so
                    // paramCreateStringUtf8 must copy the bytes it needs.
                    Marshal.FreeHGlobal(bytePtr);
                    Marshal.FreeHGlobal(stringUtf8InfoPtr);
                }
			}
		}

		[System.Security.SecuritySafeCritical]
		private void createDskParam (string str, Usage usage) {
			ShortDskParam shortParam = new ShortDskParam();
			shortParam.header.format = PFormat.DSKJADESTRINGUTF8;
			shortParam.header.usage = usage;
			// The header must be in place before paramCreateStringUtf8 builds the string on the
			// same block.
			NativeParamPtr = Marshal.AllocHGlobal(40);                
			Marshal.StructureToPtr(shortParam, NativeParamPtr, false);

            UTF8Encoding utf8Enc = new UTF8Encoding();
            Byte[] utf8Bits = null;
            IntPtr u8Ptr = IntPtr.Zero;

            if (str != null)
            {
                utf8Bits = utf8Enc.GetBytes (str);
                u8Ptr = Marshal.AllocHGlobal(utf8Bits.Length);
				Marshal.Copy(utf8Bits, 0, u8Ptr, utf8Bits.Length);
            }

            // create Utf8 string
            StringUtf8Info  stringUtf8Info = new StringUtf8Info();
            stringUtf8Info.utf8BytePtr = u8Ptr;
            // Size and length differ for non-ASCII text. For "héllo", size is 6 bytes and length
            // is 5 characters. A null string passes zero for both, with a zero pointer.
            stringUtf8Info.size = (UInt32)(utf8Bits == null ? 0 : utf8Bits.Length);
            stringUtf8Info.length = (UInt32)(str == null ? 0 : str.Length);
            stringUtf8Info.maxLength = 0;		// length is 0 - allocate memory

            IntPtr stringUtf8InfoPtr = Marshal.AllocHGlobal(JadeParam.SizeOfStringUtf8Info);
            Marshal.StructureToPtr(stringUtf8Info, stringUtf8InfoPtr, false);

			JomutilNativeMethods.paramCreateStringUtf8 (NativeParamPtr, stringUtf8InfoPtr, 0, usage);

            // u8Ptr was allocated only for a non-null string, so it is freed only then. The info
            // block is always freed.
            if (u8Ptr != IntPtr.Zero)
                Marshal.FreeHGlobal(u8Ptr);
            Marshal.FreeHGlobal(stringUtf8InfoPtr);
		}
	}

    #endregion JADE_DEPRECATED
}
