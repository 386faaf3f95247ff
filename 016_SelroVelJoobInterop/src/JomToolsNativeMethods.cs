/*
 * Declares the P/Invoke bindings to the jomtools native library for driving a loader. LoaderCreate
 * hands back a handle that every other Loader entry point takes. Options, identified by
 * JomLoaderOptionId, are written or read against that handle as strings or integers. Native code
 * reports events through a callback delegate that receives a JomLoaderCallbackData record tagged
 * with a JomLoaderCallbackDataId. Before the first call, a static locator field loads the library
 * from the install directory when one is found and runs the compatibility check; the explicit
 * static constructor makes that happen first.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using SelroVel.Joob.Interop.Annotations;

namespace SelroVel.Joob.Interop
{
	/// <summary>P/Invokes into <c>JOMTOOLS.DLL</c></summary>

	[SecurityCritical]
	[SuppressMessage("Microsoft.Design",
		"CA1060:MovePInvokesToNativeMethodsClass",
		Justification = "constants like constant in native implmentation.")]
	internal static class JomToolsNativeMethods
	{
		/// <summary>
		/// One marshalling choice shared by every string parameter and callback field in this
		/// class: LPStr passes each string as a null-terminated single-byte ANSI buffer, so
		/// changing it here changes all of them together.
		/// </summary>
		private const UnmanagedType JoobStringMarshalType = UnmanagedType.LPStr;

		/// <summary>
		/// The field is never read; its initializer is what counts. Constructing the locator loads
		/// jomtools.dll by full path and can throw a Win32Exception or BadImageFormatException,
		/// which then surfaces as a TypeInitializationException on first use of this class.
		/// </summary>
		[UsedImplicitly]
		private static NativeLibraryLocator _jomtoolsDll = new NativeLibraryLocator("jomtools.dll");

		/// <summary>
		/// The delegate is marshalled as a native function pointer that does not keep it alive, so
		/// the caller has to hold a reference to it for as long as the loader can call back.
		/// </summary>
		[DllImport("jomtools", EntryPoint = "JoobLoaderCreate")]
		internal static extern int LoaderCreate(out IntPtr loaderHandle, [In]JomLoaderCallbackMethodDelegate jomLoaderCallbackMethodDelegate);

		[DllImport("jomtools", EntryPoint = "JoobLoaderDestroy")]
		internal static extern int LoaderDestroy([In]IntPtr loaderHandle);

		[DllImport("jomtools", EntryPoint = "JoobLoaderSetStringArgument")]
		internal static extern int LoaderSetStringArgument([In]IntPtr loaderHandle, [In]JomLoaderOptionId argument, [In][MarshalAs(JoobStringMarshalType)]string value);

		/// <summary>
		/// value is the output buffer: the marshaller copies the builder's text out and back as an
		/// ANSI string, so the builder must already be large enough and capacity should not exceed
		/// its capacity.
		/// </summary>
		[DllImport("jomtools", EntryPoint = "JoobLoaderGetStringArgument")]
		internal static extern int LoaderGetStringArgument([In]IntPtr loaderHandle, [In]JomLoaderOptionId argument, [MarshalAs(JoobStringMarshalType)]StringBuilder value, int capacity);

		[DllImport("jomtools", EntryPoint = "JoobLoaderSetIntegerArgument")]
		internal static extern int LoaderSetIntegerArgument([In]IntPtr loaderHandle, [In]JomLoaderOptionId argument, [In]int value);

        /// <summary>
        /// Integer options come back through an out int, so unlike the string getter no caller
        /// buffer or size is needed.
        /// </summary>
        [DllImport("jomtools", EntryPoint = "JoobLoaderGetIntegerArgument")]
        [SecurityCritical]
        internal static extern int LoaderGetIntegerArgument([In]IntPtr loaderHandle, [In]JomLoaderOptionId argument, out int value);

		[DllImport("jomtools", EntryPoint = "JoobLoaderVerifyOptions")]
		internal static extern int LoaderVerifyOptions([In]IntPtr loaderHandle);

		[DllImport("jomtools", EntryPoint = "JoobLoaderStart")]
		internal static extern int LoaderStart([In]IntPtr loaderHandle);

		[DllImport("jomtools", EntryPoint = "JoobLoaderStop")]
		internal static extern int LoaderStop([In]IntPtr loaderHandle);

        [DllImport("jomtools", EntryPoint = "JoobLoaderSendMsgAbortReorg")]
        [SecurityCritical]
        internal static extern int LoaderSendMsgAbortReorg([In]IntPtr loaderHandle);

        /// <summary>
        /// Though empty, an explicit static constructor keeps the runtime from marking the type
        /// beforefieldinit, so the _jomtoolsDll initializer runs when the class is first used,
        /// before the first extern call.
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", 
            "SA1505:OpeningBracesMustNotBeFollowedByBlankLine", 
            Justification = "Reviewed. Suppression is OK here.")]
        static JomToolsNativeMethods()
        {
        }

		/// <summary>
		/// Received by value in the callback. With no StructLayout attribute a C# struct is laid
		/// out sequentially, so field order and types must match the native record; inserting,
		/// removing or reordering a field shifts every later field.
		/// </summary>
		internal struct JomLoaderCallbackData
		{
			public JomLoaderCallbackDataId CallbackDataId;

			/// <summary>
			/// Each string field is copied from a native char pointer into a new managed string
			/// when the callback is marshalled, and a null pointer gives null.
			/// </summary>
			[MarshalAs(JoobStringMarshalType)]
			public string Format;

			[MarshalAs(JoobStringMarshalType)]
			public string Message;

			[MarshalAs(JoobStringMarshalType)]
			public string Caption;

			[MarshalAs(JoobStringMarshalType)]
			public string SchemaName;

			public uint SchemaNumber;

			[MarshalAs(JoobStringMarshalType)]
			public string Operation;

			[MarshalAs(JoobStringMarshalType)]
			public string Target;

			[MarshalAs(JoobStringMarshalType)]
			public string Progress;

			public int Percentage;

			public uint MessageBoxOptions;

			[MarshalAs(JoobStringMarshalType)]
			public string SchemaFileName;

			public int ErrorCode;

			public uint ErrorLength;

			public uint ErrorPosition;

			public uint ErrorLineNumber;

			[MarshalAs(JoobStringMarshalType)]
			public string ErrorMessage;
		}

		/// <summary>
		/// The values are the tags that native code puts into CallbackDataId and must equal its
		/// numbering. They fall in bands by prefix: 1 to 8 Display, 11 to 16 Error, 21 to 24
		/// progress, 31 and 32.
		/// </summary>
		internal enum JomLoaderCallbackDataId
		{
			DisplayHelp = 1,
			DisplayMessage = 2,
			DisplaySchemaNeedsReorg = 3,
			DisplayMethodInError = 4,
			DisplayLoadComplete = 5,
			DisplayReorgComplete = 6,
			DisplayJcfMessage = 7,
			DisplayJcfComplete = 8,

			ErrorMessage = 11,
			ErrorMessageNumber = 12,
			ErrorMessageOption = 13,
			ErrorLoadSchemaFileFailed = 14,
			ErrorCompilerError = 15,
			ErrorProcessBlockingReorg = 16,

			UpdatePercentage = 21,
			ProgressUiCreate = 22,
			ProgressUiUpdate = 23,
			ProgressUiDestroy = 24,

			MessageBox = 31,
			DeleteIfAbsent = 32,

			// The same events under the names that the loader uses.
			DisplayHelpText = DisplayHelp,
			/// <summary>
			/// Each alias has the same value as the member it names, so a switch cannot list both
			/// as case labels, and Enum.ToString on such a value may return either name.
			/// </summary>
			LoadSchemaFileFailed = ErrorLoadSchemaFileFailed,
			DisplayCompilerError = ErrorCompilerError,
			DisplayProcessBlockingReorg = ErrorProcessBlockingReorg,
			UpdateProgressPercentage = UpdatePercentage,
			CreateProgressUi = ProgressUiCreate,
			SetProgressUi = ProgressUiUpdate,
			DestroyProgressUi = ProgressUiDestroy,
			DeleteIfAbsentConfirmation = DeleteIfAbsent,
		}

		/// <summary>
		/// Native code calls this with the record copied in by value, so changes the handler makes
		/// to data are not passed back; the int result is the only thing that returns.
		/// </summary>
		internal delegate int JomLoaderCallbackMethodDelegate(JomLoaderCallbackData data);

		/// <summary>
		/// Each value is passed as argument to the string or integer Set/Get entry points and must
		/// match the native option number; which of the two forms an option accepts is not recorded
		/// here.
		/// </summary>
		internal enum JomLoaderOptionId
		{
			OptionHelp = 1,
			OptionIniFilename = 2,
			OptionServerType = 3,
			OptionDbPath = 4,
			OptionScmFile = 5,
			OptionDdbFile = 6,

			OptionAllowCircularPackages = 7,
			OptionDontSaveSources = 8,
			OptionProductionMode = 9,
			OptionDeleteIfAbsent = 10,
			OptionDeleteMethodsIfAbsent = 11,
			OptionDeletePropertiesIfAbsent = 12,
			OptionSuppressWarningDialogs = 13,
			OptionClearRestart = 14,
			OptionTargetSchema = 15,
			OptionSubschemaOf = 16,
			OptionDeleteSchema = 17,
			OptionUnversionAllSchemas = 18,
			OptionUnversionSchema = 19,
			OptionLoadStyle = 20,
			OptionIgnoreEmptyMethods = 21,
			OptionCompileUnchangedMethods = 22,
			OptionOverridePatchVersion = 23,
			OptionReplayableReorg = 24,
			OptionSuppressReorg = 25,
			OptionShowProgress = 26,
			OptionWaitForReorg = 27,
			OptionReorgAllowUpdates = 28,
			OptionInitiateTransition = 29,
			OptionDelta = 30,
			OptionCreateDeltaIfMissing = 31,
			OptionUserName = 32,
			OptionReportDefnFile = 33,
			OptionReportViewFile = 34,
			OptionReportUsersFile = 35,
			OptionReportFoldersFile = 36,
			OptionReportFormatsFile = 37,
			OptionReportLoadAllFile = 38,
			OptionReportReplaceView = 39,
			OptionJcfFile = 40,
			OptionPerformRepair = 41,

			OptionSchema = 42,
			OptionApp = 43,
			OptionNoAudit = 44,
			OptionPreGenerateForms = 45,
			OptionExclusive = 46,
			OptionInvocationIdentifier = 47,
			OptionIsJoob = 48,
			OptionExecuteSchema = 49,
			OptionExecuteClass = 50,
			OptionExecuteMethod = 51,
			OptionExecuteParam = 52,
			OptionExecuteTransient = 53,

			OptionBootstrapDdb = 54,
			OptionInputFile = 55,

			OptionTypeNumbers = 56,

			IsMultiUser = 57,
			IsBusy = 58,

			OptionDisplayTimes = 59,
			OptionNoReorgRecovery = 60,
			OptionFastBuildBTreeCollections = 61,
			OptionPreMutateSentinalFileName = 62,

			// The names SelroVel.Joob.Management's JoobLoader uses for the same options.
			JomLoaderOptionAllowCircularPackages = OptionAllowCircularPackages,
			JomLoaderOptionApp = OptionApp,
			JomLoaderOptionBootstrapDdb = OptionBootstrapDdb,
			JomLoaderOptionClearRestart = OptionClearRestart,
			JomLoaderOptionCompileUnchangedMethods = OptionCompileUnchangedMethods,
			/// <summary>
			/// Aliases keep the numeric value: JomLoaderOptionConfigFile is 2, the same as
			/// OptionIniFilename, and JomLoaderOptionDataSource is 4, the same as OptionDbPath.
			/// </summary>
			JomLoaderOptionConfigFile = OptionIniFilename,
			JomLoaderOptionCreateDeltaIfMissing = OptionCreateDeltaIfMissing,
			JomLoaderOptionDataSource = OptionDbPath,
			JomLoaderOptionDdbFile = OptionDdbFile,
			JomLoaderOptionDeleteIfAbsent = OptionDeleteIfAbsent,
			JomLoaderOptionDeleteMethodsIfAbsent = OptionDeleteMethodsIfAbsent,
			JomLoaderOptionDeletePropertiesIfAbsent = OptionDeletePropertiesIfAbsent,
			JomLoaderOptionDeleteSchema = OptionDeleteSchema,
			JomLoaderOptionDelta = OptionDelta,
			JomLoaderOptionDisplayTimes = OptionDisplayTimes,
			JomLoaderOptionDontSaveSources = OptionDontSaveSources,
			JomLoaderOptionExclusive = OptionExclusive,
			JomLoaderOptionExecuteClass = OptionExecuteClass,
			JomLoaderOptionExecuteMethod = OptionExecuteMethod,
			JomLoaderOptionExecuteParam = OptionExecuteParam,
			JomLoaderOptionExecuteSchema = OptionExecuteSchema,
			JomLoaderOptionExecuteTransient = OptionExecuteTransient,
			JomLoaderOptionFastBuildBTreeCollections = OptionFastBuildBTreeCollections,
			JomLoaderOptionHelp = OptionHelp,
			JomLoaderOptionIgnoreEmptyMethods = OptionIgnoreEmptyMethods,
			JomLoaderOptionInitiateTransition = OptionInitiateTransition,
			JomLoaderOptionInputFile = OptionInputFile,
			JomLoaderOptionInvocationIdentifier = OptionInvocationIdentifier,
			/// <summary>
			/// The two unprefixed members keep their numbers as well: JomLoaderOptionIsBusy is 58
			/// and JomLoaderOptionMultiUser is 57.
			/// </summary>
			JomLoaderOptionIsBusy = IsBusy,
			JomLoaderOptionIsJoob = OptionIsJoob,
			JomLoaderOptionJcfFile = OptionJcfFile,
			JomLoaderOptionLoadStyle = OptionLoadStyle,
			JomLoaderOptionMultiUser = IsMultiUser,
			JomLoaderOptionNoAudit = OptionNoAudit,
			JomLoaderOptionNoReorgRecovery = OptionNoReorgRecovery,
			JomLoaderOptionOverridePatchVersion = OptionOverridePatchVersion,
			JomLoaderOptionPerformRepair = OptionPerformRepair,
			JomLoaderOptionPreGenerateForms = OptionPreGenerateForms,
			JomLoaderOptionPreMutateSentinalFileName = OptionPreMutateSentinalFileName,
			JomLoaderOptionProductionMode = OptionProductionMode,
			JomLoaderOptionReorgAllowUpdates = OptionReorgAllowUpdates,
			JomLoaderOptionReplayableReorg = OptionReplayableReorg,
			JomLoaderOptionReportDefnFile = OptionReportDefnFile,
			JomLoaderOptionReportFoldersFile = OptionReportFoldersFile,
			JomLoaderOptionReportFormatsFile = OptionReportFormatsFile,
			JomLoaderOptionReportLoadAllFile = OptionReportLoadAllFile,
			JomLoaderOptionReportReplaceView = OptionReportReplaceView,
			JomLoaderOptionReportUsersFile = OptionReportUsersFile,
			JomLoaderOptionReportViewFile = OptionReportViewFile,
			JomLoaderOptionSchema = OptionSchema,
			JomLoaderOptionScmFile = OptionScmFile,
			JomLoaderOptionServerType = OptionServerType,
			JomLoaderOptionShowProgress = OptionShowProgress,
			JomLoaderOptionSubschemaOf = OptionSubschemaOf,
			JomLoaderOptionSuppressReorg = OptionSuppressReorg,
			JomLoaderOptionSuppressWarningDialogs = OptionSuppressWarningDialogs,
			JomLoaderOptionTargetSchema = OptionTargetSchema,
			JomLoaderOptionTypeNumbers = OptionTypeNumbers,
			JomLoaderOptionUnversionAllSchemas = OptionUnversionAllSchemas,
			JomLoaderOptionUnversionSchema = OptionUnversionSchema,
			JomLoaderOptionUserName = OptionUserName,
			JomLoaderOptionWaitForReorg = OptionWaitForReorg,
		}
	}
}
